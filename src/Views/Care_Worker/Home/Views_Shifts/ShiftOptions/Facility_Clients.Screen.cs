/*
 * Builds the facility clients page in code: a searchable client list with a clock-out button,
 * under three full-page overlays (loading, absence reason choice, signature plus voice recording)
 * stacked in one AbsoluteLayout. Each overlay starts hidden and is shown by setting IsVisible.
 * Controls are kept in fields and registered in a name scope so they can also be looked up by
 * name.
 */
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
        /// Children added to mainLayout later draw on top, so the region order sets the stacking
        /// and signOverlay covers everything.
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
                ItemTemplate = new DataTemplate(() => new jb { root = this }.LoadDataTemplate())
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
                ItemTemplate = new DataTemplate(() => new AbsenceOtherReasonCell(this))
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
            Btn_Save_Cl_Presence.Clicked += Btn_MarkPresenceAbsence_Clicked;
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

            Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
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

        void Start_Cl_Absent_Presents(bool isVisible)
        {
            signOverlay.IsVisible = isVisible;

            // Makes the overlay take taps, so input reaches the pad and buttons instead of the
            // list beneath.
            signOverlay.InputTransparent = false;
        }

        /// <summary>
        /// These fields are null until InitializeComponent assigns them.
        /// </summary>
        StackLayout rootLayout;
        ListView ClientsListView;
        ContentView overlay;
        StackLayout stackFrame;
        ActivityIndicator indicator;
        Label loadingLabel;
        ContentView absentReason;
        ListView ClientAbsenceListView;
        Entry otherReason;
        Button Btn_Save_Cl_Presence;
        ContentView signOverlay;
        Frame frameSignaturePad;
        SignaturePadView signaturePad;
        Label boxtop;
        Image btnRecord;
        Image btnPlay;
        Image btnStop;
        Label timer;
        Button btnCancel;
        Button btnContinue;

        /// <summary>
        /// One absence reason row: a button showing the reason, coloured by its bgColor, that
        /// selects it through BtnAttendance_Option_Clicked.
        /// </summary>
        private sealed class AbsenceOtherReasonCell : ViewCell
        {
            public AbsenceOtherReasonCell(Facility_Clients root)
            {
                var reasonButton = new Button { TextColor = Color.Black, BorderColor = Color.Black, BorderWidth = 1 };
                reasonButton.SetBinding(Button.TextProperty, "Reason");
                reasonButton.SetBinding(VisualElement.BackgroundColorProperty, "bgColor");
                // Every row reports to the same page handler.
                reasonButton.Clicked += root.BtnAttendance_Option_Clicked;
                var reasonStack = new StackLayout { Margin = new Thickness(2) };
                reasonStack.Children.Add(reasonButton);
                View = reasonStack;
            }
        }
    }
}
