// Sends one App Center event per user action (category, screen, action and label), as MyCareCircle logs its loads.
using System.Collections.Generic;

namespace Garsania.Utils
{
    public class AppCenterAnalytics
    {
        public static AppCenterAnalytics Instance { get; } = new AppCenterAnalytics();

        public void CreateAnalytics(string category, string screen, string action, string label)
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(category, new Dictionary<string, string>
            {
                { "Screen", screen },
                { "Action", action },
                { "Label", label }
            });
        }
    }
}
