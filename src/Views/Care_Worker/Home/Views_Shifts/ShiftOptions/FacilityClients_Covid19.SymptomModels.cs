/*
 * Declares plain data holders nested in the page class. One record groups appointment, caregiver
 * and facility identifiers, two signatures and two answers held as strings, plus an array of
 * readings that each pair a temperature with symptom text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FacilityClients_Covid19 : ContentPage
    {
        #region Model Classes

        public class CoronaSymptomsModel
        {
            public string jwtToken { get; set; }

            public string appointmentId { get; set; }

            public string caregiverUUID { get; set; }

            public string clientSignature { get; set; }

            public string caregiverSignature { get; set; }

            public string isTravelHistory { get; set; }

            public string isCoronaSymptoms { get; set; }

            public string facilityId { get; set; } 

            /// <summary>
            /// The array stays null until assigned, and each element holds one temperature and
            /// symptoms pair.
            /// </summary>
            public CoronaSymptomsList[] list { get; set; }
        }

        public class CoronaSymptomsList
        {
            /// <summary>
            /// Held as a double, with no unit or range check in this class.
            /// </summary>
            public double temperature { get; set; }

            public string symptoms { get; set; }
        }
        #endregion
    }
}
