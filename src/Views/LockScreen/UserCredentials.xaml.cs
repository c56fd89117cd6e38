/*
 * A page where the user sets an app-lock passcode of up to four characters. Each change in
 * Entry_Password trims extra input and copies the current text into the static lockPassword array.
 * Saving stores the text in Settings.LockPassword and makes a PinAuthPage inside a NavigationPage
 * the app's root. When a login type came through the string constructor, it passes "new".
 * typeOfLogin is static, so a page built with the parameterless constructor still sees a value set
 * earlier.
 */
using Garsania.LocalDB;
using Garsania.Views.Care_Worker.Home.Views_Profile;
using Segment;
using Segment.Model;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.LockScreen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserCredentials : ContentPage
    {
        string strVersion = "";
        /// <summary>
        /// Shared by all instances and refreshed on every text change.
        /// </summary>
        public static char[] lockPassword;
        public UserCredentials()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == "iOS")
            {
                //this will be executed only for iOS platform
                lblHint.Text = "This passcode needs to be used when app gets locked after 2 minutes of inactivity.";
            }
            else
            {
                lblHint.Text = "This passcode needs to be used when app gets locked after 2 minutes of inactivity.";
            }
        }
        public static string typeOfLogin="";
        /// <summary>
        /// Maximum passcode length that Entry_TextChanged enforces.
        /// </summary>
        int _limit = 4;
        string _text = "";
        public UserCredentials(string Type)
        {
            typeOfLogin = Type;
            InitializeComponent();
            if (Device.RuntimePlatform == "iOS")
            {
                //this will be executed only for iOS platform
                lblHint.Text = "This passcode needs to be used when app gets locked after 2 minutes of inactivity.";
            }
            else
            {
                lblHint.Text = "This passcode needs to be used when app gets locked after 2 minutes of inactivity.";
            }
        }

        void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {

            _text = Entry_Password.Text;

            // Removes only the last character, so typing a fifth digit after "1234" gives back
            // "1234". Setting Text raises TextChanged again, and that second call finds length 4
            // and leaves it.
            if (_text.Length > _limit)
            {
                _text = _text.Remove(_text.Length - 1);
                Entry_Password.Text = _text;
                lockPassword = _text.ToCharArray();
            }
            lockPassword = _text.ToCharArray();
        }
        void PasswSave(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(Entry_Password.Text))
                {
                    // The alert is not awaited, so the method returns while it is still on screen.
                    DisplayAlert("Alert", "Please enter passcode.", "Ok");
                    return;
                }
                else
                {
                    // Saves _text as last captured by Entry_TextChanged, not a fresh read of the
                    // entry.
                    Settings.LockPassword = _text;
                    // A null, empty or whitespace login type uses the parameterless PinAuthPage;
                    // any other value uses the "new" overload.
                    if (string.IsNullOrWhiteSpace(typeOfLogin))
                    {
                        Application.Current.MainPage = new NavigationPage(new PinAuthPage());
                        NavigationPage.SetHasNavigationBar(this, false);
                    }
                    else
                    {
                        Application.Current.MainPage = new NavigationPage(new PinAuthPage("new"));
                        NavigationPage.SetHasNavigationBar(this, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are sent to Segment analytics under the stored phone number and are never
                // shown to the user.
                Analytics.Client.Track($"{ Settings.MobilePhone}", "Exception on Save Passcode", new Properties { { "User Email", Settings.MobilePhone }, { "Exception Message ", ex.Message }, { "Exception", ex.StackTrace } });
            }
        }
    }
}
