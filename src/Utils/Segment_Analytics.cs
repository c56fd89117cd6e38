// Sends the app's analytics events (web service calls, exceptions, screens, taps) through Segment.
using System.Threading.Tasks;
using Garsania.LocalDB;
using Segment;
using Segment.Model;

namespace Garsania.Utils
{
    public static class Segment_Analytics
    {
        // The signed-in phone number is the Segment user id; before sign-in every event goes under one shared id.
        static string UserId => string.IsNullOrWhiteSpace(Settings.MobilePhone) ? "careworker-randomUser" : Settings.MobilePhone;

        // One web service call: its address, the response code the app read, the response body and the request sent.
        public static Task Segment_Webservice(string ws, string status, string response, string request)
        {
            Analytics.Client.Track(UserId, "Webservice", new Properties()
            {
                { "WS", ws },
                { "Response Code", status },
                { "Response", response },
                { "Request", request },
                { "User Type", Settings.UserType },
            });
            return Task.CompletedTask;
        }

        public static Task Segment_Exception(string msg, string stack, string function, string pageName)
        {
            Analytics.Client.Track(UserId, "Exception", new Properties()
            {
                { "Exception Message", msg },
                { "Exception", stack },
                { "Function", function },
                { "Exception Class", pageName },
                { "User Type", Settings.UserType },
            });
            return Task.CompletedTask;
        }

        public static void Segment_Screen(string screen)
        {
            Analytics.Client.Screen(UserId, screen);
        }

        public static void Segment_Track(string eventName)
        {
            Analytics.Client.Track(UserId, eventName);
        }
    }
}
