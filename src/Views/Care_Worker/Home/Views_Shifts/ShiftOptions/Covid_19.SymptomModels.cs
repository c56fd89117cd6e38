/*
 * Defines two plain data shapes nested in the Covid_19 page: a symptom-check record with a token,
 * identifiers, two signatures, flags and a facility id, plus its list of symptom entries.
 */
using System.Net.Http;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using SignaturePad.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PlatformConfiguration;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class Covid_19 : ContentPage
    {
        public class CoronaSymptomsModel
        {
            public string jwtToken { get; set; }
            public string appointmentId { get; set; }
            public string caregiverUUID { get; set; }

            public string clientSignature { get; set; }
            public string caregiverSignature { get; set; }
            /// <summary>
            /// Both flags here are strings, not booleans.
            /// </summary>
            public string isTravelHistory { get; set; }

            public string isCoronaSymptoms { get; set; }
            public string facilityId { get; set; }

            /// <summary>
            /// This stays null until assigned; each entry pairs a symptom text with one
            /// temperature.
            /// </summary>
            public CoronaSymptomsList[] list { get; set; }
        }

        public class CoronaSymptomsList
        {
            public string symptoms { get; set; }
            public double temperature { get; set; }
        }
    }
}
