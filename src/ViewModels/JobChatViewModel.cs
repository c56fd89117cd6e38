// The job chat's view model: the messages about one applied job, newest first, and the caregiver's reply.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Garsania.Views.Care_Worker.Home.Views_Profile;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Garsania.ViewModels
{
    /// <summary>
    /// Built for one chosen job. The constructor starts the first load, and a send that the server
    /// accepts reloads the whole list. Messages changes only when a fetch comes back with code
    /// "102" and a list, so a failed or rejected fetch leaves the shown messages as they were.
    /// </summary>
    public class JobChatViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The job whose jobPostId, uuid, createdBy and jobTitle go into every request; it is set
        /// once in the constructor.
        /// </summary>
        readonly AppliedJobs.AllJobPostsModel selectedJob;
        string textToSend;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The chat list is turned upside down, so index 0 is the newest message, shown at the
        /// bottom.
        /// </summary>
        public ObservableCollection<AllJobMessageListModel> Messages { get; } = new ObservableCollection<AllJobMessageListModel>();

        public string TextToSend
        {
            get { return textToSend; }
            // Raises PropertyChanged on every set, even when the value is the same, so a binding
            // to the entry always gets the new text.
            set
            {
                textToSend = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TextToSend)));
            }
        }

        public ICommand OnSendCommand { get; }

        public JobChatViewModel(AppliedJobs.AllJobPostsModel selectedJob)
        {
            this.selectedJob = selectedJob;
            // The command only starts SendMessage. Its errors are caught and logged inside
            // SendMessage, so none reach the command.
            OnSendCommand = new Command(async () => await SendMessage());
            // The load is started and not awaited, so the view model is returned before any
            // message arrives and the collection fills later.
            _ = LoadMessages();
        }

        /// <summary>
        /// Fetches the job's messages and shows them, newest first.
        /// </summary>
        async Task LoadMessages()
        {
            // Declared outside the try so the catch can add the request to the exception log; it
            // stays empty if the failure comes before the request is built.
            var reqJSON = "";
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    JObject data = new JObject();
                    data.Add("jwtToken", Settings.SessionId);
                    data.Add("emailId", Settings.Email);
                    data.Add("jobPostId", selectedJob.jobPostId);
                    data.Add("uuid", selectedJob.uuid);
                    reqJSON = RequestForLog(data);

                    var response = await client.PostAsync(Constants.baseUrlYaaHr + Constants.getAllJobMessages, new StringContent(data.ToString(), Encoding.UTF8, "application/json"));
                    var result = await response.Content.ReadAsStringAsync();
                    var messages = JsonConvert.DeserializeObject<JobMessagesModel>(result);
                    // messages is null when the body does not deserialize, so the null-conditional
                    // passes a null response code to analytics instead of throwing.
                    Segment_Analytics.Segment_Webservice(Constants.getAllJobMessages, messages?.ResponseCode, result, reqJSON);

                    if (messages != null && messages.ResponseCode == "102" && messages.dataList != null)
                    {
                        // Clearing and then inserting each item at index 0 reverses the server's
                        // order. Server order [A, B, C] becomes [C, B, A], so the server's last
                        // item ends up at index 0.
                        Messages.Clear();
                        foreach (var message in messages.dataList)
                        {
                            Messages.Insert(0, message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "LoadMessages Req: " + reqJSON, "JobChatViewModel");
            }
        }

        /// <summary>
        /// Sends the typed text, with the last uploaded picture if there is one, to the job's
        /// poster. The text is taken at once, because the page clears the entry right after the
        /// command runs.
        /// </summary>
        async Task SendMessage()
        {
            string text = TextToSend;
            // The attachment is read from a static on YaaHrJobMessages, which the upload sets and
            // a successful send clears below.
            string attachment = YaaHrJobMessages.strAttachmentUrl;
            // Whitespace-only text with no attachment sends nothing. Text alone, or an attachment
            // alone, is enough to send.
            if (string.IsNullOrWhiteSpace(text) && string.IsNullOrWhiteSpace(attachment))
            {
                return;
            }

            var reqJSON = "";
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    JObject data = new JObject();
                    data.Add("jwtToken", Settings.SessionId);
                    data.Add("emailId", Settings.Email);
                    data.Add("jobPostId", selectedJob.jobPostId);
                    // The job's uuid is used as the sender and the job poster (createdBy) as the
                    // recipient. The job title is the subject.
                    data.Add("messageFrom", selectedJob.uuid);
                    data.Add("messageTo", selectedJob.createdBy);
                    data.Add("subject", selectedJob.jobTitle);
                    // Nulls become empty strings so that both keys are always present in the body.
                    data.Add("body", text ?? "");
                    data.Add("imageUrl", attachment ?? "");
                    reqJSON = RequestForLog(data);

                    var response = await client.PostAsync(Constants.baseUrlYaaHr + Constants.replyMessage, new StringContent(data.ToString(), Encoding.UTF8, "application/json"));
                    var result = await response.Content.ReadAsStringAsync();
                    var reply = JsonConvert.DeserializeObject<JobMessagesModel>(result);
                    Segment_Analytics.Segment_Webservice(Constants.replyMessage, reply?.ResponseCode, result, reqJSON);

                    if (reply != null && reply.ResponseCode == "102")
                    {
                        // The attachment is cleared only after a "102" reply, so after a failed
                        // send it is still there for the next try. The list is then reloaded from
                        // the server rather than added to locally.
                        YaaHrJobMessages.strAttachmentUrl = "";
                        await LoadMessages();
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "SendMessage Req: " + reqJSON, "JobChatViewModel");
            }
        }

        /// <summary>
        /// The request as analytics gets it: without the session token.
        /// </summary>
        static string RequestForLog(JObject data)
        {
            // DeepClone keeps the token removal off the object that is actually sent.
            var logData = (JObject)data.DeepClone();
            logData.Remove("jwtToken");
            return JsonConvert.SerializeObject(logData);
        }
    }
}
