/*
 * Handles the Pain page's meh, bad and awful rating taps for each body part. Each handler writes a
 * rating label from AppResources into that body part's string field and swaps the five icon images
 * in the matching numbered row: the chosen rating shows its plain image and the other four show
 * their "_first" image. The number in a handler's name links the icon fields to the body-part
 * field, so 8 is strKneeRight with icon_*_mood8 and 12 is strBack with icon_*_mood12. The handlers
 * share only those fields, so they may run in any order and the latest tap for a row wins. Any
 * exception is reported to Segment analytics under the phone number from local settings and then
 * thrown again.
 */
using Garsania.Resources;
using Segment;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    public partial class Pain : ContentPage
    {
        /// <summary>
        /// Meh for row 8 (strKneeRight); sender and args are unused, so the same method can serve
        /// any event that passes this handler signature.
        /// </summary>
        void MoodMeh8(object sender, EventArgs args)
        {
            // The body-part field is written before the icons, so if a cast or image assignment
            // throws, strKneeRight already holds the Meh label while some row 8 icons may still
            // show the earlier choice.
            try
            {

                // The stored value comes from AppResources rather than a literal, so any code that
                // reads strKneeRight should compare it with AppResources.lbl_Meh, not with fixed
                // text.
                strKneeRight = AppResources.lbl_Meh;
                ((Image)icon_meh_mood8).Source = "meh.png";
                ((Image)icon_smile_mood8).Source = "smile_first.png";
                ((Image)icon_good_mood8).Source = "good_first.png";
                ((Image)icon_bad_mood8).Source = "Bad_first.png";
                ((Image)icon_awful_mood8).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                // Reports an "Exception" event keyed by LocalDB.Settings.MobilePhone, with the
                // stack trace, the message and the class name "Pain" as properties; each property
                // key ends with a space, so queries over these events must use the keys exactly as
                // written.
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                // Track is called before the throw, so the event is recorded even though the
                // handler still fails for whatever raised it.
                throw ex;
            }
        }

        /// <summary>
        /// Meh for row 9, which pairs the icon_*_mood9 images with strKneeLeft.
        /// </summary>
        void MoodMeh9(object sender, EventArgs args)
        {
            try
            {
                strKneeLeft = AppResources.lbl_Meh;
                ((Image)icon_meh_mood9).Source = "meh.png";
                ((Image)icon_smile_mood9).Source = "smile_first.png";
                ((Image)icon_good_mood9).Source = "good_first.png";
                ((Image)icon_bad_mood9).Source = "Bad_first.png";
                ((Image)icon_awful_mood9).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                // The properties do not include the row or the handler name, so only the stack
                // trace shows which of these handlers failed.
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Meh for row 10 (strFootRight).
        /// </summary>
        void MoodMeh10(object sender, EventArgs args)
        {
            try
            {
                // The (Image) casts throw InvalidCastException if an icon field holds another view
                // type; the catch below handles it like any other failure, after strFootRight has
                // already been set.
                strFootRight = AppResources.lbl_Meh;
                ((Image)icon_meh_mood10).Source = "meh.png";
                ((Image)icon_smile_mood10).Source = "smile_first.png";
                ((Image)icon_good_mood10).Source = "good_first.png";
                ((Image)icon_bad_mood10).Source = "Bad_first.png";
                ((Image)icon_awful_mood10).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Meh for row 11 (strFootLeft).
        /// </summary>
        void MoodMeh11(object sender, EventArgs args)
        {
            try
            {
                strFootLeft = AppResources.lbl_Meh;
                ((Image)icon_meh_mood11).Source = "meh.png";
                ((Image)icon_smile_mood11).Source = "smile_first.png";
                ((Image)icon_good_mood11).Source = "good_first.png";
                ((Image)icon_bad_mood11).Source = "Bad_first.png";
                ((Image)icon_awful_mood11).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Meh for row 12, which uses the single strBack field; the back has no left and right
        /// pair.
        /// </summary>
        void MoodMeh12(object sender, EventArgs args)
        {
            try
            {
                strBack = AppResources.lbl_Meh;
                ((Image)icon_meh_mood12).Source = "meh.png";
                ((Image)icon_smile_mood12).Source = "smile_first.png";
                ((Image)icon_good_mood12).Source = "good_first.png";
                ((Image)icon_bad_mood12).Source = "Bad_first.png";
                ((Image)icon_awful_mood12).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Meh for row 13 (strHipsRight).
        /// </summary>
        void MoodMeh13(object sender, EventArgs args)
        {
            try
            {
                strHipsRight = AppResources.lbl_Meh;
                ((Image)icon_meh_mood13).Source = "meh.png";
                ((Image)icon_smile_mood13).Source = "smile_first.png";
                ((Image)icon_good_mood13).Source = "good_first.png";
                ((Image)icon_bad_mood13).Source = "Bad_first.png";
                ((Image)icon_awful_mood13).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Meh for row 14 (strHipsLeft), the highest row number these handlers use.
        /// </summary>
        void MoodMeh14(object sender, EventArgs args)
        {
            try
            {
                strHipsLeft = AppResources.lbl_Meh;
                ((Image)icon_meh_mood14).Source = "meh.png";
                ((Image)icon_smile_mood14).Source = "smile_first.png";
                ((Image)icon_good_mood14).Source = "good_first.png";
                ((Image)icon_bad_mood14).Source = "Bad_first.png";
                ((Image)icon_awful_mood14).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Bad for row 1 (strShoulderRight). The five assignments match the Meh handlers with the
        /// meh and bad roles swapped: bad gets "Bad.png" and meh drops to "meh_first.png".
        /// </summary>
        void MoodBad1(object sender, EventArgs args)
        {
            try
            {
                // The bad image names start with a capital B, unlike the other icons; keep the
                // file names exactly as written, since they are the image lookup keys.
                strShoulderRight = AppResources.lbl_Bad;
                ((Image)icon_bad_mood1).Source = "Bad.png";
                ((Image)icon_smile_mood1).Source = "smile_first.png";
                ((Image)icon_good_mood1).Source = "good_first.png";
                ((Image)icon_meh_mood1).Source = "meh_first.png";
                ((Image)icon_awful_mood1).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Bad for row 2 (strShoulderLeft).
        /// </summary>
        void MoodBad2(object sender, EventArgs args)
        {
            try
            {
                strShoulderLeft = AppResources.lbl_Bad;
                ((Image)icon_bad_mood2).Source = "Bad.png";
                ((Image)icon_smile_mood2).Source = "smile_first.png";
                ((Image)icon_good_mood2).Source = "good_first.png";
                ((Image)icon_meh_mood2).Source = "meh_first.png";
                ((Image)icon_awful_mood2).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Bad for row 3 (strElbowRight).
        /// </summary>
        void MoodBad3(object sender, EventArgs args)
        {
            try
            {
                strElbowRight = AppResources.lbl_Bad;
                ((Image)icon_bad_mood3).Source = "Bad.png";
                ((Image)icon_smile_mood3).Source = "smile_first.png";
                ((Image)icon_good_mood3).Source = "good_first.png";
                ((Image)icon_meh_mood3).Source = "meh_first.png";
                ((Image)icon_awful_mood3).Source = "awful_first.png";

            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Bad for row 4 (strElbowLeft).
        /// </summary>
        void MoodBad4(object sender, EventArgs args)
        {
            try
            {
                strElbowLeft = AppResources.lbl_Bad;
                ((Image)icon_bad_mood4).Source = "Bad.png";
                ((Image)icon_smile_mood4).Source = "smile_first.png";
                ((Image)icon_good_mood4).Source = "good_first.png";
                ((Image)icon_meh_mood4).Source = "meh_first.png";
                ((Image)icon_awful_mood4).Source = "awful_first.png";

            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

        /// <summary>
        /// Bad for row 5, which uses the single strChest field, like strBack in row 12.
        /// </summary>
        void MoodBad5(object sender, EventArgs args)
        {
            try
            {
                strChest = AppResources.lbl_Bad;
                ((Image)icon_bad_mood5).Source = "Bad.png";
                ((Image)icon_smile_mood5).Source = "smile_first.png";
                ((Image)icon_good_mood5).Source = "good_first.png";
                ((Image)icon_meh_mood5).Source = "meh_first.png";
                ((Image)icon_awful_mood5).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Bad for row 6 (strHandRight).
        /// </summary>
        void MoodBad6(object sender, EventArgs args)
        {
            try
            {
                strHandRight = AppResources.lbl_Bad;
                ((Image)icon_bad_mood6).Source = "Bad.png";
                ((Image)icon_smile_mood6).Source = "smile_first.png";
                ((Image)icon_good_mood6).Source = "good_first.png";
                ((Image)icon_meh_mood6).Source = "meh_first.png";
                ((Image)icon_awful_mood6).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Bad for row 7 (strHandLeft).
        /// </summary>
        void MoodBad7(object sender, EventArgs args)
        {
            try
            {
                strHandLeft = AppResources.lbl_Bad;
                ((Image)icon_bad_mood7).Source = "Bad.png";
                ((Image)icon_smile_mood7).Source = "smile_first.png";
                ((Image)icon_good_mood7).Source = "good_first.png";
                ((Image)icon_meh_mood7).Source = "meh_first.png";
                ((Image)icon_awful_mood7).Source = "awful_first.png";

            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Bad for row 8 (strKneeRight). This overwrites any Meh value that MoodMeh8 stored, so the
        /// field keeps only the latest rating.
        /// </summary>
        void MoodBad8(object sender, EventArgs args)
        {
            try
            {
                strKneeRight = AppResources.lbl_Bad;
                ((Image)icon_bad_mood8).Source = "Bad.png";
                ((Image)icon_smile_mood8).Source = "smile_first.png";
                ((Image)icon_good_mood8).Source = "good_first.png";
                ((Image)icon_meh_mood8).Source = "meh_first.png";
                ((Image)icon_awful_mood8).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Bad for row 9 (strKneeLeft).
        /// </summary>
        void MoodBad9(object sender, EventArgs args)
        {
            try
            {
                strKneeLeft = AppResources.lbl_Bad;
                ((Image)icon_bad_mood9).Source = "Bad.png";
                ((Image)icon_smile_mood9).Source = "smile_first.png";
                ((Image)icon_good_mood9).Source = "good_first.png";
                ((Image)icon_meh_mood9).Source = "meh_first.png";
                ((Image)icon_awful_mood9).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Bad for row 10 (strFootRight). The statement order here differs from the other handlers.
        /// </summary>
        void MoodBad10(object sender, EventArgs args)
        {
            // The icons are swapped before strFootRight is written, so a failing cast or
            // assignment leaves strFootRight at its earlier value instead of Bad. In the other
            // handlers the field changes first.
            try
            {
                ((Image)icon_bad_mood10).Source = "Bad.png";
                ((Image)icon_smile_mood10).Source = "smile_first.png";
                ((Image)icon_good_mood10).Source = "good_first.png";
                ((Image)icon_meh_mood10).Source = "meh_first.png";
                ((Image)icon_awful_mood10).Source = "awful_first.png";
                // Reaching this line means all five row 10 icons were updated, so the field and
                // the images agree when the handler finishes.
                strFootRight = AppResources.lbl_Bad;
            }
            catch (Exception ex)
            {
                // Same reporting and rethrow as the other handlers; a failure here means
                // strFootRight was not changed.
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Bad for row 11 (strFootLeft).
        /// </summary>
        void MoodBad11(object sender, EventArgs args)
        {
            try
            {
                strFootLeft = AppResources.lbl_Bad;
                ((Image)icon_bad_mood11).Source = "Bad.png";
                ((Image)icon_smile_mood11).Source = "smile_first.png";
                ((Image)icon_good_mood11).Source = "good_first.png";
                ((Image)icon_meh_mood11).Source = "meh_first.png";
                ((Image)icon_awful_mood11).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Bad for row 12 (strBack).
        /// </summary>
        void MoodBad12(object sender, EventArgs args)
        {
            try
            {
                strBack = AppResources.lbl_Bad;
                ((Image)icon_bad_mood12).Source = "Bad.png";
                ((Image)icon_smile_mood12).Source = "smile_first.png";
                ((Image)icon_good_mood12).Source = "good_first.png";
                ((Image)icon_meh_mood12).Source = "meh_first.png";
                ((Image)icon_awful_mood12).Source = "awful_first.png";

            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Bad for row 13 (strHipsRight).
        /// </summary>
        void MoodBad13(object sender, EventArgs args)
        {
            try
            {
                strHipsRight = AppResources.lbl_Bad;
                ((Image)icon_bad_mood13).Source = "Bad.png";
                ((Image)icon_smile_mood13).Source = "smile_first.png";
                ((Image)icon_good_mood13).Source = "good_first.png";
                ((Image)icon_meh_mood13).Source = "meh_first.png";
                ((Image)icon_awful_mood13).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Bad for row 14 (strHipsLeft).
        /// </summary>
        void MoodBad14(object sender, EventArgs args)
        {
            try
            {
                strHipsLeft = AppResources.lbl_Bad;
                ((Image)icon_bad_mood14).Source = "Bad.png";
                ((Image)icon_smile_mood14).Source = "smile_first.png";
                ((Image)icon_good_mood14).Source = "good_first.png";
                ((Image)icon_meh_mood14).Source = "meh_first.png";
                ((Image)icon_awful_mood14).Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Awful for row 1 (strShoulderRight). The awful icon gets "awful.png" and the other four
        /// get their "_first" images, including "Bad_first.png" for the bad icon.
        /// </summary>
        void MoodAwful1(object sender, EventArgs args)
        {
            try
            {
                // After this handler, strShoulderRight holds AppResources.lbl_Awful whatever
                // rating was there before.
                strShoulderRight = AppResources.lbl_Awful;
                ((Image)icon_awful_mood1).Source = "awful.png";
                ((Image)icon_smile_mood1).Source = "smile_first.png";
                ((Image)icon_good_mood1).Source = "good_first.png";
                ((Image)icon_meh_mood1).Source = "meh_first.png";
                ((Image)icon_bad_mood1).Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                // An exception in any row 1 handler produces the same event properties apart from
                // the stack trace and message.
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Awful for row 2 (strShoulderLeft).
        /// </summary>
        void MoodAwful2(object sender, EventArgs args)
        {
            try
            {
                strShoulderLeft = AppResources.lbl_Awful;
                ((Image)icon_awful_mood2).Source = "awful.png";
                ((Image)icon_smile_mood2).Source = "smile_first.png";
                ((Image)icon_good_mood2).Source = "good_first.png";
                ((Image)icon_meh_mood2).Source = "meh_first.png";
                ((Image)icon_bad_mood2).Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Awful for row 3 (strElbowRight).
        /// </summary>
        void MoodAwful3(object sender, EventArgs args)
        {
            try
            {
                strElbowRight = AppResources.lbl_Awful;
                ((Image)icon_awful_mood3).Source = "awful.png";
                ((Image)icon_smile_mood3).Source = "smile_first.png";
                ((Image)icon_good_mood3).Source = "good_first.png";
                ((Image)icon_meh_mood3).Source = "meh_first.png";
                ((Image)icon_bad_mood3).Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }


        /// <summary>
        /// Awful for row 4 (strElbowLeft), the last row with an awful handler here; each new
        /// handler needs its own five icon fields and body-part field that share one row number.
        /// </summary>
        void MoodAwful4(object sender, EventArgs args)
        {
            try
            {
                strElbowLeft = AppResources.lbl_Awful;
                ((Image)icon_awful_mood4).Source = "awful.png";
                ((Image)icon_smile_mood4).Source = "smile_first.png";
                ((Image)icon_good_mood4).Source = "good_first.png";
                ((Image)icon_meh_mood4).Source = "meh_first.png";
                ((Image)icon_bad_mood4).Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                throw ex;
            }
        }

    }
}
