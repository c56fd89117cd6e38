/*
 * Holds the addresses and request paths of the app's web services as public static strings, plus
 * two routines that act on the session. A relative path is appended to baseURL, which already ends
 * in a slash, to form a request address. SessionInvalidLogout wipes local state and returns to the
 * mobile login page. GetConnectedAgencyImage_ClientSide posts device details and writes the
 * returned image address into MyCareCircle.agencyData. Neither routine needs an earlier call, but
 * the image request reads LocalDB.Settings.SessionId when it runs, so it sends whatever session
 * value is stored at that moment.
 */
namespace Garsania.Data
{
	public class Cruiser_Constants
	{
		/// <summary>
		/// Ends in a slash, so plain concatenation with a path such as verifyOTP yields the base
		/// followed by ClientMobileVerificationWS/verifyOTPForClient with a single separator. These
		/// fields are not readonly, so a reassignment anywhere changes every later address built
		/// from them.
		/// </summary>
		public static string baseURL = "https://clientappapi.example/WebServicesCareCruiser/api/";
		/// <summary>
		/// A separate base for stored media; nothing in this class joins a path onto it.
		/// </summary>
		public static string blobImgURI = "https://mediastorage.example/media/";
		// Hosts the care receiver pages name as literal strings; callers append the rest of the address
		public static string paymentGatewayHost = "https://web.payments.example";
		public static string trainingVideosHost = "https://videos.training.example";


		//Authentication APIs ---------------------------------

		public static string requestOTP = "ClientMobileVerificationWS/addClientMobileVerification";
		public static string verifyOTP = "ClientMobileVerificationWS/verifyOTPForClient";
		// Resend the sign-in code
		public static string resendVerificationCodeAPI = "ClientMobileVerificationWS/resendOTPForClient";

		

		/// <summary>
		/// Ends an invalid session in a fixed order: it records an analytics event, clears stored
		/// settings, resets the home page flag and deletes stored notifications. Only then does it
		/// swap in the login page, so that page is built after local state has been cleared.
		/// </summary>
		public static void SessionInvalidLogout()
		{
			Utils.Segment_Analytics.Segment_Track("Session Invalid Logout");

			LocalDB.Settings.ClearAllValues();
			// The flag is static, so without this reset it would keep its value from the ended
			// session into the next login.
			Views.Care_Cruiser.Home.Cruiser_Home.firstTime = true;
			LocalDB.DBConnection.DefaultManager.DeleteAllNotifications();
			// Assigning MainPage replaces the whole page stack, so no page from the ended session
			// stays reachable through back navigation.
			Xamarin.Forms.Application.Current.MainPage = new Views.Login.Mobile_Login();
		}

		/// <summary>
		/// Paths for listing agency connections and for sending, cancelling, listing and accepting
		/// connection requests.
		/// </summary>
		public static string getAgencies = "CareClientConnectionWS/getCareClientConnection";
		public static string sendRequest = "CareClientRequestWS/addCareClientRequest";
		public static string deleteRequest = "CareClientRequestWS/cancelCareClientRequest";
		public static string getSentRequests = "CareClientRequestWS/getCareClientSendRequest";
		public static string getRecievedRequests = "CareClientRequestWS/getCareClientReceiveRequestList";
		public static string acceptRequest = "CareClientRequestWS/acceptConnectRequestByCareClient";

		public static string getTelteNoUsers = "CareClientRequestWS/getAllCaregiverList";

		//Complete Profile
		public static string updateProfileDetails = "CareCruiserProfileWS/addCareCruiserProfile";
		public static string getProfileDetails = "CareCruiserProfileWS/getCareCruiserProfile";


		//Independent Tab
		public static string getClientsTask_Independent = "CareClientTaskWS/getCareClientTask";
		public static string approveClientsTask_Independent = "CareClientTaskWS/approveTaskByCareClient";

