// Stands in for the app's build settings that name its web addresses: points every one at the server stand-in, each base under its own path prefix.
using Garsania.Data;

namespace Garsania.Phone
{
    public static class AppAddresses
    {
        // apiBase: the server stand-in's root, such as PhoneSettings.ApiBase (http://127.0.0.1:5080).
        public static void PointAt(string apiBase)
        {
            apiBase = apiBase.TrimEnd('/');
            Constants.baseUrl = apiBase + "/api";
            Constants.baseUrlYaaHr = apiBase + "/hr/api";
            Constants.blobImgURI = apiBase + "/blob/media/";
            Constants.chatBotAnswerUrl = apiBase + "/chatbot/api/GetAnswer";
            // Hosts the code wrote as literal strings: /ext/<host>
            Constants.apiExampleHost = apiBase + "/ext/api.example";
            Constants.trainingApiHost = apiBase + "/ext/trainingapi.example";
            Constants.carePointsApiHost = apiBase + "/ext/carepoints-api.example";
            Constants.certsApiHost = apiBase + "/ext/certs-api.example";
            Constants.docsApiHost = apiBase + "/ext/docs-api.example";
            Constants.jobsApiHost = apiBase + "/ext/jobs-api.example";
            Constants.onboardingApiHost = apiBase + "/ext/api.onboarding.example";
            Constants.identityToolkitHost = apiBase + "/ext/identitytoolkit";
            Constants.realtimeDbHost = apiBase + "/ext/realtime-db.example";
            Constants.mobileApiHost = apiBase + "/ext/mobileapi.example";
            Constants.homecareApiUrl = apiBase + "/ext/api.homecare.example";
            Cruiser_Constants.baseURL = apiBase + "/client/api/";
            Cruiser_Constants.blobImgURI = apiBase + "/clientblob/media/";
            Cruiser_Constants.paymentGatewayHost = apiBase + "/ext/web.payments.example";
            Cruiser_Constants.trainingVideosHost = apiBase + "/ext/videos.training.example";
        }
    }
}
