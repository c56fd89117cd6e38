/*
 * Handles the symptom checkboxes on a COVID-19 screening page, where each checkbox and its label
 * share a StackLayout and the label text identifies the symptom. Ticking a symptom adds it to a
 * running list, clears the "None" box and may show the fever-unit panel. Ticking "None" clears
 * every symptom box and sets the answer to "NO". Tapping a label toggles its checkbox, so the list
 * bookkeeping stays in the checkbox handler, and every handler swallows any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garsania.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class FacilityClients_Covid19 : ContentPage
    {
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                var checkBox = (CheckBox)sender;
                // The box's parent must be a StackLayout with the label at index 1; any other
                // layout throws on a cast, and the handler then exits silently.
                var stackLayout = (StackLayout)checkBox.Parent;
                var lblText = (Label)stackLayout.Children[1];
                checkBox.Color = Color.Black;
                if (lblText.Text.Equals(AppResources.lbl_None))
                {
                    // Each box that actually changes here raises its own CheckedChanged, so the
                    // state set after this chain is what remains.
                    checkBHeadache.IsChecked = this.checkBBreath.IsChecked = this.checkBCough.IsChecked
                        = this.checkBFever.IsChecked = this.checkBChills.IsChecked = this.checkBThroat.IsChecked
                        = this.checkBMusclePain.IsChecked = this.checkBShaking.IsChecked = this.checkBLoss.IsChecked = false;
                    checkBNone.IsChecked = true;
                    strAnswer = "NO";
                    stack_feverUnit.IsVisible = false;
                    flagSymptoms = true;
                }
                else
                {
                    // A fresh entry is built on every call but is only stored when the box is
                    // being ticked.
                    CoronaSymptomsList coronaSymptomList = new CoronaSymptomsList();
                    if (checkBox.IsChecked)
                    {
                        checkBNone.IsChecked = false;
                        coronaSymptomList.symptoms = lblText.Text;
                        // Each tick adds one entry and each untick removes one, so the list tracks
                        // the boxes currently ticked.
                        coronaSymptomsList.Add(coronaSymptomList);
                        strAnswer = "Yes";
                        {
                            if (lblText.Text.Equals(AppResources.lbl_Fever))
                            {
                                stack_feverUnit.IsVisible = true;
                            }
                        }
                        flagSymptoms = true;
                    }
                    else
                    {
                        // Only the first entry with matching text is removed, pairing with the
                        // single entry added when it was ticked.
                        var lstToRemove = coronaSymptomsList.Where(arg => arg.symptoms.Equals(lblText.Text)).ToList();
                        if (lstToRemove.Count > 0)
                        {
                            coronaSymptomsList.Remove(lstToRemove[0]);
                        }
                        // With Fever and Cough ticked, unticking Cough leaves a count of 1 and the
                        // answer "Yes"; unticking Fever as well leaves 0 and "No".
                        strAnswer = coronaSymptomsList.Count > 0 ? "Yes" : "No";
                        {
                            if (lblText.Text.Equals(AppResources.lbl_Fever))
                            {
                                stack_feverUnit.IsVisible = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { }
        }

        private void CheckNoneBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                var checkBox = (CheckBox)sender;
                // Only ticking "None" has an effect; unticking it leaves the symptom boxes and the
                // answer unchanged.
                if (checkBox.IsChecked)
                {
                    checkBHeadache.IsChecked = this.checkBBreath.IsChecked = this.checkBCough.IsChecked
                        = this.checkBFever.IsChecked = this.checkBChills.IsChecked = this.checkBThroat.IsChecked
                        = this.checkBMusclePain.IsChecked = this.checkBShaking.IsChecked = this.checkBLoss.IsChecked = false;
                    {
                        stack_feverUnit.IsVisible = false;
                    }
                    strAnswer = "NO";
                    checkBox.Color = Color.Black;
                    flagSymptoms = true;
                }
            }
            catch (Exception ex) { }
        }

        private void LblNameTaped(object sender, EventArgs e)
        {
            try
            {
                var lblVal = (Label)sender;
                var stackLayout = (StackLayout)lblVal.Parent;
                // The checkbox must be the first child of the label's StackLayout.
                CheckBox checkBox = (CheckBox)stackLayout.Children[0];
                if (checkBox.IsChecked)
                {
                    // Unchecking raises CheckBox_CheckedChanged first, which sets the answer from
                    // the symptoms still ticked.
                    checkBox.IsChecked = false;
                    checkBox.Color = Color.Black;
                    flagSymptoms = true;
                }
                else
                {
                    // Ticking the box next raises CheckBox_CheckedChanged, which records the
                    // symptom and sets the answer again.
                    strAnswer = "Yes";
                    checkBox.IsChecked = true;
                }
            }
            catch (Exception ex) { }
        }
    }
}
