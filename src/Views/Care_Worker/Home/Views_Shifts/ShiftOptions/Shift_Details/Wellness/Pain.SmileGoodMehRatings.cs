/*
 * Records a pain rating for each body part on the Pain page when one of the five face icons in a
 * row is tapped. Each handler writes a localized label into that body part's string field on the
 * shared partial class. It then redraws the row so the tapped face shows its plain image and the
 * other four show their "_first" images. The number at the end of a handler's name matches the
 * suffix on its row's icon names. Failures are sent to Segment analytics under the stored phone
 * number; the smile group swallows them, while the good and meh groups rethrow.
 */
using Garsania.LocalDB;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

using Segment;
using Segment.Model;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    #region Casting By Smile


    public partial class Pain : ContentPage
    {

        /// <summary>
        /// Row 11 smile handler: stores lbl_Rad in strFootLeft and marks the smile face as selected
        /// on row 11. The signature fits a Xamarin.Forms event handler, and neither sender nor args
        /// is read, so any control wired to it gives the same result.
        /// </summary>
        void MoodSmile11(object sender, EventArgs args)
        {
            // The label is assigned before any icon. If setting an image throws, strFootLeft
            // already holds the new rating while the row may show a mix of old and new images.
            try
            {
                strFootLeft = Garsania.Resources.AppResources.lbl_Rad;
                // A string assigned to Source converts implicitly to a file image source. Only the
                // tapped face gets its plain file name and the other four get "_first" names, so
                // one face per row looks selected.
                icon_smile_mood11.Source = "smile.png";
                icon_good_mood11.Source = "good_first.png";
                icon_meh_mood11.Source = "meh_first.png";
                // "Bad_first.png" starts with a capital B in every handler, unlike the other
                // names, and is used exactly as written to find the bundled image.
                icon_bad_mood11.Source = "Bad_first.png";
                icon_awful_mood11.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                // Sends a Segment "Exception" event with Settings.MobilePhone as the user id.
                // Every property key ends in a space, so anything reading these events must match
                // the key including that space.
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                // The value returned by GetBaseException is not used and nothing is rethrown, so
                // in the smile group a failure ends here and the tap keeps whatever state it had
                // reached.
                ex.GetBaseException();

            }
        }
        /// <summary>
        /// Row 12 smile handler: strBack gets lbl_Rad and the five icons with suffix 12 are redrawn
        /// the same way as row 11.
        /// </summary>
        void MoodSmile12(object sender, EventArgs args)
        {
            try
            {
                // A later tap on another face in row 12 overwrites this field, so it holds only
                // the most recent choice and keeps no history.
                strBack = Garsania.Resources.AppResources.lbl_Rad;
                icon_smile_mood12.Source = "smile.png";
                icon_good_mood12.Source = "good_first.png";
                icon_meh_mood12.Source = "meh_first.png";
                icon_bad_mood12.Source = "Bad_first.png";
                icon_awful_mood12.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                // "Pain" is written here as a literal rather than taken from the type, so these
                // reports are labelled Pain wherever the handler is called from.
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                           , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                // As in row 11, the exception is not rethrown and never reaches the code that
                // raised the event.
                ex.GetBaseException();

            }
        }

        /// <summary>
        /// Row 13 smile handler for strHipsRight. What ties a tap to its five images is the icon
        /// suffix 13, not the field name.
        /// </summary>
        void MoodSmile13(object sender, EventArgs args)
        {
            try
            {
                // Example: tapping smile and then good on row 13 runs this handler and then
                // MoodGood13, leaving strHipsRight equal to lbl_Good and only icon_good_mood13
                // showing "good.png".
                strHipsRight = Garsania.Resources.AppResources.lbl_Rad;
                icon_smile_mood13.Source = "smile.png";
                icon_good_mood13.Source = "good_first.png";
                icon_meh_mood13.Source = "meh_first.png";
                icon_bad_mood13.Source = "Bad_first.png";
                icon_awful_mood13.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                // Same analytics report as the other smile handlers, keyed by the phone number
                // stored in Settings.
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                // Swallowed like the rest of the smile group, so a failed redraw on row 13 gives
                // no sign to the user.
                ex.GetBaseException();

            }
        }

        /// <summary>
        /// Row 14 smile handler for strHipsLeft, the last row handled in the smile group.
        /// </summary>
        void MoodSmile14(object sender, EventArgs args)
        {
            try
            {
                // lbl_Rad is the label this group stores, while the good and meh groups store
                // lbl_Good and lbl_Meh in the same fields.
                strHipsLeft = Garsania.Resources.AppResources.lbl_Rad;
                icon_smile_mood14.Source = "smile.png";
                icon_good_mood14.Source = "good_first.png";
                icon_meh_mood14.Source = "meh_first.png";
                icon_bad_mood14.Source = "Bad_first.png";
                icon_awful_mood14.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                // The exception stops here, as in the other three smile handlers.
                ex.GetBaseException();

            }
        }

        #endregion

        #region Casting by GOOD

        /// <summary>
        /// Row 1 good handler: strShoulderRight gets lbl_Good, icon_good_mood1 shows "good.png",
        /// and the smile, meh, bad and awful faces go back to their "_first" images.
        /// </summary>
        void MoodGood1(object sender, EventArgs args)
        {
            try
            {
                strShoulderRight = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood1.Source = "good.png";
                // On rows run by the good and meh handlers, the smile face is reset to
                // "smile_first.png", its unselected image.
                icon_smile_mood1.Source = "smile_first.png";
                icon_meh_mood1.Source = "meh_first.png";
                icon_bad_mood1.Source = "Bad_first.png";
                icon_awful_mood1.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                // Unlike the smile group, the good and meh handlers rethrow after reporting, so
                // the exception leaves the handler and goes to the code that raised the event.
                throw ex;
            }
        }

        /// <summary>
        /// Row 2 good handler for strShoulderLeft. It follows the row 1 pattern with suffix 2.
        /// </summary>
        void MoodGood2(object sender, EventArgs args)
        {
            try
            {
                strShoulderLeft = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood2.Source = "good.png";
                icon_smile_mood2.Source = "smile_first.png";
                icon_meh_mood2.Source = "meh_first.png";
                icon_bad_mood2.Source = "Bad_first.png";
                icon_awful_mood2.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                // Rethrows after reporting, like every good handler.
                throw ex;
            }
        }

        /// <summary>
        /// Row 3 good handler for strElbowRight.
        /// </summary>
        void MoodGood3(object sender, EventArgs args)
        {
            try
            {
                // The field is set first, so a failure in the icon updates below still leaves the
                // new rating stored before the exception is rethrown.
                strElbowRight = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood3.Source = "good.png";
                icon_smile_mood3.Source = "smile_first.png";
                icon_meh_mood3.Source = "meh_first.png";
                icon_bad_mood3.Source = "Bad_first.png";
                icon_awful_mood3.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 4 good handler for strElbowLeft.
        /// </summary>
        void MoodGood4(object sender, EventArgs args)
        {
            try
            {
                strElbowLeft = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood4.Source = "good.png";
                icon_smile_mood4.Source = "smile_first.png";
                icon_meh_mood4.Source = "meh_first.png";
                icon_bad_mood4.Source = "Bad_first.png";
                icon_awful_mood4.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 5 good handler for strChest, the one row among 1 to 10 whose field has no left or
        /// right pair.
        /// </summary>
        void MoodGood5(object sender, EventArgs args)
        {
            try
            {
                strChest = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood5.Source = "good.png";
                icon_smile_mood5.Source = "smile_first.png";
                icon_meh_mood5.Source = "meh_first.png";
                icon_bad_mood5.Source = "Bad_first.png";
                icon_awful_mood5.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                // The exception is rethrown after tracking, so an error on row 5 is reported and
                // also leaves this handler.
                throw ex;
            }
        }

        /// <summary>
        /// Row 6 good handler for strHandRight.
        /// </summary>
        void MoodGood6(object sender, EventArgs args)
        {
            try
            {
                strHandRight = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood6.Source = "good.png";
                icon_smile_mood6.Source = "smile_first.png";
                icon_meh_mood6.Source = "meh_first.png";
                icon_bad_mood6.Source = "Bad_first.png";
                icon_awful_mood6.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 7 good handler for strHandLeft.
        /// </summary>
        void MoodGood7(object sender, EventArgs args)
        {
            try
            {

                // The same field is written by MoodMeh7, so whichever of the two ran last decides
                // the stored value.
                strHandLeft = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood7.Source = "good.png";
                icon_smile_mood7.Source = "smile_first.png";
                icon_meh_mood7.Source = "meh_first.png";
                icon_bad_mood7.Source = "Bad_first.png";
                icon_awful_mood7.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 8 good handler for strKneeRight.
        /// </summary>
        void MoodGood8(object sender, EventArgs args)
        {
            try
            {
                strKneeRight = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood8.Source = "good.png";
                icon_smile_mood8.Source = "smile_first.png";
                icon_meh_mood8.Source = "meh_first.png";
                icon_bad_mood8.Source = "Bad_first.png";
                icon_awful_mood8.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 9 good handler for strKneeLeft.
        /// </summary>
        void MoodGood9(object sender, EventArgs args)
        {
            try
            {
                strKneeLeft = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood9.Source = "good.png";
                icon_smile_mood9.Source = "smile_first.png";
                icon_meh_mood9.Source = "meh_first.png";
                icon_bad_mood9.Source = "Bad_first.png";
                icon_awful_mood9.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 10 good handler for strFootRight.
        /// </summary>
        void MoodGood10(object sender, EventArgs args)
        {
            try
            {
                strFootRight = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood10.Source = "good.png";
                icon_smile_mood10.Source = "smile_first.png";
                icon_meh_mood10.Source = "meh_first.png";
                icon_bad_mood10.Source = "Bad_first.png";
                icon_awful_mood10.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 11 good handler. It writes the same strFootLeft as MoodSmile11, so the last face
        /// tapped on row 11 wins.
        /// </summary>
        void MoodGood11(object sender, EventArgs args)
        {
            try
            {

                strFootLeft = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood11.Source = "good.png";
                // Resetting the smile icon here undoes the "smile.png" that MoodSmile11 may have
                // set, so only one face on row 11 looks selected.
                icon_smile_mood11.Source = "smile_first.png";
                icon_meh_mood11.Source = "meh_first.png";
                icon_bad_mood11.Source = "Bad_first.png";
                icon_awful_mood11.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                // Unlike MoodSmile11 on the same row, this handler rethrows, so error handling on
                // row 11 depends on which face was tapped.
                throw ex;
            }
        }

        /// <summary>
        /// Row 12 good handler for strBack, paired with MoodSmile12 on the same field and icons.
        /// </summary>
        void MoodGood12(object sender, EventArgs args)
        {
            try
            {

                strBack = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood12.Source = "good.png";
                icon_smile_mood12.Source = "smile_first.png";
                icon_meh_mood12.Source = "meh_first.png";
                icon_bad_mood12.Source = "Bad_first.png";
                icon_awful_mood12.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 13 good handler for strHipsRight.
        /// </summary>
        void MoodGood13(object sender, EventArgs args)
        {
            try
            {

                strHipsRight = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood13.Source = "good.png";
                icon_smile_mood13.Source = "smile_first.png";
                icon_meh_mood13.Source = "meh_first.png";
                icon_bad_mood13.Source = "Bad_first.png";
                icon_awful_mood13.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 14 good handler for strHipsLeft, the last good handler.
        /// </summary>
        void MoodGood14(object sender, EventArgs args)
        {
            try
            {
                strHipsLeft = Garsania.Resources.AppResources.lbl_Good;
                icon_good_mood14.Source = "good.png";
                icon_smile_mood14.Source = "smile_first.png";
                icon_meh_mood14.Source = "meh_first.png";
                icon_bad_mood14.Source = "Bad_first.png";
                icon_awful_mood14.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                                       , "Exception"
                                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        #endregion

        #region Casting By MEH

        /// <summary>
        /// Row 1 meh handler: strShoulderRight gets lbl_Meh and icon_meh_mood1 shows "meh.png". It
        /// shares the field and the five icons with MoodGood1.
        /// </summary>
        void MoodMeh1(object sender, EventArgs args)
        {
            try
            {

                strShoulderRight = Garsania.Resources.AppResources.lbl_Meh;
                icon_meh_mood1.Source = "meh.png";
                icon_smile_mood1.Source = "smile_first.png";
                // The good face reverts to "good_first.png", which undoes a previous MoodGood1 tap
                // on this row.
                icon_good_mood1.Source = "good_first.png";
                icon_bad_mood1.Source = "Bad_first.png";
                icon_awful_mood1.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                       , "Exception"
                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                // Rethrows after reporting, as in the good group.
                throw ex;
            }
        }

        /// <summary>
        /// Row 2 meh handler for strShoulderLeft.
        /// </summary>
        void MoodMeh2(object sender, EventArgs args)
        {
            try
            {

                strShoulderLeft = Garsania.Resources.AppResources.lbl_Meh;
                icon_meh_mood2.Source = "meh.png";
                icon_smile_mood2.Source = "smile_first.png";
                icon_good_mood2.Source = "good_first.png";
                icon_bad_mood2.Source = "Bad_first.png";
                icon_awful_mood2.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                       , "Exception"
                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 3 meh handler for strElbowRight.
        /// </summary>
        void MoodMeh3(object sender, EventArgs args)
        {
            try
            {

                strElbowRight = Garsania.Resources.AppResources.lbl_Meh;
                icon_meh_mood3.Source = "meh.png";
                icon_smile_mood3.Source = "smile_first.png";
                icon_good_mood3.Source = "good_first.png";
                icon_bad_mood3.Source = "Bad_first.png";
                icon_awful_mood3.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                       , "Exception"
                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 4 meh handler for strElbowLeft.
        /// </summary>
        void MoodMeh4(object sender, EventArgs args)
        {
            try
            {
                strElbowLeft = Garsania.Resources.AppResources.lbl_Meh;
                icon_meh_mood4.Source = "meh.png";
                icon_smile_mood4.Source = "smile_first.png";
                icon_good_mood4.Source = "good_first.png";
                icon_bad_mood4.Source = "Bad_first.png";
                icon_awful_mood4.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                       , "Exception"
                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 5 meh handler for strChest. Example: good then meh on row 5 leaves strChest equal to
        /// lbl_Meh and icon_good_mood5 back on "good_first.png".
        /// </summary>
        void MoodMeh5(object sender, EventArgs args)
        {
            try
            {
                strChest = Garsania.Resources.AppResources.lbl_Meh;
                icon_meh_mood5.Source = "meh.png";
                icon_smile_mood5.Source = "smile_first.png";
                icon_good_mood5.Source = "good_first.png";
                icon_bad_mood5.Source = "Bad_first.png";
                icon_awful_mood5.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                       , "Exception"
                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 6 meh handler for strHandRight.
        /// </summary>
        void MoodMeh6(object sender, EventArgs args)
        {
            try
            {
                strHandRight = Garsania.Resources.AppResources.lbl_Meh;
                icon_meh_mood6.Source = "meh.png";
                icon_smile_mood6.Source = "smile_first.png";
                icon_good_mood6.Source = "good_first.png";
                icon_bad_mood6.Source = "Bad_first.png";
                icon_awful_mood6.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                       , "Exception"
                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Row 7 meh handler for strHandLeft, the last handler in the meh group.
        /// </summary>
        void MoodMeh7(object sender, EventArgs args)
        {
            try
            {

                strHandLeft = Garsania.Resources.AppResources.lbl_Meh;
                icon_meh_mood7.Source = "meh.png";
                icon_smile_mood7.Source = "smile_first.png";
                icon_good_mood7.Source = "good_first.png";
                icon_bad_mood7.Source = "Bad_first.png";
                icon_awful_mood7.Source = "awful_first.png";
            }

            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone
                       , "Exception"
                       , new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                // The exception is rethrown after the analytics call, as in every good and meh
                // handler.
                throw ex;
            }
        }



        #endregion


    }
}
