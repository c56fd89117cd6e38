/*
 * Describes the care points history reply, which has two list shapes. dataList holds
 * PointsHistoryList summaries with total points, the last redemption and a history of point
 * events. list holds NewPointsHistoryList redemption records with the redeemer and a status.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_PointsHistory
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public PointsHistoryList[] dataList { get; set; }

        public NewPointsHistoryList[] list { get; set; }


    }

    public class PointsHistoryList
    {
        /// <summary>
        /// Point totals are doubles here, but RedeemCarePoint in the redemption records is text, so
        /// comparing the two requires parsing first.
        /// </summary>
        public double totalCarePoint { get; set; }
        public double lastRedeemPoint { get; set; }
        public string lastRedeemDate { get; set; }
        public PointsList[] history { get; set; }
    }



    public class PointsList
    {
        public string Event { get; set; }
        public double Id { get; set; }
        public double Point { get; set; }
        public string CreatedOn { get; set; }
    }

    public class NewPointsHistoryList
    {
        public string CaregiverUUID { get; set; }
        public string Id { get; set; }
        public string RedeemBy { get; set; }
        public string RedeemByName { get; set; }
        public string RedeemCarePoint { get; set; }
        public string RedeemOn { get; set; }
        public bool IsApprove { get; set; }
        public string status { get; set; }
    }
}
