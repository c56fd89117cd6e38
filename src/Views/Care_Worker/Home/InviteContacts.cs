/*
 * Lists the device's contacts, sorted by given name, with one row and one invite button per
 * contact; the button opens an overlay that lists that contact's phone numbers. Tapping a number
 * toggles it as the single chosen number, which is kept in the static selectedContact with
 * formatting stripped. Cancel hides the overlay and clears the choice. Send copies the choice into
 * Profile_Complete.contactNumber and pops the page. A row's position in contactsView is used to
 * look up its contact in allContacts, so the two must stay in the same order, and handler
 * exceptions are sent to Segment tracking under the stored mobile phone.
 */
#pragma warning disable 1591

using System;
using System.Linq;

namespace Garsania.Views.Care_Worker.Home {
	public partial class InviteContacts : global::Xamarin.Forms.ContentPage {

		/// <summary>
		/// Static, so the chosen number outlives this page instance and is shared by every instance
		/// until it is cleared or overwritten.
		/// </summary>
		public static string selectedContact="";

		/// <summary>
		/// Positions in this list match the rows of contactsView, because rows are built from it in
		/// order; Btn_Invite_Clicked depends on that match.
		/// </summary>
		private System.Collections.Generic.List<Garsania.Models.OtherModels.ContactModel> allContacts = new System.Collections.Generic.List<Garsania.Models.OtherModels.ContactModel>();
		public InviteContacts ()
		{
			InitializeComponent ();
			GetAllContacts();
		}

		/// <summary>
		/// Runs fire-and-forget from the constructor. Any exception, including one from the
		/// platform contact service, is swallowed. The rows built so far stay on screen, and the
		/// loading indicator is still hidden afterwards.
		/// </summary>
		private async void GetAllContacts()
		{
			loadingInvite.IsVisible = true;
			try {
				await System.Threading.Tasks.Task.Delay (2000);
				allContacts = await Xamarin.Forms.DependencyService.Get<Garsania.Interfaces.ISelectContacts> ().GetMobileContacts ();
				allContacts = allContacts.OrderBy (abc => abc.GivenName).ToList();
				int row = 0;
				
				foreach (Garsania.Models.OtherModels.ContactModel item in allContacts) {
					
					var contactStack = new Xamarin.Forms.StackLayout();
					// Each contact adds one auto-height row to contactsView and puts its
					// StackLayout in column 0 of that row, so the third contact sits in row 2.
					contactsView.RowDefinitions.Add(new Xamarin.Forms.RowDefinition() { Height = new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Auto) });
					contactsView.Children.Add(contactStack, 0, row);
					row++;
					Xamarin.Forms.Grid contactGrid = new Xamarin.Forms.Grid{ 
						Padding = new Xamarin.Forms.Thickness(10,10,10,10),
						HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill,
						ColumnDefinitions = { 
							new Xamarin.Forms.ColumnDefinition {Width=new Xamarin.Forms.GridLength (2, Xamarin.Forms.GridUnitType.Star)}, 
							new Xamarin.Forms.ColumnDefinition {Width=new Xamarin.Forms.GridLength (1, Xamarin.Forms.GridUnitType.Star)} 
						},
					};
					Xamarin.Forms.Label contactName = new Xamarin.Forms.Label{ 
						Text = item.GivenName+" "+item.FamilyName, 
						FontSize = 18,
						TextColor = Xamarin.Forms.Color.FromHex("#393f4d"),
						VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
						FontAttributes = Xamarin.Forms.FontAttributes.Bold,
					};
					Xamarin.Forms.Button inviteBtn = new Xamarin.Forms.Button{ 
						CornerRadius = 20,
						Text = Garsania.Resources.AppResources.btn_Invite,
						BackgroundColor = Xamarin.Forms.Color.FromHex("#393f4d"),
						TextColor = Xamarin.Forms.Color.White,
						WidthRequest = 100,
						HorizontalOptions = Xamarin.Forms.LayoutOptions.End,
					};
					inviteBtn.Clicked += Btn_Invite_Clicked;
					// The name label goes in first, so it is child 0 of the grid, which the invite
					// handler reads back.
					contactGrid.Children.Add(contactName, 0,0);
					contactGrid.Children.Add(inviteBtn, 1,0);
					
					Xamarin.Forms.BoxView lineView = new Xamarin.Forms.BoxView ();
					lineView.Color = Xamarin.Forms.Color.FromHex("#393f4d");
					lineView.HeightRequest = 0.5;
					contactStack.Children.Add(contactGrid);
					contactStack.Children.Add(lineView);
				}
			} catch (Exception) {
				
			}
			loadingInvite.IsVisible = false;
		}


