/*
 * Handles the "awful" pain rating for the body-area rows numbered 5 to 14 on the Pain page, plus
 * the page's save button. Each rating handler stores the localized Awful label in that row's
 * string field and swaps the row's five icon images so only the awful icon shows its active image.
 * The str fields are part of the partial class's shared state, so a later tap on another rating in
 * the same row can overwrite them. Every handler reports exceptions to Segment analytics under
 * Settings.MobilePhone. Rating handlers rethrow after reporting; the save handler does not.
 */
using System;
using Garsania.LocalDB;
using Garsania.Resources;
using Segment;
using Segment.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    public partial class Pain : ContentPage
    {
        /// <summary>
        /// Row 5 (strChest): picking awful here changes only row 5's field and icons, so other rows
        /// keep their current ratings.
        /// </summary>
        void MoodAwful5(object sender, EventArgs args)
        {
            try
            {
                // The stored value is the localized label text, not a code, so what is kept
                // follows the device language in use at tap time.
                strChest = AppResources.lbl_Awful;
                // The chosen face gets its plain image name, and the other four get their "_first"
                // variant, so only the awful face looks selected. For example, after a tap on row
                // 5, only icon_awful_mood5 shows "awful.png".
                icon_awful_mood5.Source = "awful.png";
                // All four non-selected icons are reset, not just the one picked before, so the
                // row looks right whatever its previous choice was.
                icon_smile_mood5.Source = "smile_first.png";
                icon_good_mood5.Source = "good_first.png";
                icon_meh_mood5.Source = "meh_first.png";
                icon_bad_mood5.Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                // The event is keyed by the phone number in Settings and carries the stack trace,
                // message and class name. The property keys end in a space, so any query on these
                // events must use them exactly as written.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", $"{nameof(Pain)}"}
                });
                // Reporting happens first, so the exception reaches analytics even though it then
                // propagates out of the event handler to Xamarin.Forms.
                throw ex;
            }
        }

        /// <summary>
        /// Row 6 (strHandRight) follows the same steps as row 5: it sets the field to the awful
        /// label and the awful icon to its active image.
        /// </summary>
        void MoodAwful6(object sender, EventArgs args)
        {
            try
            {
                // Only strHandRight changes, so a rating already chosen for the left hand in row 7
                // is untouched.
                strHandRight = AppResources.lbl_Awful;
                icon_awful_mood6.Source = "awful.png";
                icon_smile_mood6.Source = "smile_first.png";
                icon_good_mood6.Source = "good_first.png";
                icon_meh_mood6.Source = "meh_first.png";
                icon_bad_mood6.Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", $"{nameof(Pain)}"}
                });
                throw ex;
            }
        }

        /// <summary>
        /// Row 7 (strHandLeft) uses the same pattern, with its icons suffixed 7.
        /// </summary>
        void MoodAwful7(object sender, EventArgs args)
        {
            try
            {
                strHandLeft = AppResources.lbl_Awful;
                icon_awful_mood7.Source = "awful.png";
                icon_smile_mood7.Source = "smile_first.png";
                icon_good_mood7.Source = "good_first.png";
                icon_meh_mood7.Source = "meh_first.png";
                icon_bad_mood7.Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", $"{nameof(Pain)}"}
                });
                throw ex;
            }
        }

        /// <summary>
        /// Row 8 (strKneeRight) handles the awful tap for the right knee. Its field and its mood8
        /// icons are updated together so the two stay in step.
        /// </summary>
        void MoodAwful8(object sender, EventArgs args)
        {
            try
            {
                strKneeRight = AppResources.lbl_Awful;
                icon_awful_mood8.Source = "awful.png";
                icon_smile_mood8.Source = "smile_first.png";
                icon_good_mood8.Source = "good_first.png";
                icon_meh_mood8.Source = "meh_first.png";
                icon_bad_mood8.Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", $"{nameof(Pain)}"}
                });
                throw ex;
            }
        }

        /// <summary>
        /// Row 9 (strKneeLeft) handles the awful tap for the left knee, using the mood9 icons.
        /// </summary>
        void MoodAwful9(object sender, EventArgs args)
        {
            try
            {
                strKneeLeft = AppResources.lbl_Awful;
                icon_awful_mood9.Source = "awful.png";
                icon_smile_mood9.Source = "smile_first.png";
                icon_good_mood9.Source = "good_first.png";
                icon_meh_mood9.Source = "meh_first.png";
                icon_bad_mood9.Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", $"{nameof(Pain)}"}
                });
                throw ex;
            }
        }

        /// <summary>
        /// Row 10 (strFootRight) handles the awful tap for the right foot, using the mood10 icons.
        /// </summary>
        void MoodAwful10(object sender, EventArgs args)
        {
            try
            {
                strFootRight = AppResources.lbl_Awful;
                icon_awful_mood10.Source = "awful.png";
                icon_smile_mood10.Source = "smile_first.png";
                icon_good_mood10.Source = "good_first.png";
                icon_meh_mood10.Source = "meh_first.png";
                icon_bad_mood10.Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", $"{nameof(Pain)}"}
                });
                throw ex;
            }
        }

        /// <summary>
        /// Row 11 (strFootLeft) handles the awful tap for the left foot, using the mood11 icons.
        /// </summary>
        void MoodAwful11(object sender, EventArgs args)
        {
            try
            {
                strFootLeft = AppResources.lbl_Awful;
                icon_awful_mood11.Source = "awful.png";
                icon_smile_mood11.Source = "smile_first.png";
                icon_good_mood11.Source = "good_first.png";
                icon_meh_mood11.Source = "meh_first.png";
                icon_bad_mood11.Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", $"{nameof(Pain)}"}
                });
                throw ex;
            }
        }

        /// <summary>
        /// Row 12 (strBack) follows the same pattern. The back has a single row, with no right and
        /// left pair.
        /// </summary>
        void MoodAwful12(object sender, EventArgs args)
        {
            try
            {
                strBack = AppResources.lbl_Awful;
                icon_awful_mood12.Source = "awful.png";
                icon_smile_mood12.Source = "smile_first.png";
                icon_good_mood12.Source = "good_first.png";
                icon_meh_mood12.Source = "meh_first.png";
                icon_bad_mood12.Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", $"{nameof(Pain)}"}
                });
                throw ex;
            }
        }

        /// <summary>
        /// Row 13 (strHipsRight) handles the awful tap for the right hip, using the mood13 icons.
        /// </summary>
        void MoodAwful13(object sender, EventArgs args)
        {
            try
            {
                strHipsRight = AppResources.lbl_Awful;
                icon_awful_mood13.Source = "awful.png";
                icon_smile_mood13.Source = "smile_first.png";
                icon_good_mood13.Source = "good_first.png";
                icon_meh_mood13.Source = "meh_first.png";
                icon_bad_mood13.Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", $"{nameof(Pain)}"}
                });
                throw ex;
            }
        }

        /// <summary>
        /// Row 14 (strHipsLeft) is the last row here. Adding a row means adding a matching field,
        /// five icons and a handler with the same image names.
        /// </summary>
        void MoodAwful14(object sender, EventArgs args)
        {
            try
            {
                strHipsLeft = AppResources.lbl_Awful;
                icon_awful_mood14.Source = "awful.png";
                // The row is fully reset: four "_first" images and one active image. Setting fewer
                // of them would leave a previous selection still showing.
                icon_smile_mood14.Source = "smile_first.png";
                icon_good_mood14.Source = "good_first.png";
                icon_meh_mood14.Source = "meh_first.png";
                icon_bad_mood14.Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", $"{nameof(Pain)}"}
                });
                throw ex;
            }
        }

        /// <summary>
        /// Unlike the rating handlers, a failed save is not rethrown: CallServiceSaveData reports it
        /// and shows the alert itself, so the page stays as it was.
        /// </summary>
        void ClickedSave(object sender, EventArgs e)
        {
            // Save reads whatever the str fields hold at the moment of the tap, so ratings chosen
            // after it are not included.
            try
            {
                CallServiceSaveData();
            }
            catch (Exception ex)
            {
                // The exception is reported and then swallowed, so the page stays open and the
                // user can tap save again.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", $"{nameof(Pain)}"}
                });
            }
        }
    }
}
