using System.Net.Http;
using Garsania.Encryption_Decryption;
using Garsania.Models.Care_Workers.MyShifts;
using Garsania.Models.Care_Workers.MyShifts.AcceptAppointments;
using Garsania.Models.Care_Workers.MyShifts.ActiveAppointments;
using Garsania.Models.Care_Workers.MyShifts.RealTimeAppointments.EverFlow;
using Garsania.Models.Care_Workers.MyShifts.ScheduleAppointments___Clock_In;
using Garsania.Models.Care_Workers.MyShifts.ShiftOptions;
using Garsania.Models.ConstantSettings;
using Garsania.Models.Enums;
using Garsania.Models.Errors;
using Garsania.Models.Location;
using Garsania.Models.Log;
using Garsania.Models.SQLite_Connection;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ActiveAppointmentOption;
using Garsania.Views.Care_Worker.Home.Views_Shifts.AcceptOptions;
using Garsania.Views.Care_Worker.Home.Views_Shifts.AppointmentOptions;
using Garsania.Views.Care_Worker.Home.Views_Shifts.NormalMileageShift;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ScheduleOptions;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using SignaturePad.Forms;
using SignaturePad.Forms.Base;
using SKPointConverter = Garsania.Models.Care_Workers.MyShifts.ShiftOptions.SKPointConverter;
using SKPointEncode = Garsania.Models.Care_Workers.MyShifts.ShiftOptions.SKPointEncode;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PlatformConfiguration;
using TabletView = Garsania.Views.Care_Worker.Home.Views_Shifts.Android_Tablet.Schedule_shift.TabletView;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class Covid_19 : ContentPage
    {
        /// <summary>
        /// Property names are lower camel case with no attributes, so with Newtonsoft.Json's
        /// default settings they become the JSON keys as written. Renaming a property changes the
        /// payload.
        /// </summary>
        public class CoronaSymptomsModel
        {
            public string jwtToken { get; set; }
            public string appointmentId { get; set; }
            public string caregiverUUID { get; set; }

            public string clientSignature { get; set; }
            public string caregiverSignature { get; set; }
            /// <summary>
            /// The travel and symptom flags are strings rather than bools, so the value written
            /// here is exactly what is sent; keep the format the receiving side expects.
            /// </summary>
            public string isTravelHistory { get; set; }

            public string isCoronaSymptoms { get; set; }
            public string facilityId { get; set; }

            /// <summary>
            /// One entry per reported symptom. The array can be null or empty when nothing is
            /// reported, so readers must check before indexing.
            /// </summary>
            public CoronaSymptomsList[] list { get; set; }
        }

        public class CoronaSymptomsList
        {
            public string symptoms { get; set; }
            /// <summary>
            /// A plain double with no unit or range checks here; it is sent as entered.
            /// </summary>
            public double temperature { get; set; }
        }
    }
}
