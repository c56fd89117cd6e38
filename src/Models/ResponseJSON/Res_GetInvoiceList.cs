/*
 * An invoice listing for a client: each invoice holds its totals, payment status and dates, its
 * billed visit lines in invoiceCareClient and its recorded payments in invoicePaymentChequeList.
 */
namespace Garsania.Models.ResponseJSON
{
    public class Res_GetInvoiceList
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public InvoiceList[] dataList { get; set; }
        /// <summary>
        /// clientResponsibility is one string for the whole response, while each invoice also has
        /// its own clientResponseAmt as a double.
        /// </summary>
        public string clientResponsibility { get; set; }
    }

    public class InvoiceList
    {
        /// <summary>
        /// Money fields such as total, subTotal, taxAmount and paidAmount are strings; adding them
        /// means parsing first, since "10.5" + "2" as strings gives "10.52", not 12.5.
        /// </summary>
        public string invoiceId { get; set; }
        public string patientId { get; set; }
        public string taxAmount { get; set; }
        public string total { get; set; }
        public string paymentStatus { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string monthName { get; set; }
        public string invoiceUniqueId { get; set; }
        public string adminFeeCharge { get; set; }
        public string taxRate { get; set; }
        public string subTotal { get; set; }
        public string totalBeforeAdminFee { get; set; }
        public string adminFeePer { get; set; }
        public string partialPayment { get; set; }
        public string carePlanType { get; set; }
        public string uuid { get; set; }
        public string patientName { get; set; }
        public string faxStatus { get; set; }
        public string faxCreatedOn { get; set; }
        public string remainAmmount { get; set; }
        public string chequeId { get; set; }
        public string notes { get; set; }
        public string paymentDate { get; set; }
        public string paymentMade { get; set; }
        public string refernceNumber { get; set; }
        public string paidAmount { get; set; }
        public string transactionType { get; set; }
        public string transactionDate { get; set; }
        public string createdDate { get; set; }
        public string appointmentId { get; set; }
        public string dates { get; set; }
        /// <summary>
        /// The only numeric money field; it defaults to 0 when not set.
        /// </summary>
        public double clientResponseAmt { get; set; }
        /// <summary>
        /// Both arrays are null unless set, so check them before looping.
        /// </summary>
        public Invoice_Apt_List[] invoiceCareClient { get; set; }
        public Invoice_Payment_List[] invoicePaymentChequeList { get; set; }
    }

    /// <summary>
    /// One billed visit line: reg, ot, rate, total, miles and expenses are strings like the invoice
    /// totals.
    /// </summary>
    public class Invoice_Apt_List
    {
        public string caregiverName { get; set; }
        public string dates { get; set; }
        public string ot { get; set; }
        public string time { get; set; }
        public string reg { get; set; }
        public string rate { get; set; }
        public string total { get; set; }
        public string appointmentId { get; set; }
        public string caregiverUUID { get; set; }
        public string shiftType { get; set; }
        public string billableExpenses { get; set; }
        public string billableMiles { get; set; }
        public string callTypeCode { get; set; }
        public string callTypeDescription { get; set; }
        public string toDate { get; set; }
        public string unit { get; set; }
    }

    /// <summary>
    /// One payment record against the invoice; its amount and date are strings too.
    /// </summary>
    public class Invoice_Payment_List
    {
        public string id { get; set; }
        public string notes { get; set; }
        public string paymentMade { get; set; }
        public string paymentDate { get; set; }
        public string referranceNumber { get; set; }
        public string paymentType { get; set; }
        public string paidAmount { get; set; }
    }
}
