/*
 * Logs a delete-account tap to Segment analytics, then pushes the account deletion page onto the
 * navigation stack.
 */
using Garsania.LocalDB;
using System;
using Xamarin.Forms;


namespace Garsania.Views.Care_Worker.Home
{
	public partial class Caregiver_Profile : ContentPage
	{

        private async void DeleteAccount_Tapped(object sender, EventArgs e)
        {
            try
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Click on delete account", new Segment.Model.Properties() { { "User Email", Settings.Email } });
                // Reached only if tracking did not throw; otherwise the deletion page never opens.
                await Navigation.PushAsync(new Views_Profile.DeleteAccount());
            }
            catch (Exception ex)
            { }
        }

    }
}
