/*
 * Loads a client's care plan for one plan type from the web service and renders it as collapsible
 * sections, one per subcategory, each holding its answered questions as a row of day toggles (All,
 * Monday to Sunday, and PRN outside ADL sections). The constructor starts GetCarePlanTasks, which
 * posts the request, builds every view in code, appends it to root and seeds questionIds and
 * addQuestionList from the answers the server already holds. TappedLayout_Tapped, shared by every
 * section header, expands or collapses a section's body. ImgTappedLayout_Tapped flips one toggle
 * image and edits the matching entry in addQuestionList, finding that entry through the position
 * of the grid's ClassId in questionIds, so the two lists are always read and written together.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Garsania.Utils;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home.Documents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CareTasks : ContentPage
    {
        /// <summary>
        /// Plan type passed to the constructor; sent as carePlanType in the request body.
        /// </summary>
        string typeOfCarePlan = "";
        /// <summary>
        /// One recognizer instance is attached to every section header, so its handler tells
        /// sections apart only by the sender it receives.
        /// </summary>
        TapGestureRecognizer tappedLayout = new TapGestureRecognizer();

        /// <summary>
        /// Question ids in the same order as addQuestionList; the position of an id here is the
        /// index used for its entry in addQuestionList.
        /// </summary>
        List<string> questionIds = new List<string>();
        /// <summary>
        /// Per-question selections in request form, first filled from the server's stored answers
        /// and then edited by ImgTappedLayout_Tapped.
        /// </summary>
        List<Req_QuestionList> addQuestionList = new List<Req_QuestionList>();
        /// <summary>
        /// Takes the care plan type and starts loading straight away; the page content is built
        /// later, when the response arrives.
        /// </summary>
        public CareTasks(string type)
        {
            InitializeComponent();

            // Subscribed once on the shared recognizer, so every header that later receives it
            // reports its taps to the same handler.
            tappedLayout.Tapped += TappedLayout_Tapped;

            // Must be set before GetCarePlanTasks runs, because that method reads it while
            // building the request body.
            typeOfCarePlan = type;

            // Not awaited: the constructor returns while the request is still pending, and
            // exceptions raised inside are caught by the method itself rather than by the caller.
            GetCarePlanTasks();
        }

        /// <summary>
        /// Records a screen view with the analytics helper every time the page appears, not just
        /// the first time.
        /// </summary>
        protected override void OnAppearing()
        {
            //Segment Code
            Segment_Analytics.Segment_Screen("Care Tasks");

            base.OnAppearing();
        }

        /// <summary>
        /// Toggle handler for one image in a question grid. It expects the sender to be an Image
        /// whose Parent is a grid built by GetCarePlanTasks, with ClassId holding the normalized
        /// question id and children in the order All (0), Monday to Saturday (1 to 6), Sunday (7)
        /// and, for non-ADL sections only, PRN (8). It picks a branch from the current image file
        /// name, swaps the image or images, and writes the change into the question's entry.
        /// </summary>
        private void ImgTappedLayout_Tapped(object sender, EventArgs e)
        {
            // The cast throws if the handler is attached to anything other than an Image.
            var image = (Image)sender;

            // The grid's ClassId identifies the question; its Children indices are fixed by the
            // order GetCarePlanTasks adds the images.
            var gridLayout = (Grid)image.Parent;

            // This fresh entry is only used when the question is not yet tracked; for a tracked
            // question every branch writes straight into the existing list element instead.
            Req_QuestionList addquestion = new Req_QuestionList();

            // IndexOf returns the first matching position, or -1 when this question has no entry
            // yet.
            int indexOfQuestionList = questionIds.IndexOf(gridLayout.ClassId);

            // For an untracked question the id is appended now and the new entry is appended at
            // the end of the method, so both lists grow by one in the same call.
            if (indexOfQuestionList < 0)
            {
                questionIds.Add(gridLayout.ClassId);

                // A new entry carries the grid's id so the request can name the question.
                addquestion.questionId = gridLayout.ClassId;
            }

            // Branches match on the string form of the current source with Contains. Selecting All
            // turns on the seven day images (children 1 to 7) and marks the entry as answered for
            // every day.
            if (image.Source.ToString().Contains("all_unselected.png"))
            {
                ((Image)gridLayout.Children[1]).Source = "monday_selected.png";
                ((Image)gridLayout.Children[2]).Source = "tuesday_selected.png";
                ((Image)gridLayout.Children[3]).Source = "wednesday_selected.png";
                ((Image)gridLayout.Children[4]).Source = "thursday_selected.png";
                ((Image)gridLayout.Children[5]).Source = "friday_selected.png";
                ((Image)gridLayout.Children[6]).Source = "saturday_selected.png";
                ((Image)gridLayout.Children[7]).Source = "sunday_selected.png";

                // StyleId is non-blank only on non-ADL grids, which are the only grids with a
                // ninth child; checking it first keeps Children[8] from being read on a grid that
                // has just eight images.
                if (!string.IsNullOrWhiteSpace(gridLayout.StyleId))
                {
                    ((Image)gridLayout.Children[8]).Source = "prn_unselected.png";
                }

                // The tapped image is the All image itself, so it is switched last, after the day
                // images.
                image.Source = "all_selected.png";

                if (indexOfQuestionList >= 0)
                {
                    // Existing entry: answered, every day "yes" and prn cleared, because this
                    // handler keeps fixed days and PRN apart.
                    addQuestionList[indexOfQuestionList].answer = "yes";

                    addQuestionList[indexOfQuestionList].sunday = "yes";
                    addQuestionList[indexOfQuestionList].monday = "yes";
                    addQuestionList[indexOfQuestionList].tuesday = "yes";
                    addQuestionList[indexOfQuestionList].wednesday = "yes";
                    addQuestionList[indexOfQuestionList].thursday = "yes";
                    addQuestionList[indexOfQuestionList].friday = "yes";
                    addQuestionList[indexOfQuestionList].saturday = "yes";
                    addQuestionList[indexOfQuestionList].prn = null;
                }
                else
                {
                    // New entry gets the same values; it is appended to addQuestionList at the end
                    // of the method.
                    addquestion.answer = "yes";

                    addquestion.sunday = "yes";
                    addquestion.monday = "yes";
                    addquestion.tuesday = "yes";
                    addquestion.wednesday = "yes";
                    addquestion.thursday = "yes";
                    addquestion.friday = "yes";
                    addquestion.saturday = "yes";
                    addquestion.prn = null;
                }
            }
            else if (image.Source.ToString().Contains("all_selected.png"))
            {
                ((Image)gridLayout.Children[1]).Source = "monday_unselected.png";
                ((Image)gridLayout.Children[2]).Source = "tuesday_unselected.png";
                ((Image)gridLayout.Children[3]).Source = "wednesday_unselected.png";
                ((Image)gridLayout.Children[4]).Source = "thursday_unselected.png";
                ((Image)gridLayout.Children[5]).Source = "friday_unselected.png";
                ((Image)gridLayout.Children[6]).Source = "saturday_unselected.png";
                ((Image)gridLayout.Children[7]).Source = "sunday_unselected.png";

                // Deselecting All resets the day images and drops the question's selections rather
                // than writing seven "no" values.
                image.Source = "all_unselected.png";

                if (indexOfQuestionList >= 0)
                {
                    // Removing the id and the entry at the same index keeps later positions in
                    // both lists lined up.
                    questionIds.Remove(gridLayout.ClassId);

                    addQuestionList.RemoveAt(indexOfQuestionList);
                }
                else
                {
                    // Takes back out the id that was appended at the top of this call.
                    questionIds.Remove(gridLayout.ClassId);
                }
            }
            else if (image.Source.ToString().Contains("sunday_unselected.png"))
            {
                // Selecting a single day also clears PRN, both on screen (when a PRN image exists)
                // and in the entry; the All image is left as it is even when this completes the
                // week.
                image.Source = "sunday_selected.png";

                if (!string.IsNullOrWhiteSpace(gridLayout.StyleId))
                {
                    ((Image)gridLayout.Children[8]).Source = "prn_unselected.png";
                }

                if (indexOfQuestionList >= 0)
                {
                    // Only Sunday and prn change; the entry's answer value is not touched here.
                    addQuestionList[indexOfQuestionList].sunday = "yes";
                    addQuestionList[indexOfQuestionList].prn = null;
                }
                else
                {
                    addquestion.sunday = "yes";
                    addquestion.prn = null;
                }
            }
            else if (image.Source.ToString().Contains("sunday_selected.png"))
            {
                // Deselecting a day writes "no" and keeps the entry, so the question stays
                // tracked; the All image is not updated here either.
                image.Source = "sunday_unselected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].sunday = "no";
                }
                else
                {
                    addquestion.sunday = "no";
                }
            }
            else if (image.Source.ToString().Contains("monday_unselected.png"))
            {
                // Monday follows the Sunday pattern: clear PRN if present, select the day, set the
                // day to "yes" and prn to null.
                if (!string.IsNullOrWhiteSpace(gridLayout.StyleId))
                {
                    ((Image)gridLayout.Children[8]).Source = "prn_unselected.png";
                }

                image.Source = "monday_selected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].monday = "yes";
                    addQuestionList[indexOfQuestionList].prn = null;
                }
                else
                {
                    addquestion.monday = "yes";
                    addquestion.prn = null;
                }
            }
            else if (image.Source.ToString().Contains("monday_selected.png"))
            {
                // Deselecting Monday writes "no"; the same applies to each later day.
                image.Source = "monday_unselected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].monday = "no";
                }
                else
                {
                    addquestion.monday = "no";
                }
            }
            else if (image.Source.ToString().Contains("tuesday_unselected.png"))
            {
                // Tuesday, same select pattern as Sunday and Monday.
                if (!string.IsNullOrWhiteSpace(gridLayout.StyleId))
                {
                    ((Image)gridLayout.Children[8]).Source = "prn_unselected.png";
                }
                image.Source = "tuesday_selected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].tuesday = "yes";
                    addQuestionList[indexOfQuestionList].prn = null;
                }
                else
                {
                    addquestion.tuesday = "yes";
                    addquestion.prn = null;
                }
            }
            else if (image.Source.ToString().Contains("tuesday_selected.png"))
            {
                // Tuesday deselect: "no" on the entry, entry kept.
                image.Source = "tuesday_unselected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].tuesday = "no";
                }
                else
                {
                    addquestion.tuesday = "no";
                }
            }
            else if (image.Source.ToString().Contains("wednesday_unselected.png"))
            {
                // Wednesday, same select pattern.
                if (!string.IsNullOrWhiteSpace(gridLayout.StyleId))
                {
                    ((Image)gridLayout.Children[8]).Source = "prn_unselected.png";
                }
                image.Source = "wednesday_selected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].wednesday = "yes";
                    addQuestionList[indexOfQuestionList].prn = null;
                }
                else
                {
                    addquestion.wednesday = "yes";
                    addquestion.prn = null;
                }
            }
            else if (image.Source.ToString().Contains("wednesday_selected.png"))
            {
                // Wednesday deselect.
                image.Source = "wednesday_unselected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].wednesday = "no";
                }
                else
                {
                    addquestion.wednesday = "no";
                }
            }
            else if (image.Source.ToString().Contains("thursday_unselected.png"))
            {
                // Thursday, same select pattern.
                if (!string.IsNullOrWhiteSpace(gridLayout.StyleId))
                {
                    ((Image)gridLayout.Children[8]).Source = "prn_unselected.png";
                }
                image.Source = "thursday_selected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].thursday = "yes";
                    addQuestionList[indexOfQuestionList].prn = null;
                }
                else
                {
                    addquestion.thursday = "yes";
                    addquestion.prn = null;
                }
            }
            else if (image.Source.ToString().Contains("thursday_selected.png"))
            {
                // Thursday deselect.
                image.Source = "thursday_unselected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].thursday = "no";
                }
                else
                {
                    addquestion.thursday = "no";
                }
            }
            else if (image.Source.ToString().Contains("friday_unselected.png"))
            {
                // Friday, same select pattern.
                if (!string.IsNullOrWhiteSpace(gridLayout.StyleId))
                {
                    ((Image)gridLayout.Children[8]).Source = "prn_unselected.png";
                }
                image.Source = "friday_selected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].friday = "yes";
                    addQuestionList[indexOfQuestionList].prn = null;
                }
                else
                {
                    addquestion.friday = "yes";
                    addquestion.prn = null;
                }
            }
            else if (image.Source.ToString().Contains("friday_selected.png"))
            {
                // Friday deselect.
                image.Source = "friday_unselected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].friday = "no";
                }
                else
                {
                    addquestion.friday = "no";
                }
            }
            else if (image.Source.ToString().Contains("saturday_unselected.png"))
            {
                // Saturday, same select pattern.
                if (!string.IsNullOrWhiteSpace(gridLayout.StyleId))
                {
                    ((Image)gridLayout.Children[8]).Source = "prn_unselected.png";
                }
                image.Source = "saturday_selected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].saturday = "yes";
                    addQuestionList[indexOfQuestionList].prn = null;
                }
                else
                {
                    addquestion.saturday = "yes";
                    addquestion.prn = null;
                }
            }
            else if (image.Source.ToString().Contains("saturday_selected.png"))
            {
                // Saturday deselect.
                image.Source = "saturday_unselected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].saturday = "no";
                }
                else
                {
                    addquestion.saturday = "no";
                }
            }
            else if (image.Source.ToString().Contains("prn_unselected.png"))
            {
                // Selecting PRN clears every day image and the All image, making PRN the only
                // choice on screen. This branch can only fire on grids that have a PRN image,
                // which are the non-ADL grids.
                image.Source = "prn_selected.png";

                ((Image)gridLayout.Children[1]).Source = "monday_unselected.png";
                ((Image)gridLayout.Children[2]).Source = "tuesday_unselected.png";
                ((Image)gridLayout.Children[3]).Source = "wednesday_unselected.png";
                ((Image)gridLayout.Children[4]).Source = "thursday_unselected.png";
                ((Image)gridLayout.Children[5]).Source = "friday_unselected.png";
                ((Image)gridLayout.Children[6]).Source = "saturday_unselected.png";
                ((Image)gridLayout.Children[7]).Source = "sunday_unselected.png";
                ((Image)gridLayout.Children[0]).Source = "all_unselected.png";

                if (indexOfQuestionList >= 0)
                {
                    // The entry becomes answered with prn "yes" and all seven days "no", the
                    // reverse of the All branch.
                    addQuestionList[indexOfQuestionList].prn = "yes";
                    addQuestionList[indexOfQuestionList].answer = "yes";

                    addQuestionList[indexOfQuestionList].sunday = "no";
                    addQuestionList[indexOfQuestionList].monday = "no";
                    addQuestionList[indexOfQuestionList].tuesday = "no";
                    addQuestionList[indexOfQuestionList].wednesday = "no";
                    addQuestionList[indexOfQuestionList].thursday = "no";
                    addQuestionList[indexOfQuestionList].friday = "no";
                    addQuestionList[indexOfQuestionList].saturday = "no";
                }
                else
                {
                    // New entry gets the same PRN-only values.
                    addquestion.prn = "yes";
                    addquestion.answer = "yes";

                    addquestion.sunday = "no";
                    addquestion.monday = "no";
                    addquestion.tuesday = "no";
                    addquestion.wednesday = "no";
                    addquestion.thursday = "no";
                    addquestion.friday = "no";
                    addquestion.saturday = "no";
                    addquestion.saturday = "no";
                }
            }
            else if (image.Source.ToString().Contains("prn_selected.png"))
            {
                // Deselecting PRN clears only prn; the days stay "no" and the entry is kept.
                image.Source = "prn_unselected.png";

                if (indexOfQuestionList >= 0)
                {
                    addQuestionList[indexOfQuestionList].prn = null;
                }
                else
                {
                    addquestion.prn = null;
                }
            }

            // Appends the new entry at the same position as the id appended at the top, so it can
            // be found by IndexOf on the next tap.
            if (indexOfQuestionList < 0)
            {
                addQuestionList.Add(addquestion);
            }
        }

        /// <summary>
        /// Expands or collapses a section. The sender is the header row, whose parent is the
        /// section's outer layout holding the header at index 0 and the body at index 1; the
        /// header's first child is the plus or minus icon.
        /// </summary>
        private void TappedLayout_Tapped(object sender, EventArgs e)
        {
            var stackLayout = (StackLayout)sender;
            // Index 1 is the body because GetCarePlanTasks adds the header to the outer layout
            // before the body.
            var stackInnerLayout = (StackLayout)((StackLayout)stackLayout.Parent).Children[1];

            var img = (Image)stackLayout.Children[0];

            // Hidden body shows "+" and a visible body shows "-", matching the starting state of a
            // hidden body with a "+" icon.
            if (stackInnerLayout.IsVisible)
            {
                stackInnerLayout.IsVisible = false;

                img.Source = "add_icon.png";
            }
            else
            {
                img.Source = "minus_icon.png";

                stackInnerLayout.IsVisible = true;
            }
        }

        /// <summary>
        /// Posts the plan request, then for a success response builds one section per subcategory,
        /// a summary note and, when no section has stored answers, a "No Care Plan." message, all
        /// appended to root. Error statuses and exceptions end in an alert, and a 401 also ends the
        /// session. It also fills questionIds and addQuestionList with the stored answers, so it
        /// should run before any toggle handling.
        /// </summary>
        async System.Threading.Tasks.Task GetCarePlanTasks()
        {
            // The overlay covers the page while the request is in flight and is hidden at the end
            // of the method.
            overlay.IsVisible = true;
            // Stays null unless a response arrives, which lets the catch block tell a failed 401
            // response apart from a failure before any reply.
            System.Net.HttpStatusCode? statusCode = null;

            try
            {
                // The client is disposed as soon as this request and its handling finish.
                using (HttpClient client = new HttpClient())
                {
                    //Plan of care API Call.
                    string contentType = "application/json";

                    var jObject = new JObject();
                    // The client is picked by Settings.indexOfClient from Cruiser_Home.agencyData;
                    // the same index supplies careClientUUID on the next line.
                    jObject.Add("clientId", Cruiser_Home.agencyData[Settings.indexOfClient].clientId);
                    jObject.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    jObject.Add("carePlanType", typeOfCarePlan);
                    // catId is always sent as "1".
                    jObject.Add("catId", "1");
                    jObject.Add("loginUUID", Settings.CareClientId);

                    // The session id is sent as the whole Authorization value, with no scheme
                    // prefix.
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                    // This serialized copy is only passed to the analytics log; the POST body
                    // below is built from the same object.
                    string request = JsonConvert.SerializeObject(jObject);

                    // Body is the JSON text of the object, UTF-8 encoded with an application/json
                    // content type.
                    var response = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getCarePlan, new StringContent(jObject.ToString(), System.Text.Encoding.UTF8, contentType));

                    // Recorded before the body is read or parsed, so if a later step throws, the
                    // catch block can still route a 401 to the logout path.
                    statusCode = response.StatusCode;

                    var content = await response.Content.ReadAsStringAsync();

                    // The body is parsed before the status is checked, so error replies are parsed
                    // and logged too; a null result makes the next line throw into the catch
                    // block.
                    var json = JsonConvert.DeserializeObject<Res_CarePlanResponse>(content);

                    //Segment Code
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getCarePlan, json.responseCode, content, request);

                    // Only a 2xx status builds the page; the other branches below only show
                    // alerts.
                    if (response.IsSuccessStatusCode)
                    {
                        // Set when any section has at least one stored answer; when it stays false
                        // the "No Care Plan." message is shown.
                        bool isCarePlanAvailable = false;

                        // One element per subcategory; each becomes one collapsible section.
                        var tobeSignData = json.servicesListBOList;

                        foreach (var sData in tobeSignData)
                        {
                            // Outer layout of a section: header first, body second, the order
                            // TappedLayout_Tapped relies on.
                            StackLayout stackOuterLayout = new StackLayout
                            {
                                HorizontalOptions = LayoutOptions.Fill,
                                Spacing = 0.5
                            };

                            // Header row; tapping it toggles the section body.
                            StackLayout stackSectionTap = new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.Fill,
                                BackgroundColor = (Color)Application.Current.Resources["darkBlueColor"]
                            };

                            // All headers share the one recognizer subscribed in the constructor.
                            stackSectionTap.GestureRecognizers.Add(tappedLayout);

                            // Starts as "+" because the body below starts hidden.
                            Image imgTapped = new Image
                            {
                                Source = "add_icon.png",
                                HeightRequest = 15,
                                WidthRequest = 15,
                                Margin = new Thickness(10, 10, 0, 10)
                            };

                            Label lbl = new Label
                            {
                                TextColor = (Color)Application.Current.Resources["lightCreamColor"],
                                Text = sData.SubCategory,
                                FontSize = 20,
                                FontAttributes = FontAttributes.Bold,
                                Margin = new Thickness(10, 10, 0, 10)
                            };

                            stackSectionTap.Children.Add(imgTapped);
                            stackSectionTap.Children.Add(lbl);

                            // Section body, hidden until the header is tapped.
                            StackLayout stackInnerLayout = new StackLayout
                            {
                                Margin = new Thickness(5, 0, 0, 0),
                                Spacing = 0,
                                Padding = new Thickness(0.5, 0, 0.5, 0.5),
                                IsVisible = false
                            };

                            // Counts stored answers, not questions: a question with two stored
                            // answers adds 2. The total is shown as a badge on the header.
                            int taskCount = 0;
                            foreach (var sData2 in sData.QuestionList)
                            {
                                // Normalizes the id by parsing it as a number with the invariant
                                // culture, flooring it and printing it as an integer: "14.0"
                                // becomes "14" and "3.7" becomes "3". The result becomes the
                                // grid's ClassId and the questionId of list entries, so both use
                                // the same form.
                                sData2.QuestionId = Convert.ToInt64(Math.Floor(Convert.ToDouble(sData2.QuestionId, System.Globalization.CultureInfo.InvariantCulture))).ToString();

                                StackLayout stackLayoutLOut = new StackLayout
                                {
                                    Spacing = 0.5
                                };

                                Label lable7 = new Label
                                {
                                    FontSize = 17,
                                    Text = sData2.Question,
                                    FontAttributes = FontAttributes.Bold
                                };
                                // The question label uses the same dark blue as the section header
                                // background.
                                lable7.TextColor = (Color)Application.Current.Resources["darkBlueColor"];

                                // ClassId carries the question id to ImgTappedLayout_Tapped.
                                Grid gridT1 = new Grid
                                {
                                    Margin = new Thickness(5, 0, 5, 2),
                                    ClassId = sData2.QuestionId
                                };

                                // Both idioms use a 40-unit row; desktop differs only by a larger
                                // question font.
                                if (Device.Idiom == TargetIdiom.Desktop)
                                {
                                    gridT1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
                                    lable7.FontSize = 18;
                                }
                                else
                                {
                                    gridT1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
                                }

                                // All nine images start unselected; the stored answers below
                                // switch some of them on.
                                Image imgAll = new Image
                                {
                                    Source = "all_unselected.png"
                                };

                                Image imgSunday = new Image
                                {
                                    Source = "sunday_unselected.png"
                                };

                                Image imgMonday = new Image
                                {
                                    Source = "monday_unselected.png"
                                };

                                Image imgTuesday = new Image
                                {
                                    Source = "tuesday_unselected.png"
                                };

                                Image imgWednesday = new Image
                                {
                                    Source = "wednesday_unselected.png"
                                };

                                Image imgThursday = new Image
                                {
                                    Source = "thursday_unselected.png"
                                };

                                Image imgFriday = new Image
                                {
                                    Source = "friday_unselected.png"
                                };

                                Image imgSaturday = new Image
                                {
                                    Source = "saturday_unselected.png"
                                };

                                Image imgPrn = new Image
                                {
                                    Source = "prn_unselected.png"
                                };

                                // Only questions with a non-null answer list are placed in the
                                // body. The header and body are attached to the outer layout here,
                                // so a section with no such question leaves its outer layout
                                // empty.
                                if (sData2.UserAnwser != null)
                                {
                                    stackOuterLayout.Children.Add(stackSectionTap);
                                    stackOuterLayout.Children.Add(stackInnerLayout);
                                    stackLayoutLOut.Children.Add(lable7);
                                    stackLayoutLOut.Children.Add(gridT1);

                                    stackInnerLayout.Children.Add(stackLayoutLOut);

                                    // Each stored answer appends one entry and one id together,
                                    // keeping positions aligned. If a question has several answers
                                    // its id appears more than once, and the tap handler's IndexOf
                                    // then finds the first of them.
                                    foreach (var answer in sData2.UserAnwser)
                                    {
                                        taskCount = taskCount + 1;

                                        // answer is always set to "yes"; day and PRN values are
                                        // copied exactly as received.
                                        Req_QuestionList addquestion = new Req_QuestionList
                                        {
                                            answer = "yes",
                                            sunday = answer.Sunday,
                                            monday = answer.Monday,
                                            tuesday = answer.Tuesday,
                                            wednesday = answer.Wednesday,
                                            thursday = answer.Thursday,
                                            friday = answer.Friday,
                                            saturday = answer.Saturday,
                                            questionId = sData2.QuestionId,
                                            prn = answer.PRN
                                        };

                                        addQuestionList.Add(addquestion);
                                        questionIds.Add(sData2.QuestionId);

                                        // Starts true and is cleared by any day that is not
                                        // exactly "yes" (blank, null, "no" or different letter
                                        // case, since Equals compares ordinally). Six days "yes"
                                        // with Saturday "no" leaves the All image unselected.
                                        bool isCheck = true;
                                        // A "yes" PRN only turns the PRN image on; nothing here
                                        // turns it back off.
                                        if (!string.IsNullOrWhiteSpace(answer.PRN))
                                        {
                                            if (answer.PRN.Equals("yes"))
                                            {
                                                imgPrn.Source = "prn_selected.png";
                                            }
                                        }

                                        if (!string.IsNullOrWhiteSpace(answer.Sunday))
                                        {
                                            if (answer.Sunday.Equals("yes"))
                                            {
                                                // Images are only ever switched to selected, so with
                                                // several answers for one question the row shows the
                                                // union of their days.
                                                imgSunday.Source = "sunday_selected.png";
                                            }
                                            else
                                            {
                                                isCheck = false;
                                            }
                                        }
                                        else
                                        {
                                            isCheck = false;
                                        }

                                        if (!string.IsNullOrWhiteSpace(answer.Monday))
                                        {
                                            if (answer.Monday.Equals("yes"))
                                            {
                                                imgMonday.Source = "monday_selected.png";
                                            }
                                            else
                                            {
                                                isCheck = false;
                                            }
                                        }
                                        else
                                        {
                                            isCheck = false;
                                        }

                                        if (!string.IsNullOrWhiteSpace(answer.Tuesday))
                                        {
                                            if (answer.Tuesday.Equals("yes"))
                                            {
                                                imgTuesday.Source = "tuesday_selected.png";
                                            }
                                            else
                                            {
                                                isCheck = false;
                                            }
                                        }
                                        else
                                        {
                                            isCheck = false;
                                        }

                                        if (!string.IsNullOrWhiteSpace(answer.Wednesday))
                                        {
                                            if (answer.Wednesday.Equals("yes"))
                                            {
                                                imgWednesday.Source = "wednesday_selected.png";
                                            }
                                            else
                                            {
                                                isCheck = false;
                                            }
                                        }
                                        else
                                        {
                                            isCheck = false;
                                        }

                                        if (!string.IsNullOrWhiteSpace(answer.Thursday))
                                        {
                                            if (answer.Thursday.Equals("yes"))
                                            {
                                                imgThursday.Source = "thursday_selected.png";
                                            }
                                            else
                                            {
                                                isCheck = false;
                                            }
                                        }
                                        else
                                        {
                                            isCheck = false;
                                        }

                                        if (!string.IsNullOrWhiteSpace(answer.Friday))
                                        {
                                            if (answer.Friday.Equals("yes"))
                                            {
                                                imgFriday.Source = "friday_selected.png";
                                            }
                                            else
                                            {
                                                isCheck = false;
                                            }
                                        }
                                        else
                                        {
                                            isCheck = false;
                                        }

                                        if (!string.IsNullOrWhiteSpace(answer.Saturday))
                                        {
                                            if (answer.Saturday.Equals("yes"))
                                            {
                                                imgSaturday.Source = "saturday_selected.png";
                                            }
                                            else
                                            {
                                                isCheck = false;
                                            }
                                        }
                                        else
                                        {
                                            isCheck = false;
                                        }

                                        // The All image is selected if any one answer has all
                                        // seven days "yes".
                                        if (isCheck)
                                        {
                                            imgAll.Source = "all_selected.png";
                                        }
                                    }
                                }

                                // Column order is fixed: All 0, Monday 1 to Saturday 6, Sunday 7.
                                // The tap handler indexes Children by this order, so changing it
                                // breaks the toggles.
                                gridT1.Children.Add(imgAll, 0, 0);

                                gridT1.Children.Add(imgMonday, 1, 0);

                                gridT1.Children.Add(imgTuesday, 2, 0);

                                gridT1.Children.Add(imgWednesday, 3, 0);

                                gridT1.Children.Add(imgThursday, 4, 0);

                                gridT1.Children.Add(imgFriday, 5, 0);

                                gridT1.Children.Add(imgSaturday, 6, 0);

                                gridT1.Children.Add(imgSunday, 7, 0);

                                // The PRN column and StyleId are added only when the subcategory
                                // name does not contain "ADL" (a case-sensitive match). A
                                // non-blank StyleId is what tells the tap handler that a ninth
                                // child exists.
                                if (!sData.SubCategory.Contains("ADL"))
                                {
                                    gridT1.Children.Add(imgPrn, 8, 0);

                                    gridT1.StyleId = sData.SubCategory;
                                }
                            }

                            // Sections with stored answers get a count badge and mark the plan as
                            // available.
                            if (taskCount > 0)
                            {
                                isCarePlanAvailable = true;

                                Frame carePlanCountFrame = new Frame
                                {
                                    BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"],
                                    VerticalOptions = LayoutOptions.Center,
                                    HeightRequest = 30,
                                    WidthRequest = 30,
                                    CornerRadius = (float)15,
                                    Padding = 0,
                                    Margin = new Thickness(10, 0, 0, 0),
                                    HasShadow = false,
                                    IsClippedToBounds = true
                                };

                                // Shows the answer count, for example "3" for three stored
                                // answers.
                                Label carePlanCountLbl = new Label
                                {
                                    Text = taskCount + "",
                                    TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                                    FontAttributes = FontAttributes.Bold,
                                    HorizontalOptions = LayoutOptions.Center,
                                    VerticalOptions = LayoutOptions.Center,
                                };
                                // One point smaller than the label's default size so the number
                                // fits inside the 30-unit circle.
                                carePlanCountLbl.FontSize = carePlanCountLbl.FontSize - 1;

                                carePlanCountFrame.Content = carePlanCountLbl;

                                stackSectionTap.Children.Add(carePlanCountFrame);
                            }

                            // Section notes block, added to the body so it shows and hides with
                            // the section.
                            StackLayout stackLayoutNotes = new StackLayout
                            {
                                Spacing = 0,
                                Margin = new Thickness(0, 0, 0, 10)
                            };

                            Label notesLbl = new Label
                            {
                                Text = sData.SubCategory + " NOTES",
                                TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                                FontSize = 17,
                                FontAttributes = FontAttributes.Bold,
                                Margin = new Thickness(5, 0, 0, 0)
                            };

                            // Read-only display of the category notes; ClassId holds the
                            // subcategory id.
                            Editor notesTxt = new Editor
                            {
                                ClassId = sData.SubCategoryId,
                                Text = sData.CategoryNotes,
                                TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                                BackgroundColor = Color.Transparent,
                                Margin = new Thickness(10, 0, 0, 0),
                                FontSize = 17,
                                IsReadOnly = true
                            };

                            // The notes label and editor are added only when the notes are not
                            // blank.
                            if (!string.IsNullOrWhiteSpace(sData.CategoryNotes))
                            {
                                stackLayoutNotes.Children.Add(notesLbl);
                                stackLayoutNotes.Children.Add(notesTxt);

                                stackInnerLayout.Children.Add(stackLayoutNotes);
                            }

                            // The outer layout is appended to root even when it is empty.
                            root.Children.Add(stackOuterLayout);
                        }

                        // Plan-wide summary note shown after all sections.
                        StackLayout stackLayoutPlanOfCare = new StackLayout
                        {
                            Spacing = 0
                        };

                        Label lblPlanOfCare = new Label
                        {
                            Text = "PLAN OF CARE SUMMARY NOTE",
                            TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                            FontSize = 20,
                            Margin = new Thickness(5, 0, 0, 0)
                        };

                        // Read-only editor showing the notes field of the parsed response.
                        Editor notesTxtPlanOfCare = new Editor
                        {
                            Text = json.notes,
                            TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                            Margin = new Thickness(10, 0, 0, 0),
                            FontSize = 17,
                            IsReadOnly = true
                        };

                        // Added only when the summary text is not blank.
                        if (!string.IsNullOrWhiteSpace(json.notes))
                        {
                            stackLayoutPlanOfCare.Children.Add(lblPlanOfCare);
                            stackLayoutPlanOfCare.Children.Add(notesTxtPlanOfCare);

                            root.Children.Add(stackLayoutPlanOfCare);
                        }

                        // Reached when no section had a stored answer, including an empty services
                        // list.
                        if (!isCarePlanAvailable)
                        {
                            StackLayout stackLayoutPlanOfCareNotAvail = new StackLayout
                            {
                                Spacing = 0
                            };

                            Label lblPlanOfCareNotAvailable = new Label
                            {
                                Text = "No Care Plan.",
                                TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                                FontSize = 20,
                                FontAttributes = FontAttributes.Bold,
                                Margin = new Thickness(5, 0, 0, 0)
                            };

                            stackLayoutPlanOfCareNotAvail.Children.Add(lblPlanOfCareNotAvailable);

                            root.Children.Add(stackLayoutPlanOfCareNotAvail);

                            // The background is set to white only in this case.
                            root.BackgroundColor = Color.White;
                        }
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        // 404 means no plan exists for this client; only an alert is shown.
                        await DisplayAlert("Message", "Care Plan for this client is not created", "Ok");
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        // 401 means the session expired: alert first, then the session is ended.
                        await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                        Cruiser_Constants.SessionInvalidLogout();
                    }
                    else
                    {
                        // Any other non-success status gets the same text as the 404 case under an
                        // "Error" title.
                        await DisplayAlert("Error", "Care Plan for this client is not created", "Ok");
                    }
                }
            }
            catch (Exception exe)
            {
                //Segment Code
                Segment_Analytics.Segment_Exception(exe.Message, exe.StackTrace, "GetCarePlanTasks()", "CareTasks");

                // A 401 response whose processing threw still logs the user out, because
                // statusCode was recorded before the failing step; otherwise the generic alert is
                // shown.
                if (statusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                    Cruiser_Constants.SessionInvalidLogout();
                }
                else
                {
                    // Covers failures before any response as well as parse and layout errors after
                    // a non-401 reply.
                    await DisplayAlert("Error", "Care Plan for this client is not created", "Ok");
                }
            }

            // Reached after both the normal path and the catch block, so the overlay is lifted
            // whatever the outcome.
            overlay.IsVisible = false;
        }
    }
}
