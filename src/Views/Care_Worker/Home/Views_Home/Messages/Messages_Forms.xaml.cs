/*
 * Builds a tabbed messages screen with four tabs (Inbox, Outbox, Compose, Survey) and keeps the
 * page title in step with the selected tab. Both constructors build the same tabs; the one taking
 * a flag first hides the Android back button. Exceptions during setup or in the two navigation
 * handlers are sent to Segment analytics, keyed by the stored mobile phone, and are not rethrown.
 * Two small helper classes hold text-writing state, and one of them lets several holders share a
 * single boolean flag.
 */
using Segment;
using System;
using Garsania.LocalDB;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace Garsania.Views.Care_Worker.Home.Views_Home.Messages
{
    /// <summary>
    /// Carries state between text-writing steps. The first-text flag is a shared wrapper, while the
    /// other properties are plain per-instance values.
    /// </summary>
    class PreceedingDomTextInfo
    {
        public PreceedingDomTextInfo(BoolWrapper isFirstTextOfDocWritten)
        {
            IsFirstTextOfDocWritten = isFirstTextOfDocWritten;
        }
        /// <summary>
        /// The reference is readonly but the wrapper's Value is not. Setting Value through one
        /// holder is seen by every holder built with the same wrapper.
        /// </summary>
        public readonly BoolWrapper IsFirstTextOfDocWritten;
        public bool WritePrecedingWhiteSpace { get; set; }
        public bool LastCharWasSpace { get; set; }
        public int ListIndex { get; set; }
    }

    // This class only exists because the compiler does not allow pass by ref property, 
    // yet I want to have a variable with pass by ref semantics
    class BoolWrapper
    {
        public bool Value { get; set; }
        public BoolWrapper() { }
        /// <summary>
        /// Reads Value, so converting a null wrapper throws NullReferenceException.
        /// </summary>
        public static implicit operator bool(BoolWrapper boolWrapper)
        {
            return boolWrapper.Value;
        }

        /// <summary>
        /// Each conversion creates a new wrapper. Assigning true to a wrapper variable therefore
        /// swaps in a new object that other holders don't share; to keep sharing, set Value
        /// instead.
        /// </summary>
        public static implicit operator BoolWrapper(bool boolWrapper)
        {
            return new BoolWrapper { Value = boolWrapper };
        }
    }
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Messages_Forms : Xamarin.Forms.TabbedPage
     {
        public Messages_Forms()
        {
            try
            {
                InitializeComponent();
                // These Android platform-specific settings put the tab bar at the bottom, with
                // white-smoke icons and a white selected icon.
                On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
                On<Android>().SetBarItemColor(Color.WhiteSmoke);
                On<Android>().SetBarSelectedItemColor(Color.White);
                // The change handler is attached only after the tabs are added, so the title for
                // the first tab, Inbox, is set here directly.
                Title = Garsania.Resources.AppResources.tabInbox;
                // The order of these Add calls sets the tab order. Each tab's title matches the
                // one OnCurrentPageChanged assigns for its type.
                Children.Add(new Inbox() { IconImageSource = "ic_mail_outline.png", Padding = 10, AutomationId = "Inbox", Title = Garsania.Resources.AppResources.tabInbox});
                Children.Add(new Outbox() { IconImageSource = "send_message.png", Padding = 10, AutomationId = "Outbox", Title = Garsania.Resources.AppResources.tabOutbox});
                Children.Add(new Compose() { IconImageSource = "compose_msg.png", Padding = 10,AutomationId="Compose",Title=Garsania.Resources.AppResources.tabCompose });
                Children.Add(new Survey() { IconImageSource = "survey.png", Padding = 10,AutomationId="Survey",Title = Garsania.Resources.AppResources.tabPoll});
                CurrentPageChanged += OnCurrentPageChanged;   
            }
            catch (Exception e)
            {
                // If setup fails partway, the page still constructs, with only the tabs added so
                // far and possibly no title handler attached.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                {
                    {"Exception ",e.StackTrace },
                    {"Exception Message ",e.Message },
                    {"Exception Class ","Messages_Forms" },
                });
            }
        }
        /// <summary>
        /// Differs from the default constructor only in hiding the back button on Android before
        /// the tabs are built.
        /// </summary>
        public Messages_Forms(bool isNavigation)
        {
            try
            {
                // Compares against the platform name as a string, so other platforms keep the
                // default back button.
                if (Device.RuntimePlatform == "Android")
                {
                    NavigationPage.SetHasBackButton(this, false);
                }
                InitializeComponent();
                On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
                On<Android>().SetBarItemColor(Color.WhiteSmoke);
                On<Android>().SetBarSelectedItemColor(Color.White);
                Title = Garsania.Resources.AppResources.tabInbox;
                Children.Add(new Inbox() { IconImageSource = "ic_mail_outline.png", Padding = 10, AutomationId = "Inbox", Title = Garsania.Resources.AppResources.tabInbox});
                Children.Add(new Outbox() { IconImageSource = "send_message.png", Padding = 10, AutomationId = "Outbox", Title = Garsania.Resources.AppResources.tabOutbox});
                Children.Add(new Compose() { IconImageSource = "compose_msg.png", Padding = 10,AutomationId="Compose" , Title = Garsania.Resources.AppResources.tabCompose});
                Children.Add(new Survey() { IconImageSource = "survey.png", Padding = 10, AutomationId="Survey",Title = Garsania.Resources.AppResources.tabPoll  });
                CurrentPageChanged += OnCurrentPageChanged;
            }
            catch (Exception e)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                {
                    {"Exception ",e.StackTrace },
                    {"Exception Message ",e.Message },
                    {"Exception Class ","Messages_Forms" },
                });
            }
        }
        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replaces the app's whole page stack with a new navigation page rooted at the
                // home page, so going back cannot return to this screen.
                Application.Current.MainPage = new NavigationPage(new Views.Care_Worker.Home.Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White,
                };
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                {
                    {"Exception ",ex.StackTrace },
                    {"Exception Message ",ex.Message },
                    {"Exception Class ","Messages_Forms" },
                });
            }
        }
        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so the catch sees only exceptions thrown before the
                // call returns its task.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                {
                    {"Exception ",ex.StackTrace },
                    {"Exception Message ",ex.Message },
                    {"Exception Class ","Task_Reminders" },
                });
            }
        }
        /// <summary>
        /// Maps the selected tab's type to its title; for example, choosing Compose sets
        /// tabCompose. A page of any other type leaves the title unchanged.
        /// </summary>
        private void OnCurrentPageChanged(object sender, EventArgs e)
        {
            if (CurrentPage is Inbox)
            {
                Title = Garsania.Resources.AppResources.tabInbox;
            }
            else if (CurrentPage is Outbox)
            {
                Title = Garsania.Resources.AppResources.tabOutbox;
            }
            else if (CurrentPage is Compose)
            {
                Title = Garsania.Resources.AppResources.tabCompose;
            }
            else if (CurrentPage is Survey)
            {
                Title = Garsania.Resources.AppResources.tabPoll;
            }
        }
        
    }
}
