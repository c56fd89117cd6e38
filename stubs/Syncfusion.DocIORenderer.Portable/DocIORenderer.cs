// Stand-in for Syncfusion's DocIORenderer: converts a WordDocument to a PdfDocument, each section's text lines from a new page.
using System;
using Syncfusion.DocIO.DLS;
using Syncfusion.Pdf;

namespace Syncfusion.DocIORenderer
{
    public class DocIORenderer : IDisposable
    {
        public PdfDocument ConvertToPDF(WordDocument document)
        {
            var pdf = new PdfDocument();
            foreach (var lines in document.SectionLines())
            {
                pdf.AddSection(lines);
            }
            return pdf;
        }

        public void Dispose()
        {
        }
    }
}
