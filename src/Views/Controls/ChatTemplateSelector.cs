/*
 * Picks how each chat message is drawn. The constructor builds two row templates once, and
 * OnSelectTemplate returns the outgoing template when a Message's PersonId equals
 * AppliedJobs.uuid, otherwise the incoming one. If a template fails to build, the failure goes to
 * Segment analytics instead of being thrown.
 */
using Garsania.LocalDB;
using Garsania.Models.OtherModels;
using Garsania.Views.Care_Worker.Home.Views_Profile;
using Garsania.Views.Cells;
using Segment;
using Segment.Model;
using System;
using Xamarin.Forms;

namespace Garsania.Views.Controls
{
    class ChatTemplateSelector : DataTemplateSelector
    {
        DataTemplate incomingDataTemplate;
        DataTemplate outgoingDataTemplate;

        public ChatTemplateSelector()
        {
            try
            {
                incomingDataTemplate = new DataTemplate(typeof(IncomingViewCell));
                outgoingDataTemplate = new DataTemplate(typeof(OutgoingViewCell));
            }
            catch (Exception ex)
            {
                // If building a template fails, that field stays null, so OnSelectTemplate returns
                // null for messages on that side.
                Analytics.Client.Track($"{ Settings.MobilePhone}", "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "ChatTemplateSelector" } });
            }
        }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var messageVm = item as Message;
            // Any item that is not a Message gets no template.
            if (messageVm == null)
                return null;
            return (messageVm.PersonId == AppliedJobs.uuid) ? outgoingDataTemplate : incomingDataTemplate;
        }
    }
}
