/*
 * Lets a care worker record a skin integrity check for one shift in the statically imported
 * shiftDetails_List. The check covers body areas picked in a multi-select combo box, a fixed set
 * of check boxes and three text fields. On save, OnSaveClicked rebuilds skinIssuesList with one
 * row per body area, then addDataRequest appends one row per check box whether it is ticked or
 * not, so every save carries the same keys in the same order. With full internet access the rows
 * and the shift's identifiers are posted as JSON to the SkinIntegrityWS endpoint; otherwise they
 * are written through the local database manager. Either path shows a success alert and pops the
 * page, while any exception shows a failure alert and leaves the page open for another try.
 */
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Garsania.Resources.AppResources;
using static Garsania.Views.Care_Worker.Home.Shift_Summaries;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    public partial class SkinIntegrityForm : ContentPage
    {
        /// <summary>
        /// Position of this shift in shiftDetails_List. Every identifier sent or stored is read
        /// from that entry at save time, so an index out of range only throws inside addDataRequest
        /// and ends in its catch, not when the page is built.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Local database manager, taken from DBConnection.DefaultManager in the constructor and
        /// used only when there is no full internet access.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// The rows of one save: the fourteen body areas first, then the 23 check boxes that
        /// addDataRequest appends.
        /// </summary>
        List<ListSkinIssues> skinIssuesList = new List<ListSkinIssues>();
        /// <summary>
        /// The body areas the combo box offers, and the ones a loaded record had ticked.
        /// </summary>
        ObservableCollection<BodyPainModelForSkin> PainList = new ObservableCollection<BodyPainModelForSkin>();
        ObservableCollection<BodyPainModelForSkin> SelectedPainList = new ObservableCollection<BodyPainModelForSkin>();
        bool FirstTime;

        /// <summary>
        /// The order matters here: InitializeComponent must run first so that comboBox exists, then
        /// the fourteen areas are filled in and bound, and getDataResponse is called last so it
        /// finds PainList and the combo box already populated.
        /// </summary>
        public SkinIntegrityForm(int indexValue)
        {
            InitializeComponent();
            this.indexValue = indexValue;
            dbOffline = DBConnection.DefaultManager;
            // The body areas in the order and spelling the loaders compare against.
            foreach (var area in new[] { "1. Shoulder Right", "2. Shoulder Left", "3. Elbow Right", "4. Elbow Left", "5. Chest", "6. Hand Right", "7. Hand Left", "8. Knee Right", "9. Knee Left", "10. Foot Right", "11. Foot Left", "12. Back", "13. Hips Right", "14. Hips Left" })
            {
                // Each area starts unticked with an empty other. On save, whether an area counts
                // as ticked depends only on the combo box selection, never on this values field.
                PainList.Add(new BodyPainModelForSkin { keys = area, values = false, other = string.Empty });
            }
            // The combo box is bound to these same instances, which OnSaveClicked relies on when
            // it looks for each PainList item among the selected items.
            comboBox.DataSource = PainList;
            getDataResponse();
        }

        void OnOthersDescribeChanged(object sender, CheckedChangedEventArgs e)
        {
            // Hiding the frame does not clear entryOtherDescribe, but leftover text is still
            // ignored on save because addDataRequest reads it only while cbOthersDescribe is
            // ticked.
            fmOtherDesc.IsVisible = e.Value;
        }

        void OnSizeOtherChanged(object sender, CheckedChangedEventArgs e)
        {
            // Works the same way as the describe frame: text left in entryOtherSize is sent only
            // while cbSizeOther is ticked.
            fmOtherSize.IsVisible = e.Value;
        }

        /// <summary>
        /// Starts each save with a fresh list holding the body areas, ticked when the combo box
        /// has them selected, and lets addDataRequest add the check boxes and send or store it.
        /// </summary>
        async void OnSaveClicked(object sender, EventArgs e)
        {
            // SelectedItem is read as a collection of the selected items. When it is null or not
            // enumerable the selection falls back to an empty list, so all fourteen areas are
            // saved as false rather than the save failing.
            var selected = (comboBox.SelectedItem as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            // A new list is needed on every save. A failed save keeps the page open, and without
            // it a second tap would append another 37 rows after the first 37. It also means a
            // later save never changes a list already handed to the local store.
            skinIssuesList = new List<ListSkinIssues>();
            foreach (var area in PainList)
            {
                // Contains compares each PainList item with the selection using the item's Equals.
                // Example: with Chest and Back selected, rows 4 and 11 are true and the other
                // twelve area rows are false.
                skinIssuesList.Add(new ListSkinIssues { keys = area.keys, values = selected.Contains(area), other = string.Empty });
            }
            // The area rows must already be in the list at this point, because addDataRequest only
            // appends and never adds the body areas itself.
            await addDataRequest();
        }

        /// <summary>
        /// Appends the check-box rows to skinIssuesList, then either posts the whole form or stores
        /// it locally, depending on network access. It expects OnSaveClicked to have filled the
        /// list with the fourteen area rows first, and it handles every exception itself, so the
        /// event handler never sees one.
        /// </summary>
        private async Task addDataRequest()
        {
            try
            {
                // Every check box yields exactly one row, true or false, so the row count and
                // order never depend on what is ticked. After the fourteen areas this row is index
                // 14, and the last one, for incontinence, is index 36.
                if (cbBackSheet.IsChecked)
                {
                    var skinIntegrityTable_BackSheet = new ListSkinIssues();
                    skinIntegrityTable_BackSheet.keys = lbl_SkinMarkBody;
                    skinIntegrityTable_BackSheet.values = true;
                    skinIntegrityTable_BackSheet.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_BackSheet);
                }
                else
                {
                    var skinIntegrityTable_BackSheet = new ListSkinIssues();
                    skinIntegrityTable_BackSheet.keys = lbl_SkinMarkBody;
                    skinIntegrityTable_BackSheet.values = false;
                    skinIntegrityTable_BackSheet.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_BackSheet);
                }

                if (cbSkinBroken.IsChecked)
                {
                    var skinIntegrityTable_Broken = new ListSkinIssues();
                    skinIntegrityTable_Broken.keys = lbl_SkinMBroken;
                    skinIntegrityTable_Broken.values = true;
                    skinIntegrityTable_Broken.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Broken);
                }
                else
                {
                    var skinIntegrityTable_Broken = new ListSkinIssues();
                    skinIntegrityTable_Broken.keys = lbl_SkinMBroken;
                    skinIntegrityTable_Broken.values = false;
                    skinIntegrityTable_Broken.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Broken);
                }

                if (cbSkinTear.IsChecked)
                {
                    var skinIntegrityTable_Tear = new ListSkinIssues();
                    skinIntegrityTable_Tear.keys = lbl_SkinTear;
                    skinIntegrityTable_Tear.values = true;
                    skinIntegrityTable_Tear.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Tear);
                }
                else
                {
                    var skinIntegrityTable_Tear = new ListSkinIssues();
                    skinIntegrityTable_Tear.keys = lbl_SkinTear;
                    skinIntegrityTable_Tear.values = false;
                    skinIntegrityTable_Tear.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Tear);
                }

                if (cbSkinScars.IsChecked)
                {
                    var skinIntegrityTable_Unusual = new ListSkinIssues();
                    skinIntegrityTable_Unusual.keys = lbl_SkinUnusual;
                    skinIntegrityTable_Unusual.values = true;
                    skinIntegrityTable_Unusual.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Unusual);
                }
                else
                {
                    var skinIntegrityTable_Unusual = new ListSkinIssues();
                    skinIntegrityTable_Unusual.keys = lbl_SkinUnusual;
                    skinIntegrityTable_Unusual.values = false;
                    skinIntegrityTable_Unusual.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Unusual);
                }

                if (cbUlcers.IsChecked)
                {
                    var skinIntegrityTable_Ulcers = new ListSkinIssues();
                    skinIntegrityTable_Ulcers.keys = lbl_SkinUlcers;
                    skinIntegrityTable_Ulcers.values = true;
                    skinIntegrityTable_Ulcers.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Ulcers);
                }
                else
                {
                    var skinIntegrityTable_Ulcers = new ListSkinIssues();
                    skinIntegrityTable_Ulcers.keys = lbl_SkinUlcers;
                    skinIntegrityTable_Ulcers.values = false;
                    skinIntegrityTable_Ulcers.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Ulcers);
                }

                // Unlike the label-keyed rows, this row and the "Other Size" row use fixed literal
                // keys. They are also the only rows that can carry free text in other, and only
                // when the box is ticked.
                if (cbOthersDescribe.IsChecked)
                {
                    var skinIntegrityTable_OthersDescribe = new ListSkinIssues();
                    skinIntegrityTable_OthersDescribe.keys = "Other Describe";
                    skinIntegrityTable_OthersDescribe.values = true;
                    // Null, empty or whitespace-only text is saved as an empty string, so other is
                    // never null in this row.
                    if (!string.IsNullOrWhiteSpace(entryOtherDescribe.Text))
                    {
                        skinIntegrityTable_OthersDescribe.other = entryOtherDescribe.Text;
                    }
                    else
                    {
                        skinIntegrityTable_OthersDescribe.other = string.Empty;
                    }
                    skinIssuesList.Add(skinIntegrityTable_OthersDescribe);
                }
                else
                {
                    var skinIntegrityTable_OthersDescribe = new ListSkinIssues();
                    skinIntegrityTable_OthersDescribe.keys = "Other Describe";
                    skinIntegrityTable_OthersDescribe.values = false;
                    skinIntegrityTable_OthersDescribe.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_OthersDescribe);
                }

                // Each colour gets its own independent row at indices 20 to 25, and nothing here
                // stops several colours from being ticked at once, so more than one colour row can
                // be true.
                if (cbColorNormal.IsChecked)
                {
                    var skinIntegrityTable_Normal = new ListSkinIssues();
                    skinIntegrityTable_Normal.keys = lbl_SkinNormal;
                    skinIntegrityTable_Normal.values = true;
                    skinIntegrityTable_Normal.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Normal);
                }
                else
                {
                    var skinIntegrityTable_Normal = new ListSkinIssues();
                    skinIntegrityTable_Normal.keys = lbl_SkinNormal;
                    skinIntegrityTable_Normal.values = false;
                    skinIntegrityTable_Normal.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Normal);
                }

                if (cbColorPink.IsChecked)
                {
                    var skinIntegrityTable_Pink = new ListSkinIssues();
                    skinIntegrityTable_Pink.keys = lbl_SkinPink;
                    skinIntegrityTable_Pink.values = true;
                    skinIntegrityTable_Pink.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Pink);
                }
                else
                {
                    var skinIntegrityTable_Pink = new ListSkinIssues();
                    skinIntegrityTable_Pink.keys = lbl_SkinPink;
                    skinIntegrityTable_Pink.values = false;
                    skinIntegrityTable_Pink.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Pink);
                }

                if (cbColorRed.IsChecked)
                {
                    var skinIntegrityTable_Red = new ListSkinIssues();
                    skinIntegrityTable_Red.keys = lbl_SkinRed;
                    skinIntegrityTable_Red.values = true;
                    skinIntegrityTable_Red.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Red);
                }
                else
                {
                    var skinIntegrityTable_Red = new ListSkinIssues();
                    skinIntegrityTable_Red.keys = lbl_SkinRed;
                    skinIntegrityTable_Red.values = false;
                    skinIntegrityTable_Red.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Red);
                }

                if (cbColorBlueP.IsChecked)
                {
                    var skinIntegrityTable_PurpleBlue = new ListSkinIssues();
                    skinIntegrityTable_PurpleBlue.keys = lbl_SkinPurpleBlue;
                    skinIntegrityTable_PurpleBlue.values = true;
                    skinIntegrityTable_PurpleBlue.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_PurpleBlue);
                }
                else
                {
                    var skinIntegrityTable_PurpleBlue = new ListSkinIssues();
                    skinIntegrityTable_PurpleBlue.keys = lbl_SkinPurpleBlue;
                    skinIntegrityTable_PurpleBlue.values = false;
                    skinIntegrityTable_PurpleBlue.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_PurpleBlue);
                }

                if (cbColorYellow.IsChecked)
                {
                    var skinIntegrityTable_Yellow = new ListSkinIssues();
                    skinIntegrityTable_Yellow.keys = lbl_SkinYellow;
                    skinIntegrityTable_Yellow.values = true;
                    skinIntegrityTable_Yellow.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Yellow);
                }
                else
                {
                    var skinIntegrityTable_Yellow = new ListSkinIssues();
                    skinIntegrityTable_Yellow.keys = lbl_SkinYellow;
                    skinIntegrityTable_Yellow.values = false;
                    skinIntegrityTable_Yellow.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Yellow);
                }

                if (cbColorBlack.IsChecked)
                {
                    var skinIntegrityTable_Black = new ListSkinIssues();
                    skinIntegrityTable_Black.keys = lbl_SkinBlack;
                    skinIntegrityTable_Black.values = true;
                    skinIntegrityTable_Black.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Black);
                }
                else
                {
                    var skinIntegrityTable_Black = new ListSkinIssues();
                    skinIntegrityTable_Black.keys = lbl_SkinBlack;
                    skinIntegrityTable_Black.values = false;
                    skinIntegrityTable_Black.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Black);
                }

                // The size rows take indices 26 to 28, with the "Other Size" row after them at 29.
                // Like the colours, each size is recorded on its own.
                if (cbSizeQuarter.IsChecked)
                {
                    var skinIntegrityTable_SizeQuarter = new ListSkinIssues();
                    skinIntegrityTable_SizeQuarter.keys = lbl_SkinSizeQuarter;
                    skinIntegrityTable_SizeQuarter.values = true;
                    skinIntegrityTable_SizeQuarter.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_SizeQuarter);
                }
                else
                {
                    var skinIntegrityTable_SizeQuarter = new ListSkinIssues();
                    skinIntegrityTable_SizeQuarter.keys = lbl_SkinSizeQuarter;
                    skinIntegrityTable_SizeQuarter.values = false;
                    skinIntegrityTable_SizeQuarter.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_SizeQuarter);
                }

                if (cbSizeDime.IsChecked)
                {
                    var skinIntegrityTable_SizeDime = new ListSkinIssues();
                    skinIntegrityTable_SizeDime.keys = lbl_SkinSizeDime;
                    skinIntegrityTable_SizeDime.values = true;
                    skinIntegrityTable_SizeDime.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_SizeDime);
                }
                else
                {
                    var skinIntegrityTable_SizeDime = new ListSkinIssues();
                    skinIntegrityTable_SizeDime.keys = lbl_SkinSizeDime;
                    skinIntegrityTable_SizeDime.values = false;
                    skinIntegrityTable_SizeDime.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_SizeDime);
                }

                if (cbSizeNickle.IsChecked)
                {
                    var skinIntegrityTable_SizeNickle = new ListSkinIssues();
                    skinIntegrityTable_SizeNickle.keys = lbl_SkinSizeNickel;
                    skinIntegrityTable_SizeNickle.values = true;
                    skinIntegrityTable_SizeNickle.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_SizeNickle);
                }
                else
                {
                    var skinIntegrityTable_SizeNickle = new ListSkinIssues();
                    skinIntegrityTable_SizeNickle.keys = lbl_SkinSizeNickel;
                    skinIntegrityTable_SizeNickle.values = false;
                    skinIntegrityTable_SizeNickle.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_SizeNickle);
                }


                // Follows the "Other Describe" rule: text from entryOtherSize is kept only when
                // this box is ticked and the text holds a non-whitespace character.
                if (cbSizeOther.IsChecked)
                {
                    var skinIntegrityTable_SizeOther = new ListSkinIssues();
                    skinIntegrityTable_SizeOther.keys = "Other Size";
                    skinIntegrityTable_SizeOther.values = true;
                    if (!string.IsNullOrWhiteSpace(entryOtherSize.Text))
                    {
                        skinIntegrityTable_SizeOther.other = entryOtherSize.Text;
                    }
                    else
                    {
                        skinIntegrityTable_SizeOther.other = string.Empty;
                    }
                    skinIssuesList.Add(skinIntegrityTable_SizeOther);
                }
                else
                {
                    var skinIntegrityTable_SizeOther = new ListSkinIssues();
                    skinIntegrityTable_SizeOther.keys = "Other Size";
                    skinIntegrityTable_SizeOther.values = false;
                    skinIntegrityTable_SizeOther.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_SizeOther);
                }

                // The last seven rows, from ambulation through incontinence, take indices 30 to
                // 36, and each is keyed by its lbl_ label string.
                if (cbAmbulation.IsChecked)
                {
                    var skinIntegrityTable_Ambulation = new ListSkinIssues();
                    skinIntegrityTable_Ambulation.keys = lbl_SkinCheckAmbulation;
                    skinIntegrityTable_Ambulation.values = true;
                    skinIntegrityTable_Ambulation.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Ambulation);
                }
                else
                {
                    var skinIntegrityTable_Ambulation = new ListSkinIssues();
                    skinIntegrityTable_Ambulation.keys = lbl_SkinCheckAmbulation;
                    skinIntegrityTable_Ambulation.values = false;
                    skinIntegrityTable_Ambulation.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Ambulation);
                }

                if (cbTransfer.IsChecked)
                {
                    var skinIntegrityTable_Transfer = new ListSkinIssues();
                    skinIntegrityTable_Transfer.keys = lbl_SkinCheckTransfer;
                    skinIntegrityTable_Transfer.values = true;
                    skinIntegrityTable_Transfer.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Transfer);
                }
                else
                {
                    var skinIntegrityTable_Transfer = new ListSkinIssues();
                    skinIntegrityTable_Transfer.keys = lbl_SkinCheckTransfer;
                    skinIntegrityTable_Transfer.values = false;
                    skinIntegrityTable_Transfer.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Transfer);
                }

                if (cbToiliting.IsChecked)
                {
                    var skinIntegrityTable_Toilting = new ListSkinIssues();
                    skinIntegrityTable_Toilting.keys = lbl_SkinCheckToileting;
                    skinIntegrityTable_Toilting.values = true;
                    skinIntegrityTable_Toilting.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Toilting);
                }
                else
                {
                    var skinIntegrityTable_Toilting = new ListSkinIssues();
                    skinIntegrityTable_Toilting.keys = lbl_SkinCheckToileting;
                    skinIntegrityTable_Toilting.values = false;
                    skinIntegrityTable_Toilting.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Toilting);
                }

                if (cbIndependent.IsChecked)
                {
                    var skinIntegrityTable_CheckIndpt = new ListSkinIssues();
                    skinIntegrityTable_CheckIndpt.keys = lbl_SkinCheckIndepend;
                    skinIntegrityTable_CheckIndpt.values = true;
                    skinIntegrityTable_CheckIndpt.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_CheckIndpt);
                }
                else
                {
                    var skinIntegrityTable_CheckIndpt = new ListSkinIssues();
                    skinIntegrityTable_CheckIndpt.keys = lbl_SkinCheckIndepend;
                    skinIntegrityTable_CheckIndpt.values = false;
                    skinIntegrityTable_CheckIndpt.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_CheckIndpt);
                }

                if (cbDepend.IsChecked)
                {
                    var skinIntegrityTable_CheckDepand = new ListSkinIssues();
                    skinIntegrityTable_CheckDepand.keys = lbl_SkinCheckDepend;
                    skinIntegrityTable_CheckDepand.values = true;
                    skinIntegrityTable_CheckDepand.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_CheckDepand);
                }
                else
                {
                    var skinIntegrityTable_CheckDepand = new ListSkinIssues();
                    skinIntegrityTable_CheckDepand.keys = lbl_SkinCheckDepend;
                    skinIntegrityTable_CheckDepand.values = false;
                    skinIntegrityTable_CheckDepand.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_CheckDepand);
                }

                if (cbContienence.IsChecked)
                {
                    var skinIntegrityTable_Continence = new ListSkinIssues();
                    skinIntegrityTable_Continence.keys = lbl_SkinContinence;
                    skinIntegrityTable_Continence.values = true;
                    skinIntegrityTable_Continence.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Continence);
                }
                else
                {
                    var skinIntegrityTable_Continence = new ListSkinIssues();
                    skinIntegrityTable_Continence.keys = lbl_SkinContinence;
                    skinIntegrityTable_Continence.values = false;
                    skinIntegrityTable_Continence.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Continence);
                }

                if (cbInContinence.IsChecked)
                {
                    var skinIntegrityTable_Incontinient = new ListSkinIssues();
                    skinIntegrityTable_Incontinient.keys = lbl_SkinInContinence;
                    skinIntegrityTable_Incontinient.values = true;
                    skinIntegrityTable_Incontinient.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Incontinient);
                }
                else
                {
                    var skinIntegrityTable_Incontinient = new ListSkinIssues();
                    skinIntegrityTable_Incontinient.keys = lbl_SkinInContinence;
                    skinIntegrityTable_Incontinient.values = false;
                    skinIntegrityTable_Incontinient.other = string.Empty;
                    skinIssuesList.Add(skinIntegrityTable_Incontinient);
                }

                // Only NetworkAccess.Internet takes the network path. Any other value, including a
                // constrained or unknown connection, stores the form locally and never attempts a
                // post.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // A client is created and disposed on each save, so nothing from an earlier
                    // request carries over.
                    using (HttpClient cl = new HttpClient())
                    {
                        var requestData = new ReqSkinIntegrity();
                        JObject jsonObj = new JObject();
                        // The four identifiers come from the shift entry at indexValue, and
                        // careClientUUID is filled from that entry's uuid field.
                        requestData.caregiverUUID = shiftDetails_List[indexValue].caregiverUUID;
                        requestData.appointmentId = shiftDetails_List[indexValue].appointmentId;
                        requestData.careClientUUID = shiftDetails_List[indexValue].uuid;
                        requestData.loginUUID = shiftDetails_List[indexValue].loginUUID;

                        // Blank comment and intake texts are not assigned, so those request
                        // properties keep the values ReqSkinIntegrity starts with. The offline
                        // branch, by contrast, copies all three texts exactly as they are.
                        if (!string.IsNullOrWhiteSpace(editorComments.Text))
                        {
                            requestData.comments = editorComments.Text;
                        }
                        if (!string.IsNullOrWhiteSpace(intakeText.Text))
                        {
                            requestData.skinIntake = intakeText.Text;
                        }
                        if (!string.IsNullOrWhiteSpace(notIntakeText.Text))
                        {
                            requestData.skinNotIntake = notIntakeText.Text;
                        }

                        // The request carries the same list object built in OnSaveClicked and
                        // above, so it is serialised with the fourteen body areas first and the 23
                        // check-box rows after them.
                        requestData.list = skinIssuesList;

                        // The busy indicator appears only once the request is fully built. It is
                        // hidden again after the alert on either outcome, or in the catch if
                        // anything throws.
                        indicatorLayout.IsVisible = true;

                        // The same JSON string is posted and also passed to both analytics calls,
                        // so the logged request always matches what was sent.
                        string reqJSON = JsonConvert.SerializeObject(requestData);
                        var content = new StringContent(reqJSON, Encoding.UTF8, "application/json");
                        // A transport failure such as a timeout or DNS error throws from PostAsync
                        // rather than returning a status. It is handled by the catch, which shows
                        // a failure alert.
                        var request = await cl.PostAsync(Constants.baseUrl + "/SkinIntegrityWS/addSkinIntegrityDetail", content);

                        // The first analytics call records the status code before any body is
                        // read. A second call after a successful read adds the response body.
                        Utils.Segment_Analytics.Segment_Webservice("/SkinIntegrityWS/addSkinIntegrityDetail", "", request.StatusCode.ToString() ?? "", reqJSON);

                        // Any non-success status, for example 400 or 500, shows the failure alert
                        // and keeps the page open without reading the body.
                        if (request.IsSuccessStatusCode)
                        {
                            await DisplayAlert(alert_success, "Data saved successfully", "Ok");

                            request.EnsureSuccessStatusCode();
                            var response = await request.Content.ReadAsStringAsync();
                            JsonResponse_GetCLOQuestions jsonResponseRequest = JsonConvert.DeserializeObject<JsonResponse_GetCLOQuestions>(response);

                            Utils.Segment_Analytics.Segment_Webservice("/SkinIntegrityWS/addSkinIntegrityDetail", request.StatusCode.ToString() ?? "", response, reqJSON);

                            // The page is left only after the success alert is dismissed, and the
                            // indicator is then hidden on the page that was just popped.
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            await DisplayAlert("Failed", "Data not saved", "Ok");
                        }

                        indicatorLayout.IsVisible = false;
                    }
                }
                else
                {
                    // The offline record mirrors the request: the same four identifiers from the
                    // shift entry, the three texts and the same row list.
                    var skinIntegrityObj = new SkinIntegrityTable
                    {
                        AppointmentId = shiftDetails_List[indexValue].appointmentId,
                        CareClientUUID = shiftDetails_List[indexValue].uuid,
                        CaregiverUUID = shiftDetails_List[indexValue].caregiverUUID,
                        LoginUUID = shiftDetails_List[indexValue].loginUUID,
                        Comments = editorComments.Text,
                        SkinIntake = intakeText.Text,
                        SkinNotIntake = notIntakeText.Text,
                        ListSkinIssues = skinIssuesList
                    };
                    // If storing throws, no success alert is shown, and the catch reports the
                    // failure and keeps the page open instead.
                    await dbOffline.AddSkinIntegrityData(skinIntegrityObj);

                    await DisplayAlert(alert_success, "Data saved successfully", "Ok");
                    await Navigation.PopAsync();
                }
            }
            catch (Exception e)
            {
                // Any exception ends up here, whether it comes from indexing, the network,
                // deserialising or the local store. The indicator is hidden, the details are
                // reported, a failure alert is shown and the page stays open.
                indicatorLayout.IsVisible = false;

                // The event is tracked under LocalDB.Settings.MobilePhone with the stack trace,
                // the message and fixed class and method names. The property keys end in a space
                // as written, so anything that queries these events must use that exact spelling.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ",e.StackTrace},
                    {"Exception Message ",e.Message},
                    {"Exception Class ","SkinIntegrityForm"},
                    {"Exception Method ","addDataRequest"}
                });

                // The page is not popped, so the entered values remain. Tapping save again
                // rebuilds the row list from scratch.
                await DisplayAlert("Failed", "Data not saved", "Ok");
            }
        }
    }
}
