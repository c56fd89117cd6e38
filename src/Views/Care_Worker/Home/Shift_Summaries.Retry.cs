/*
 * Restarts clock-in location tracking, clears the layout, refreshes the toolbar badge, then
 * reloads data online or offline by network state.
 */
using Garsania.Interfaces;
using Garsania.LocalDB;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home
{	
	public partial class Shift_Summaries : ContentPage
	{
		private async void DoAgain(object sender, EventArgs args)
		{
			try
			{
				Xamarin.Forms.DependencyService.Get<Garsania.Interfaces.IMyLocation>().Start_ClockInLocation();
				layout.Children.Clear();
				try
				{
					// Badges only the first toolbar item, and only if one exists; badge errors are
					// swallowed so the reload still runs.
					if (ToolbarItems.Count > 0)
						Xamarin.Forms.DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString(), Color.Red, Color.White);
				}
				catch (Exception) { }

				// Any state other than full internet access, including limited access, takes the
				// offline path.
				if (Connectivity.NetworkAccess == NetworkAccess.Internet)
				{
					await CheckMobileConnection();
				}
				else
				{
					await CallServiceOfflineData();
				}
			}
			catch (Exception) { }
		}
    }
}