		void Btn_Invite_Clicked (object sender, EventArgs e)
		{
			try {
				overlay.IsVisible = true;
				// Walks up from the tapped button to its grid and then to the row's StackLayout.
				// The casts hold only while the layout built in GetAllContacts keeps this nesting.
				Xamarin.Forms.Grid gridItem = (Xamarin.Forms.Grid)((Xamarin.Forms.Button)sender).Parent;
				Xamarin.Forms.Label name = (Xamarin.Forms.Label)gridItem.Children[0];
				nameLabel.Text = name.Text;
				Xamarin.Forms.StackLayout stackItem = (Xamarin.Forms.StackLayout)gridItem.Parent;
				// The row's child index is used as the list index, for example the StackLayout at
				// index 2 maps to allContacts[2].
				int index = contactsView.Children.IndexOf (stackItem);
				Garsania.Models.OtherModels.ContactModel contactItem = allContacts[index];
				int rowNo = 0;
				// Removes the previous contact's number buttons before new ones are added. The
				// grid is made visible only when the contact has at least one number.
				gridContacts.Children.Clear();
				foreach (object item in contactItem.PhoneNumbers) {
					gridContacts.IsVisible = true;
					Xamarin.Forms.Button phone = new Xamarin.Forms.Button ();
					phone.Text = item + "";
					phone.Clicked += Btn_Clicked;
					phone.BorderColor= Xamarin.Forms.Color.FromHex ("#393f4d");
					phone.TextColor= Xamarin.Forms.Color.FromHex ("#393f4d");
					phone.BackgroundColor = Xamarin.Forms.Color.White;
					phone.BorderWidth = 1;
					// ClassId serves as the selection flag that Btn_Clicked toggles.
					phone.ClassId = "unselected";
					gridContacts.Children.Add (phone, 0, rowNo);
					rowNo++;
				}
			}
			catch (Exception ex) {

				Segment.Analytics.Client.Track (Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
					{ "Exception", ex.StackTrace },
					{ "Exception Message", ex.Message },
					{ "Exception Class", "InviteContacts" },
					{ "Function", "Btn_Invite_Clicked" },
				}); 
			}
		}

		async void Handle_SendInviteClicked(object sender, System.EventArgs e)
		{
			try {
				// Copies selectedContact even when it is empty because no number was chosen.
				Profile_Complete.contactNumber = selectedContact;
				await Navigation.PopAsync ();
			}
			catch (Exception ex) {

				Segment.Analytics.Client.Track (Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
					{ "Exception", ex.StackTrace },
					{ "Exception Message", ex.Message },
					{ "Exception Class", "InviteContacts" },
					{ "Function", "Handle_SendInviteClicked" },
				}); 
			}
		}

		void Handle_CancelInviteClicked(object sender, System.EventArgs e)
		{
			try {
				overlay.IsVisible = false;
				selectedContact="";
			}
			catch (Exception ex) {

				Segment.Analytics.Client.Track (Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
					{ "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message },
					{ "Exception Class ", "InviteContacts" },
				}); 
			}
		}

		private void Btn_Clicked (object sender, EventArgs e)
		{
			try {
				
				Xamarin.Forms.Button btnSelected = (Xamarin.Forms.Button)sender;
				if(btnSelected.ClassId.Equals("unselected"))
				{
					btnSelected.ClassId = "selected";
					btnSelected.BackgroundColor = Xamarin.Forms.Color.FromHex ("#393f4d");
					btnSelected.TextColor = Xamarin.Forms.Color.White;
					// Strips dashes, parentheses and spaces, so "(555) 123-4567" becomes
					// "5551234567".
					selectedContact = btnSelected.Text.Replace("-","").Replace("(","").Replace(")","").Replace(" ","");
					// Resets every other number button, so at most one number is highlighted and
					// stored at a time.
					for (int i = 0; i < gridContacts.Children.Count; i++) {
						
						if (i != gridContacts.Children.IndexOf (btnSelected)) {
							Xamarin.Forms.Button otherBtn = ((Xamarin.Forms.Button)gridContacts.Children[i]);
							otherBtn.ClassId = "unselected";
							otherBtn.BackgroundColor = Xamarin.Forms.Color.White;
							otherBtn.TextColor = Xamarin.Forms.Color.FromHex("#393f4d");
						} 
					}
				}
				else
				{
					// Tapping the already selected number deselects it and clears the stored
					// choice.
					btnSelected.ClassId = "unselected";
					btnSelected.BackgroundColor = Xamarin.Forms.Color.White;
					btnSelected.TextColor = Xamarin.Forms.Color.FromHex ("#393f4d");
					selectedContact ="";
				}
			}
			catch (Exception ex) {

				Segment.Analytics.Client.Track (Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
					{ "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message },
					{ "Exception Class ", "InviteContacts" },
				}); 
			}
		}
	}
}
