/*
 * Lets a worker choose which kind of activity to record, opening either the normal activity page
 * or the facility activities page and passing both the index this page was built with.
 */
using System;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    public partial class Record_Activity : ContentPage
    {
        int indexValue;

        /// <summary>
        /// Leaves indexValue at zero, so the pages opened from here get index 0.
        /// </summary>
        public Record_Activity()
        {
            InitializeComponent();
        }

        public Record_Activity(int indexValue)
        {
            this.indexValue = indexValue;
            InitializeComponent();
        }

        void SleepMood_Clicked(System.Object sender, System.EventArgs es)
        {
            try
            {
                // PushAsync is not awaited, so the catch only sees exceptions thrown before it
                // returns, such as from the Normal_Activity constructor.
                Navigation.PushAsync(new Normal_Activity(indexValue));
            }
            catch (Exception)
            {
            }
        }

        void Facility_Clicked(System.Object sender, System.EventArgs es)
        {
            try
            {
                Navigation.PushAsync(new Facility_Activities(indexValue));
            }
            catch (Exception ex)
            {
                // Reports the failure to Segment under the stored phone number, with stack trace,
                // message and this class name.
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
            {
                {
                    "Exception ", ex.StackTrace
                },
                {
                    "Exception Message ", ex.Message
                },
                {
                    "Exception Class ", "Record_Activity"
                }

                            });
            }
        }
    }
}
