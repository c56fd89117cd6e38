/*
 * Shows a signature screen for one shift, chosen by indexValue in
 * Shift_Summaries.shiftDetails_List. Each of the two building constructors makes either a
 * client-sign or a facility-sign form inside a single ContentPage, and the pad and its buttons
 * stay hidden until the review box is checked. Saving renders the pad to PNG. With internet it
 * uploads the image; without it, the image is written to a local file plus a Signature_Table row.
 * Both outcomes, and the not-able-to-sign choice, are reported only through Settings.ClientSign
 * and Settings.Cl_Sign_Id before the page pops. Most handlers catch exceptions and track them with
 * Segment analytics instead of rethrowing.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.OtherModels;
using Garsania.Utils;
using Newtonsoft.Json;
using Segment;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Client_Signature : CarouselPage
    {
        /// <summary>
        /// Factory for the labels, buttons and switch on this page; each call gets a text, a colour
        /// string and a font size.
        /// </summary>
        AddElements addElements = new AddElements();
        StackLayout parent;
        /// <summary>
        /// Spinner that Next_Tapped swaps in for the whole page content while the signature is
        /// uploaded or saved. It never sits inside SuperLayout, so setting content.Content is what
        /// shows or hides it.
        /// </summary>
        ActivityIndicator actIndicator2 = new ActivityIndicator { VerticalOptions = LayoutOptions.Center, HeightRequest = 50, WidthRequest = 50, HorizontalOptions = LayoutOptions.Center };

        /// <summary>
        /// The constructors wire nextTapped and backTapped to Next_Tapped and Back_Tapped, and
        /// checkedReviewTapped lets a tap on the review label toggle the checkbox.
        /// </summary>
        TapGestureRecognizer replied = new TapGestureRecognizer(), nextTapped = new TapGestureRecognizer(), backTapped = new TapGestureRecognizer(), checkedReviewTapped = new TapGestureRecognizer();
        /// <summary>
        /// Drawing surface for the signature. Next_Tapped reads its PNG stream and its Points, and
        /// ButtonClear_Clicked empties it.
        /// </summary>
        SignaturePad.Forms.SignaturePadView signaturePadView = new SignaturePad.Forms.SignaturePadView();

        Button buttonClear, buttonAccept, buttonNotAble;
        /// <summary>
        /// One-element arrays, recreated on every Next_Tapped. Slot 0 holds the uploaded blob name
        /// and the full URL built from that name.
        /// </summary>
        string[] strImagePath;
        string[] strImageSignClient;
        /// <summary>
        /// Set only by CallServiceCheckedIn when the response code is "102"; otherwise it keeps its
        /// earlier value.
        /// </summary>
        string strClockoutTime = "";
        Switch Switch1;
        CheckBox checkReview;
        Image imageSign = new Image();
        /// <summary>
        /// The only page added to the carousel. Its Content switches between SuperLayout (the form)
        /// and actIndicator2 (the spinner).
        /// </summary>
        ContentPage content = new ContentPage();

        StackLayout SuperLayout = new StackLayout() { Orientation = StackOrientation.Vertical };
        Frame o1, o2, o3, o4;

        /// <summary>
        /// Position of the current shift in Shift_Summaries.shiftDetails_List. Every appointment
        /// id, caregiver id and location read goes through it, so it must be in range when a
        /// constructor runs and whenever a handler fires.
        /// </summary>
        int indexValue;

        /// <summary>
        /// Assigned only by the (string, int) constructor; otherwise it stays "".
        /// </summary>
        string facShiftId = "";
        Label lblConfirm;
        /// <summary>
        /// Runs only the XAML setup. No signature form is built: dbOffline, o1 and the buttons stay
        /// null, indexValue stays 0, and no handlers are attached.
        /// </summary>
        public Client_Signature()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Local database manager used by the offline branch of Next_Tapped, which reads existing
        /// signature rows and stores the new one.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// Builds the client-signature form. The page and its scroll view are attached to the
        /// carousel before the form is filled. If a later step throws (for example, indexValue is
        /// outside shiftDetails_List), the catch tracks it and the page still appears, but parent
        /// never receives the form stack s.
        /// </summary>
        public Client_Signature(int indexValue)
        {
            try
            {
                dbOffline = DBConnection.DefaultManager;
                NavigationPage.SetBackButtonTitle(this, "Back");
                InitializeComponent();
                this.indexValue = indexValue;

                // Save (buttonAccept) is also wired to Next_Tapped further down, so the Next label
                // and Save run the same upload-or-save logic.
                nextTapped.Tapped += Next_Tapped;
                backTapped.Tapped += Back_Tapped;
                checkedReviewTapped.Tapped += CheckedReviewTapped_Tapped;

                signaturePadView.HeightRequest = 200;
                signaturePadView.ClearTextColor = Color.White;

                // The pad frame starts hidden; CheckReview_CheckedChanged reveals it once the
                // review box is checked.
                o1 = new Frame
                {
                    Content = signaturePadView,
                    Margin = new Thickness(0, 15, 0, 5),
                    IsVisible = false
                };
                parent = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(10, 20, 5, 10)
                };
                o1.HasShadow = false;
                o1.CornerRadius = 0;
                o1.BorderColor = Color.LightGray;

                // The tree is content → SuperLayout → ScrollView → parent → s. Next_Tapped
                // replaces content.Content and later restores SuperLayout, so SuperLayout must
                // stay the single root that the spinner stands in for.
                content.Content = SuperLayout;
                SuperLayout.Children.Add(new ScrollView { Content = parent });
                Children.Add(content);

                StackLayout s = new StackLayout { Margin = new Thickness(15, 5, 20, 0) };

                // The two headings here are the client texts. The facility constructor swaps only
                // these two for facility texts and keeps the rest of the form the same.
                Label l = addElements.addLabels(Garsania.Resources.AppResources.lbl_ClientESign, "47b2e8", 25);
                l.FontAttributes = FontAttributes.Bold;
                s.Children.Add(l);
                Label l2 = addElements.addLabels(Garsania.Resources.AppResources.lbl_CGDeviceHand, "#808080", 15);
                l2.FontAttributes = FontAttributes.None;
                s.Children.Add(l2);
                var checkReviewSign = new StackLayout() { Orientation = StackOrientation.Horizontal, Spacing = 0 };
                checkReview = new CheckBox
                {
                    Color = Color.FromHex("#393f4d"),
                    Visual = VisualMarker.Material
                };
                checkReviewSign.Children.Add(checkReview);
                // Checking the box drives the visibility of the pad and all its buttons. The label
                // tap reaches the same handler by flipping IsChecked.
                checkReview.CheckedChanged += CheckReview_CheckedChanged;
                Label lblReview = addElements.addLabels(Garsania.Resources.AppResources.lbl_ClientReview, "#808080", 15);
                lblReview.FontAttributes = FontAttributes.None;
                checkReviewSign.Children.Add(lblReview);
                lblReview.VerticalTextAlignment = TextAlignment.Center;
                lblReview.HorizontalTextAlignment = TextAlignment.Center;

                lblReview.GestureRecognizers.Add(checkedReviewTapped);
                s.Children.Add(checkReviewSign);
                lblConfirm = addElements.addLabels(Garsania.Resources.AppResources.lbl_CGConform, "#808080", 15);
                lblConfirm.FontAttributes = FontAttributes.None;
                // lblConfirm and the Clear, Not Able and Save buttons all start hidden and become
                // visible together with the pad frame.
                lblConfirm.IsVisible = false;
                buttonClear = addElements.addButtons(Garsania.Resources.AppResources.btn_SignClear, "#ffffff", 20);
                buttonClear.BackgroundColor = Color.Gray;
                buttonClear.FontAttributes = FontAttributes.Bold;
                buttonClear.Margin = new Thickness(0, 5, 0, 0);
                buttonClear.Clicked += ButtonClear_Clicked;
                buttonClear.HeightRequest = 50;
                buttonClear.IsVisible = false;

                buttonNotAble = addElements.addButtons(Garsania.Resources.AppResources.lbl_NotAbleSign, "#ffffff", 20);
                buttonNotAble.BackgroundColor = Color.Red;
                buttonNotAble.FontAttributes = FontAttributes.Bold;
                buttonNotAble.Margin = new Thickness(0, 5, 0, 0);
                buttonNotAble.HeightRequest = 50;
                buttonNotAble.Clicked += ButtonNotAble_Clicked;
                buttonNotAble.IsVisible = false;

                Switch1 = addElements.addSwitch();
                Switch1.IsVisible = false;

                //button at bottom
                StackLayout prevnextbutton = new StackLayout() { VerticalOptions = LayoutOptions.EndAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal, };
                Label prebutton = addElements.addLabels(Garsania.Resources.AppResources.lbl_Back, "#000000", 20);
                prebutton.HorizontalOptions = LayoutOptions.Start;
                prebutton.Margin = new Thickness(25, 0, 0, 10);
                prebutton.VerticalTextAlignment = TextAlignment.Center;
                prebutton.GestureRecognizers.Add(backTapped);
                Label nextbutton = addElements.addLabels(Garsania.Resources.AppResources.lbl_NEXT, "#000000", 20);
                nextbutton.HorizontalOptions = LayoutOptions.EndAndExpand;
                nextbutton.VerticalTextAlignment = TextAlignment.Center;
                nextbutton.Margin = new Thickness(0, 0, 25, 10);
                nextbutton.GestureRecognizers.Add(nextTapped);

                buttonAccept = addElements.addButtons(Garsania.Resources.AppResources.btn_Save, "#ffffff", 20);
                buttonAccept.BackgroundColor = Color.FromHex("#393f4d");
                buttonAccept.FontAttributes = FontAttributes.Bold;
                buttonAccept.Margin = new Thickness(0, 5, 0, 0);
                // Save is handled by Next_Tapped, the same handler as the Next tap recognizer.
                buttonAccept.Clicked += Next_Tapped;
                buttonAccept.IsVisible = false;
                //signature Layout
                s.Children.Add(o1);
                s.Children.Add(lblConfirm);
                s.Children.Add(buttonClear);

                // This is the first read of shiftDetails_List in this constructor. The Not Able
                // button joins the layout only when notAbleToSignFlag is false. When the flag is
                // true, the button still exists and CheckReview_CheckedChanged still toggles its
                // IsVisible, but it never appears on screen.
                if (Shift_Summaries.shiftDetails_List[indexValue].notAbleToSignFlag == false)
                {
                    s.Children.Add(buttonNotAble);
                }

                // In the client form, Save sits below the Not Able button; the facility form adds
                // them in the opposite order.
                s.Children.Add(buttonAccept);

                parent.Children.Add(s);
                prevnextbutton.Children.Add(prebutton);
                prevnextbutton.Children.Add(nextbutton);
                // The prevnextbutton row is built but never added to any layout, so Back and Next
                // are reachable only through their tap handlers if they are attached somewhere else.
            }
            catch (Exception ex)
            {
                // Failures are tracked under Settings.MobilePhone with the stack trace, the
                // message and a class tag. The page stays usable, showing only what was built
                // before the throw.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                                                    "Exception ",ex.StackTrace
                    },
                    {
                                                        "Exception Message ",ex.Message
                    },
                    {
                                                       "Exception Class ","Client_Signature/Client_Signature"
                    }
                });
            }
        }

        /// <summary>
        /// Mirrors the checkbox state onto the pad frame, the confirmation text and the three
        /// buttons, so none of them can be used until the review box is checked. It has no try
        /// block and relies on the constructor having created all five elements.
        /// </summary>
        private void CheckReview_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.Value == true)
            {
                o1.IsVisible = true;
                buttonAccept.IsVisible = true;
                buttonClear.IsVisible = true;
                buttonNotAble.IsVisible = true;
                lblConfirm.IsVisible = true;
            }
            else
            {
                o1.IsVisible = false;
                buttonAccept.IsVisible = false;
                buttonClear.IsVisible = false;
                buttonNotAble.IsVisible = false;
                lblConfirm.IsVisible = false;
            }
        }

        /// <summary>
        /// Flipping IsChecked raises CheckedChanged, so a tap on the label shows or hides the pad
        /// exactly as the checkbox does. Exceptions here are swallowed without being tracked.
        /// </summary>
        private void CheckedReviewTapped_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (checkReview.IsChecked == true)
                {
                    checkReview.IsChecked = false;
                }
                else
                {
                    checkReview.IsChecked = true;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds the facility-signature form, with the same layout and handlers as
        /// Client_Signature(int). It differs in its two headings, in storing facShiftId, and in
        /// placing Save before the Not Able button. Fields are assigned before InitializeComponent
        /// here, so they are set even if the XAML setup throws.
        /// </summary>
        public Client_Signature(string facShiftId, int indexValue)
        {
            try
            {
                dbOffline = DBConnection.DefaultManager;
                this.facShiftId = facShiftId;
                this.indexValue = indexValue;
                NavigationPage.SetBackButtonTitle(this, "Back");
                InitializeComponent();
                nextTapped.Tapped += Next_Tapped;
                backTapped.Tapped += Back_Tapped;
                checkedReviewTapped.Tapped += CheckedReviewTapped_Tapped;

                signaturePadView.HeightRequest = 200;
                signaturePadView.ClearTextColor = Color.White;

                // Same hidden pad frame as in the client form; it is revealed by the review
                // checkbox.
                o1 = new Frame
                {
                    Content = signaturePadView,
                    Margin = new Thickness(0, 15, 0, 5),
                    IsVisible = false
                };
                parent = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(10, 20, 5, 10)
                };
                o1.HasShadow = false;
                o1.CornerRadius = 0;
                o1.BorderColor = Color.LightGray;

                content.Content = SuperLayout;
                SuperLayout.Children.Add(new ScrollView { Content = parent });
                Children.Add(content);

                StackLayout s = new StackLayout { Margin = new Thickness(15, 5, 20, 0) };

                // Facility heading texts; the review label, the confirmation text and the button
                // texts are the same as in the client form.
                Label l = addElements.addLabels(Garsania.Resources.AppResources.lbl_FacilityMSign, "47b2e8", 25);
                l.FontAttributes = FontAttributes.Bold;
                s.Children.Add(l);
                Label l2 = addElements.addLabels(Garsania.Resources.AppResources.lbl_FacilityCareSign, "#808080", 15);
                l2.FontAttributes = FontAttributes.None;
                s.Children.Add(l2);
                var checkReviewSign = new StackLayout() { Orientation = StackOrientation.Horizontal, Spacing = 0 };
                checkReview = new CheckBox
                {
                    Color = Color.FromHex("#393f4d"),
                    Visual = VisualMarker.Material
                };
                checkReviewSign.Children.Add(checkReview);
                checkReview.CheckedChanged += CheckReview_CheckedChanged;
                Label lblReview = addElements.addLabels(Garsania.Resources.AppResources.lbl_ClientReview, "#808080", 15);
                lblReview.FontAttributes = FontAttributes.None;
                checkReviewSign.Children.Add(lblReview);
                lblReview.VerticalTextAlignment = TextAlignment.Center;
                lblReview.HorizontalTextAlignment = TextAlignment.Center;

                lblReview.GestureRecognizers.Add(checkedReviewTapped);
                s.Children.Add(checkReviewSign);
                lblConfirm = addElements.addLabels(Garsania.Resources.AppResources.lbl_CGConform, "#808080", 15);
                lblConfirm.FontAttributes = FontAttributes.None;
                lblConfirm.IsVisible = false;
                buttonClear = addElements.addButtons(Garsania.Resources.AppResources.btn_SignClear, "#ffffff", 20);
                buttonClear.BackgroundColor = Color.Gray;
                buttonClear.FontAttributes = FontAttributes.Bold;
                buttonClear.Margin = new Thickness(0, 5, 0, 0);
                buttonClear.Clicked += ButtonClear_Clicked;
                buttonClear.HeightRequest = 50;
                buttonClear.IsVisible = false;

                buttonNotAble = addElements.addButtons(Garsania.Resources.AppResources.lbl_NotAbleSign, "#ffffff", 20);
                buttonNotAble.BackgroundColor = Color.Red;
                buttonNotAble.FontAttributes = FontAttributes.Bold;
                buttonNotAble.Margin = new Thickness(0, 5, 0, 0);
                buttonNotAble.HeightRequest = 50;
                buttonNotAble.Clicked += ButtonNotAble_Clicked;
                buttonNotAble.IsVisible = false;

                Switch1 = addElements.addSwitch();
                Switch1.IsVisible = false;

                //button at bottom
                StackLayout prevnextbutton = new StackLayout() { VerticalOptions = LayoutOptions.EndAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal, };
                Label prebutton = addElements.addLabels(Garsania.Resources.AppResources.lbl_Back, "#000000", 20);
                prebutton.HorizontalOptions = LayoutOptions.Start;
                prebutton.Margin = new Thickness(25, 0, 0, 10);
                prebutton.VerticalTextAlignment = TextAlignment.Center;
                prebutton.GestureRecognizers.Add(backTapped);
                Label nextbutton = addElements.addLabels(Garsania.Resources.AppResources.lbl_NEXT, "#000000", 20);
                nextbutton.HorizontalOptions = LayoutOptions.EndAndExpand;
                nextbutton.VerticalTextAlignment = TextAlignment.Center;
                nextbutton.Margin = new Thickness(0, 0, 25, 10);
                nextbutton.GestureRecognizers.Add(nextTapped);

                buttonAccept = addElements.addButtons(Garsania.Resources.AppResources.btn_Save, "#ffffff", 20);
                buttonAccept.BackgroundColor = Color.FromHex("#393f4d");
                buttonAccept.FontAttributes = FontAttributes.Bold;
                buttonAccept.Margin = new Thickness(0, 5, 0, 0);
                buttonAccept.Clicked += Next_Tapped;
                buttonAccept.IsVisible = false;
                //signature Layout
                s.Children.Add(o1);
                s.Children.Add(lblConfirm);
                s.Children.Add(buttonClear);
                s.Children.Add(buttonAccept);
                // Same gate as the client form: an out-of-range indexValue throws here after Save
                // is added to s but before s reaches parent.
                if (Shift_Summaries.shiftDetails_List[indexValue].notAbleToSignFlag == false)
                {
                    s.Children.Add(buttonNotAble);
                }
                parent.Children.Add(s);
                prevnextbutton.Children.Add(prebutton);
                prevnextbutton.Children.Add(nextbutton);
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                                                    "Exception ",ex.StackTrace
                    },
                    {
                                                        "Exception Message ",ex.Message
                    },
                    {
                                                       "Exception Class ","Client_Signature"
                    }
                });
            }
        }

        /// <summary>
        /// Replaces the application's MainPage with a new NavigationPage rooted at Home_Page. The
        /// current navigation stack, including this page, is discarded rather than popped.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                                                    "Exception ",ex.StackTrace
                    },
                    {
                                                        "Exception Message ",ex.Message
                    },
                    {
                                                       "Exception Class ","Client_Signature/OnClick"
                    }
                });
            }
        }

        /// <summary>
        /// Records that the client could not sign. No image is captured and no database row is
        /// written. The page pops only after the user dismisses the alert.
        /// </summary>
        async void ButtonNotAble_Clicked(object sender, EventArgs e)
        {
            try
            {
                // These two settings are the page's only output, the same pair Next_Tapped sets.
                // Here ClientSign holds the literal "No Sign" instead of a URL or a file name.
                Settings.ClientSign = "No Sign";
                Settings.Cl_Sign_Id = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_clientsignature_notAble, Garsania.Resources.AppResources.alert_ok);
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                                                    "Exception ",ex.StackTrace
                    },
                    {
                                                        "Exception Message ",ex.Message
                    },
                    {
                                                       "Exception Class ","Client_Signature/ButtonNotAble_Clicked"
                    }
                });
            }
        }

        /// <summary>
        /// Erases all strokes. A later Next_Tapped then renders whatever is left on the pad.
        /// </summary>
        void ButtonClear_Clicked(object sender, EventArgs e)
        {
            try
            {
                signaturePadView.Clear();
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                                                    "Exception ",ex.StackTrace
                    },
                    {
                                                        "Exception Message ",ex.Message
                    },
                    {
                                                       "Exception Class ","Client_Signature"
                    }
                });
            }
        }
        /// <summary>
        /// PopAsync is not awaited. Only exceptions thrown before it returns reach this catch; a
        /// fault inside the returned task is not tracked here.
        /// </summary>
        void Back_Tapped(object sender, EventArgs e)
        {
            try
            {
                //Here navigation pop pages
                Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                                                    "Exception ",ex.StackTrace
                    },
                    {
                                                        "Exception Message ",ex.Message
                    },
                    {
                                                       "Exception Class ","Client_Signature"
                    }
                });
            }
        }
        /// <summary>
        /// Saves the drawn signature. It renders the pad to PNG, then either uploads it or stores
        /// it locally, depending on connectivity. It sets ClientSign and Cl_Sign_Id, tells the user
        /// the result and pops the page. A missing image leaves the user on the page with a
        /// warning.
        /// </summary>
        async void Next_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Recreated on every tap, so a name from an earlier attempt cannot be carried into
                // this one.
                strImagePath = new string[1];
                strImageSignClient = new string[1];
                // The using block disposes the stream on every exit, including when an exception
                // jumps to the catch below.
                using (var image = await signaturePadView.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png, true, true))
                {
                    // Size in whole thousands of bytes by integer division: 45,678 bytes gives 45,
                    // and a null image gives 0.
                    long imgSize = image == null ? 0 : image.Length / 1000;
                    actIndicator2.IsRunning = true;
                    actIndicator2.IsVisible = true;
                    // The page content is swapped for the spinner while the upload or save runs.
                    // Both exit branches below put SuperLayout back. If an exception reaches the
                    // catch, it puts SuperLayout back and shows the error message.
                    content.Content = actIndicator2;
                    var points = signaturePadView.Points.ToArray();
                    var count = points.Count();
                    var len = points.Count(p => p == Point.Zero);
                    // A null image skips both branches, and Settings.ClientSign keeps whatever
                    // value it had before this tap.
                    if (image != null)
                    {
                        // Only NetworkAccess.Internet takes the upload path. ConstrainedInternet,
                        // Local, None and Unknown all fall through to the local save.
                        if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                        {
                            // The upload returns a blob name, and ClientSign becomes
                            // Constants.blobImgURI followed by that name. If the upload throws,
                            // nothing is saved locally and the catch shows the not-uploaded
                            // message.
                            strImagePath[0] = await BlobContainer.Instance.UploadSignatureAsync(image, ".png");
                            strImageSignClient[0] = Constants.blobImgURI + strImagePath[0];
                            Settings.ClientSign = strImageSignClient[0];
                            Settings.Cl_Sign_Id = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                            imageSign = addElements.imageforCapture(Settings.ClientSign);
                        }
                        else
                        {

                            // Offline, the signature is kept as a table row keyed by the shift's
                            // appointment id.
                            Signature_Table singleS = new Signature_Table { AppointmentID = Shift_Summaries.shiftDetails_List[indexValue].appointmentId };
                            MemoryStream ms = new MemoryStream();
                            image.CopyTo(ms);
                            // The PNG is copied into memory and handed to the platform file store
                            // as "ClientSignature_" + appointmentId + ".png". For example,
                            // appointment 512 gives ClientSignature_512.png.
                            await DependencyService.Get<Interfaces.IFileStore>().Get_SavePath("ClientSignature_" + Shift_Summaries.shiftDetails_List[indexValue].appointmentId + ".png", ms);
                            // The row stores only the file name. Offline, ClientSign is therefore
                            // a bare file name, while online it is a full URL.
                            singleS.ClientSignature = "ClientSignature_" + Shift_Summaries.shiftDetails_List[indexValue].appointmentId + ".png";
                            // Any rows already stored for this appointment give the new row their
                            // caregiver signature and voice URL. With several rows, the last one
                            // in the list wins; with none, both fields keep their defaults.
                            var CaregiverSign = await dbOffline.GetSignatureData(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                            if (CaregiverSign.Count > 0)
                            {
                                foreach (var item in CaregiverSign.ToList())
                                {
                                    singleS.CaregiverSignature = item.CaregiverSignature;
                                    singleS.VoiceUrl = item.VoiceUrl;
                                }
                            }
                            // The row is written before ClientSign changes. If AddSignature
                            // throws, ClientSign keeps its previous value and the catch reports
                            // the failure.
                            await dbOffline.AddSignature(singleS);
                            Settings.ClientSign = singleS.ClientSignature;
                            Settings.Cl_Sign_Id = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                        }
                    }
                    // Warning path: the page content is restored and the page stays open so the
                    // user can sign again. The null check runs first and short-circuits the Equals
                    // call. If ClientSign itself were null, Equals would throw a
                    // NullReferenceException and the catch would run instead.
                    if (image == null || Settings.ClientSign.Equals(""))
                    {
                        await DisplayAlert(Garsania.Resources.AppResources.alert_alert, Garsania.Resources.AppResources.alert_clientsignature_facSignWarn, Garsania.Resources.AppResources.alert_ok);
                        actIndicator2.IsRunning = false;
                        actIndicator2.IsVisible = false;
                        content.Content = SuperLayout;
                    }
                    else
                    {
                        actIndicator2.IsRunning = false;
                        actIndicator2.IsVisible = false;
                        content.Content = SuperLayout;
                        // The stream is disposed here, before the alerts, and disposed again when
                        // the using block ends; Stream.Dispose tolerates repeated calls.
                        image?.Dispose();
                        // The success message depends on the static Options_Screen.isFacilityShift
                        // flag, not on which constructor built this page.
                        if (Options_Screen.isFacilityShift == true)
                        {
                            await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_clientsignature_facSignSuccess, Garsania.Resources.AppResources.alert_ok);
                        }
                        else
                        {
                            await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_clientsignature_clSignSuccess, Garsania.Resources.AppResources.alert_ok);
                        }
                        // The page pops only after the user dismisses the alert. Whoever shows
                        // next reads the result from Settings.ClientSign and Settings.Cl_Sign_Id.
                        await Navigation.PopAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in upload, file store, database or dialogs lands here. It is tracked
                // with the user's email, the form is restored in place of the spinner, and the
                // same not-uploaded message is shown whatever the cause.
                Analytics.Client.Track(Settings.MobilePhone, "Exception in Next Clicked on Client Sign Screen", new Segment.Model.Properties()
                {
                    {
                                            "User Email", Settings.Email
                    },
                    {
                                            "Exception Message", ex.Message
                    },
                    {
                                           "Exception", ex.StackTrace
                    }
                });
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
                content.Content = SuperLayout;
                await DisplayAlert(Garsania.Resources.AppResources.alert_alert, Garsania.Resources.AppResources.lblSignNotUploaded, Garsania.Resources.AppResources.alert_ok);
            }
        }

        /// <summary>
        /// Posts the shift's caregiver, session, location and appointment ids as form fields. Only
        /// for response code "102" does it keep the returned check-out time in strClockoutTime.
        /// Inside this method, the local content is the request body and shadows the page field of
        /// the same name.
        /// </summary>
        public async Task CallServiceCheckedIn()
        {
            try
            {
                // A new HttpClient is created and disposed on each call.
                using (var client = new HttpClient())
                {
                    var content = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("employeeId",  Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                        new KeyValuePair<string, string>("sessionId",  Settings.SessionId),
                        new KeyValuePair<string, string>("clientLocationId",  Shift_Summaries.shiftDetails_List[indexValue].clientLocation),
                        new KeyValuePair<string, string>("appointmentId",  Shift_Summaries.shiftDetails_List[indexValue].appointmentId)
                    });

                    var response = await client.PostAsync(Constants.baseUrl + Constants.checkCheckedIn, content);


                    // A non-2xx status throws HttpRequestException; the catch tracks it and
                    // strClockoutTime keeps its earlier value.
                    response.EnsureSuccessStatusCode();

                    var bodyContent = await response.Content.ReadAsStringAsync();
                    // Newtonsoft matches JSON keys to these properties case-insensitively, and
                    // keys missing from the body leave their properties null. A body of JSON null
                    // yields a null obj, so the next line throws into the catch.
                    var obj = JsonConvert.DeserializeObject<JsonResponseGetClockOutTime>(bodyContent);
                    var respStatus = obj.ResponseCode;
                    // The endpoint, the response code and the raw body are logged to analytics
                    // before the code is checked, so every successful HTTP reply is recorded
                    // whatever its code.
                    Segment_Analytics.Segment_Webservice(Constants.checkCheckedIn, respStatus, bodyContent, "");
                    // The code is compared as a string, and a null ResponseCode makes Equals throw
                    // into the catch. A null checkOutTime makes ToString throw on the next line.
                    if (respStatus.Equals("102"))
                    {
                        strClockoutTime = obj.checkOutTime.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                                                    "Exception ",ex.StackTrace
                    },
                    {
                                                        "Exception Message ",ex.Message
                    },
                    {
                                                       "Exception Class ","Client_Signature"
                    }
                });
            }
        }
        /// <summary>
        /// Pushes Notification_Form on top of this page. The push is not awaited, so only
        /// synchronous exceptions reach the catch.
        /// </summary>
        private void OnNotificationCLick(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                                                    "Exception ",ex.StackTrace
                    },
                    {
                                                        "Exception Message ",ex.Message
                    },
                    {
                                                       "Exception Class ","Client_Signature"
                    }
                });
            }
        }

        /// <summary>
        /// Shape of the check-in reply that JsonConvert fills in CallServiceCheckedIn. Every field
        /// is a string, including checkOutTime.
        /// </summary>
        private class JsonResponseGetClockOutTime
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
            public string checkOutTime { get; set; }
            public string checkInId { get; set; }
        }

        /// <summary>
        /// Carries the same four string properties as JsonResponseGetClockOutTime.
        /// </summary>
        private class JsonResponseGetClockStatus
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
            public string checkOutTime { get; set; }
            public string checkInId { get; set; }
        }
    }
}
