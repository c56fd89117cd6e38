/*
 * Picks the cell for each chat message row. The constructor builds one template for incoming cells
 * and one for outgoing cells, and sends any exception it hits to Segment analytics under the
 * stored phone number. OnSelectTemplate then chooses between the two templates from the message's
 * type.
 */
using System;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Views.Cells;
using Xamarin.Forms;

namespace Garsania.Views.Controls
{
    class JobChatTemplateSelector : DataTemplateSelector
    {
        private DataTemplate incomingDataTemplate;
        private DataTemplate outgoingDataTemplate;
        public JobChatTemplateSelector()
        {
            try
            {
                this.incomingDataTemplate = new DataTemplate(typeof(IncomingViewCell));
                this.outgoingDataTemplate = new DataTemplate(typeof(OutgoingViewCell));
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception",
                        new Segment.Model.Properties()
                    {
                        {"Exception ",ex.StackTrace },
 
                        {"Exception Message ",ex.Message },
                        {"Exception Class ",  "ChatTemplateSelector"}

                    });

            }
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var messageViewModel = item as AllJobMessageListModel;
            // Items that are not AllJobMessageListModel get no template.
            if (messageViewModel == null)
                return null;

            // Both branches of the outer conditional reduce to the same test. Type "inbox" gives
            // the incoming template and any other value gives the outgoing one. A null type throws
            // at Equals.
            return messageViewModel.type.Equals("inbox") ==true ? messageViewModel.type == "inbox" ?this.incomingDataTemplate :this.outgoingDataTemplate :
                messageViewModel.type == "inbox" ? this.incomingDataTemplate : this.outgoingDataTemplate;
        }
    }
}
