/*
 * Builds a two-section invoice document with Syncfusion DocIO, converts it to PDF, passes the PDF
 * to the ISave and IFileStore services, and on Android may open it in a browser. The one async
 * method reads the selected agency record from Cruiser_Home.agencyData and downloads the agency
 * logo once. It then lays out an invoice page with a billing table and a detachable remittance
 * slip, followed by a shift log section. A single loop over the invoice's appointments fills both
 * the billing table and the log table, matching activities to appointments by id. For invoices
 * that are not pending it posts to the server for payment records and then closes the billing
 * table with a balance row.
 */
#pragma warning disable CS8604 // Possible null reference argument.
#pragma warning disable CS8601 // Possible null reference assignment.
#pragma warning disable CS8600 // Converting null literal or possible null value to non-nullable type.
#pragma warning disable CS8602 // Dereference of a possibly null reference.
using Garsania.Views.Care_Cruiser.Home;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Utils;
using System.Net;
using Garsania.Models.ResponseJSON;
using System.IO;
using System.Linq;
using Color = Syncfusion.Drawing.Color;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Xamarin.Essentials;

namespace Garsania.Models.OtherModels
{
    /// <summary>
    /// Keeps no fields of its own: each call builds a new document, reading the static agency list
    /// and Settings values at the time of the call.
    /// </summary>
    public class Print_Invoice
    {
        /// <summary>
        /// Returns a MemoryStream that holds the rendered PDF only if generation reached
        /// pdfDocument.Save. invoiceList supplies the header values, the appointment rows, the
        /// payment status and the invoice id for the payment lookup. activityList supplies the task
        /// names, which are matched to each appointment by appointmentId. Any exception inside the
        /// main try is logged and reported through Segment_Analytics, and the stream is still
        /// returned, so callers must not assume that a returned stream is non-empty.
        /// </summary>
        public async Task<MemoryStream> Print_InvoiceData(InvoiceList invoiceList, List<ClientsActivityList> activityList, List<Get_ClientsSignature> signatures)
        {
            // Created before the try so the same instance is returned on success and on failure;
            // it stays empty if an exception is thrown before the PDF is saved into it.
            MemoryStream result = new MemoryStream();
            // Read outside the try, so an out-of-range Settings.indexOfClient or a null agency
            // list throws straight to the caller instead of being logged below.
            ResponseJson_AgencySpecificData AgencyData = Cruiser_Home.agencyData[Settings.indexOfClient];
            try
            {
                WordDocument document = new WordDocument();
                // EnsureMinimal gives the new document one section and one paragraph, so
                // LastSection is non-null for the page setup that follows.
                document.EnsureMinimal();
                // Margins are 15 points on every side and the page is A4; the log section later
                // repeats these two settings because a new section does not take them from this
                // one.
                document.LastSection.PageSetup.Margins.All = 15f;
                document.LastSection.PageSetup.PageSize = PageSize.A4;
                WSection section = document.LastSection;
                IWParagraph paragraph = section.AddParagraph();
                System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
                // Reads the whole logo response body into one MemoryStream so the same bytes can
                // be placed three times: invoice header, remittance slip and log header. The
                // status code is not checked before the bytes are read.
                Stream image = new MemoryStream(await (await client.GetAsync(Cruiser_Home.agencyData[Settings.indexOfClient].imageUrl)).Content.ReadAsByteArrayAsync());

                // This block of paragraph settings is repeated for every logo paragraph (invoice,
                // slip and log), so the three logos line up identically; change all copies
                // together.
                paragraph.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Left;
                paragraph.ParagraphFormat.OutlineLevel = OutlineLevel.BodyText;
                paragraph.ParagraphFormat.LeftIndent = 3.4f;
                paragraph.ParagraphFormat.RightIndent = -0.85f;
                paragraph.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                paragraph.ParagraphFormat.LineSpacing = 12.96f;
                paragraph.ParagraphFormat.BeforeSpacing = 0;
                paragraph.ParagraphFormat.AfterSpacing = 0;
                paragraph.ParagraphFormat.FirstLineIndent = -0.566f;

                client.Dispose();
                // The logo floats with square wrapping, anchored to this paragraph and offset 7.9
                // points from the column, so the right-aligned heading paragraphs that follow can
                // sit beside it instead of below it.
                IWPicture picture = paragraph.AppendPicture(image);
                picture.HorizontalAlignment = Syncfusion.DocIO.ShapeHorizontalAlignment.Left;
                picture.VerticalAlignment = Syncfusion.DocIO.ShapeVerticalAlignment.Top;
                picture.HorizontalPosition = 7.9f;
                picture.HorizontalOrigin = Syncfusion.DocIO.DLS.HorizontalOrigin.Column;
                picture.VerticalOrigin = Syncfusion.DocIO.DLS.VerticalOrigin.Paragraph;
                picture.Height = 60;
                picture.Width = 100;
                picture.TextWrappingStyle = Syncfusion.DocIO.DLS.TextWrappingStyle.Square;

                paragraph = section.AddParagraph();

                paragraph.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Right;
                paragraph.ParagraphFormat.OutlineLevel = OutlineLevel.BodyText;
                paragraph.ParagraphFormat.LeftIndent = 3.4f;
                paragraph.ParagraphFormat.RightIndent = -0.85f;
                paragraph.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                paragraph.ParagraphFormat.LineSpacing = 12.96f;
                paragraph.ParagraphFormat.BeforeSpacing = 0;
                paragraph.ParagraphFormat.AfterSpacing = 0;
                paragraph.ParagraphFormat.FirstLineIndent = -0.566f;

                // Page heading at 16 points; the two paragraphs after it stack the invoice number
                // and creation date under it on the right side.
                IWTextRange textRange = paragraph.AppendText("Invoice Information");
                textRange.CharacterFormat.FontSize = 16;
                textRange.CharacterFormat.FontName = "Segoe UI";

                paragraph = section.AddParagraph();
                paragraph.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Right;
                paragraph.ParagraphFormat.OutlineLevel = OutlineLevel.BodyText;
                paragraph.ParagraphFormat.LeftIndent = 3.4f;
                paragraph.ParagraphFormat.RightIndent = 0;
                paragraph.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                paragraph.ParagraphFormat.BeforeSpacing = 0;
                textRange = paragraph.AppendText("Invoice No: " + invoiceList.invoiceUniqueId);
                textRange.CharacterFormat.FontSize = 10;
                textRange.CharacterFormat.FontName = "Segoe UI";

                paragraph = section.AddParagraph();
                paragraph.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Right;
                paragraph.ParagraphFormat.OutlineLevel = OutlineLevel.BodyText;
                paragraph.ParagraphFormat.LeftIndent = 3.4f;
                paragraph.ParagraphFormat.RightIndent = 0;
                paragraph.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                paragraph.ParagraphFormat.LineSpacing = 12.96f;
                paragraph.ParagraphFormat.BeforeSpacing = 0;
                paragraph.ParagraphFormat.AfterSpacing = 18f;

                // createdDate is parsed with the current culture but printed in invariant
                // two-digit month/day/year form, so an unparseable string throws and the whole PDF
                // fails through the outer catch.
                textRange = paragraph.AppendText("Invoice Created On: " + DateTime.Parse(invoiceList.createdDate).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                textRange.CharacterFormat.FontSize = 10;
                textRange.CharacterFormat.FontName = "Segoe UI";

                paragraph = section.AddParagraph();

                paragraph.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Left;
                paragraph.ParagraphFormat.OutlineLevel = OutlineLevel.BodyText;
                paragraph.ParagraphFormat.LeftIndent = 0;
                paragraph.ParagraphFormat.RightIndent = 0;
                paragraph.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                paragraph.ParagraphFormat.LineSpacing = 13.96f;
                paragraph.ParagraphFormat.BeforeSpacing = 0;
                paragraph.ParagraphFormat.AfterSpacing = 0;

                // A null patient name is printed as empty text here, while the later "Client:"
                // lines append invoiceList.patientName directly.
                textRange = paragraph.AppendText(invoiceList.patientName ?? "");
                textRange.CharacterFormat.FontSize = 16;
                textRange.CharacterFormat.FontName = "Segoe UI";

                // The client address parts come from the agency record's patient-prefixed fields,
                // not from invoiceList.
                String add1, add2, city, state, zip;
                add1 = Cruiser_Home.agencyData[Settings.indexOfClient].patientAddressLine1;
                add2 = Cruiser_Home.agencyData[Settings.indexOfClient].patientAddressLine2;
                city = Cruiser_Home.agencyData[Settings.indexOfClient].patientCity;
                state = Cruiser_Home.agencyData[Settings.indexOfClient].patientState;
                zip = Cruiser_Home.agencyData[Settings.indexOfClient].patientZip;

                // The style is registered once at document level; every later
                // ApplyStyle("SimpleSmall") call, including those in the table cells and the log
                // section, relies on this running first.
                WParagraphStyle SimpleSmall = document.AddParagraphStyle("SimpleSmall") as WParagraphStyle;
                //Initialize properties for character formatting
                //Font
                SimpleSmall.CharacterFormat.FontSize = 11;
                SimpleSmall.CharacterFormat.FontName = "Segoe UI";
                //Paragraph formatting
                SimpleSmall.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Left;
                SimpleSmall.ParagraphFormat.OutlineLevel = OutlineLevel.BodyText;
                SimpleSmall.ParagraphFormat.LeftIndent = 0;
                SimpleSmall.ParagraphFormat.RightIndent = 0;
                SimpleSmall.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                SimpleSmall.ParagraphFormat.LineSpacing = 12.96f;
                SimpleSmall.ParagraphFormat.BeforeSpacing = 0;
                SimpleSmall.ParagraphFormat.AfterSpacing = 0;

                //Appling paragraph style to paragraph
                paragraph.ApplyStyle("SimpleSmall");
                // A right-justified tab stop at 600 makes the text after each "\t" in this
                // paragraph right-aligned at that stop, giving two columns: client details on the
                // left, agency details and service dates on the right.
                paragraph.ParagraphFormat.Tabs.AddTab(600, TabJustification.Right, TabLeader.NoLeader);
                // String concatenation turns null parts into empty text, so a missing add2 leaves
                // the line as add1 followed by a space and a comma rather than throwing.
                paragraph.AppendText("\n" + add1 + " " + add2 + ",\t" + AgencyData.companyName);
                paragraph.AppendText("\n" + city + ", " + state + ", " + zip + "\t" + AgencyData.address + ", " + AgencyData.addressLine);
                // This line starts with a tab, so the agency city, state and zip appear only in
                // the right column under the agency street address.
                textRange = paragraph.AppendText("\n\t" + AgencyData.city + ", " + AgencyData.state + ", " + AgencyData.zip);
                textRange.CharacterFormat.FontSize = 11;
                textRange.CharacterFormat.FontName = "Segoe UI";

                textRange = paragraph.AppendText(
                    "\n\nPhone: "
                    );
                textRange.CharacterFormat.Bold = true;

                try
                {
                    // Numbers that already contain "(" or "-" are printed as is. Otherwise the
                    // value is parsed as a double and formatted with the pattern; for example
                    // "5551234567" becomes "(555) 123-4567". With fewer digits the leading
                    // placeholders stay empty, so "1234567" becomes "() 123-4567".
                    if (AgencyData.contactNo.Contains("(") || AgencyData.contactNo.Contains("-"))
                    { paragraph.AppendText(AgencyData.contactNo); }
                    else { paragraph.AppendText(double.Parse(AgencyData.contactNo).ToString("(###) ###-####")); }
                }
                catch (Exception)
                {
                    // Reached when the contact number is not numeric or is missing; the raw value
                    // is printed so a bad phone field never stops the invoice.
                    paragraph.AppendText(AgencyData.contactNo);
                }

                // The service period is printed in the right column through the tab; fromDate and
                // toDate must be parseable by DateTime.Parse or the outer catch ends generation.
                paragraph.AppendText("\tService From: " + DateTime.Parse(invoiceList.fromDate).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                paragraph.AppendText("\n\tService To: " + DateTime.Parse(invoiceList.toDate).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));

                textRange = paragraph.AppendText("\nClient: ");
                textRange.CharacterFormat.Bold = true;
                paragraph.AppendText(invoiceList.patientName);
                paragraph.AppendText("\tDue Date: Upon Receipt\n");

                // The table is created here with only its header row; its data, total, payment and
                // balance rows are appended later, after the remittance slip and log section
                // already exist, and they still render in this position because rows belong to the
                // table object.
                IWTable table = section.AddTable();

                //Configuring left indent value
                table.TableFormat.LeftIndent = 3.968f;
                // Marked as a header row; its eight cells and their widths set the column layout
                // that every later row of this table must repeat cell for cell.
                WTableRow row = table.AddRow();

                row.IsHeader = true;
                row.RowFormat.BackColor = Color.White;
                row.HeightType = TableRowHeightType.AtLeast;
                row.RowFormat.Paddings.Top = 4.535f;
                row.RowFormat.Paddings.Left = 4.535f;
                row.RowFormat.Paddings.Right = 4.535f;
                row.RowFormat.Paddings.Bottom = 4.535f;

                // The eight column widths (59.811, 62.929, 69.448, 146.267, 56.125, 35.433,
                // 37.984, 50) add up to about 518 points. The data rows use the same values in the
                // same order so their cells line up under these headings.
                WTableCell cell = row.AddCell();
                cell.Width = 59.811f;
                IWParagraph paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                IWTextRange textRange1 = paragraph1.AppendText("Date");

                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                cell = row.AddCell();
                cell.Width = 62.929f;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                textRange1 = paragraph1.AppendText("Shift Time");

                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                cell = row.AddCell();
                cell.Width = 69.448f;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                textRange1 = paragraph1.AppendText("Caregiver");

                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                cell = row.AddCell();
                cell.Width = 146.267f;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                textRange1 = paragraph1.AppendText("Service Description");

                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                cell = row.AddCell();
                cell.Width = 56.125f;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                textRange1 = paragraph1.AppendText("Hours");

                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                cell = row.AddCell();
                cell.Width = 35.433f;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                textRange1 = paragraph1.AppendText("U/M");

                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                cell = row.AddCell();
                cell.Width = 37.984f;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                textRange1 = paragraph1.AppendText("Rate");

                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                cell = row.AddCell();
                cell.Width = 50;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                textRange1 = paragraph1.AppendText("Amount");

                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                // This paragraph follows the table in the section, so it renders after all billing
                // rows, including the rows appended later.
                paragraph = section.AddParagraph();
                paragraph.ApplyStyle("SimpleSmall");
                paragraph.ParagraphFormat.AfterSpacing = 8;
                paragraph.AppendText("\n\nPlease Detach and Remit with Payment\n").CharacterFormat.FontSize = 10;

                // A 560-point dashed line marks where the remittance slip below is torn off.
                Shape cutLine = paragraph.AppendShape(AutoShapeType.Line, 560f, 0f);
                cutLine.LineFormat.DashStyle = LineDashing.Dash;
                cutLine.LineFormat.Style = Syncfusion.DocIO.DLS.LineStyle.ThinThick;
                // Rewinds the logo stream so the next AppendPicture reads the same downloaded
                // bytes from the start.
                image.Position = 0;

                //Remittance slip
                paragraph = section.AddParagraph();
                // The remittance slip repeats the logo paragraph settings used at the top of the
                // invoice page.
                paragraph.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Left;
                paragraph.ParagraphFormat.OutlineLevel = OutlineLevel.BodyText;
                paragraph.ParagraphFormat.LeftIndent = 3.4f;
                paragraph.ParagraphFormat.RightIndent = -0.85f;
                paragraph.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                paragraph.ParagraphFormat.LineSpacing = 12.96f;
                paragraph.ParagraphFormat.BeforeSpacing = 0;
                paragraph.ParagraphFormat.AfterSpacing = 0;
                paragraph.ParagraphFormat.FirstLineIndent = -0.566f;

                picture = paragraph.AppendPicture(image);
                picture.HorizontalAlignment = Syncfusion.DocIO.ShapeHorizontalAlignment.Left;
                picture.VerticalAlignment = Syncfusion.DocIO.ShapeVerticalAlignment.Top;
                picture.HorizontalPosition = 7.9f;
                picture.HorizontalOrigin = Syncfusion.DocIO.DLS.HorizontalOrigin.Column;
                picture.VerticalOrigin = Syncfusion.DocIO.DLS.VerticalOrigin.Paragraph;
                picture.Height = 60;
                picture.Width = 100;
                picture.TextWrappingStyle = Syncfusion.DocIO.DLS.TextWrappingStyle.Square;

                paragraph = section.AddParagraph();
                paragraph.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Right;
                paragraph.ParagraphFormat.OutlineLevel = OutlineLevel.BodyText;
                paragraph.ParagraphFormat.LeftIndent = 3.4f;
                paragraph.ParagraphFormat.RightIndent = -0.85f;
                paragraph.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                paragraph.ParagraphFormat.LineSpacing = 12.96f;
                paragraph.ParagraphFormat.BeforeSpacing = 0;
                paragraph.ParagraphFormat.AfterSpacing = 0;
                paragraph.ParagraphFormat.FirstLineIndent = -0.566f;

                // Each field on the slip is a bold label range followed by a plain value range,
                // both at 10 points, so the label and the value can be styled separately.
                textRange = paragraph.AppendText("Invoice No: ");
                textRange.CharacterFormat.FontSize = 10;
                textRange.CharacterFormat.FontName = "Segoe UI";
                textRange.CharacterFormat.Bold = true;
                textRange = paragraph.AppendText(invoiceList.invoiceUniqueId);
                textRange.CharacterFormat.FontSize = 10;
                textRange.CharacterFormat.FontName = "Segoe UI";
                textRange.CharacterFormat.Bold = false;

                textRange = paragraph.AppendText("\nService From: ");
                textRange.CharacterFormat.FontSize = 10;
                textRange.CharacterFormat.FontName = "Segoe UI";
                textRange.CharacterFormat.Bold = true;
                textRange = paragraph.AppendText(DateTime.Parse(invoiceList.fromDate).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                textRange.CharacterFormat.FontSize = 10;
                textRange.CharacterFormat.FontName = "Segoe UI";
                textRange.CharacterFormat.Bold = false;

                textRange = paragraph.AppendText("\nService To: ");
                textRange.CharacterFormat.FontSize = 10;
                textRange.CharacterFormat.FontName = "Segoe UI";
                textRange.CharacterFormat.Bold = true;
                textRange = paragraph.AppendText(DateTime.Parse(invoiceList.toDate).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                textRange.CharacterFormat.FontSize = 10;
                textRange.CharacterFormat.FontName = "Segoe UI";
                textRange.CharacterFormat.Bold = false;

                textRange = paragraph.AppendText("\nDue Date: ");
                textRange.CharacterFormat.FontSize = 10;
                textRange.CharacterFormat.FontName = "Segoe UI";
                textRange.CharacterFormat.Bold = true;
                textRange = paragraph.AppendText("Upon Receipt");
                textRange.CharacterFormat.FontSize = 10;
                textRange.CharacterFormat.FontName = "Segoe UI";
                textRange.CharacterFormat.Bold = false;

                textRange = paragraph.AppendText("\nClient: ");
                textRange.CharacterFormat.FontSize = 10;
                textRange.CharacterFormat.FontName = "Segoe UI";
                textRange.CharacterFormat.Bold = true;
                textRange = paragraph.AppendText(invoiceList.patientName);
                textRange.CharacterFormat.FontSize = 10;
                textRange.CharacterFormat.FontName = "Segoe UI";
                textRange.CharacterFormat.Bold = false;

                paragraph = section.AddParagraph();
                paragraph.ApplyStyle("SimpleSmall");
                // The same 600-point right tab as the header paragraph splits the slip's payment
                // lines into a left column and a right column.
                paragraph.ParagraphFormat.Tabs.AddTab(600, TabJustification.Right, TabLeader.NoLeader);

                // The amount shown depends on the payment status string, compared
                // case-sensitively: "Complete" gives "-", "Partial" gives "$" plus remainAmmount,
                // and any other value gives "$" plus total. For example, status "Partial" with
                // remainAmmount "40" prints "$40". The same text is reused later in the Total
                // Balance Due cell. A null paymentStatus throws and ends generation.
                String amountDue = "";
                if (invoiceList.paymentStatus.Equals("Complete"))
                {
                    amountDue = "-";
                }
                else if (invoiceList.paymentStatus.Equals("Partial"))
                {
                    amountDue = "$" + invoiceList.remainAmmount;
                }
                else
                {
                    amountDue = "$" + invoiceList.total;
                }
                paragraph.AppendText("\nSend Payment to:\tAmount Due:     " + amountDue);
                // The left column gives the agency name and address for payment, and the right
                // column leaves a blank line for the remittance amount.
                paragraph.AppendText("\n" + AgencyData.companyName + "\tRemittance Amount: $________");
                paragraph.AppendText("\n" + AgencyData.address + ", " + AgencyData.addressLine + "\tMake check payable to:");
                paragraph.AppendText("\n" + AgencyData.city + ", " + AgencyData.state + ", " + AgencyData.zip);

                //Shift log report
                IWSection logSection = document.AddSection();
                logSection.PageSetup.Margins.All = 15f;
                logSection.PageSetup.PageSize = PageSize.A4;
                // Rewinds the logo stream again before its third use, in the log header.
                image.Position = 0;

                paragraph = logSection.AddParagraph();
                paragraph.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Left;
                paragraph.ParagraphFormat.OutlineLevel = OutlineLevel.BodyText;
                paragraph.ParagraphFormat.LeftIndent = 3.4f;
                paragraph.ParagraphFormat.RightIndent = -0.85f;
                paragraph.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                paragraph.ParagraphFormat.LineSpacing = 12.96f;
                paragraph.ParagraphFormat.BeforeSpacing = 0;
                paragraph.ParagraphFormat.AfterSpacing = 0;
                paragraph.ParagraphFormat.FirstLineIndent = -0.566f;

                picture = paragraph.AppendPicture(image);
                picture.HorizontalAlignment = Syncfusion.DocIO.ShapeHorizontalAlignment.Left;
                picture.VerticalAlignment = Syncfusion.DocIO.ShapeVerticalAlignment.Top;
                picture.HorizontalPosition = 7.9f;
                picture.HorizontalOrigin = Syncfusion.DocIO.DLS.HorizontalOrigin.Column;
                picture.VerticalOrigin = Syncfusion.DocIO.DLS.VerticalOrigin.Paragraph;
                picture.Height = 60;
                picture.Width = 100;
                picture.TextWrappingStyle = Syncfusion.DocIO.DLS.TextWrappingStyle.Square;

                paragraph = logSection.AddParagraph();
                paragraph.ApplyStyle("SimpleSmall");
                paragraph.ParagraphFormat.Tabs.AddTab(600, TabJustification.Right, TabLeader.NoLeader);
                // Company name on the left; the report title after the tab is right-aligned at 12
                // points and bold.
                paragraph.AppendText(AgencyData.companyName).CharacterFormat.FontSize = 10;
                textRange = paragraph.AppendText("\tClient Shift Log Report");
                textRange.CharacterFormat.FontSize = 12;
                textRange.CharacterFormat.Bold = true;
                // The print date uses the device clock and current culture in long form: weekday,
                // month name, day and year.
                paragraph.AppendText("\n" + AgencyData.address + ", " + AgencyData.addressLine + "\tPrint Date:" + DateTime.Now.ToString("dddd, MMMM dd, yyyy"));
                paragraph.AppendText("\n" + AgencyData.city + ", " + AgencyData.state + ", " + AgencyData.zip);

                paragraph = logSection.AddParagraph();
                paragraph.ApplyStyle("SimpleSmall");
                paragraph.AppendText("\n\n");
                // A 560-point solid double line separates the agency header from the client line.
                Shape headerLine = paragraph.AppendShape(AutoShapeType.Line, 560f, 0f);
                headerLine.LineFormat.DashStyle = LineDashing.Solid;
                headerLine.LineFormat.Style = Syncfusion.DocIO.DLS.LineStyle.Double;
                headerLine.LineFormat.Line = true;
                paragraph.AppendText("\nClient: ").CharacterFormat.Bold = true;
                paragraph.AppendText(invoiceList.patientName);
                // The blank lines reserve vertical space for the title box, which is positioned
                // absolutely at 150 points from the top of the page rather than flowing with the
                // text.
                paragraph.AppendText("\n\n\n\n\n");

                // A 560 by 20 point rectangle with white bold centered text on a light gray fill
                // acts as the title banner. Its VerticalPosition is measured from the page because
                // VerticalOrigin is set to Page below.
                Shape titleBox = paragraph.AppendShape(AutoShapeType.Rectangle, 560f, 20f);
                titleBox.VerticalPosition = 150f;
                paragraph = titleBox.TextBody.AddParagraph();
                paragraph.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Center;
                textRange1 = paragraph.AppendText("Shift Log Report");
                textRange1.CharacterFormat.TextColor = Color.White;
                textRange1.CharacterFormat.Bold = true;
                titleBox.FillFormat.Fill = true;
                titleBox.FillFormat.Color = Color.LightGray;
                titleBox.WrapFormat.TextWrappingStyle = Syncfusion.DocIO.DLS.TextWrappingStyle.Square;
                titleBox.WrapFormat.TextWrappingType = TextWrappingType.Right;
                titleBox.HorizontalOrigin = Syncfusion.DocIO.DLS.HorizontalOrigin.Margin;
                titleBox.VerticalOrigin = Syncfusion.DocIO.DLS.VerticalOrigin.Page;
                titleBox.LineFormat.DashStyle = LineDashing.Dot;
                titleBox.LineFormat.Color = Color.DarkGray;

                // The log table has six columns (Date, Caregiver, Service Type, Start Time, End
                // Time, Task) with widths adding up to about 553 points, most of it given to the
                // task list.
                IWTable logTable = logSection.AddTable();
                logTable.TableFormat.LeftIndent = 3.968f;
                WTableRow logRow = logTable.AddRow();
                logRow.IsHeader = true;
                logRow.RowFormat.BackColor = Color.White;
                logRow.HeightType = TableRowHeightType.AtLeast;
                logRow.RowFormat.Paddings.Top = 4.535f;
                logRow.RowFormat.Paddings.Left = 4.535f;
                logRow.RowFormat.Paddings.Right = 4.535f;
                logRow.RowFormat.Paddings.Bottom = 4.535f;

                cell = logRow.AddCell();
                cell.Width = 59.811f;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                textRange1 = paragraph1.AppendText("Date");
                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                cell = logRow.AddCell();
                cell.Width = 65.858f;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                textRange1 = paragraph1.AppendText("Caregiver");
                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                cell = logRow.AddCell();
                cell.Width = 65.858f;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                textRange1 = paragraph1.AppendText("Service Type");
                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                cell = logRow.AddCell();
                cell.Width = 39.165f;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                textRange1 = paragraph1.AppendText("Start Time");
                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                cell = logRow.AddCell();
                cell.Width = 39.165f;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                textRange1 = paragraph1.AppendText("End Time");
                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                cell = logRow.AddCell();
                cell.Width = 282.897f;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                textRange1 = paragraph1.AppendText("Task");
                textRange1.CharacterFormat.Bold = true;
                textRange1.CharacterFormat.FontSize = 10;

                // A single pass adds one billing row and one log row per appointment, so both
                // tables list appointments in the same order. An empty invoiceCareClient leaves
                // both tables with only their headers, followed by the total rows.
                foreach (Invoice_Apt_List str in invoiceList.invoiceCareClient)
                {
                    // Activities are matched by comparing the string form of each activity's
                    // appointmentId with the appointment's appointmentId; activities that match no
                    // appointment are never printed.
                    List<ClientsActivityList> activityList1 = activityList.FindAll(obj => (obj.appointmentId.ToString() ?? "").Equals(str.appointmentId));

                    // AddRow(false, false) creates an empty row without copying format or cells,
                    // so each row's padding, back color and all eight cells are set explicitly
                    // below.
                    row = table.AddRow(false, false);
                    row.RowFormat.BackColor = Color.White;
                    row.HeightType = TableRowHeightType.AtLeast;
                    row.RowFormat.Paddings.Top = 4.535f;
                    row.RowFormat.Paddings.Left = 4.535f;
                    row.RowFormat.Paddings.Right = 4.535f;
                    row.RowFormat.Paddings.Bottom = 4.535f;

                    cell = row.AddCell();
                    cell.Width = 59.811f;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    textRange1 = paragraph1.AppendText(DateTime.Parse(str.dates).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                    textRange1.CharacterFormat.FontSize = 9.8f;

                    cell = row.AddCell();
                    cell.Width = 62.929f;

                    // str.time is split on spaces, with the start time at index 0 and the end time
                    // at index 2, as in "09:00 - 17:30". A value with fewer than three parts, or
                    // parts TimeSpan.Parse cannot read, throws and ends generation through the
                    // outer catch.
                    TimeSpan ts = TimeSpan.Parse(str.time.Split(' ')[0]);
                    TimeSpan ts_ = TimeSpan.Parse(str.time.Split(' ')[2]) - ts;
                    // The shift start combines the first space-separated part of str.dates with
                    // the start time, so a date string that includes a time portion is cut back to
                    // its date.
                    DateTime fromTime = DateTime.Parse(str.dates.Split(' ')[0] + " " + str.time.Split(' ')[0]);
                    // The end value is parsed from the time alone, so only its time of day is
                    // used, for display.
                    DateTime toTime = DateTime.Parse(str.time.Split(' ')[2]);
                    // The end instant combines str.toDate with the end time, so shifts that cross
                    // midnight are measured correctly when toDate is the next day.
                    DateTime calculationFromTo = DateTime.Parse(str.toDate + " " + str.time.Split(' ')[2]);
                    // This difference is what the Hours column shows. For example, a start of
                    // 22:00 on one day and an end of 06:00 on the following toDate gives 8 hours.
                    ts_ = calculationFromTo - fromTime;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    // Both ends are printed with the same format string and joined by " - " in one
                    // cell.
                    textRange1 = paragraph1.AppendText(fromTime.ToString("HH:mm tt") + " - " + toTime.ToString("HH:mm tt"));
                    textRange1.CharacterFormat.FontSize = 9.8f;

                    cell = row.AddCell();
                    cell.Width = 69.448f;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    textRange1 = paragraph1.AppendText(str.caregiverName);
                    textRange1.CharacterFormat.FontSize = 9.8f;

                    // Both branches add a cell of the same width, so the row always has eight
                    // cells even when there is no description.
                    if (!string.IsNullOrWhiteSpace(str.callTypeDescription))
                    {
                        cell = row.AddCell();
                        cell.Width = 146.267f;
                        paragraph1 = cell.AddParagraph();
                        paragraph1.ApplyStyle("SimpleSmall");
                        textRange1 = paragraph1.AppendText(str.callTypeDescription);
                        textRange1.CharacterFormat.FontSize = 9.8f;
                    }
                    else
                    {
                        cell = row.AddCell();
                        cell.Width = 146.267f;
                        paragraph1 = cell.AddParagraph();
                        paragraph1.ApplyStyle("SimpleSmall");
                        textRange1 = paragraph1.AppendText("");
                        textRange1.CharacterFormat.FontSize = 9.8f;
                    }

                    cell = row.AddCell();
                    cell.Width = 56.125f;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    // The duration is shown as whole hours plus leftover minutes. For example,
                    // 09:00 to 17:30 on the same day gives TotalHours 8.5, Floor gives 8 and
                    // Minutes gives 30, printing "8h 30m".
                    textRange1 = paragraph1.AppendText(Math.Floor(ts_.TotalHours) + "h " + ts_.Minutes + "m");
                    textRange1.CharacterFormat.FontSize = 9.8f;

                    cell = row.AddCell();
                    cell.Width = 35.433f;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    textRange1 = paragraph1.AppendText(str.unit);
                    // For shifts whose type is "Fixed" the unit text is replaced with "Facility";
                    // otherwise the unit is printed as given.
                    if (!string.IsNullOrWhiteSpace (str.shiftType) && str.shiftType.Equals("Fixed"))
                    {
                        textRange1.Text = "Facility";
                    }
                    textRange1.CharacterFormat.FontSize = 9.8f;

                    cell = row.AddCell();
                    cell.Width = 37.984f;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    // Rate and line total are printed with a "$" prefix exactly as the strings
                    // arrive; nothing here rounds or recalculates them.
                    textRange1 = paragraph1.AppendText("$" + str.rate);
                    textRange1.CharacterFormat.FontSize = 9.8f;

                    cell = row.AddCell();
                    cell.Width = 50;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    textRange1 = paragraph1.AppendText("$" + str.total);
                    textRange1.CharacterFormat.FontSize = 9.8f;

                    // The matching log row reuses the same appointment values; its six cells must
                    // follow the log header's widths and order.
                    logRow = logTable.AddRow(false, false);
                    logRow.IsHeader = true;
                    logRow.HeightType = TableRowHeightType.AtLeast;
                    logRow.RowFormat.Paddings.Top = 4.535f;
                    logRow.RowFormat.Paddings.Left = 4.535f;
                    logRow.RowFormat.Paddings.Right = 4.535f;
                    logRow.RowFormat.Paddings.Bottom = 4.535f;

                    cell = logRow.AddCell();
                    cell.Width = 59.811f;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    // The date is formatted as in the billing row.
                    textRange1 = paragraph1.AppendText(DateTime.Parse(str.dates).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) ?? "");
                    textRange1.CharacterFormat.FontSize = 9.8f;

                    cell = logRow.AddCell();
                    cell.Width = 65.858f;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    textRange1 = paragraph1.AppendText(str.caregiverName);
                    textRange1.CharacterFormat.FontSize = 9.8f;

                    // As in the billing table, an empty cell is still added when there is no
                    // description, keeping six cells per log row.
                    if (!string.IsNullOrWhiteSpace(str.callTypeDescription))
                    {
                        cell = logRow.AddCell();
                        cell.Width = 65.858f;
                        paragraph1 = cell.AddParagraph();
                        paragraph1.ApplyStyle("SimpleSmall");
                        textRange1 = paragraph1.AppendText(str.callTypeDescription);
                        textRange1.CharacterFormat.FontSize = 9.8f;
                    }
                    else
                    {
                        cell = logRow.AddCell();
                        cell.Width = 65.858f;
                        paragraph1 = cell.AddParagraph();
                        paragraph1.ApplyStyle("SimpleSmall");
                        textRange1 = paragraph1.AppendText("");
                        textRange1.CharacterFormat.FontSize = 9.8f;
                    }

                    cell = logRow.AddCell();
                    cell.Width = 39.165f;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    // The start and end times reuse the values parsed for the billing row, so both
                    // tables show the same times.
                    textRange1 = paragraph1.AppendText(fromTime.ToString("HH:mm tt"));
                    textRange1.CharacterFormat.FontSize = 9.8f;

                    cell = logRow.AddCell();
                    cell.Width = 39.165f;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    paragraph1.ParagraphFormat.LineSpacing = 12.97f;
                    textRange1 = paragraph1.AppendText(toTime.ToString("HH:mm tt"));

                    textRange1.CharacterFormat.FontSize = 9.8f;

                    // The task cell starts with an empty text range that the loop below extends.
                    cell = logRow.AddCell();
                    cell.Width = 282.897f;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    textRange1 = paragraph1.AppendText("");
                    textRange1.CharacterFormat.FontSize = 10;

                    // Activity names are joined with ", " and no separator after the last one; for
                    // example, activities A, B and C give "A, B, C", and no matching activities
                    // leave the cell empty.
                    foreach (ClientsActivityList arg in activityList1)
                    {
                        if (activityList1.IndexOf(arg) < activityList1.Count - 1)
                        {
                            textRange1.Text += arg.activityName + ", ";
                        }
                        else
                        {
                            textRange1.Text += arg.activityName;
                        }
                    }
                }

                // The total row merges one start cell with seven continuation cells so the
                // right-aligned total spans all eight columns.
                row = table.AddRow(false, false);
                row.RowFormat.BackColor = Color.White;
                row.HeightType = TableRowHeightType.AtLeast;
                row.RowFormat.Paddings.Top = 4.535f;
                row.RowFormat.Paddings.Left = 4.535f;
                row.RowFormat.Paddings.Right = 4.535f;
                row.RowFormat.Paddings.Bottom = 4.535f;

                cell = row.AddCell();
                cell.CellFormat.HorizontalMerge = CellMerge.Start;
                paragraph1 = cell.AddParagraph();
                paragraph1.ApplyStyle("SimpleSmall");
                paragraph1.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Right;
                textRange1 = paragraph1.AppendText("Total:      $" + invoiceList.total);
                textRange1.CharacterFormat.FontSize = 9.8f;
                textRange1.CharacterFormat.Bold = true;
                row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;

                // Only invoices whose status is not exactly "Pending" get the Payment/Credits
                // heading, the payment rows and the Total Balance Due row.
                if (!invoiceList.paymentStatus.Equals("Pending"))
                {
                    row = table.AddRow(false, false);
                    row.RowFormat.BackColor = Color.White;
                    row.HeightType = TableRowHeightType.AtLeast;
                    row.RowFormat.Paddings.Top = 4.535f;
                    row.RowFormat.Paddings.Left = 4.535f;
                    row.RowFormat.Paddings.Right = 4.535f;
                    row.RowFormat.Paddings.Bottom = 4.535f;

                    cell = row.AddCell();
                    cell.CellFormat.HorizontalMerge = CellMerge.Start;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    paragraph1.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Right;
                    textRange1 = paragraph1.AppendText("Payment/Credits");
                    textRange1.CharacterFormat.FontSize = 10;
                    textRange1.CharacterFormat.Bold = true;
                    row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                    row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                    row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                    row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                    row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                    row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                    row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;

                    // Payment records are fetched here, inside their own try, so a network or
                    // parsing failure drops only the payment rows and the invoice is still
                    // produced.
                    try
                    {
                        using (HttpClient httpClient = new System.Net.Http.HttpClient())
                        {
                            JObject list = new JObject();
                            list.Add("invoiceId", invoiceList.invoiceId);
                            list.Add("loginUUID", Settings.CareClientId);
                            httpClient.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                            // The body is the JSON object with invoiceId and loginUUID; the
                            // Authorization header carries Settings.SessionId as its whole value.
                            var response = await httpClient.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getClientsInvoiceByInvoiceId, new StringContent(list.ToString(), Encoding.UTF8, "application/json"));
                            var responseContent = await response.Content.ReadAsStringAsync();

                            // The body is deserialized before the status check, so a non-JSON
                            // error body throws into the catch below.
                            Res_GetInvoiceList productListData = JsonConvert.DeserializeObject<Res_GetInvoiceList>(responseContent);

                            if (response.IsSuccessStatusCode)
                            {
                                // Every payment of every returned invoice becomes a row: a date
                                // cell, then one start cell and six continuation cells, eight
                                // cells in total.
                                foreach (InvoiceList str1 in productListData.dataList)
                                {
                                    foreach (Invoice_Payment_List str in str1.invoicePaymentChequeList)
                                    {
                                        row = table.AddRow(false, false);
                                        row.RowFormat.BackColor = Color.White;
                                        row.HeightType = TableRowHeightType.AtLeast;
                                        row.RowFormat.Paddings.Top = 4.535f;
                                        row.RowFormat.Paddings.Left = 4.535f;
                                        row.RowFormat.Paddings.Right = 4.535f;
                                        row.RowFormat.Paddings.Bottom = 4.535f;

                                        cell = row.AddCell();
                                        cell.Width = 59.811f;
                                        paragraph1 = cell.AddParagraph();
                                        paragraph1.ApplyStyle("SimpleSmall");
                                        textRange1 = paragraph1.AppendText(DateTime.Parse(str.paymentDate).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                                        textRange1.CharacterFormat.FontSize = 9.8f;

                                        cell = row.AddCell();
                                        cell.CellFormat.HorizontalMerge = CellMerge.Start;
                                        paragraph1 = cell.AddParagraph();
                                        paragraph1.ApplyStyle("SimpleSmall");
                                        paragraph1.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Right;
                                        // The description is built from the payment fields; for
                                        // example, paymentMade "P", referranceNumber "R" and notes
                                        // "N" give "P - R(Notes - N):". A reference of "0" or
                                        // blank is left out, as are blank notes.
                                        String ReferanceNumber = "";
                                        ReferanceNumber += str.paymentMade;
                                        if (!string.IsNullOrWhiteSpace(str.referranceNumber) && !str.referranceNumber.Equals("0")) { ReferanceNumber += " - " + str.referranceNumber; }
                                        if (!string.IsNullOrWhiteSpace(str.notes)) { ReferanceNumber += "(Notes - " + str.notes + "):"; }
                                        textRange1 = paragraph1.AppendText(ReferanceNumber);
                                        textRange1.CharacterFormat.FontSize = 9.8f;
                                        textRange1.CharacterFormat.Bold = true;
                                        row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                                        row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                                        row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                                        row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                                        row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                                        row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                                    }
                                }

                            }
                            else if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                            {
                                // An unauthorized response triggers the session logout; no payment
                                // rows are added, but the balance row below is still built.
                                Cruiser_Constants.SessionInvalidLogout();
                            }
                            httpClient.Dispose();
                            response = null;
                        }
                    }
                    catch (Exception e)
                    {
                        // Payment lookup failures are only written to the console and are not
                        // reported to Segment_Analytics.
                        Console.WriteLine(e);
                    }

                    // The balance row merges seven cells for its label and keeps the eighth, 50
                    // points wide like the Amount column, for the amount.
                    row = table.AddRow(false, false);
                    row.RowFormat.BackColor = Color.White;
                    row.HeightType = TableRowHeightType.AtLeast;
                    row.RowFormat.Paddings.Top = 4.535f;
                    row.RowFormat.Paddings.Left = 4.535f;
                    row.RowFormat.Paddings.Right = 4.535f;
                    row.RowFormat.Paddings.Bottom = 4.535f;

                    cell = row.AddCell();
                    cell.CellFormat.HorizontalMerge = CellMerge.Start;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    paragraph1.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Right;
                    textRange1 = paragraph1.AppendText("Total Balance Due");
                    textRange1.CharacterFormat.FontSize = 9.8f;
                    textRange1.CharacterFormat.Bold = true;
                    row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                    row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                    row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                    row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                    row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;
                    row.AddCell().CellFormat.HorizontalMerge = CellMerge.Continue;

                    cell = row.AddCell();
                    cell.CellFormat.HorizontalMerge = CellMerge.None;
                    cell.Width = 50;
                    paragraph1 = cell.AddParagraph();
                    paragraph1.ApplyStyle("SimpleSmall");
                    paragraph1.ParagraphFormat.HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment.Right;
                    // Shows the amountDue text chosen earlier from the payment status, so the
                    // balance shown here always matches the remittance slip.
                    textRange1 = paragraph1.AppendText(amountDue);
                    textRange1.CharacterFormat.FontSize = 9.8f;
                    textRange1.CharacterFormat.Bold = true;
                }

                // The closing message is added to the log section, so it prints after the shift
                // log table.
                paragraph = logSection.AddParagraph();
                paragraph.ApplyStyle("SimpleSmall");
                paragraph.ParagraphFormat.AfterSpacing = 8;
                // The same phone formatting rule as in the header applies: numbers containing "("
                // or "-" are kept, otherwise they are formatted as "(###) ###-####", and the raw
                // value is used if parsing fails.
                if (AgencyData.contactNo.Contains("(") || AgencyData.contactNo.Contains("-"))
                {
                    paragraph.AppendText(
                        "\n\nThank you for your business. If you have any questions please call " + AgencyData.contactNo + "."
                        ).CharacterFormat.FontSize = 10;
                }
                else
                {
                    String contactNo;
                    try
                    {
                        contactNo = double.Parse(AgencyData.contactNo).ToString("(###) ###-####");
                    }
                    catch (Exception)
                    {
                        contactNo = AgencyData.contactNo;
                    }
                    paragraph.AppendText(
                        "\n\nThank you for your business. If you have any questions please call " + contactNo + "."
                        ).CharacterFormat.FontSize = 10;
                }

                // The whole document, both sections, is rendered to PDF and written into the
                // returned stream.
                PdfDocument pdfDocument = new DocIORenderer().ConvertToPDF(document);
                pdfDocument.Save(result);
                // The stream is rewound before it is handed to the save service and returned, so
                // readers start at the first byte.
                result.Position = 0;
                pdfDocument.Close(true);
                // The file name "Output.pdf" is fixed, so each call passes the same name to the
                // save service.
                await DependencyService.Get<ISave>().Save("Output.pdf", "application/pdf", result);

                // The path returned by the file store is appended to Constants.blobImgURI to form
                // the URL opened below.
                string pdffilePath = await DependencyService.Get<IFileStore>().Get_PDFFileStream("Output.pdf");
                String url = Constants.blobImgURI + pdffilePath;
                // Only Android opens the URL, and only when the SDK check returns true; other
                // platforms just save and return.
                if (Device.RuntimePlatform == Device.Android)
                {
                    if (await DependencyService.Get<ICheckAndroidSDK>().SDKConfigration())
                    {
                        await Browser.OpenAsync(url, new BrowserLaunchOptions
                        {
                            LaunchMode = BrowserLaunchMode.SystemPreferred,
                            TitleMode = BrowserTitleMode.Show,
                            PreferredToolbarColor = Xamarin.Forms.Color.AliceBlue,
                            PreferredControlColor = Xamarin.Forms.Color.Violet
                        });
                    }
                }
                // The locals are cleared before returning; result is not among them, so the caller
                // still receives the PDF stream.
                document = null;
                section = null;
                paragraph = null;
                client = null;
                table = null;
                amountDue = null;
                logSection = null;
                url = null;
            }
            catch (Exception e)
            {
                // Any layout, parsing, conversion or save failure ends up here; it is written to
                // the console and reported to Segment_Analytics under this method and class name.
                Console.WriteLine("Pdf Creation Failed : " + e);
                Segment_Analytics.Segment_Exception(e.Message, e.StackTrace, "Print_InvoiceData", "Print_Invoice");
            }
            // Returned whether or not generation succeeded; it is empty when the failure happened
            // before the PDF was saved.
            return result;
        }
    }
}
