/*
 * Fetches the care plan for the currently selected client and builds the page's contents in code
 * from the reply. The constructor starts GetCarePlanTasks, which posts the client identifiers and
 * plan type with the session token, then walks each sub-category in the response. For each one it
 * adds a tappable header, a count badge of "yes" answers and a hidden body with a checkbox group
 * and any category notes. It appends everything to the XAML-declared root layout. The single
 * shared tap recognizer later expands or collapses a body by locating it through the header's
 * parent, so the handler depends on the exact child order the builder creates.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Models.OtherModels;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home.Documents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CareDetails : ContentPage
    {
        private String typeOfCarePlan = "";

        /// <summary>
        /// One recognizer is attached to every section header; TappedLayout_Tapped tells the
        /// headers apart only through its sender argument.
        /// </summary>
        private TapGestureRecognizer tappedLayout = new TapGestureRecognizer();

        private TapGestureRecognizer checkBoxclicked = new TapGestureRecognizer();

        private CheckboxGroup checkbox = new CheckboxGroup();     

        /// <summary>
        /// Collects the normalized ids of every question answered "yes", across all sections, for
        /// the page's lifetime.
        /// </summary>
        List<String> questionId_s = new List<string>();

        /// <summary>
        /// instructQues and instructQuesId grow together for every question in every section, so
        /// the same index gives a question and its id.
        /// </summary>
        List<String> instructQues = new List<string>();
        
        List<string> instructQuesId = new List<string>();

        public CareDetails(String type)
        {
            // The recognizer is wired before GetCarePlanTasks runs, so headers built from the
            // response are tappable as soon as they appear.
            this.InitializeComponent();
            tappedLayout.Tapped += TappedLayout_Tapped;

            this.typeOfCarePlan = type;

            // The returned task is not awaited, so the constructor returns while the request is in
            // flight and the overlay covers the page until it finishes.
            GetCarePlanTasks();
        }

        protected override void OnAppearing()
        {
            Utils.Segment_Analytics.Segment_Screen("Care Details");
            base.OnAppearing();
        }

        private async Task GetCarePlanTasks()
        {
            try
            {
                // The overlay is hidden at the end of the method on every path, including after a
                // caught exception, because the catch block does not return.
                overlay.IsVisible = true;
                using (var client = new HttpClient())
                {
                    String Type_Content = "application/json";

                    var jsonObject = new JObject();

                    // The client is picked from the home screen's agency list by the stored index,
                    // so an index outside that list throws before any request and ends up in the
                    // catch block.
                    jsonObject.Add("clientId", Cruiser_Home.agencyData[LocalDB.Settings.indexOfClient].clientId);
                    jsonObject.Add("careClientUUID", Cruiser_Home.agencyData[LocalDB.Settings.indexOfClient].careClientUUID);
                    jsonObject.Add("carePlanType", this.typeOfCarePlan);
                    jsonObject.Add("catId", "2");
                    jsonObject.Add("loginUUID", LocalDB.Settings.CareClientId);

                    // The stored session id is sent as the raw Authorization value; an expired one
                    // comes back as 401 and triggers the logout branch below.
                    client.DefaultRequestHeaders.Add("Authorization", LocalDB.Settings.SessionId);

                    // This serialized copy is only passed to analytics alongside the reply; the
                    // request body is built from the same object on the next line.
                    String jsonString_Req = JsonConvert.SerializeObject(jsonObject);

                    var content = new StringContent(jsonObject.ToString(), Encoding.UTF8, Type_Content);

                    var response = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getCarePlan, content);

                    var result = await response.Content.ReadAsStringAsync();

                    Res_CarePlanResponse carePlanResponse = null;
                    try
                    {
                        carePlanResponse = JsonConvert.DeserializeObject<Res_CarePlanResponse>(result);
                    }
                    catch (JsonException)
                    {
                    }

                    // The response is deserialized before the status check. An empty or non-JSON
                    // error body leaves carePlanResponse null, and the alerts below still run.
                    Utils.Segment_Analytics.Segment_Webservice(Cruiser_Constants.getCarePlan, carePlanResponse?.responseCode, result, jsonString_Req);

                    if (response.IsSuccessStatusCode)
                    {
                        Boolean showPlaceHolder = false;

                        // A successful status with a body that did not deserialize leaves
                        // carePlanResponse null, so this loop throws and the exception is logged
                        // by the outer catch.
                        foreach (Res_CarePlan_Nurse lists in carePlanResponse.servicesListBOList)
                        {
                            // stackLayout is the section container: header at index 0, hidden body
                            // at index 1, which is the layout TappedLayout_Tapped relies on.
                            var stackLayout = new StackLayout
                            {
                                HorizontalOptions = LayoutOptions.Fill,
                                Spacing = 0.5
                            };

                            var childLayout = new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.Fill,
                                BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["darkBlueColor"]
                            };

                            // Gestures go on the header row only, so taps inside the expanded body
                            // do not toggle it.
                            childLayout.GestureRecognizers.Add(tappedLayout);

                            // The icon must stay the header's first child because the tap handler
                            // casts Children[0] to Image to swap plus and minus icons.
                            var image = new Image
                            {
                                Source = "add_icon.png",
                                HeightRequest = 15,
                                WidthRequest = 15,
                                Margin = new Thickness(10, 10, 0, 10)
                            };

                            Label label = new Label
                            {
                                TextColor = (Color)Xamarin.Forms.Application.Current.Resources["lightCreamColor"],
                                Text = lists.SubCategory,
                                FontSize = 20,
                                FontAttributes = FontAttributes.Bold,
                                Margin = new Thickness(10, 10, 0, 10)
                            };

                            childLayout.Children.Add(image);

                            childLayout.Children.Add(label);

                            // The body starts hidden and is shown only by a header tap.
                            var childLayout2 = new StackLayout
                            {
                                IsVisible = false,
                                Margin = new Thickness(5, 0, 0, 0),
                                Spacing = 0,
                                Padding = new Thickness(0.5, 0, 0.5, 0.5)
                            };

                            List<String> questions_addnotes = new List<string>();
                            List<String> questions_addnotes2 = new List<string>();

                            int count = 0;

                            foreach (var QuestionList in lists.QuestionList)
                            {
                                // Ids are parsed with the invariant culture and floored, so "12.0"
                                // becomes 12.0, then 12, then "12", and "7.9" becomes "7". The
                                // normalized string is written back into the response object for
                                // later use.
                                QuestionList.QuestionId = Convert.ToInt64(Math.Floor(Convert.ToDouble(QuestionList.QuestionId, System.Globalization.CultureInfo.InvariantCulture))).ToString();
                                instructQues.Add(QuestionList.Question);
                                instructQuesId.Add(QuestionList.QuestionId);

                                // A section appears on screen only if at least one of its
                                // questions has a non-null answer list; otherwise stackLayout
                                // stays empty but is still added to root.
                                if (QuestionList.UserAnwser != null)
                                {
                                    // The Contains check keeps the header and body from being
                                    // added again when several answered questions belong to the
                                    // same section.
                                    if (!stackLayout.Children.Contains(childLayout))
                                    {
                                        stackLayout.Children.Add(childLayout);

                                        stackLayout.Children.Add(childLayout2);
                                    }

                                    foreach (var answer in QuestionList.UserAnwser)
                                    {
                                        // Only the exact lowercase "yes" counts, so "Yes" or "YES"
                                        // are ignored. Each matching answer entry adds the
                                        // question again, so two "yes" entries on one question
                                        // count as 2.
                                        if (!string.IsNullOrWhiteSpace(answer.Answer) && answer.Answer.Equals("yes"))
                                        {
                                            questions_addnotes.Add(QuestionList.Question);
                                            questions_addnotes2.Add(QuestionList.Question);
                                            questionId_s.Add(QuestionList.QuestionId);

                                            count = count + 1;
                                        }
                                    }
                                }
                            }

                            // The group receives two lists built by the same loop, so their
                            // contents are identical.
                            StackLayout verticalLayout = checkbox.createVerticalCheckboxGroupForCarePlan(questions_addnotes, questions_addnotes2, checkBoxclicked);

                            verticalLayout.Margin = new Thickness(20, 0, 0, 0);
                            childLayout2.Children.Add(verticalLayout);

                            // With two questions answered "yes" and one "no", count is 2 and a
                            // badge showing "2" is appended to the header after the label.
                            if (count > 0)
                            {
                                // Any section with at least one "yes" answer suppresses the "No
                                // Care Details." placeholder for the whole page.
                                showPlaceHolder = true;

                                // A 30 by 30 frame with CornerRadius 15 draws the badge as a
                                // circle.
                                Frame frame = new Frame
                                {
                                    BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["lightCreamColor"],
                                    VerticalOptions = LayoutOptions.Center,
                                    HeightRequest = 30,
                                    WidthRequest = 30,
                                    CornerRadius = 15,
                                    Padding = 0,
                                    Margin = new Thickness(10, 0, 0, 0),
                                    HasShadow = false,
                                    IsClippedToBounds = true
                                };

                                Label countLabel = new Label
                                {
                                    Text = count + "" ?? "",
                                    TextColor = (Color)Xamarin.Forms.Application.Current.Resources["darkBlueColor"],
                                    FontAttributes = FontAttributes.Bold,
                                    HorizontalOptions = LayoutOptions.Center,
                                    VerticalOptions = LayoutOptions.Center,
                                };

                                // Reduces the default label size by one point so the number fits
                                // inside the circle.
                                countLabel.FontSize = countLabel.FontSize - 1;

                                frame.Content = countLabel;

                                childLayout.Children.Add(frame);
                            }

                            StackLayout notesLayout = new StackLayout
                            {
                                Spacing = 0,
                                Margin = new Thickness(0, 0, 0, 10)
                            };

                            Label notesLabel = new Label
                            {
                                Text = lists.SubCategory + " NOTES",
                                TextColor = (Color)Xamarin.Forms.Application.Current.Resources["darkBlueColor"],
                                FontSize = 17,
                                Margin = new Thickness(5, 0, 0, 0)
                            };

                            // The editor is tagged with the sub-category id through ClassId and is
                            // read-only, so notes are shown but cannot be changed here.
                            Editor notesEditor = new Editor
                            {
                                ClassId = lists.SubCategoryId,
                                Text = lists.CategoryNotes,
                                TextColor = (Color)Xamarin.Forms.Application.Current.Resources["darkBlueColor"],
                                Margin = new Thickness(10, 0, 0, 0),
                                FontSize = 17,
                                IsReadOnly = true
                            };

                            // The notes heading and editor are added only when the category has
                            // non-blank notes.
                            if (!string.IsNullOrWhiteSpace(lists.CategoryNotes))
                            {
                                notesLayout.Children.Add(notesLabel);

                                notesLayout.Children.Add(notesEditor);

                                childLayout2.Children.Add(notesLayout);
                            }

                            // Sections are added to root in response order, so on-screen order
                            // matches the service's list.
                            root.Children.Add(stackLayout);
                        }

                        // The summary block comes after all sections and is added only when the
                        // overall plan notes are non-blank.
                        StackLayout summaryStack = new StackLayout
                        {
                            Spacing = 0
                        };

                        Label summaryNotesLabel = new Label
                        {
                            Text = "PLAN OF CARE SUMMARY NOTE",
                            TextColor = (Color)Xamarin.Forms.Application.Current.Resources["darkBlueColor"],
                            FontSize = 20,
                            Margin = new Thickness(5, 0, 0, 0)
                        };

                        Editor summaryNotesEditor = new Editor
                        {
                            Text = carePlanResponse.notes,
                            TextColor = (Color)Xamarin.Forms.Application.Current.Resources["darkBlueColor"],
                            Margin = new Thickness(10, 0, 0, 0),
                            FontSize = 14,
                            IsReadOnly = true
                        };

                        if (!string.IsNullOrWhiteSpace(carePlanResponse.notes))
                        {
                            summaryStack.Children.Add(summaryNotesLabel);

                            summaryStack.Children.Add(summaryNotesEditor);

                            root.Children.Add(summaryStack);
                        }

                        // The placeholder depends only on "yes" answers, so it appears even when
                        // summary notes or category notes were shown.
                        if (!showPlaceHolder)
                        {
                            StackLayout placeHolderLayout = new StackLayout
                            {
                                Spacing = 0
                            };

                            Label placeHolderLabel = new Label
                            {
                                Text = "No Care Details.",
                                TextColor = (Color)Xamarin.Forms.Application.Current.Resources["darkBlueColor"],
                                FontSize = 20,
                                FontAttributes = FontAttributes.Bold,
                                Margin = new Thickness(5, 0, 0, 0)
                            };

                            placeHolderLayout.Children.Add(placeHolderLabel);

                            root.Children.Add(placeHolderLayout);
                        }
                    }
                    else
                    {
                        // Each non-success status only shows an alert and builds no content; the
                        // overlay is still cleared at the end.
                        if (response.StatusCode.Equals(System.Net.HttpStatusCode.NotFound))
                        {
                            await DisplayAlert("Message", "Care Plan for this client is not created", "Ok");
                        }
                        else if (response.StatusCode.Equals(System.Net.HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", Garsania.Resources.AppResources.alert_expirySession, "Ok");

                            // The alert is awaited first, so the user dismisses the expiry message
                            // before the session logout runs.
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            await DisplayAlert("Error", "Care Plan for this client is not created", "Ok");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, including network errors and the casts and lookups above, is only
                // logged here. Execution then falls through to hide the overlay.
                Utils.Segment_Analytics.Segment_Exception(e.Message, e.StackTrace, "GetCarePlanTasks()", "CareDetails");
            }

            overlay.IsVisible = false;
        }

        /// <summary>
        /// Toggles a section's body when its header is tapped and swaps the header icon to match.
        /// </summary>
        private void TappedLayout_Tapped(object sender, EventArgs e)
        {
            StackLayout childStack = (StackLayout)sender;

            // The header's parent is the section container built in GetCarePlanTasks, where index
            // 1 is always the body added right after the header.
            StackLayout parentStack = (StackLayout)childStack.Parent;

            StackLayout nextStack = (StackLayout)parentStack.Children[1];

            Image nextImage = (Image)childStack.Children[0];

            // A visible body is collapsed and shows the plus icon, and a hidden one is expanded
            // and shows the minus icon.
            if (nextStack.IsVisible)
            {
                nextStack.IsVisible = false;

                nextImage.Source = "add_icon.png";
            }
            else
            {
                nextImage.Source = "minus_icon.png";

                nextStack.IsVisible = true;
            }
        }
    }
}
