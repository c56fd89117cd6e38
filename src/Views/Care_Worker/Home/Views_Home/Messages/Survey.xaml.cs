/*
 * Lets a care worker pick one of their connected agencies and answer that agency's polls on a
 * screen built entirely in code. Each time the page appears, getAgencies loads the agency list
 * into agencyPicker and selects the first entry. A selection change stores selectedAgency and
 * calls GetPollData, which fetches the polls for that agency's caregiverId and rebuilds the scroll
 * view from scratch. A tap on an unanswered option goes through OptionTab_Tapped to
 * OptionBtn_Clicked, which posts the answer and then calls GetPollData again so the check mark
 * appears. selectedAgency is the state both poll requests share, and every request sends
 * Settings.SessionId as its token.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Home.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Survey : ContentPage
    {
        /// <summary>
        /// Holds the agencies from the last successful load and is the picker's item source, so
        /// each appearance replaces the choices with a fresh list.
        /// </summary>
        List<AgencyData> agencyList;
        ObservableCollection<Home_LearningCat> surverList;

        /// <summary>
        /// Set only by the picker handler; GetPollData and OptionBtn_Clicked send its caregiverId
        /// as "uuid", and while it is null both throw into their own catch blocks.
        /// </summary>
        AgencyData selectedAgency;

        protected override void OnAppearing()
        {
            // Runs on every appearance, so coming back to the page reloads the agencies and,
            // through the first-item selection, the polls; getAgencies handles its own errors, so
            // its task is left to run while the base call proceeds.
            getAgencies();

            base.OnAppearing();
        }

        /// <summary>
        /// One recognizer instance is shared by every option frame; OptionTab_Tapped tells options
        /// apart by the sender frame, not by the recognizer.
        /// </summary>
        TapGestureRecognizer optionTab = new TapGestureRecognizer();

        public Survey()
        {
            InitializeComponent();

            // Wired once here, because the same recognizer is reattached to new frames each time
            // GetPollData rebuilds the list.
            optionTab.Tapped += OptionTab_Tapped;
        }

        private async Task getAgencies()
        {
            // Starts empty so the catch block can log it even when the failure comes first; it is
            // only assigned after PostAsync returns, so a failed post is logged with an empty
            // request.
            var reqJSON = "";
            try
            {
                actIndicator.IsRunning = true;
                indicatorLayout.IsVisible = true;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (var client = new HttpClient())
                    {
                        var _contenttype = "application/json";

                        JObject oJsonObject = new JObject();

                        oJsonObject.Add("jwtToken", Settings.SessionId);
                        oJsonObject.Add("mobilePhone", Settings.MobilePhone);

                        string strJSON = oJsonObject.ToString();

                        // The body is a JSON object with "jwtToken" and "mobilePhone", sent as
                        // UTF-8 application/json.
                        var resource = await client.PostAsync(Garsania.Data.Constants.mobileApiHost + "/WebServices-0.0.1-SNAPSHOT/api/CaregiverContactInformation/getConnectedAgencyListByMobileNo", new StringContent(strJSON, System.Text.Encoding.UTF8, _contenttype));

                        reqJSON = JsonConvert.SerializeObject(oJsonObject);

                        // Any non-2xx status throws here, so the user sees the web-service-down
                        // alert from the catch rather than the not-connected alert.
                        resource.EnsureSuccessStatusCode();

                        var respJSON = JsonConvert.DeserializeObject<JsonResponseAgencies>(await resource.Content.ReadAsStringAsync());

                        // Only response code "102" is taken as a result carrying agencies. Any
                        // other code shows the same not-connected alert as a null or empty list.
                        if (respJSON.responseCode == "102")
                        {
                            if (respJSON.list != null && respJSON.list.Length > 0)
                            {
                                // The array is copied to a list so it can serve as the picker's
                                // item source and give index access for the default pick.
                                agencyList = respJSON.list.ToList();
                                agencyPicker.ItemsSource = agencyList;
                                // The picker shows each agency by its CompanyName property.
                                agencyPicker.ItemDisplayBinding = new Binding("CompanyName");
                                // Setting SelectedItem raises the picker's SelectedIndexChanged
                                // event; on this path the loading indicator is not hidden here but
                                // by GetPollData when it finishes.
                                agencyPicker.SelectedItem = agencyList[0];
                            }
                            else
                            {
                                actIndicator.IsRunning = false;
                                indicatorLayout.IsVisible = false;
                                await DisplayAlert(AppResources.alert_alert, "No resources found. Your agency is not connected with LormeTor", AppResources.alert_ok);
                            }

                        }
                        else
                        {
                            actIndicator.IsRunning = false;
                            indicatorLayout.IsVisible = false;
                            await DisplayAlert(AppResources.alert_alert, "No resources found. Your agency is not connected with LormeTor", AppResources.alert_ok);
                        }
                    }
                }
                else
                {
                    // Only the no-internet alert uses literal text instead of AppResources
                    // strings.
                    actIndicator.IsRunning = false;
                    indicatorLayout.IsVisible = false;
                    await DisplayAlert("Alert", "Please check your internet connection", "Ok");
                }
            }
            catch (Exception ex)
            {
                actIndicator.IsRunning = false;
                indicatorLayout.IsVisible = false;
                await DisplayAlert(AppResources.alert_alert, AppResources.alert_webServiceDown, AppResources.alert_ok);
                // The request JSON is sent with the exception so the failed call can be matched to
                // its input.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties {
                                            {"Exception ", ex.StackTrace }, {"Exception Message ", ex.Message }, {"Exception Class ", "Survey/getAgencies" }, {"Req Json", reqJSON.ToString() }
                                        });
            }
        }

        private void AgencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The as-cast yields null for anything that is not AgencyData, such as a cleared
                // selection, and GetPollData then fails on selectedAgency.caregiverId and shows
                // the web-service-down alert.
                selectedAgency = agencyPicker.SelectedItem as AgencyData;

                Analytics.Client.Track(Settings.MobilePhone, "Select agency for training category", new Properties {
                                            {
                                                "User Email", Settings.Email
                                            },
                                            {
                                                "Selected Agency", selectedAgency
                                            }
                                        });


                // Not awaited: GetPollData catches its own exceptions, so this handler returns
                // before the polls arrive and its catch only sees failures from the tracking call.
                GetPollData();
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties {
                                            {"Exception ", ex.StackTrace }, {"Exception Message ", ex.Message }, {"Exception Class ", "Certificates/frame_Tapped" }
                                        });
            }
        }

        public async Task GetPollData()
        {
            try
            {
               actIndicator.IsRunning = true;
                indicatorLayout.IsVisible = true;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (HttpClient client = new HttpClient())
                    {
 
                        var _contenttype = "application/json";
                        JObject oJsonObject = new JObject();

                        oJsonObject.Add("jwtToken", Settings.SessionId);
                        // The poll list is keyed by the selected agency's caregiverId, so
                        // switching agencies loads a different set of polls.
                        oJsonObject.Add("uuid", selectedAgency.caregiverId);

                        string reqJSON = JsonConvert.SerializeObject(oJsonObject);

                        var request = await client.PostAsync(Garsania.Data.Constants.mobileApiHost + "/WebServices-0.0.1-SNAPSHOT/api/IndividualPollingWS/getIndividualPollingQuestionForApp", new StringContent(reqJSON, System.Text.Encoding.UTF8, _contenttype));

                        var resContent = await request.Content.ReadAsStringAsync();

                        // Every response is logged here, before its status is checked, together
                        // with the raw body and the request JSON.
                        Segment_Analytics.Segment_Webservice("/IndividualPollingWS/getIndividualPollingQuestionForApp", request.StatusCode.ToString(), resContent, reqJSON);
                        // A fresh container per call; it replaces scrollParent's content as a
                        // whole, so no option frames from an earlier load survive a refresh.
                        StackLayout frame_parent = new StackLayout();

                        if (request.IsSuccessStatusCode)
                        {
                            request.EnsureSuccessStatusCode();

                            frame_parent.Children.Clear();

                            var respJSON = JsonConvert.DeserializeObject<JsonResponse_Polls>(resContent);

                            // A null dataList throws here and reaches the catch, which shows the
                            // web-service-down alert.
                            foreach (var item in respJSON.dataList)
                            {
                                // Each poll becomes frame_main holding parentstack, which stacks
                                // singlestack with the question label above optionsStack with one
                                // frame per option.
                                StackLayout parentstack = new StackLayout
                                {
                                    Orientation = StackOrientation.Vertical,
                                    VerticalOptions = LayoutOptions.Center

                                };


                                StackLayout singlestack = new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    VerticalOptions = LayoutOptions.Center
                                };

                                parentstack.Children.Add(singlestack);

                                Label lblQuestion = new Label
                                {
                                    Text = item.PollQuestion,
                                    FontSize = 15,
                                    TextColor = Color.Black,
                                    FontAttributes = FontAttributes.Bold
                                };

                                singlestack.Children.Add(lblQuestion);

                                Frame frame_main = new Frame
                                {
                                    CornerRadius = 10,
                                    Margin = 2,
                                    Padding = 10,
                                    BorderColor = Color.FromHex("#393f4d"),
                                    HasShadow = false,

                                    BackgroundColor = Color.White
                                };                                

                                StackLayout optionsStack = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center };
                                parentstack.Children.Add(optionsStack);

                                if (item.optionsList != null)
                                {
                                    foreach (var item2 in item.optionsList)
                                    {
                                        // The option frame carries the option id in StyleId and
                                        // the poll id in ClassId; OptionTab_Tapped reads both back
                                        // from the tapped frame.
                                        Frame frame = new Frame
                                        {
                                            CornerRadius = 10,
                                            Margin = 2,
                                            Padding = 10,
                                            BorderColor = Color.LightGray,
                                            HasShadow = false,
                                            StyleId = item2.PollOptionId,
                                            ClassId = item.PollId,
                                            BackgroundColor = Color.White
                                        };

                                        // The label's ClassId carries the poll's type, which
                                        // OptionTab_Tapped reads from the frame's content and
                                        // sends as "type".
                                        Label lblOption = new Label
                                        {
                                            Text = item2.PollOptions,
                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                            VerticalOptions = LayoutOptions.Center,
                                            FontAttributes = FontAttributes.Bold,
                                            FontSize = 14,
                                            BackgroundColor = Color.Transparent,
                                            StyleId = item2.PollOptionId,
                                            ClassId = item.type,
                                        };

                                        // A non-blank pollAnswer marks the option as the chosen
                                        // one: it gets a check image, and the whole poll's frame
                                        // turns light gray.
                                        if (!string.IsNullOrWhiteSpace(item2.pollAnswer))
                                        {
                                            AbsoluteLayout parent = new AbsoluteLayout() { VerticalOptions = LayoutOptions.FillAndExpand };
                                            lblOption.VerticalOptions = LayoutOptions.Center;
                                            lblOption.HorizontalOptions = LayoutOptions.Center;

                                            Image image = new Image
                                            {
                                                Source = "check_poll.png",
                                                HeightRequest = 20,
                                                WidthRequest = 20,
                                                VerticalOptions = LayoutOptions.Center,
                                                HorizontalOptions = LayoutOptions.Center
                                            };

                                            AbsoluteLayout.SetLayoutFlags(lblOption, AbsoluteLayoutFlags.PositionProportional);
                                            // With PositionProportional flags, a position of (.5,
                                            // .5) centres the label, while (1, 1) on the image
                                            // pins its 20 by 20 box to the bottom-right corner.
                                            AbsoluteLayout.SetLayoutBounds(lblOption, new Rectangle(.5, .5, AbsoluteLayout.AutoSize, 20));

                                            AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
                                            AbsoluteLayout.SetLayoutBounds(image, new Rectangle(1, 1, 20, 20));

                                            parent.Children.Add(lblOption);
                                            parent.Children.Add(image);

                                            frame.Content = parent;

                                            frame_main.BackgroundColor = Color.LightGray;
                                            optionsStack.Children.Add(frame);
                                        }
                                        else
                                        {
                                            frame.Content = lblOption;
                                            optionsStack.Children.Add(frame);
                                        }

                                        // Polls already reacted to get no tap handler, so their
                                        // options cannot be answered again from this screen.
                                        if (!item.isReacted)
                                        {
                                            frame.GestureRecognizers.Add(optionTab);
                                        }

                                    }
                                   
                                }

                                frame_main.Content = parentstack;
                                frame_parent.Children.Add(frame_main);
                                
                            }

                            scrollParent.Content = frame_parent;
                        }
                        else if (request.StatusCode == HttpStatusCode.InternalServerError)
                        {
                            // Statuses 500, 404 and any other failure all clear the list and show
                            // the same no-poll alert.
                            frame_parent.Children.Clear();
                            scrollParent.Content = null;
                            DisplayAlert(AppResources.alert_alert, AppResources.alert_NoPoll, AppResources.alert_ok);
                        }
                        else if (request.StatusCode == HttpStatusCode.NotFound)
                        {
                            frame_parent.Children.Clear();
                            scrollParent.Content = null;
                            DisplayAlert(AppResources.alert_alert, AppResources.alert_NoPoll, AppResources.alert_ok);
                        }
                        else
                        {
                            frame_parent.Children.Clear();
                            scrollParent.Content = null;
                            DisplayAlert(AppResources.alert_alert, AppResources.alert_NoPoll, AppResources.alert_ok);
                        }

                        // Reached after both success and failure responses; the no-internet and
                        // catch paths hide the indicator themselves.
                        indicatorLayout.IsVisible = false;
                        actIndicator.IsVisible = false;
                    }

                }
                else
                {
                    actIndicator.IsRunning = false;
                    indicatorLayout.IsVisible = false;
                    DisplayAlert(AppResources.alert_alert, AppResources.no_internet, AppResources.alert_ok);
                }
            }
            catch (Exception ex)
            {
                actIndicator.IsRunning = false;
                indicatorLayout.IsVisible = false;
                DisplayAlert(AppResources.alert_alert, AppResources.alert_webServiceDown, AppResources.alert_ok);
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetPollData", "Poll ");
            }
        }

        void OptionTab_Tapped(object sender, EventArgs e)
        {
            try
            {
                // sender is the option frame, since the shared recognizer is attached only to
                // option frames.
                var parent = (Frame)sender;

                // Reads the label GetPollData set as the frame's content, whose ClassId holds the
                // poll type.
                var lbloption = (Label)parent.Content;
                var optionid = "";
                var pollId = "";
                optionid = parent.StyleId;
                pollId = parent.ClassId;

                // Not awaited: OptionBtn_Clicked is async void and catches its own exceptions.
                OptionBtn_Clicked(optionid, pollId, lbloption.ClassId);
            }
            catch (Exception)
            {
                actIndicator.IsRunning = false;
                indicatorLayout.IsVisible = false;
            }
        }

        async void OptionBtn_Clicked(string optionId, string pollId, string classId)
        {
            try
            {
                // Tracked before any check, so a tap is counted even when nothing is sent.
                Segment_Analytics.Segment_Track("Select a Poll Option");
                // Without internet, or with a blank option id, no request is made and no alert is
                // shown.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {

                    if (!string.IsNullOrWhiteSpace(optionId))
                    {
                        indicatorLayout.IsVisible = true;
                        actIndicator.IsVisible = true;
                        actIndicator.IsRunning = true;

                        using (HttpClient client = new HttpClient())
                        {

                            var _contenttype = "application/json";
                            JObject oJsonObject = new JObject();

                            oJsonObject.Add("jwtToken", Settings.SessionId);
                            oJsonObject.Add("optionId", optionId);
                            oJsonObject.Add("pollId", pollId);
                            oJsonObject.Add("type", classId);
                            // The body holds the token, the option id, the poll id, the poll type
                            // and the caregiverId from selectedAgency.
                            oJsonObject.Add("uuid", selectedAgency.caregiverId);


                            string reqJSON = JsonConvert.SerializeObject(oJsonObject);

                            var request = await client.PostAsync(Garsania.Data.Constants.mobileApiHost + "/WebServices-0.0.1-SNAPSHOT/api/IndividualPollingWS/addIndividualPollAnswerByMember", new StringContent(reqJSON, System.Text.Encoding.UTF8, _contenttype));

                            var resContent = await request.Content.ReadAsStringAsync();

                            Segment_Analytics.Segment_Webservice("/IndividualPollingWS/addIndividualPollAnswerByMember", request.StatusCode.ToString(), resContent, reqJSON);

                            // Both a success and a 409 Conflict reload the polls, so the screen
                            // shows the stored answer either way; any other status only hides the
                            // indicator.
                            if (request.IsSuccessStatusCode)
                            {
                                request.EnsureSuccessStatusCode();

                                var respJSON = JsonConvert.DeserializeObject<JsonResponse_Polls>(resContent);

                                // GetPollData rebuilds the whole list, so the answered option now
                                // shows its check mark, and if the server marks the poll reacted
                                // its options lose their tap handlers.
                                await GetPollData();

                            }
                            else if (request.StatusCode == HttpStatusCode.Conflict)
                            {
                                await GetPollData();
                            }
                            indicatorLayout.IsVisible = false;
                            actIndicator.IsVisible = false;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                actIndicator.IsVisible = false;
                // The exception is logged under the answer endpoint's name; the user gets no alert
                // on this path.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "RadioBtn_Clicked", "Poll/IndividualPollingWS/addIndividualPollAnswerByMember");
            }
        }
    }
}
