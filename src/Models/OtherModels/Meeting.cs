// A calendar event with its own colour and name, drawn as a button on the month calendar (Calendar_Page).
using System;
using Xamarin.Forms;

namespace Garsania.Models.OtherModels
{
    public class Meeting
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public Color Color { get; set; }
        public string EventName { get; set; }
    }
}
