/*
 * Runs every upload step for one shift when its sync button is tapped. The handler takes the shift
 * id from the button, turns the card green, shows a progress bar, then awaits a fixed sequence of
 * calls. The button's StyleId picks either the longer home-care list or the shorter facility list,
 * and both lists end with SyncClockOutData, which also gets the card's position. Exceptions are
 * sent to Segment analytics instead of being rethrown.
 */
using System;
using System.Net.Http;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using View = Xamarin.Forms.View;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class Shift_Summaries : ContentPage
    {
        private async void OT_In_Clocked(object sender)
        {
            try
            {
                var btn = (Button)sender;
                string id = btn.ClassId;
                // The button must sit in a StackLayout inside a Frame whose parent is the shift
                // card. Any other nesting makes a cast throw, which ends in the catch block.
                var frame = (Frame)(((StackLayout)btn.Parent).Parent);
                var shiftCard = (StackLayout)frame.Parent;
                // IndexOf gives -1 when the card is not a direct child of layout, and that value
                // is still passed on to SyncClockOutData.
                int shiftIndex = layout.Children.IndexOf(shiftCard);
                frame.BackgroundColor = Color.LightGreen;
                ShowProgessBar();

                // An empty or whitespace StyleId selects the home-care path and "Facility" selects
                // the facility path. Any other value runs no steps but still hides the button.
                if (String.IsNullOrWhiteSpace(btn.StyleId))
                {
                    circularProgressBar.Progress = 1f;
                    // Each step is awaited, so the next starts only after the previous one
                    // completes. The false flag here and true in the facility branch tell the
                    // shared steps which kind of shift they handle.
                    await CGNormalCoronaSymptoms(id, false);
                    await AddClientMultipleAddress(id, false);
                    await AddClockInReason(id, false);
                    await CallServiceClockInDone(id, false);
                    await selectedTask(id, false);
                    await AddSkinIntegrity(id, false);
                    await AddGoalsData(id, false);
                    await AddProgressNotes(id, false);
                    await syncVitals(id, false);
                    await syncMedication(id, false);
                    await syncWellness(id, false);
                    await syncPain(id, false);
                    await Sync_FeedingData(id, false);
                    await syncWellnessActivity(id, false);
                    await Sync_Fac_Clients_Notes(id, false);
                    await Save_Fac_Activities(id,false);
                    // These two steps take only the id, with no facility flag.
                    await addObservationsTask(id);
                    await addBehaviorsTask(id);
                    await SaveAlerts(id, false);
                    await addClientBowelMovement(id, false);
                    await Call_SaveMilesExpenses(id, false);
                    await Call_SaveSignatures(id, false);
                    await AddClockOutReason(id, false);
                    await SyncClockOutData(id, false, shiftIndex);
                }
                else if (btn.StyleId.Equals("Facility"))
                {
                    circularProgressBar.Progress = 1f;
                    await CGNormalCoronaSymptoms(id, true);
                    await AddClientMultipleAddress(id, true);
                    await AddClockInReason(id, true);
                    await CallServiceClockInDone(id, true);
                    await Facility_CoronaSymptoms(id, true);
                    await selectedCoronaClients(id, true);
                    await AddSkinIntegrity(id, true);
                    await syncFacilityShifts(id, true);
                    await syncVitals(id, true);
                    await Call_SaveMilesExpenses(id, true);
                    await Call_SaveSignatures(id, true);
                    await AddClockOutReason(id, true);
                    await SyncClockOutData(id, true, shiftIndex);
                }

                // This is reached only when every step completes without an exception. A failure
                // leaves the button visible.
                btn.IsVisible = false;
                btn = null;
                id = null;
            }
            catch (Exception ex)
            {
                // The stack trace and message are tracked under the stored mobile phone number,
                // and the class label is sent as written.
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace },{ "Exception Message ", ex.Message },{ "Exception Class ", "Date_Shifts" } });
            }
        }
    }
}