		/// <summary>
		/// A JSON document, not a path. It holds one state_dataList array of objects, where name is
		/// the full state name and value is its two-letter code, for example Texas with TX.
		/// District Of Columbia is listed alongside the states.
		/// </summary>
		public static string us_statesJson = "{\"state_dataList\":[{\"name\": \"Alabama\", \"value\": \"AL\"},{\"name\": \"Alaska\", \"value\": \"AK\"}, {\"name\": \"Arizona\", \"value\": \"AZ\"},{\"name\": \"Arkansas\", \"value\": \"AR\"},    {\"name\": \"California\", \"value\": \"CA\"},{\"name\": \"Colorado\", \"value\": \"CO\"},    {\"name\": \"Connecticut\", \"value\": \"CT\"},{\"name\": \"Delaware\", \"value\": \"DE\"},    {\"name\": \"District Of Columbia\", \"value\": \"DC\"},{\"name\": \"Florida\", \"value\": \"FL\"},    {\"name\": \"Georgia\", \"value\": \"GA\"},{\"name\": \"Hawaii\", \"value\": \"HI\"},    {\"name\": \"Idaho\", \"value\": \"ID\"},{\"name\": \"Illinois\", \"value\": \"IL\"},    { \"name\": \"Indiana\", \"value\": \"IN\"},{\"name\": \"Iowa\", \"value\": \"IA\"},    {\"name\": \"Kansas\", \"value\": \"KS\"},{\"name\": \"Kentucky\", \"value\": \"KY\"},    {\"name\": \"Louisiana\", \"value\": \"LA\"},{\"name\": \"Maine\", \"value\": \"ME\"},    {\"name\": \"Maryland\", \"value\": \"MD\"},{\"name\": \"Massachusetts\", \"value\": \"MA\"},    {\"name\": \"Michigan\", \"value\": \"MI\"},{\"name\": \"Minnesota\", \"value\": \"MN\"},    {\"name\": \"Mississippi\", \"value\": \"MS\"},{\"name\": \"Missouri\", \"value\": \"MO\"},    {\"name\": \"Montana\", \"value\": \"MT\"},{\"name\": \"Nebraska\", \"value\": \"NE\"},    {\"name\": \"Nevada\", \"value\": \"NV\"},{\"name\": \"New Hampshire\", \"value\": \"NH\"},    {\"name\": \"New Jersey\", \"value\": \"NJ\"},{\"name\": \"New Mexico\", \"value\": \"NM\"},    {\"name\": \"New York\", \"value\": \"NY\"},{\"name\": \"North Carolina\", \"value\": \"NC\"},    {\"name\": \"North Dakota\", \"value\": \"ND\"},{\"name\": \"Ohio\", \"value\": \"OH\"},    {\"name\": \"Oklahoma\", \"value\": \"OK\"}, {\"name\": \"Oregon\", \"value\": \"OR\"},    {\"name\": \"Pennsylvania\", \"value\": \"PA\"},{\"name\": \"Rhode Island\", \"value\": \"RI\"},    {\"name\": \"South Carolina\", \"value\": \"SC\"},{\"name\": \"South Dakota\", \"value\": \"SD\"},    {\"name\": \"Tennessee\", \"value\": \"TN\"},{\"name\": \"Texas\", \"value\": \"TX\"},    {\"name\": \"Utah\", \"value\": \"UT\"},{\"name\": \"Vermont\", \"value\": \"VT\"},    {\"name\": \"Virginia\", \"value\": \"VA\"},{\"name\": \"Washington\", \"value\": \"WA\"},    {\"name\": \"West Virginia\", \"value\": \"WV\"},{\"name\": \"Wisconsin\", \"value\": \"WI\"},{\"name\": \"Wyoming\", \"value\": \"WY\"}]}";


		public static string GetVideoCategories = "VideoLinkWS/getVideoLinkTopics";

		public static string getReminders = "CareClientRemindersWS/getCareClientRemindersForApp";
		public static string addReminders = "CareClientRemindersWS/updateCareClientReminder";

		public static string uploadProfilePic = "CareClientConnectLoginWS/updateClientConnectImage";
		public static string getCruiserHomeData = "/messages/getHomeScreenCounter";


		//Payments APIs --------------------------------------

		public static string getCreatedInvoices = "Invoice/getCreatedInvoiceByUUID";

		public static string getClientsCareLog = "CareLogWS/getClientsCareLog";
		public static string getClientsInvoiceByInvoiceId = "Invoice/getInvoiceByInvoiceId";
		public static string getClientAppointmentsByDate = "Shift/getAllShiftByCareClientUsingDateForFamily";
		public static string giveCaregiverRating = "Ratings/addRatings";
		public static string getClientsShiftTasks = "Appointment/getTotalTaskByAppointmentIdForCareHub";
		public static string updateCareClientShiftSign = "Appointment/updateCareClientSignatureForAppointment";
		public static string getDefinedCarePlanTypes = "ServicesList/getServicePlanForCareClient";
		public static string getCarePlan = "ServicesList/getServiceCarePlan";
		public static string getCareClientAttachments = "CareContactInformation/getCareClientAttachment";


