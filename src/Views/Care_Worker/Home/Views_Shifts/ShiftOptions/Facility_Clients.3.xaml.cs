using Garsania.Views.Care_Worker.Home.Views_Shifts.ClientNotes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using SignaturePad.Forms;
using System.Timers;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage;
using Garsania.ViewModels;
using Garsania.ViewModels.Messages;
using Garsania.Models;
using Xamarin.Essentials;
using System.Threading;
using Garsania.Resources;
using HtmlAgilityPack;
using Microsoft.WindowsAzure.Storage.Blob.Protocol;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class Facility_Clients : ContentPage
    {
        /// <summary>
        /// Builds the page in code. One AbsoluteLayout stacks four full-size layers: the client
        /// list, the loading overlay, the absence-reason panel and the signature panel. Later
        /// layers draw on top. Named elements are registered in a NameScope so FindByName can
        /// locate them.
        /// </summary>
        private void InitializeComponent()
        {
            var themeColor = Color.FromHex("#393F4D");

            Title = AppResources.title_FacilityClients;
            BackgroundColor = Color.White;

            var mainLayout = new AbsoluteLayout { VerticalOptions = LayoutOptions.Fill };

            #region Client list
            rootLayout = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(rootLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(rootLayout, AbsoluteLayoutFlags.All);

            var searchBar = new SearchBar
            {
                Placeholder = "Search Client",
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            searchBar.TextChanged += OnTextChanged;
            rootLayout.Children.Add(searchBar);

            ClientsListView = new ListView
            {
                IsVisible = true,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                BackgroundColor = Color.White,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = new DataTemplate(() => new Facility_ClientsCell())
            };
            rootLayout.Children.Add(ClientsListView);

            var clockOutFrame = new Frame
            {
                HasShadow = false,
                BorderColor = themeColor,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 25, 0, 10),
                BackgroundColor = Color.White,
                Padding = new Thickness(5)
            };
            var clockOutTap = new TapGestureRecognizer();
            clockOutTap.Tapped += Tap_ClockOut;
            clockOutFrame.GestureRecognizers.Add(clockOutTap);

            var clockOutLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            clockOutLayout.Children.Add(new Image
            {
                Source = "clockout_enabled.png",
                HeightRequest = 40,
                WidthRequest = 40
            });
            clockOutLayout.Children.Add(new Label
            {
                Text = AppResources.btn_CLOCKOUT,
                FontSize = 17,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            });
            clockOutFrame.Content = clockOutLayout;
            rootLayout.Children.Add(clockOutFrame);

            mainLayout.Children.Add(rootLayout);
            #endregion

            #region Loading overlay
            overlay = new ContentView
            {
                IsVisible = false,
                BackgroundColor = Color.FromHex("#C0808080")
            };
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);

            stackFrame = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 20, 0, 0)
            };

            indicator = new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = true,
                Color = themeColor
            };
            stackFrame.Children.Add(indicator);

            loadingLabel = new Label
            {
                FontSize = 20,
                Margin = new Thickness(5),
                TextColor = themeColor,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Loading..."
            };
            stackFrame.Children.Add(loadingLabel);

            overlay.Content = new Frame
            {
                BorderColor = themeColor,
                Content = stackFrame
            };
            mainLayout.Children.Add(overlay);
            #endregion

            #region Absence reasons
            absentReason = new ContentView
            {
                IsVisible = false,
                Padding = new Thickness(0)
            };
            AbsoluteLayout.SetLayoutBounds(absentReason, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(absentReason, AbsoluteLayoutFlags.All);

            var reasonLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 0, 10, 0)
            };

            reasonLayout.Children.Add(new Label
            {
                FontSize = 20,
                Margin = new Thickness(5),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = AppResources.lbl_SelectReason
            });

            ClientAbsenceListView = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                BackgroundColor = Color.White,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = new DataTemplate(() => new AbsenceOtherReasonCell())
            };
            reasonLayout.Children.Add(ClientAbsenceListView);

            otherReason = new Entry
            {
                IsVisible = false,
                Placeholder = "Enter Here",
                TextColor = Color.Black,
                Margin = new Thickness(0, 0, 0, 10)
            };
            reasonLayout.Children.Add(otherReason);

            var reasonButtons = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White
            };

            var btnAttendanceCancel = new Button
            {
                Text = AppResources.btn_Cancel,
                FontSize = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = themeColor,
                BorderWidth = 1,
                BackgroundColor = Color.White,
                TextColor = themeColor
            };
            btnAttendanceCancel.Clicked += BtnAttendance_Cancel_Clicked;
            reasonButtons.Children.Add(btnAttendanceCancel);

            Btn_Save_Cl_Presence = new Button
            {
                Text = AppResources.btn_Save,
                FontSize = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = themeColor,
                BorderWidth = 1,
                BackgroundColor = themeColor,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White
            };
            Btn_Save_Cl_Presence.Clicked += BtnAttendance_Save_Clicked;
            reasonButtons.Children.Add(Btn_Save_Cl_Presence);

            reasonLayout.Children.Add(reasonButtons);
            absentReason.Content = reasonLayout;
            mainLayout.Children.Add(absentReason);
            #endregion

            #region Signature and recording
            signOverlay = new ContentView
            {
                BackgroundColor = themeColor,
                IsVisible = false,
                Padding = new Thickness(0)
            };
            AbsoluteLayout.SetLayoutBounds(signOverlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(signOverlay, AbsoluteLayoutFlags.All);

            var signFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(20),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                BorderColor = Color.WhiteSmoke
            };

            var signLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            frameSignaturePad = new Frame
            {
                HasShadow = false,
                BorderColor = Color.WhiteSmoke,
                Padding = new Thickness(5),
                BackgroundColor = Color.White
            };

            signaturePad = new SignaturePadView
            {
                HeightRequest = 200,
                ClearFontSize = 20,
                BackgroundColor = Color.White
            };
            frameSignaturePad.Content = signaturePad;
            signLayout.Children.Add(frameSignaturePad);

            var recordLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10)
            };

            recordLayout.Children.Add(new Label
            {
                Text = "Please Record Below",
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 10, 10, 0)
            });

            recordLayout.Children.Add(new Label
            {
                Text = "Press the mic to start recording and press red button to stop. Please say your name and the date."
            });

            boxtop = new Label
            {
                FontSize = 75,
                TextColor = Color.Red,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            recordLayout.Children.Add(boxtop);

            var recordButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            btnRecord = new Image
            {
                Source = "ic_record.png",
                WidthRequest = 50,
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var recordTap = new TapGestureRecognizer();
            recordTap.Tapped += TapGestureRecognizer_RecordButton;
            btnRecord.GestureRecognizers.Add(recordTap);
            recordButtons.Children.Add(btnRecord);

            btnPlay = new Image
            {
                Source = "ic_play.png",
                IsVisible = false,
                WidthRequest = 50,
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var playTap = new TapGestureRecognizer();
            playTap.Tapped += TapGestureRecognizer_PlayButton;
            btnPlay.GestureRecognizers.Add(playTap);
            recordButtons.Children.Add(btnPlay);

            btnStop = new Image
            {
                Source = "ic_stop.png",
                IsVisible = false,
                WidthRequest = 50,
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var stopTap = new TapGestureRecognizer();
            stopTap.Tapped += TapGestureRecognizer_PauseButton;
            btnStop.GestureRecognizers.Add(stopTap);
            recordButtons.Children.Add(btnStop);

            recordLayout.Children.Add(recordButtons);

            timer = new Label
            {
                TextColor = Color.Red,
                IsVisible = false,
                FontSize = 35,
                VerticalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            recordLayout.Children.Add(timer);

            signLayout.Children.Add(recordLayout);

            var signButtons = new Grid { Margin = new Thickness(10, 20, 10, 10) };

            btnCancel = new Button
            {
                Text = AppResources.btn_Cancel,
                FontSize = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = themeColor,
                BorderWidth = 1,
                BackgroundColor = Color.White,
                TextColor = themeColor
            };
            btnCancel.Clicked += BtnCancelSign_Clicked;
            signButtons.Children.Add(btnCancel, 0, 0);

            btnContinue = new Button
            {
                Text = AppResources.btn_Save,
                FontSize = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = themeColor,
                BorderWidth = 1,
                BackgroundColor = themeColor,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White
            };
            btnContinue.Clicked += BtnContinue_Clicked;
            signButtons.Children.Add(btnContinue, 1, 0);

            signLayout.Children.Add(signButtons);
            signFrame.Content = signLayout;
            signOverlay.Content = signFrame;
            mainLayout.Children.Add(signOverlay);
            #endregion

            Content = mainLayout;

            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("rootLayout", rootLayout);
            nameScope.RegisterName("ClientsListView", ClientsListView);
            nameScope.RegisterName("overlay", overlay);
            nameScope.RegisterName("stackFrame", stackFrame);
            nameScope.RegisterName("indicator", indicator);
            nameScope.RegisterName("loadingLabel", loadingLabel);
            nameScope.RegisterName("absentReason", absentReason);
            nameScope.RegisterName("ClientAbsenceListView", ClientAbsenceListView);
            nameScope.RegisterName("otherReason", otherReason);
            nameScope.RegisterName("Btn_Save_Cl_Presence", Btn_Save_Cl_Presence);
            nameScope.RegisterName("signOverlay", signOverlay);
            nameScope.RegisterName("frameSignaturePad", frameSignaturePad);
            nameScope.RegisterName("signaturePad", signaturePad);
            nameScope.RegisterName("boxtop", boxtop);
            nameScope.RegisterName("btnRecord", btnRecord);
            nameScope.RegisterName("btnPlay", btnPlay);
            nameScope.RegisterName("btnStop", btnStop);
            nameScope.RegisterName("timer", timer);
            nameScope.RegisterName("btnCancel", btnCancel);
            nameScope.RegisterName("btnContinue", btnContinue);

            var notificationItem = new ToolbarItem
            {
                Name = "MenuItem1",
                Icon = "ic_notifications.png",
                Order = ToolbarItemOrder.Primary,
                Text = "Notification",
                Priority = 1
            };
            notificationItem.Activated += OnNotificationCLick;
            ToolbarItems.Add(notificationItem);
        }

        public Facility_Clients()
        {
            InitializeComponent();

            BindingContext = vmClient;

            // StartAGM runs exactly once per construction: IsAnyPunchOutRecord starts it itself
            // when it returns true, and this line starts it only when it returns false.
            if (!IsAnyPunchOutRecord())
            { StartAGM(); }
        }
        

        /// <summary>
        /// Returns true only when the first client log already has a clock-out time but at least
        /// one log still has none. In that case it disables the Button and Label children placed
        /// directly in rootLayout, clears isclockout and starts the agreement flow. A null or empty
        /// log list returns false.
        /// </summary>
        bool IsAnyPunchOutRecord()
        {
            bool boolean = false;
            if (AppSettings.ClientLogModels != null)
            {
                if (AppSettings.ClientLogModels.Count != 0)
                {
                    if (AppSettings.ClientLogModels[0].ClockOutTime != null)
                    {
                        if (AppSettings.ClientLogModels.Any(x => x.ClockOutTime == null))
                        {                          
                            foreach (var item in rootLayout.Children.ToList())
                            {
                                if (item.GetType() == typeof(Button) || item.GetType() == typeof(Label))
                                {
                                    item.IsEnabled = false;
                                }
                            }

                            AppSettings.isclockout = false;

                            StartAGM();

                            boolean = true;
                        }
                    }
                }
            }

            return boolean;
        }

        #region AgreementPageFunctions
        /// <summary>
        /// Asks for microphone access. It re-prompts once after the first denial, and shows the
        /// alert again and restarts itself if access is still denied. The absence and presence sign
        /// overlay is shown only when access is not denied. Either way it then opens the pre-shift
        /// page, the resource links and the service plan.
        /// </summary>
        private async void StartAGM()
        {
            var permissionstat = await Permissions.CheckStatusAsync<Permissions.Microphone>();

            if (permissionstat == PermissionStatus.Denied)
            {
                await DisplayAlert(AppResources.alert_GrantPermissionTitle, AppResources.alert_GrantPermissionNote, AppResources.alert_Ok);

                permissionstat = await Permissions.RequestAsync<Permissions.Microphone>();
            }

            if (permissionstat == PermissionStatus.Denied)
            {
                await DisplayAlert(AppResources.alert_GrantPermissionTitle, AppResources.alert_GrantPermissionNote, AppResources.alert_Ok);

                StartAGM();
            }
            else
                vmClient.Start_Cl_Absent_Presents(true);

            await Browser.OpenAsync(new Uri(AppSettings.SelectedRecord.PreShiftInformation), BrowserLaunchMode.SystemPreferred);
            
            if (AppSettings.SelectedRecord.ResourceURL != null)
            {
                // The model is reset before the loop. Each comma-separated entry is assigned to
                // ResourceURL just before the awaited call, so the calls run one at a time, each
                // with its own entry. Empty entries between commas are not removed, only trimmed.
                vmClient.clientStartClockInResourceModel = null;

                foreach (var items in AppSettings.SelectedRecord.ResourceURL.Split(','))
                {
                    vmClient.ResourceURL = items.Trim();

                    await vmClient.Resource_Url(vmClient.ClientStartClockInResourceModel,
                                                AppSettings.SelectedRecord.ShiftRecordID);
                }
            }

            if (AppSettings.SelectedRecord.ResourceURLLink != null)
            {
                // Each link opens in turn, and the next opens only after the browser call for the
                // previous one returns. An empty or malformed entry makes the Uri constructor
                // throw.
                foreach (var items in AppSettings.SelectedRecord.ResourceURLLink.Split(','))
                {
                    await Browser.OpenAsync(new Uri(items.Trim()), BrowserLaunchMode.SystemPreferred);
                }
            }

            await SetServicePlanValues();
        }

        #endregion

        /// <summary>
        /// Unlike the parameterless constructor, this one binds the given view model and does not
        /// start the agreement flow.
        /// </summary>
        public Facility_Clients(ViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;
        }

        public void LoadAbsenceUI(List<ClientAbsences> absences)
        {
            ClientAbsenceListView.ItemsSource = absences;

            ClientAbsenceListView.HeightRequest = 250;
        }

        public void LoadAbsencesListView()
        {
            // The audio player is released before the recording file is deleted.
            DependencyService.Get<AudioInterface>().SetPlayer(file: null);

            AppSettings.ClientAbsencePicked = true;

            try
            {
                // The delete is retried every 100 ms until the file is gone. A failure is
                // swallowed here, unlike in BtnAttendance_Save_Clicked, where the same loop lets
                // the exception propagate.
                while (File.Exists("record.wav"))
                {
                    File.Delete("record.wav");
                    Thread.Sleep(100);
                }
            }
            catch
            {
            }

            ClientsListView.HeightRequest = 0;

            // The absence list shown depends on whether clock-in was clicked: the general absences
            // list before, the absent list after.
            if (AppSettings.ISClockInClicked == false)
                ClientAbsenceListView.ItemsSource = AppSettings.ClientAbsencesList;
            else if (AppSettings.ISClockInClicked == true)
                ClientAbsenceListView.ItemsSource = AppSettings.ClientAbsentList;           

            ClientAbsenceListView.IsVisible = true;
            ClientAbsenceListView.HeightRequest = 250;
        }

        private void Tap_ClockOut(object sender, EventArgs e)
        {
            MessagingCenter.Send(new AppMessage
            {
                Id = AppSettings.CaseNo,
                Name = AppSettings.Name,
                UserName = AppSettings.UserName,
                FacilityName = AppSettings.Facility_Name,
            }, Constants.USER_SIGNOUT);

            AppSettings.ISClockInClicked = false;

            // Clock-out continues only when ClockInMsg equals this exact text. Any other value,
            // including null, shows the error alert.
            if (AppSettings.ClockInMsg == "Your operation completed successfully")
            {
                LoadAbsencesListView();

                ClientAbsenceListView.IsVisible = false;

                frameSignaturePad.IsVisible = false;

                signOverlay.IsVisible = false;

                // Hidden overlays are also made input-transparent so taps reach the client list
                // beneath.
                signOverlay.InputTransparent = true;

                overlay.IsVisible = false;

                overlay.InputTransparent = true;

                vmClient.loadingText = string.Empty;

                // Works because InitializeComponent registers "signaturePad" in the page's name
                // scope.
                SignaturePadView signaturePad = this.FindByName<SignaturePadView>("signaturePad");

                signaturePad.Clear();

                AppSettings.CarrierSignature = null;

                absentReason.IsVisible = false;

                absentReason.InputTransparent = true;

                vmClient.IsBusy = false;

                // EndShiftQ is a nullable bool. True only hides the loading overlay, null opens
                // Clock_Out, and false does neither.
                if (AppSettings.SelectedRecord.EndShiftQ == true)
                {
                    stackFrame.IsVisible = false;

                    overlay.InputTransparent = true;

                    overlay.IsVisible = false;

                    boxtop.Text = String.Empty;
                }
                else if (AppSettings.SelectedRecord.EndShiftQ == null)
                {
                    Clock_Out clock_Out = new Clock_Out();

                    Navigation.PushAsync(clock_Out);
                }
            }
            else
            {
                DisplayAlert(AppResources.alert_ErrorTitle,
                             AppResources.alert_ClockInClockOutErrorNote,
                             AppResources.alert_Ok);
            }            
        }

        async Task SetServicePlanValues()
        {
            // OData filter for the current worker and client, excluding deleted rows. The client
            // number is quoted and the email value is inserted as it stands.
            string sorting = "&$filter=(Primary_Care_Worker_Lookup_Value eq " + AppSettings.Email + ") and (Case_No eq '" + AppSettings.SelectedRecord.ClientNumber + "') and (Deleted eq 0)";

            await vmClient.GetClients(sorting);

            ClientsListView.ItemsSource = AppSettings.ClientModel;

            // ServicePlanLineRecordID must be set before CreateServicePlanModelRequest, because
            // the request is built for the current client entry. The loop then loads that entry's
            // plan before reading FilteredServicePlan.
            foreach (var item in vmClient.ClientModel)
            {
                AppSettings.ServicePlanLineRecordID = item.EntryNo.ToString();

                vmClient.CreateServicePlanModelRequest();

                await vmClient.LoadServicePlan();

                vmClient.MyServicePlanModel.ShiftRecordID = AppSettings.SelectedRecord.ShiftRecordID;

                if (vmClient.FilteredServicePlan.Count != 0)
                {
                    AppSettings.ServicePlan = vmClient.FilteredServicePlan;

                    vmClient.GetAnswers(AppSettings.SelectedRecord.ClientNumber, "Clients_Contact");
                    vmClient.GetAnswers(AppSettings.SelectedRecord.ClientNumber, "Clients_Care_Notes");
                    vmClient.GetAnswers(AppSettings.SelectedRecord.ClientNumber, "Clients_HealthSentryView");

                    // A second fetch is made only when the first one left ClientModel empty.
                    if (AppSettings.ClientModel.Count == 0)
                    {
                        await vmClient.GetClients(sorting);

                        ClientsListView.ItemsSource = AppSettings.ClientModel;
                    }

                    #region communication
                    if (AppSettings.CarePlanModel != null)
                    {
                        MyRecordModel inputHealthSentryStatusModel =
                        new MyRecordModel()
                        {

                            CaseNo = AppSettings.SelectedRecord.ClientNumber,
                            Name = AppSettings.Name,
                            FormName = AppResources.Form_HealthSentry,
                            FormDate = DateTime.Now.ToString(),
                            FormQuestion = AppResources.Question_HealthSentry,
                            FormAnswer = AppSettings.CarePlanModel.HealthSentry.ToString(),
                            FacilityName = AppSettings.Facility_Name
                        };

                        await vmClient.PostCommunicationAsync(inputHealthSentryStatusModel);

                        if (AppSettings.CarePlanModel.HealthSentry == true)
                        {
                            await vmClient.Post_HealthSentry();
                        }
                    }

                    if (AppSettings.IHRPHoweverModel != null)
                    {
                        MyRecordModel inputIHRPAnswerModel =
                        new MyRecordModel()
                        {

                            CaseNo = AppSettings.SelectedRecord.ClientNumber,
                            Name = AppSettings.Name,
                            FormName = AppResources.Form_IHRPHowever,
                            FormDate = DateTime.Now.ToString(),
                            FormQuestion = AppResources.Question_IHRPHowever,
                            FormAnswer = AppSettings.IHRPHoweverModel.IHRP.ToString(),
                            FacilityName = AppSettings.Facility_Name,
                            ReminderInformation = "IHRP is set to " + (AppSettings.IHRPHoweverModel.IHRP ? "ON " : "OFF ") +
                                                  "And Risk Assesment is set to " + (AppSettings.RaHoweverModel != null && AppSettings.RaHoweverModel.RiskAssessment ? "ON" : "OFF")
                        };

                        await vmClient.PostCommunicationAsync(inputIHRPAnswerModel);
                    }

                    if (AppSettings.RaHoweverModel != null)
                    {
                        MyRecordModel inputRARecordModel =
                        new MyRecordModel()
                        {

                            CaseNo = AppSettings.SelectedRecord.ClientNumber,
                            Name = AppSettings.Name,
                            FormName = AppResources.Form_RiskAssessment,
                            FormDate = DateTime.Now.ToString(),
                            FormQuestion = AppResources.Question_RiskAssessment,
                            FormAnswer = AppSettings.RaHoweverModel.RiskAssessment.ToString(),
                            FacilityName = AppSettings.Facility_Name
                        };

                        await vmClient.PostCommunicationAsync(inputRARecordModel);
                    }
                    #endregion

                    // CheckDataServicePlan is async void. This catch only sees exceptions thrown
                    // before its first await, and the loop goes on without waiting for it to
                    // finish.
                    try
                    {
                        if (DependencyService.Get<INetwork>().CheckStatus())
                        {
                            CheckDataServicePlan();
                        }
                    }
                    catch
                    { }

                    vmClient.LoadAbsentReasonList(AppSettings.SelectedRecord.Organisation);

                    // Index 0 exists here because this branch runs only when FilteredServicePlan
                    // is not empty.
                    vmClient.LoadClientDoNotAttendReasonList(vmClient.FilteredServicePlan[0].AbsentReason.Key,
                                                             AppSettings.SelectedRecord.ClientNumber);


                    absentReason.IsVisible = false;

                    absentReason.InputTransparent = true;
                }
                else
                {
                    await vmClient.GetClients(sorting);

                    ClientsListView.ItemsSource = AppSettings.ClientModel;

                    vmClient.GetAnswers(AppSettings.SelectedRecord.ClientNumber, "Clients_Contact");

                    vmClient.GetAnswers(AppSettings.SelectedRecord.ClientNumber, "Clients_Care_Notes");
                    vmClient.GetAnswers(AppSettings.SelectedRecord.ClientNumber, "Clients_HealthSentryView");

                    absentReason.IsVisible = false;

                    absentReason.InputTransparent = true;
                }
            }
        }

        async void CheckDataServicePlan()
        {
            List<string> tableList = new List<string>() { "ClientsB",
                                                          "Clients_CarePlanReview",
                                                          "Clients_HealthSentryView",
                                                          "ClientsBxCarePlanReviews",
                                                          "ClientsPCA"
            };

            await vmClient.ClientResult(tableList,
            "&$filter=(Primary_Care_Worker_Lookup_Value eq " + AppSettings.Email + ") and (Case_No eq '" + AppSettings.SelectedRecord.ClientNumber + "') and (Deleted eq 0)");

            if (vmClient.IsNotConnected == false)
            {
                try
                {
                    if (AppSettings.IHRPHoweverModel != null)
                    {
                        if (AppSettings.IHRPHoweverModel.IHRP == true)
                        {
                            vmClient.UpdateIHRPValue(AppSettings.IHRPHoweverModel.IHRP);
                        }
                    }

                    if (AppSettings.RaHoweverModel != null)
                    {
                        if (AppSettings.RaHoweverModel.RiskAssessment == true)
                        {
                            vmClient.UpdateRiskAssessValue(AppSettings.RaHoweverModel.RiskAssessment);
                        }
                    }

                    if (AppSettings.CarePlanModel != null)
                    {
                        if (AppSettings.CarePlanModel.HealthSentry == true)
                        {
                            vmClient.UpdateHealthSentryValue(AppSettings.CarePlanModel.HealthSentry);
                        }
                    }

                    //COPY ORIGINAL DATA.
                    if (AppSettings.IHRPHoweverModel != null)
                        AppSettings.OrgIHRPValue = AppSettings.IHRPHoweverModel.IHRP;
                    if (AppSettings.RaHoweverModel != null)
                        AppSettings.OrgRAValue = AppSettings.RaHoweverModel.RiskAssessment;
                    if (AppSettings.CarePlanModel != null)
                        AppSettings.OrgHSValue = AppSettings.CarePlanModel.HealthSentry;
                }
                catch
                {
                }

                #region Non Core CP Question Commtype 66
                try
                {
                    if (AppSettings.NonCoreCPModel.OrganizationCommunicationsType == 66)
                    {
                        if (AppSettings.NonCoreCPModel != null)
                        {
                            AppSettings.spNonCoreCPModel.Q_1 = AppSettings.NonCoreCPModel.Q1;
                            AppSettings.spNonCoreCPModel.Q_2 = AppSettings.NonCoreCPModel.Q2;
                            AppSettings.spNonCoreCPModel.Q_3 = AppSettings.NonCoreCPModel.Q3;
                            AppSettings.spNonCoreCPModel.Q_4 = AppSettings.NonCoreCPModel.Q4;
                            AppSettings.spNonCoreCPModel.Q_5 = AppSettings.NonCoreCPModel.Q5;
                            AppSettings.spNonCoreCPModel.Q_6 = AppSettings.NonCoreCPModel.Q6;
                            AppSettings.spNonCoreCPModel.Q_7 = AppSettings.NonCoreCPModel.Q7;
                            AppSettings.spNonCoreCPModel.Q_8 = AppSettings.NonCoreCPModel.Q8;
                            AppSettings.spNonCoreCPModel.Q_9 = AppSettings.NonCoreCPModel.Q9;
                            AppSettings.spNonCoreCPModel.Q_10 = AppSettings.NonCoreCPModel.Q10;
                            AppSettings.spNonCoreCPModel.Q_11 = AppSettings.NonCoreCPModel.Q11;
                            AppSettings.spNonCoreCPModel.Q_12 = AppSettings.NonCoreCPModel.Q12;
                            AppSettings.spNonCoreCPModel.Q_13 = AppSettings.NonCoreCPModel.Q13;
                            AppSettings.spNonCoreCPModel.Q_14 = AppSettings.NonCoreCPModel.Q14;
                            AppSettings.spNonCoreCPModel.Q_15 = AppSettings.NonCoreCPModel.Q15;
                        }
                        if (AppSettings.NonCoreCPModel != null)
                        {
                            vmClient.AdditionalInfoQ1 = AppSettings.NonCoreCPModel.Q1;
                            vmClient.AdditionalInfoQ2 = AppSettings.NonCoreCPModel.Q2;
                            vmClient.AdditionalInfoQ3 = AppSettings.NonCoreCPModel.Q3;
                            vmClient.AdditionalInfoQ4 = AppSettings.NonCoreCPModel.Q4;
                            vmClient.AdditionalInfoQ5 = AppSettings.NonCoreCPModel.Q5;
                            vmClient.AdditionalInfoQ6 = AppSettings.NonCoreCPModel.Q6;
                            vmClient.AdditionalInfoQ7 = AppSettings.NonCoreCPModel.Q7;
                            vmClient.AdditionalInfoQ8 = AppSettings.NonCoreCPModel.Q8;
                            vmClient.AdditionalInfoQ9 = AppSettings.NonCoreCPModel.Q9;
                            vmClient.AdditionalInfoQ10 = AppSettings.NonCoreCPModel.Q10;
                            vmClient.AdditionalInfoQ11 = AppSettings.NonCoreCPModel.Q11;
                            vmClient.AdditionalInfoQ12 = AppSettings.NonCoreCPModel.Q12;
                            vmClient.AdditionalInfoQ13 = AppSettings.NonCoreCPModel.Q13;
                            vmClient.AdditionalInfoQ14 = AppSettings.NonCoreCPModel.Q14;
                            vmClient.AdditionalInfoQ15 = AppSettings.NonCoreCPModel.Q15;
                        }
                    }
                }
                catch(Exception e)
                {
                }
                #endregion


                vmClient.IsDataLoaded = true;

                vmClient.Start_Cl_Absent_Presents(true);
            }
           
        }

        public void OnNotificationCLick(object sender, EventArgs e)
        {
            MessagingCenter.Send(new AppMessage { }, Constants.OPEN_NOTIFICATION);
        }


        #region Attendance

        void Tap_DownUp(object sender, TappedEventArgs e)
        {
            if (e.Parameter != null)
            {
                string clName = e.Parameter as string;

                if (!string.IsNullOrWhiteSpace(clName))
                {
                    if (vmClient.ClientAttendancesList != null)
                    {
                        // Names are compared case-insensitively and the first match wins. Entries
                        // with a null ClientName never match.
                        var index = vmClient.ClientAttendancesList.FindIndex(
                                                                   val => val.ClientName?.ToLower() == clName.ToLower());

                        if (index >= 0)
                            OnTaped(vmClient.ClientAttendancesList[index]);
                    }
                }
            }           
        }

        void OnTaped(object clientAttendance)
        {
            var attendance = clientAttendance as ClientAttendance;

            // Each tap cycles attendance null, then "Yes", then "No", then back to null. Any other
            // value is left unchanged.
            if (attendance.Attendance == null)
            {
                attendance.Attendance = "Yes";
            }
            else if (attendance.Attendance == "Yes")
            {
                attendance.Attendance = "No";
            }
            else if (attendance.Attendance == "No")
            {
                attendance.Attendance = null;
            }
        }
        #endregion

        #region Attendance_Save_Cancel

        void BtnAttendance_Cancel_Clicked(object sender, EventArgs e)
        {
            absentReason.IsVisible = false;

            absentReason.InputTransparent = true;
        }

        void BtnAttendance_Save_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<AudioInterface>().SetPlayer(file: null);

            while (File.Exists("record.wav"))
            {
                File.Delete("record.wav");
                Thread.Sleep(100);
            }            

            // Only clients marked "No" are added, to both absence lists. A null EntryNo becomes 0
            // in the second list.
            if (vmClient.ClientAttendancesList.Count > 0)
            {
                foreach (var item in vmClient.ClientAttendancesList)
                {
                    if (item.Attendance == "No")
                    {
                        var model = new ClientAbsences();
                        model.ClientName = item.ClientName;
                        model.Client_ID = item.Client_ID;
                        model.EntryNo = item.EntryNo;
                        model.IsChecked = true;


                        AppSettings.ClientAbsentList.Add(model);

                        model = null;

                        AppSettings.ClientAbsencesList.Add(new ClientAbsences
                        {
                            ClientName = item.ClientName,                            
                            
                            Client_ID = item.Client_ID,

                            
                            EntryNo = item.EntryNo == null ? 0 : Convert.ToInt32(item.EntryNo),
                        });
                    }
                }
            }

            ClientsListView.IsVisible = false;

            overlay.IsVisible = false;            

            // ToList takes a copy, so later changes to ClientAbsentList do not change the email
            // list.
            vmClient.AbsentListForEmail = AppSettings.ClientAbsentList.ToList();

            vmClient.Start_Cl_Absent_Presents(false);
        }

        #endregion

        public void BtnCancelSign_Clicked(object sender, EventArgs e)
        {
            boxtop.Text = "";

            stackFrame.IsVisible = false;

            overlay.IsVisible = false;

            signOverlay.IsVisible = false;

            Start_Cl_Absent_Presents(true);
        }

        void Start_Cl_Absent_Presents(bool isVisible)
        {
            signOverlay.IsVisible = isVisible;

            // The overlay takes input even when isVisible is false.
            signOverlay.InputTransparent = false;
        }

        public async void BtnContinue_Clicked(object sender, EventArgs e)
        {
            SignaturePadView signaturePad = this.FindByName<SignaturePadView>("signaturePad");

            // The PNG stream is stored in AppSettings.CarrierSignature inside the argument, then
            // read into bytes. That setting is cleared again a few lines below, so it only holds
            // the stream while this handler runs.
            var bytes = GetImageStreamAsBytes.GetBytesFromStream(
                                                AppSettings.CarrierSignature = await signaturePad.GetImageStreamAsync(SignatureImageFormat.Png));

            string strBase64 = Convert.ToBase64String(bytes);

            // UploadFile is async void and is not awaited. The pad is cleared and the clock-in
            // request starts before the upload finishes, and upload exceptions do not reach this
            // handler.
            UploadFile(strBase64);

            signaturePad.Clear();

            AppSettings.CarrierSignature = null;

            stackFrame.IsVisible = false;

            overlay.IsVisible = false;

            signOverlay.IsVisible = false;

            vmClient.loadingText = AppResources.loadingClocking;

            vmClient.ClockInRequest();

            // Clock-in loading runs on a thread-pool thread and the returned task is discarded, so
            // this handler returns without waiting for it.
            ThreadPool.QueueUserWorkItem(state => { _ = vmClient.LoadClockInRequest(); });
        }

        /// <summary>
        /// NDIA shifts get witnessed-care wording before the shift details. Other shift types get
        /// the details alone, with the organisation name put before the worker's name.
        /// </summary>
        void SetParticulars()
        {
            if (AppSettings.SelectedRecord.ShiftType == AppSettings.NDIA)
            {
                AppSettings.ServiceActivityEntryRequests.Add(
                    new Service_Activity_Entry_ODataModels
                    {
                        PersonNotes = AppResources.IS_WITNESSED_shared_care_shiftInWord +
                                      " for witnessed care. Breaks as scheduled unless otherwise noted. PP30S - Walk with client to support their mobility, community access and health and wellbeing. PP30S - Walk with client to support their mobility, community access and health and wellbeing. " +
                                      AppSettings.SelectedRecord.ShiftType + " " +
                                      AppSettings.SelectedRecord.ShiftStartTime + " - " +
                                      AppSettings.SelectedRecord.ShiftEndTime +
                                      AppSettings.SelectedRecord.ClientNumber +
                                      AppSettings.SelectedRecord.ClientName +
                                      AppSettings.SelectedRecord.ShiftPayType,
                        Service_Deliverer_Name = AppSettings.Name,
                        Service_User_Name = AppSettings.ClientName,
                        ParticularsOfContribution = "See above",
                        Service_Offer_Ref_No = AppSettings.SP_Ref_ServiceAgreement,
                        Service_Requirement_Name = AppSettings.SP_ServiceDescription
                    });
            }
            else
            {
                AppSettings.ServiceActivityEntryRequests.Add(
                    new Service_Activity_Entry_ODataModels
                    {
                        PersonNotes = AppSettings.SelectedRecord.ShiftType + " " +
                                    AppSettings.SelectedRecord.ShiftStartTime + " - " +
                                    AppSettings.SelectedRecord.ShiftEndTime +
                                    AppSettings.SelectedRecord.ClientNumber + " " +
                                    AppSettings.SelectedRecord.ClientName + " " +
                                    AppSettings.SelectedRecord.ShiftPayType,
                        Service_Deliverer_Name = AppResources.shared_care_shiftOrgName + " " + AppSettings.Name,
                        Service_User_Name = AppSettings.ClientName,
                        ParticularsOfContribution = "See above",
                        Service_Offer_Ref_No = AppSettings.SP_Ref_ServiceAgreement,
                        Service_Requirement_Name = AppSettings.SP_ServiceDescription
                    });
            }
        }

        public async void UploadFile(string StrBase64)
        {
            vmClient.IsBusy = true;

            string accountName = AppSettings.ContainerAccountName;

            string storageCredentials = AppSettings.StorageCredentials;

            // The true argument makes the account use HTTPS endpoints.
            var account = new CloudStorageAccount(new Microsoft.WindowsAzure.Storage.Auth.StorageCredentials(accountName, storageCredentials), true);

            CloudStorageAccount storageAccount = account;

            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

            CloudBlobContainer container = blobClient.GetContainerReference($"caryfydocuments/Clock_In");

            // Blob path is email, then the local date as yyyy-MM-dd, then the client number. A
            // second upload for the same client on the same day targets the same blob.
            CloudBlobDirectory appRecordsFolder = container.GetDirectoryReference($"{AppSettings.Email}/{DateTime.Today.ToString("yyyy-MM-dd")}/{AppSettings.SelectedRecord.ClientNumber}");

            CloudBlockBlob myRecordBlob = appRecordsFolder.GetBlockBlobReference("SignatureImage.txt");

            myRecordBlob.Properties.ContentType = "text/plain";

            // The signature is stored as Base64 text, not as a binary image.
            await myRecordBlob.UploadTextAsync(StrBase64);
        }

        #region Interview
        void TapGestureRecognizer_RecordButton(object sender, EventArgs e)
        {
            btnRecord.IsVisible = false;

            btnPlay.IsVisible = false;

            btnStop.IsVisible = true;

            timer.IsVisible = true;

            DependencyService.Get<AudioInterface>().StartRecording();

            runtimer = true;

            // Runs on the UI thread every second. Returning false after runtimer is cleared stops
            // the ticks.
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
            {
                if (!runtimer)
                    return false;

                else
                    ++seconds;

                var minutes = 0;

                if (seconds > 59)
                {
                    timer.Text = minutes + ":" + "0" + seconds;

                    ++minutes;
                }
                else
                {
                    timer.Text = minutes + ":" + "0" + seconds;
                }

                return true;
            });
        }

        void TapGestureRecognizer_PlayButton(object sender, EventArgs e)
        {
            btnPlay.IsVisible = false;

            btnStop.IsVisible = false;

            btnRecord.IsVisible = false;

            DependencyService.Get<AudioInterface>().ListenToSavedAudio();

            TimeSpan totalTime = TimeSpan.FromSeconds(1);

            if (totalTime.TotalSeconds < 90 || totalTime.TotalSeconds == 0)
            {
                btnRecord.IsVisible = true;
            }
        }

        void TapGestureRecognizer_PauseButton(object sender, EventArgs e)
        {
            btnStop.IsVisible = false;

            // When no recording is in progress, the record button is shown again instead of play.
            if (DependencyService.Get<AudioInterface>().Recording)
            {
                timer.IsVisible = false;

                AppSettings.RecordName = "ClockinInterview";

                DependencyService.Get<AudioInterface>().StopRecording();

                btnPlay.IsVisible = true;

                runtimer = false;

                // Resetting the counter makes the next recording's timer start from zero.
                seconds = 0;
            }
            else if (DependencyService.Get<AudioInterface>().Recording == false)
            {
                btnPlay.IsVisible = false;

                btnRecord.IsVisible = true;
            }
        }
        #endregion
    }
}
