/*
 * Turns one vital-sign entry from the page's input dialog into a JSON payload and passes it to
 * SaveInfo. The dialog's title text is compared against localized resource strings to decide which
 * vital is being recorded. EnteredRecord, plus EnteredRecord2 for blood pressure, supplies the
 * reading, and strRefused is used instead when the reading box is blank. The matching summary
 * label on the page is set to the reading plus its unit before the save. Any exception from the
 * comparisons or from SaveInfo is sent to Segment analytics and shown to the user as a generic
 * failure alert.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Vitals_Wellness : ContentPage
    {
        /// <summary>
        /// Handles the dialog's OK button. Because it is async void, the try/catch here is the only
        /// place that handles exceptions from the awaited SaveInfo calls. Each branch returns right
        /// after its save. A title that matches none of the seven resource strings falls through
        /// without saving or alerting.
        /// </summary>
        public async void OnOKButtonClicked(System.Object sender, System.EventArgs args)
        {
            try
            {
                // A new payload is built on each click, and its keys appear in Add order. Each
                // branch adds the reading key plus an actionType value that names the vital.
                Newtonsoft.Json.Linq.JObject data = new Newtonsoft.Json.Linq.JObject();

                // The title check comes first, so a null addTitle.Text throws here and
                // reaches the catch below.
                if (this.addTitle.Text.Equals(Garsania.Resources.AppResources.lbl_AddWeight))
                {
                    // A typed reading takes priority over strRefused. The refusal text is recorded
                    // only when the box is null, empty or whitespace.
                    if (!string.IsNullOrWhiteSpace(this.EnteredRecord.Text))
                    {
                        data.Add("weight", this.EnteredRecord.Text);
                        data.Add("actionType", "weight");
                        // The label is set before SaveInfo is awaited, so the page shows the new
                        // value as soon as the save starts. For example, typing 150 shows "150 lb"
                        // and sends {"weight":"150","actionType":"weight"}.
                        weightLBL.Text = this.EnteredRecord.Text + " lb";
                        await SaveInfo(data);
                        return;
                    }
                    else if (!string.IsNullOrWhiteSpace(strRefused))
                    {
                        data.Add("weight", strRefused);
                        data.Add("actionType", "weight");
                        // A refusal is shown as its own text, with no unit appended.
                        weightLBL.Text = strRefused;
                        await SaveInfo(data);
                        return;
                    }
                    else
                    {
                        // Reached when there is neither a reading nor refusal text, in which case
                        // nothing is sent.
                        await DisplayAlert("Alert", "Can't be null", "Ok");
                    }
                }
                else if (addTitle.Text.Equals(Garsania.Resources.AppResources.lbl_AddBP))
                {
                    // Both the high and low boxes must be filled. If either is blank, the refusal
                    // branch is tried instead, so a half-entered pair is never saved.
                    if (!string.IsNullOrWhiteSpace(this.EnteredRecord.Text) && !string.IsNullOrWhiteSpace(this.EnteredRecord2.Text))
                    {
                        data.Add("highBloodPressure", this.EnteredRecord.Text);
                        data.Add("actionType", "bloodpressure");
                        data.Add("lowBloodPressure", EnteredRecord2.Text);
                        // For example, 120 and 80 display as "120/80 mmHg" and send
                        // {"highBloodPressure":"120","actionType":"bloodpressure","lowBloodPressure":"80"}.
                        bloodLBL.Text = this.EnteredRecord.Text + "/" + EnteredRecord2.Text + " mmHg";
                        await SaveInfo(data);
                        return;
                    }
                    else if (!string.IsNullOrWhiteSpace(strRefused))
                    {
                        data.Add("highBloodPressure", strRefused);
                        data.Add("actionType", "bloodpressure");
                        // The refusal text goes in the high field and the low field is sent as an
                        // empty string, so the payload still carries both keys.
                        data.Add("lowBloodPressure", "");
                        bloodLBL.Text = strRefused;
                        await SaveInfo(data);
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Alert", "Can't be null", "Ok");
                    }
                }
                else if (addTitle.Text.Equals(Garsania.Resources.AppResources.lbl_AddGlucose))
                {
                    if (!string.IsNullOrWhiteSpace(this.EnteredRecord.Text))
                    {
                        data.Add("bloodGlucose", this.EnteredRecord.Text);
                        data.Add("actionType", "bloodglucose");
                        glucoseLBL.Text = this.EnteredRecord.Text + " mg/dl";
                        await SaveInfo(data);
                        return;
                    }
                    else if (!string.IsNullOrWhiteSpace(strRefused))
                    {
                        data.Add("bloodGlucose", strRefused);
                        data.Add("actionType", "bloodglucose");
                        glucoseLBL.Text = strRefused;
                        await SaveInfo(data);
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Alert", "Can't be null", "Ok");
                    }
                }
                else if (addTitle.Text.Equals(Garsania.Resources.AppResources.lbl_AddRespiration))
                {
                    // Unlike the other branches, this one uses IsNullOrEmpty, so a whitespace-only
                    // entry counts as a reading and is sent as typed.
                    if (!string.IsNullOrEmpty(this.EnteredRecord.Text))
                    {
                        data.Add("respirations", this.EnteredRecord.Text);
                        data.Add("actionType", "respirations");
                        // Respirations get an " RR" suffix, so 16 shows "16 RR".
                        respirationLBL.Text = this.EnteredRecord.Text + " RR";
                        await SaveInfo(data);
                        return;
                    }
                    else if (!string.IsNullOrWhiteSpace(strRefused))
                    {
                        data.Add("respirations", strRefused);
                        data.Add("actionType", "respirations");
                        respirationLBL.Text = strRefused;
                        await SaveInfo(data);
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Alert", "Can't be null", "Ok");
                    }
                }
                else if (addTitle.Text.Equals(Garsania.Resources.AppResources.lbl_AddPulse))
                {
                    if (!string.IsNullOrWhiteSpace(this.EnteredRecord.Text))
                    {
                        data.Add("pulse", this.EnteredRecord.Text);
                        data.Add("actionType", "pulse");
                        pulseLBL.Text = this.EnteredRecord.Text + " bpm";
                        await SaveInfo(data);
                        return;
                    }
                    else if (!string.IsNullOrWhiteSpace(strRefused))
                    {
                        data.Add("pulse", strRefused);
                        data.Add("actionType", "pulse");
                        pulseLBL.Text = strRefused;
                        await SaveInfo(data);
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Alert", "Can't be null", "Ok");
                    }
                }
                else if (addTitle.Text.Equals(Garsania.Resources.AppResources.lbl_AddTemperature))
                {
                    if (!string.IsNullOrWhiteSpace(this.EnteredRecord.Text))
                    {
                        data.Add("temperature", this.EnteredRecord.Text);
                        data.Add("actionType", "temperature");
                        // Temperature gets " f" appended, so 98.6 shows "98.6 f".
                        temperatureLBL.Text = this.EnteredRecord.Text + " f";
                        await SaveInfo(data);
                        return;
                    }
                    else if (!string.IsNullOrWhiteSpace(strRefused))
                    {
                        data.Add("temperature", strRefused);
                        data.Add("actionType", "temperature");
                        temperatureLBL.Text = strRefused;
                        await SaveInfo(data);
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Alert", "Can't be null", "Ok");
                    }
                }
                else if (addTitle.Text.Equals(Garsania.Resources.AppResources.lbl_AddO2Sats))
                {
                    if (!string.IsNullOrWhiteSpace(this.EnteredRecord.Text))
                    {
                        data.Add("o2sats", this.EnteredRecord.Text);
                        data.Add("actionType", "o2sats");
                        // The result goes to the o2Sat label, so 97 shows "97 %".
                        o2Sat.Text = this.EnteredRecord.Text + " %";
                        await SaveInfo(data);
                        return;
                    }
                    else if (!string.IsNullOrWhiteSpace(strRefused))
                    {
                        data.Add("o2sats", strRefused);
                        data.Add("actionType", "o2sats");
                        o2Sat.Text = strRefused;
                        await SaveInfo(data);
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Alert", "Can't be null", "Ok");
                    }
                }
            }
            catch (Exception ee)
            {
                // Logs the failure to Segment under the phone number from LocalDB.Settings, with
                // the email, exception message and stack trace as properties, before the user is
                // told.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception in Saving Vitals", new Segment.Model.Properties() { { "User Email", Garsania.LocalDB.Settings.Email }, { "Exception Message", ee.Message }, { "Exception", ee.StackTrace } });
                // The user sees only a generic retry message, and the exception detail goes solely
                // to the analytics event above.
                await DisplayAlert("Alert", "The vital could not be saved. Please try again.", "Ok");
            }
        }
    }
}
