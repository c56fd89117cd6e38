/*
 * Shows a XAML page bound to a view model built from the given ID list, and passes the caption of
 * any clicked option button to the owning Attendance page's DismissPopup.
 */
using System;
using System.Collections.Generic;

using Garsania.ViewModels.Attendance;

using Newtonsoft.Json.Linq;

using Plugin.Settings;
using Plugin.Settings.Abstractions;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.TizenSpecific;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Facility_Clients : ContentPage
    {
        FacilityClientsViewModel vm = new FacilityClientsViewModel();
        public Facility_Clients(List<String> objIDs)
        {
            InitializeComponent();
            // One instance serves as both the field and the binding source.
            BindingContext = vm = new FacilityClientsViewModel(objIDs);
        }
        public Attendance parent { get; set; }
        /// <summary>
        /// Needs parent assigned beforehand, since the button's text is handed straight to it.
        /// </summary>
        private async void BtnAttendance_Option_Clicked(object sender, EventArgs e)
        {

            Button btn = (Button)sender;
            string text = btn.Text;
            parent.DismissPopup(text);
        }
    }
}