		//History related APIs
		public static string getClientsEventHistory = "CareClientEventsInformationWS/getCareClientEventsInformationBO";
		public static string getClientsVitalHistory = "VitalsWS/getShiftVitalsByCareClientUUIDForApp";
		public static string getClientsWellnessHistory = "WellnessWS/getWellnessDataByDate";
		public static string getClientsPainHistory = "ActivityPain/getActivityPainBetweenDates";
		public static string getClientsActivityHistory = "WellnessWS/getWellnessPhysicalActivity";

		//JSON key names of the message requests
		public static string KEY_loginUUID = "loginUUID";
		/// <summary>
		/// These hold JSON property names for a request body; unlike the paths, they are not
		/// appended to baseURL.
		/// </summary>
		public static string KEY_CareClientUUID = "careClientUUID";
		public static string KEY_BoxType = "boxType";
		public static string KEY_ClientId = "clientId";
		public static string KEY_ClientIdentifier = "clientIdentifier";
		public static string KEY_PatientIdentifier = "patientIdentifier";
		public static string KEY_MessageId = "messageId";

		public static string showInboxOutboxMsgs = "messages/specificMessages";
		public static string readMessage = "messages/messageMarkAsRead";
		public static string composeMessagesWithAttachments = "messages/sendMessageWithAttachment";
		public static string deleteMessages = "messages/deleteMessage";


		public static string getCallAgencyList = "CareContactInformation/getClientConnectedAgencyContactNo";

		//Connected agencies (MyCareCircle)
		public static string getConnectedAgencies_ClientSide = "CareClientConnectionWS/getConnectedAgencies";
		/// <summary>
		/// Used by the method below, which is the only code in this class that joins a path onto
		/// baseURL.
		/// </summary>
		public static string getConnectedAgencyImage_ClientSide = "CareClientConnectionWS/getConnectedAgencyImage";

		/// <summary>
		/// Sends the device details with one connection's contactUUID and keeps the returned
		/// imageUrl on the matching entries of MyCareCircle.agencyData.
		/// </summary>
		public static async System.Threading.Tasks.Task GetConnectedAgencyImage_ClientSide(string contactUUID, string language, string deviceIdiom, string deviceModel, string deviceId, string platform, string osVersion, string playerId, string manufacturer)
		{
			// A new HttpClient is created for this one request and disposed when the using block
			// ends, including when an await throws.
			using (var client = new System.Net.Http.HttpClient())
			{
				// The body is a flat JSON object holding the nine arguments as string properties.
				var json = new Newtonsoft.Json.Linq.JObject();
				json.Add("contactUUID", contactUUID);
				json.Add("language", language);
				json.Add("deviceIdiom", deviceIdiom);
				json.Add("deviceModel", deviceModel);
				json.Add("deviceId", deviceId);
				json.Add("platform", platform);
				json.Add("osVersion", osVersion);
				json.Add("playerId", playerId);
				json.Add("manufacturer", manufacturer);
				// The stored session value is sent as the entire Authorization header, with no
				// scheme prefix, and is read at the moment of the call.
				client.DefaultRequestHeaders.Add("Authorization", LocalDB.Settings.SessionId);
				// The address is baseURL with getConnectedAgencyImage_ClientSide appended, and the
				// body is sent as UTF-8 application/json; a failed connection throws out of this
				// method, since nothing here catches it.
				var response = await client.PostAsync(baseURL + getConnectedAgencyImage_ClientSide, new System.Net.Http.StringContent(json.ToString(), System.Text.Encoding.UTF8, "application/json"));
				// On any non-success status the method returns without touching agencyData and
				// without reporting anything.
				if (response.IsSuccessStatusCode)
				{
					// If the reply has no imageUrl property, the indexer yields null and the cast
					// gives a null string, so matching agencies get imageUrl set to null; a reply
					// that is not a JSON object makes Parse throw.
					string imageUrl = (string)Newtonsoft.Json.Linq.JObject.Parse(await response.Content.ReadAsStringAsync())["imageUrl"];
					// Every entry whose contactUUID matches is updated, so duplicates all receive
					// the same address; with no match the list is left unchanged.
					foreach (var agency in Views.Care_Cruiser.Home.MenuItems.MyCareCircle.agencyData)
					{
						if (agency.contactUUID == contactUUID)
							agency.imageUrl = imageUrl;
					}
				}
			}
		}

		/// <summary>
		/// Feedback paths: one adds feedback, the other reads earlier feedback.
		/// </summary>
		public static string sendFeedback = "FeedbackWS/addFeedbackCareHubApp";


		public static string getPastFeedback= "FeedbackWS/getFeedbackForCareHubApp";
	}
}
