/*
 * Shows a care worker's task reminders as cards and lets the user mark each task as completed or
 * not completed. GetReminders, started from either constructor, calls one of two web services
 * chosen by Settings.UserType, then builds one card per task, placing tasks with no status in r1
 * and the rest in r2, both stacked inside root. The tick and cross icons that can be tapped share
 * one tap recognizer. Its handler either sends a completed status at once through UpdateStatus, or
 * opens the overlay to ask for a reason and keeps the chosen images in the static fields i1 and i2
 * until OnOKButtonClicked sends the not-completed status. While a request runs, the activity
 * indicator is the whole page content, and root is put back in a new ScrollView when the request
 * ends, whether it succeeded or failed.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Views.Care_Cruiser.Home;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Home
{
    public partial class Task_Reminders : ContentPage
    {
        /// <summary>
        /// Set by Update_Tapped when a cross is tapped and read by OnOKButtonClicked: i1 is the
        /// tapped cross and i2 the tick beside it. Being static, they are shared by every instance
        /// of this page.
        /// </summary>
        public static Image i1, i2;
        /// <summary>
        /// Vertical stack holding r1 above r2, so open tasks are listed before tasks that already
        /// have a status.
        /// </summary>
        StackLayout root;
        /// <summary>
        /// Shown as the sole page content during each web request, in place of the list.
        /// </summary>
        ActivityIndicator activityIndicator;
        /// <summary>
        /// Cards for tasks whose status is null, one per row, in the order they are added.
        /// </summary>
        Grid r1 = new Grid();
        /// <summary>
        /// Cards for tasks that have any status, completed or not.
        /// </summary>
        Grid r2 = new Grid();
        /// <summary>
        /// One recognizer instance shared by all tappable icons; Update_Tapped tells them apart by
        /// its sender, and UpdateStatus moves this same instance from one icon to the other.
        /// </summary>
        TapGestureRecognizer update = new TapGestureRecognizer();
        public Task_Reminders()
        {
            // Created before InitializeComponent; the content set by InitializeComponent is then
            // replaced by the ScrollView around root.
            root = new StackLayout { Margin = new Thickness(20, 20, 20, 0), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            activityIndicator = new ActivityIndicator { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
            InitializeComponent();
            try
            {
                update.Tapped += Update_Tapped;
                Content = new ScrollView { Content = root };
                root.Children.Add(r1);
                root.Children.Add(r2);
                // GetReminders is async void, so the constructor does not wait for the list and
                // goes on to set the badge while the request runs. Failures after its first await
                // are handled inside GetReminders, not by this catch.
                GetReminders();
                // ToolbarItems[0] is the notifications item declared first in the XAML. The
                // notification count badge is drawn on it.
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString(), Color.Red, Color.White);
                }              
            }
            catch (Exception e)
            {
                // Failures are only reported to analytics with the stack trace and message; the
                // page keeps whatever was built up to that point.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", e.StackTrace },
                    {"Exception Message " ,  e.Message },
                    {"Exception Class ", "Task_Reminders" },
                });

            }
        }

        /// <summary>
        /// Same setup as the parameterless constructor, except that on Android the navigation bar's
        /// back button is hidden.
        /// </summary>
        public Task_Reminders(bool isNavigation)
        {
            root = new StackLayout { Margin = new Thickness(20, 20, 20, 0), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            activityIndicator = new ActivityIndicator { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
            if (Device.RuntimePlatform == "Android")
                NavigationPage.SetHasBackButton(this, false);
            InitializeComponent();
            try
            {
                update.Tapped += Update_Tapped;
                Content = new ScrollView { Content = root };
                root.Children.Add(r1);
                root.Children.Add(r2);
                GetReminders();
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString(), Color.Red, Color.White);
                }
            }
            catch (Exception e)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", e.StackTrace },
                    {"Exception Message " ,  e.Message },
                    {"Exception Class ", "Task_Reminders" },
                });

            }
        }

        /// <summary>
        /// Handles a tap on either icon of a card. The sender's parent is the card's one-row grid,
        /// which holds exactly two images, so the other icon is whichever of index 0 or 1 was not
        /// tapped.
        /// </summary>
        async void Update_Tapped(object sender, EventArgs e)
        {
            try
            {
                Image img = (Image)sender;

                Grid g = (Grid)img.Parent;

                StackLayout s = (StackLayout)g.Parent;

                Image other;

                if (g.Children.IndexOf(img) == 0)
                {
                    other = (Image)g.Children[1];
                }
                else
                {
                    other = (Image)g.Children[0];
                }

                // The choice rests on the source's text form, which for a file source is "File: "
                // followed by the file name. An unselected tick sends the completed status at
                // once, and an unselected cross first asks for a reason. Selected icons match
                // neither case, so nothing happens.
                if ((img.Source).ToString().Equals("File: taskyes.png"))
                {
                    await UpdateStatus(0, img, other);

                }
                else if ((img.Source).ToString().Equals("File: taskno.png"))
                {
                    // The images are kept in static fields because the OK handler receives the
                    // button, not the card.
                    i1 = img;
                    i2 = other;
                    // The overlay replaces the list as page content until OK or Cancel puts root
                    // back.
                    Content = overlay;
                    overlay.IsVisible = true;

                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", ex.StackTrace },
                    {"Exception Message " ,  ex.Message },
                    {"Exception Class ", "Task_Reminders" },
                });

            }
        }

        /// <summary>
        /// Sends one status change and, on success, swaps the card's icons. A d of 0 means
        /// completed and any other value means not completed; img is the tapped icon and other is
        /// its sibling. For example, a completed tap on an open task turns the tick into the
        /// selected tick, keeps the cross unselected, removes the recognizer from the tick and adds
        /// it to the cross.
        /// </summary>
        public async Task UpdateStatus(int d, Image img, Image other)
        {
            try
            {
                Content = activityIndicator;
                activityIndicator.IsRunning = true;
                activityIndicator.IsVisible = true;

                string status_1 = "", status_2 = "", re = "", taskStatus = "";
                // status_1 goes on the tapped icon and status_2 on its sibling, so the tapped icon
                // shows as selected and the other returns to its tappable image.
                if (d == 0)
                {
                    status_1 = "task_select_yes.png";
                    status_2 = "taskno.png";
                    taskStatus = "Completed";
                }
                else
                {
                    status_1 = "tasknot.png";
                    status_2 = "taskyes.png";
                    taskStatus = "Incompleted";
                    // The reason is taken from the overlay's entry only in the not-completed case;
                    // a blank or whitespace-only entry is sent as an empty string.
                    if (!string.IsNullOrWhiteSpace(EnteredRecord.Text))
                    {
                        re = EnteredRecord.Text;
                    }
                }
                string contentType = "application/json";


                // Caregivers send a form-encoded request with the token in the body. Every other
                // user type sends a JSON body with the token in the Authorization header.
                if (Settings.UserType.Equals("Caregiver"))
                {
                    using (HttpClient client = new HttpClient())
                    {
                        // Both images carry the task id in ClassId, set when the card was built,
                        // so either one can identify the task.
                        var content = new FormUrlEncodedContent(new[]
                        {
                    new KeyValuePair<string, string>("id", img.ClassId),
                    new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                    new KeyValuePair<string, string>("reason", re),
                    new KeyValuePair<string, string>("taskStatus", taskStatus)
                });

                        HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.addRemindersTask, content);
                        // A non-success HTTP status throws here and goes to the outer catch, which
                        // restores the list with the icons unchanged.
                        response.EnsureSuccessStatusCode();

                        var realResponse = await response.Content.ReadAsStringAsync();
                        var r = JsonConvert.DeserializeObject<Json_Response_GetReminders>(realResponse);
                        string rc = r.responseCode;
                        Analytics.Client.Track(Settings.MobilePhone, "Response of WS" + Constants.addRemindersTask, new Properties()
                        {
                            {"User Email", Settings.Email},
                            {"Response Message", r.responseMessage},
                            {"Response Code", r.responseCode},
                            {"Response Json", realResponse}
                        });
                        // The icons change only when the response code is the string "102"; any
                        // other code leaves the card as it was and shows no message.
                        if (rc == "102")
                        {
                            try
                            {
                                img.Source = status_1;
                                other.Source = status_2;

                                // Moving the recognizer makes the newly selected icon inert and
                                // the other one tappable, matching how GetReminders wires cards
                                // that already have a status. The card stays in its grid and does
                                // not move from r1 to r2.
                                img.GestureRecognizers.Remove(update);
                                other.GestureRecognizers.Add(update);
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                }
                else
                {
                    using (HttpClient client = new HttpClient())
                    {
                        JObject reqJson = new JObject();
                        reqJson.Add("taskId",img.ClassId);
                        reqJson.Add("reason",re);
                        reqJson.Add("taskStatus",taskStatus);
                        reqJson.Add("logInUUID", Settings.CareClientId);

                        // This serialized copy is only passed to the analytics call below; the
                        // request body is built from reqJson.ToString().
                        string reqJSON = JsonConvert.SerializeObject(reqJson);


                        client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                        HttpResponseMessage request = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.addReminders, new StringContent(reqJson.ToString(), Encoding.UTF8, contentType));
                       
                        var res = await request.Content.ReadAsStringAsync();
                        var r = JsonConvert.DeserializeObject<Json_Response_GetReminders>(res);

                        // Reports the endpoint, HTTP status, response text and request JSON to
                        // analytics for any HTTP status received.
                        Segment_Analytics.Segment_Webservice(Cruiser_Constants.addReminders,request.StatusCode.ToString(), res, reqJSON);

                        // In this branch, success is judged by the HTTP status alone, not by a
                        // response code in the body.
                        if (request.IsSuccessStatusCode)
                        {
                            try
                            {
                                img.Source = status_1;
                                other.Source = status_2;

                                img.GestureRecognizers.Remove(update);
                                other.GestureRecognizers.Add(update);
                            }
                            catch (Exception)
                            {

                            }
                        }
                        else if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {

                            // An expired session ends in a logout after the alert. Other failing
                            // statuses fall through and only restore the list.
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                    }
                }
                // Runs on each path that did not throw, including a rejected update, so the
                // spinner gives way to the list again.
                Content = new ScrollView { Content = root };
                activityIndicator.IsRunning = false;
                activityIndicator.IsVisible = false;
            } catch (Exception e)
            {
                Content = new ScrollView { Content = root };
                activityIndicator.IsRunning = false;
                activityIndicator.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", e.StackTrace },
                    {"Exception Message " ,  e.Message },
                    {"Exception Class ", "Task_Reminders" },
                });
            }
        }

        /// <summary>
        /// Sends the not-completed status for the card saved in i1 and i2. The call is not awaited,
        /// so this handler continues as soon as UpdateStatus reaches its first await. UpdateStatus
        /// catches its own errors and sets the content again when its request ends.
        /// </summary>
        private void OnOKButtonClicked(object sender, EventArgs args)
        {
            try
            {
                overlay.IsVisible = false;
                UpdateStatus(1, i1, i2);
                Content = new ScrollView { Content = root };
            } catch (Exception e)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", e.StackTrace },
                    {"Exception Message " ,  e.Message },
                    {"Exception Class ", "Task_Reminders" },
                });
            }
        }

        /// <summary>
        /// Closes the overlay without sending anything. The card's icons and tap targets are
        /// unchanged, so the cross can be tapped again.
        /// </summary>
        private async void OnCancelButtonClicked(object sender, EventArgs args)
        {
            try
            {
                overlay.IsVisible = false;
                Content = new ScrollView { Content = root };
            } catch (Exception e) {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", e.StackTrace },
                    {"Exception Message " ,  e.Message },
                    {"Exception Class ", "Task_Reminders" },
                });
            }
        }

        /// <summary>
        /// Pushes the notification page onto the current navigation stack, so going back returns to
        /// this page.
        /// </summary>
        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            } catch (Exception E)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", E.StackTrace },
                    {"Exception Message " ,  E.Message },
                    {"Exception Class ", "Task_Reminders" },
                });
            }

        }

        /// <summary>
        /// Replaces the app's main page with a new navigation page rooted at the home page for the
        /// user type, so the current navigation stack is dropped rather than popped.
        /// </summary>
        private void OnClick(object s, EventArgs e)
        {
            try
            {
                if (Settings.UserType.Equals("Caregiver"))
                {
                    Application.Current.MainPage = new NavigationPage(new Home_Page())
                    {
                        BarBackgroundColor = Color.FromHex("#393f4d"),
                        BarTextColor = Color.White
                    };
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new Cruiser_Home())
                    {
                        BarBackgroundColor = Color.FromHex("#393f4d"),
                        BarTextColor = Color.White
                    };
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", ex.StackTrace },
                    {"Exception Message " ,  ex.Message },
                    {"Exception Class ", "Task_Reminders" },
                });
            }

        }

        // Caregiver & Care Cruiser get Task info
        public async void GetReminders()
        {
            // Both user types share the same card layout and placement rules. They differ in
            // request format, in how success is judged and in how an expired session is handled.
            try
            {
                Content = activityIndicator;
                activityIndicator.IsRunning = true;
                activityIndicator.IsVisible = true;

                if (Settings.UserType.Equals("Caregiver"))
                {
                    using (HttpClient client = new HttpClient())
                    {
                        // The caregiver request identifies the user by email and mobile number,
                        // with the token in the form body.
                        var content = new FormUrlEncodedContent(new[]
                        {
                    new KeyValuePair<string, string>("emailId", Settings.Email),
                    new KeyValuePair<string, string>("mobileNumber",Settings.MobilePhone),
                    new KeyValuePair<string, string>("jwtToken", Settings.SessionId)
                });

                        HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.getRemindersTask, content);
                        // Any non-success HTTP status throws to the outer catch, which shows the
                        // still-empty list with no alert.
                        response.EnsureSuccessStatusCode();

                        var realResponse = await response.Content.ReadAsStringAsync();
                        var r = JsonConvert.DeserializeObject<Json_Response_GetReminders>(realResponse);
                        string rc = r.responseCode;
                        Analytics.Client.Track(Settings.MobilePhone, "Response of WS"+Constants.getRemindersTask, new Properties()
                        {
                            {"User Email", Settings.Email},
                            {"Response Message", r.responseMessage},
                            {"Response Code", r.responseCode},
                            {"Response Json", realResponse}
                        });
                        // Cards are built only for the response code "102"; any other code shows
                        // the not-found alert and leaves this page.
                        if (rc == "102")
                        {
                            // Sorting uses the raw createdOn text, so the list is newest first
                            // only when that text sorts in time order. The value is parsed as a
                            // date only later, for display.
                            r.dataList = r.dataList.OrderByDescending(o => o.createdOn).ToArray();
                            // row and row1 count the cards already placed in r1 and r2, so each
                            // grid fills its own rows starting from 0.
                            int row = 0, row1 = 0;

                            foreach (var client_ in r.dataList)
                            {
                                StackLayout s = new StackLayout();

                                Grid grd = new Grid();
                                // The single 45-unit row holds the tick in column 0 and the cross
                                // in column 1; Update_Tapped relies on this two-child order.
                                grd.RowDefinitions.Add(
                                    new RowDefinition
                                    {
                                        Height = new GridLength(45)
                                    });
                                // Both icons start unselected and carry the task id in ClassId for
                                // UpdateStatus.
                                Image image_1 = new Image { Source = "taskyes.png", ClassId = client_.taskId };
                                Image image_2 = new Image { Source = "taskno.png", ClassId = client_.taskId };

                                Label label_1 = new Label
                                {
                                    Text = client_.taskName,
                                    TextColor = Color.Black,
                                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                    FontAttributes = FontAttributes.Bold
                                };

                                Label label_2 = new Label
                                {
                                    Text = AppResources.taskreminders_postedby + " - " + client_.agencyName,
                                    TextColor = Color.Black,
                                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                };

                                // DateTime.Parse uses the current culture. A value it rejects
                                // throws outside the inner try below, so the loop stops and the
                                // outer catch shows only the cards added so far.
                                Label label_3 = new Label
                                {
                                    Text = AppResources.taskreminders_on + " " + DateTime.Parse(client_.createdOn).ToString("MM-dd-yyyy h:mm tt"),
                                    TextColor = Color.Black,
                                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                };

                                s.Children.Add(label_1);
                                s.Children.Add(label_2);
                                s.Children.Add(label_3);
                                s.Children.Add(grd);
                                grd.Children.Add(image_1, 0, 0);
                                grd.Children.Add(image_2, 1, 0);


                                Frame frm = new Frame { Content = s, HasShadow = false };
                                frm.BorderColor = Color.FromHex("#393f4d");
                                frm.Margin = new Thickness(0, 0, 0, 10);
                                frm.BackgroundColor = Color.White;

                                try
                                {
                                    // With no status, both icons are live and the task is open. A
                                    // "Completed" task (in any case) shows the tick selected and
                                    // only the cross can be tapped. Any other status shows the cross selected and
                                    // only the tick can be tapped.
                                    if (client_.taskStatus == null)
                                    {
                                        image_1.GestureRecognizers.Add(update);
                                        image_2.GestureRecognizers.Add(update);
                                        // Grid.Children.Add with a row index creates rows as
                                        // needed. For statuses null, "Completed", null,
                                        // "Incompleted" in that order, the first and third cards
                                        // go to r1 rows 0 and 1, and the second and fourth go to
                                        // r2 rows 0 and 1.
                                        r1.Children.Add(frm, 0, row);
                                        row++;
                                    }
                                    else if (client_.taskStatus.Equals("completed", StringComparison.OrdinalIgnoreCase))
                                    {
                                        image_1.Source = "task_select_yes.png";
                                        image_2.GestureRecognizers.Add(update);
                                        r2.Children.Add(frm, 0, row1);
                                        row1++;

                                    }
                                    else
                                    {
                                        image_2.Source = "tasknot.png";
                                        image_1.GestureRecognizers.Add(update);
                                        r2.Children.Add(frm, 0, row1);
                                        row1++;
                                    }
                                }
                                catch (Exception e)
                                {
                                    e.ToString();
                                    // A failure while placing one card is reported, and the loop
                                    // continues with the next task.
                                    Analytics.Client.Track(Settings.MobilePhone, "Exception in WS " + Constants.getRemindersTask, new Properties()
                                    {
                                        {"User Email", Settings.Email},
                                        {"Exception Message", e.Message},
                                        {"Exception Code", e.StackTrace}
                                    });

                                }
                            }
                        }
                        else
                        {
                            // The alert is awaited before the main page is replaced. In this
                            // branch the user type is already Caregiver, so Home_Page is the one
                            // used.
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_taskreminders_notFound, AppResources.alert_ok);

                            if (Settings.UserType.Equals("Caregiver"))
                            {
                                Application.Current.MainPage = new NavigationPage(new Home_Page())
                                {
                                    BarBackgroundColor = Color.FromHex("#393f4d"),
                                    BarTextColor = Color.White
                                };
                            }
                            else
                            {
                                Application.Current.MainPage = new NavigationPage(new Cruiser_Home())
                                {
                                    BarBackgroundColor = Color.FromHex("#393f4d"),
                                    BarTextColor = Color.White
                                };
                            }
                        }
                    }
                }
                else
                {
                    using (HttpClient client = new HttpClient())
                    {
                        string contentType = "application/json";

                        JObject reqJson = new JObject();
                        // The client is taken from the static agencyData list at
                        // Settings.indexOfClient. If that list is not loaded or the index is out
                        // of range, the exception goes to the outer catch and the list stays
                        // empty.
                        reqJson.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                        reqJson.Add("jwtToken", Settings.SessionId);
                        reqJson.Add("logInUUID", Settings.CareClientId);

                        // DeepClone lets the token be removed from the logged copy without
                        // touching reqJson. reqJson is still sent with the token in its body as
                        // well as in the header.
                        JObject logJson = (JObject)reqJson.DeepClone();
                        logJson.Remove("jwtToken");
                        string reqJSON = JsonConvert.SerializeObject(logJson);

                        client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                        HttpResponseMessage request = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getReminders, new StringContent(reqJson.ToString(), Encoding.UTF8, contentType));

                        var res = await request.Content.ReadAsStringAsync();
                        var r = JsonConvert.DeserializeObject<Json_Response_GetReminders>(res);

                        Segment_Analytics.Segment_Webservice(Cruiser_Constants.getReminders, request.StatusCode.ToString(), res, reqJSON);

                        // Success is judged by the HTTP status here, and the cards are built
                        // exactly as in the caregiver branch.
                        if (request.IsSuccessStatusCode)
                        {
                            r.dataList = r.dataList.OrderByDescending(o => o.createdOn).ToArray();
                            int row = 0, row1 = 0;
                            foreach (var client_ in r.dataList)
                            {
                                StackLayout s = new StackLayout();

                                Grid grd = new Grid();
                                grd.RowDefinitions.Add(
                                    new RowDefinition
                                    {
                                        Height = new GridLength(45)
                                    });
                                Image image_1 = new Image { Source = "taskyes.png", ClassId = client_.taskId };
                                Image image_2 = new Image { Source = "taskno.png", ClassId = client_.taskId };

                                Label label_1 = new Label
                                {
                                    Text = client_.taskName,
                                    TextColor = Color.Black,
                                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                    FontAttributes = FontAttributes.Bold
                                };

                                Label label_2 = new Label
                                {
                                    Text = AppResources.taskreminders_postedby + " - " + client_.agencyName,
                                    TextColor = Color.Black,
                                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                };

                                Label label_3 = new Label
                                {
                                    Text = AppResources.taskreminders_on + " " + DateTime.Parse(client_.createdOn).ToString("MM-dd-yyyy h:mm tt"),
                                    TextColor = Color.Black,
                                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                };

                                s.Children.Add(label_1);
                                s.Children.Add(label_2);
                                s.Children.Add(label_3);
                                s.Children.Add(grd);
                                grd.Children.Add(image_1, 0, 0);
                                grd.Children.Add(image_2, 1, 0);


                                Frame frm = new Frame { Content = s, HasShadow = false };
                                frm.BorderColor = Color.FromHex("#393f4d");
                                frm.Margin = new Thickness(0, 0, 0, 10);
                                frm.BackgroundColor = Color.White;

                                try
                                {
                                    if (client_.taskStatus == null)
                                    {
                                        image_1.GestureRecognizers.Add(update);
                                        image_2.GestureRecognizers.Add(update);
                                        r1.Children.Add(frm, 0, row);
                                        row++;
                                    }
                                    else if (client_.taskStatus.Equals("completed", StringComparison.OrdinalIgnoreCase))
                                    {
                                        image_1.Source = "task_select_yes.png";
                                        image_2.GestureRecognizers.Add(update);
                                        r2.Children.Add(frm, 0, row1);
                                        row1++;

                                    }
                                    else
                                    {
                                        image_2.Source = "tasknot.png";
                                        image_1.GestureRecognizers.Add(update);
                                        r2.Children.Add(frm, 0, row1);
                                        row1++;
                                    }
                                }
                                catch (Exception e)
                                {
                                    e.ToString();
                                    Analytics.Client.Track(Settings.MobilePhone, "Exception in WS " + Constants.getRemindersTask, new Properties()
                                    {
                                        {"User Email", Settings.Email},
                                        {"Exception Message", e.Message},
                                        {"Exception Code", e.StackTrace}
                                    });

                                }
                            }
                        }
                        else if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {

                            // A 401 is treated as an expired session: the alert is shown, then the
                            // user is logged out.
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            // Any other failing status shows the not-found alert. In this branch
                            // the user type is not Caregiver, so Cruiser_Home becomes the root
                            // page.
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_taskreminders_notFound, AppResources.alert_ok);

                            if (Settings.UserType.Equals("Caregiver"))
                            {
                                Application.Current.MainPage = new NavigationPage(new Home_Page())
                                {
                                    BarBackgroundColor = Color.FromHex("#393f4d"),
                                    BarTextColor = Color.White
                                };
                            }
                            else
                            {
                                Application.Current.MainPage = new NavigationPage(new Cruiser_Home())
                                {
                                    BarBackgroundColor = Color.FromHex("#393f4d"),
                                    BarTextColor = Color.White
                                };
                            }
                        }
                    }
                }

                // root is put back only after the loop, so the cards are added while the spinner
                // is the page content.
                Content = new ScrollView { Content = root };
                activityIndicator.IsRunning = false;
                activityIndicator.IsVisible = false;
            } catch (Exception e)
            {
                // On failure the same restore happens, showing whatever cards were added before
                // the exception.
                Content = new ScrollView { Content = root };
                activityIndicator.IsRunning = false;
                activityIndicator.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", e.StackTrace },
                    {"Exception Message " ,  e.Message },
                    {"Exception Class ", "Task_Reminders" },
                });
            }
        }
    }
}
