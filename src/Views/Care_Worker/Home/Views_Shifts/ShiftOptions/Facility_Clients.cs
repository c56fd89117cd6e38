/*
 * Builds the visual cell for one row of a client list and wires its controls to handlers on the
 * owning page. The only method nests an outer stack, a bordered frame and a two-row grid. Row 0
 * holds the time range, the client name with a status caption and icon, and a round photo. Row 1
 * holds an attendance button and a signature button. Every changing value is a binding by property
 * name, so each row takes its text, colours, images and signature-button visibility from its own
 * item. The `root` field must be assigned before the method runs, because the tap gesture and both
 * button handlers are read from it.
 */
#pragma warning disable
using Garsania.Resources;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
	public partial class Facility_Clients : global::Xamarin.Forms.ContentPage
	{
		private sealed partial class jb
		{
			// The page whose handlers each row calls.
			internal Facility_Clients root;

			/// <summary>
			/// Each call builds a fresh control tree, so no two rows share controls. Each row's
			/// bindings resolve against that row's own binding context.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var cellFrame = new Frame
				{
					HasShadow = false,
					BorderColor = Color.Gray,
					CornerRadius = 0f
				};
				// The card background comes from the item rather than a fixed colour, so different
				// rows can be coloured differently.
				cellFrame.SetBinding(VisualElement.BackgroundColorProperty, "FrameBgColor");
				var tapGesture = new TapGestureRecognizer();
				// Tapping anywhere on the card outside the two buttons goes to the page's tap
				// handler, which is separate from the button handlers.
				tapGesture.Tapped += root.MoveNext_Tapped;
				cellFrame.GestureRecognizers.Add(tapGesture);

				var cellGrid = new Grid();
				// The columns are 100 units for the time, the remaining width for the client
				// details, and 50 units for the 50-by-50 photo.
				cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
				cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
				cellGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				cellGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				var timeLabel = new Label();
				Grid.SetRow(timeLabel, 0);
				Grid.SetColumn(timeLabel, 0);
				timeLabel.SetBinding(Label.TextProperty, "timeRange");
				timeLabel.FontSize = 12;
				timeLabel.TextColor = Color.Black;
				cellGrid.Children.Add(timeLabel);

				var clientStack = new StackLayout();
				Grid.SetRow(clientStack, 0);
				Grid.SetColumn(clientStack, 1);

				var nameLabel = new Label();
				nameLabel.SetBinding(Label.TextProperty, "careClientName");
				nameLabel.FontAttributes = FontAttributes.Bold;
				nameLabel.FontSize = 15;
				nameLabel.TextColor = Color.Black;
				clientStack.Children.Add(nameLabel);

				var statusStack = new StackLayout { Orientation = StackOrientation.Horizontal };

				// The caption is a fixed localized resource string, not a binding. Only the image
				// beside it changes per row.
				var statusLabel = new Label
				{
					Text = AppResources.btn_TaskStatus,
					FontAttributes = FontAttributes.Bold,
					FontSize = 12,
					TextColor = Color.Black,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center
				};
				statusStack.Children.Add(statusLabel);

				var statusImage = new Image();
				statusImage.SetBinding(Image.SourceProperty, "imgStatus");
				statusImage.HeightRequest = 20;
				statusImage.WidthRequest = 20;
				statusStack.Children.Add(statusImage);

				clientStack.Children.Add(statusStack);
				cellGrid.Children.Add(clientStack);

				var photoStack = new StackLayout();
				Grid.SetRow(photoStack, 0);
				Grid.SetColumn(photoStack, 2);

				// A corner radius of 25 on a 50-by-50 frame, together with clipping to bounds,
				// crops the photo into a circle. Zero padding lets the image fill that circle.
				var photoFrame = new Frame
				{
					HasShadow = false,
					HeightRequest = 50,
					WidthRequest = 50,
					CornerRadius = 25f,
					Padding = new Thickness(0),
					BackgroundColor = Color.Transparent,
					BorderColor = Color.White,
					IsClippedToBounds = true
				};

				var photoImage = new Image();
				photoImage.SetBinding(Image.SourceProperty, "imgUrl");
				photoImage.HeightRequest = 50;
				photoImage.WidthRequest = 50;
				photoFrame.Content = photoImage;

				photoStack.Children.Add(photoFrame);
				cellGrid.Children.Add(photoStack);

				var buttonGrid = new Grid();
				Grid.SetRow(buttonGrid, 1);
				// The button row spans the time and details columns and leaves the photo column
				// empty in row 1. No column is set, so it starts at column 0.
				Grid.SetColumnSpan(buttonGrid, 2);

				var attendanceButton = new Button();
				Grid.SetRow(attendanceButton, 0);
				Grid.SetColumn(attendanceButton, 0);
				// The attendance button is always shown, while the signature button's visibility
				// comes from the item.
				attendanceButton.IsVisible = true;
				attendanceButton.SetBinding(Button.TextProperty, "btn_MarkAbsent");
				attendanceButton.SetBinding(VisualElement.BackgroundColorProperty, "MarkBGColor");
				attendanceButton.SetBinding(Button.TextColorProperty, "AbsenceTxtColor");
				attendanceButton.HorizontalOptions = LayoutOptions.FillAndExpand;
				attendanceButton.VerticalOptions = LayoutOptions.FillAndExpand;
				attendanceButton.FontSize = 10;
				attendanceButton.HeightRequest = 30;
				attendanceButton.Padding = new Thickness(3);
				attendanceButton.Clicked += root.BtnAttendance_Clicked;
				buttonGrid.Children.Add(attendanceButton);

				var signatureButton = new Button();
				Grid.SetRow(signatureButton, 0);
				signatureButton.SetBinding(VisualElement.IsVisibleProperty, "IsSignatureVisible");
				Grid.SetColumn(signatureButton, 1);
				signatureButton.SetBinding(Button.TextProperty, "btn_SignText");
				signatureButton.SetBinding(VisualElement.BackgroundColorProperty, "SignBtnBGColor");
				signatureButton.SetBinding(Button.TextColorProperty, "SignBtnTxtColor");
				signatureButton.HorizontalOptions = LayoutOptions.FillAndExpand;
				signatureButton.VerticalOptions = LayoutOptions.FillAndExpand;
				signatureButton.FontSize = 10;
				signatureButton.HeightRequest = 30;
				signatureButton.Padding = new Thickness(3);
				signatureButton.Clicked += root.BtnSignature_Clicked;
				buttonGrid.Children.Add(signatureButton);

				cellGrid.Children.Add(buttonGrid);
				cellFrame.Content = cellGrid;

				// The 10-unit margin around each card spaces adjacent rows apart.
				var cellStack = new StackLayout { Margin = new Thickness(10) };
				cellStack.Children.Add(cellFrame);

				var viewCell = new ViewCell();
				viewCell.View = cellStack;
				return viewCell;
			}
		}
	}
}
