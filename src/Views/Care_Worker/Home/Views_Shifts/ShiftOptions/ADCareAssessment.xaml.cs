/*
 * Builds a tabbed page for one shift, holding three tabs: clients, tasks and activity. Each tab
 * gets the shift id and the shift's list index. The page title follows whichever tab is selected.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class ADCareAssessment : TabbedPage
    {
        private int index = 1;
        private string facShiftId = "";
        bool isAdultCare = true;
        /// <summary>
        /// The index (the shift's, in Shift_Summaries' list) goes to every tab.
        /// </summary>
        public ADCareAssessment(string facShiftId, int index)
        {
            this.facShiftId = facShiftId;
            this.index = index;

            InitializeComponent();
            isAdultCare = true;
            // On Android the tab bar sits at the bottom, with white for the selected item and
            // WhiteSmoke for the others.
            base.On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom).SetBarItemColor(Color.WhiteSmoke).SetBarSelectedItemColor(Color.White);
            // The handler is subscribed before the tabs are added, so page changes raised while
            // adding them are also handled.
            this.CurrentPageChanged += Tapped_CurrentPageChanged;
          
                this.Children.Add(new Facility_Clients(facShiftId, index) { IconImageSource = "tab_clients.png", Padding = 10, Title = "Clients List" });
                this.Children.Add(new Views_Shifts.ShiftOptions.AdultDC.CommunityTask(facShiftId, index) { IconImageSource = "tab_task.png", Padding = 10, Title = "Task" });
                // The order of the Add calls sets the tab order. This constructor takes index
                // first and the shift id second.
                this.Children.Add(new Views_Shifts.ShiftOptions.AdultDC.CommunityActivity(index, facShiftId) { IconImageSource = "tab_acitvity.png", Padding = 10, Title = "Activity" });
        }
        private void Tapped_CurrentPageChanged(object sender, EventArgs e)
        {
            // If CurrentPage is null, the exception is swallowed and the title stays as it was.
            try
            {
                var p = (TabbedPage)sender;
                Title = p.CurrentPage.Title;
            }
            catch (Exception) { }
        }
    }
}
