using Xamarin.Forms;
using System;
using System.Collections.Generic;

namespace Garsania.Views.Controls
{
    public class MonthYearPicker : Picker
    {
        public MonthYearPicker()
        {
            // Build the list of months and years to choose from
            var months = GenerateMonthYearList();

            // Add the generated entries to the picker's items
            foreach (var month in months)
            {
                Items.Add(month);
            }

            // Set the initial selected index to the current month and year
            var currentDate = DateTime.Now;
            // The list starts in January ten years back, so this is 120 plus the zero-based month.
            // In March it gives 122, which is March of the current year.
            int selectedIndex = (currentDate.Year - (DateTime.Now.Year - 10)) * 12 + currentDate.Month - 1;
            SelectedIndex = selectedIndex;

            // Handle selection changes
            SelectedIndexChanged += OnSelectedIndexChanged;
        }

        private List<string> GenerateMonthYearList()
        {
            // Every month from ten years back to ten years ahead
            List<string> monthYearList = new List<string>();

            // Twenty-one years of twelve months gives 252 entries, with index 0 being January of
            // startYear.
            var startYear = DateTime.Now.Year - 10;
            var endYear = DateTime.Now.Year + 10;

            for (int year = startYear; year <= endYear; year++)
            {
                for (int month = 1; month <= 12; month++)
                {
                    // The month name follows the current culture's formatting.
                    var monthName = new DateTime(year, month, 1).ToString("MMMM");
                    var monthYear = $"{monthName} {year}";
                    monthYearList.Add(monthYear);
                }
            }

            return monthYearList;
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Handle the selection changed event
            var selectedMonthYear = SelectedItem as string;
            // Only logs the choice and stores nothing.
            Console.WriteLine("Selected value: " + selectedMonthYear);
        }
    }
}
