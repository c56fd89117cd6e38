// Stand-in for Syncfusion's PdfDocument: pages of text lines, saved as a plain PDF (A4, Helvetica 9 pt, uncompressed, so its text can be read back).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Syncfusion.Pdf
{
    public class PdfDocument
    {
        /// <summary>
        /// A fixed grid of lines, with Wrap cutting a long line every 110 characters even mid-word;
        /// the library's converter lays text out by the Word fonts, sizes and indents instead.
        /// </summary>
        const int LinesPerPage = 68;
        const int CharactersPerLine = 110;

        readonly List<List<string>> pages = new List<List<string>>();
        bool closed;

        // Adds the lines on new pages: long lines are wrapped, a full page goes on to the next.
        internal void AddSection(IEnumerable<string> lines)
        {
            var page = new List<string>();
            pages.Add(page);
            foreach (var line in lines.SelectMany(Wrap))
            {
                if (page.Count == LinesPerPage)
                {
                    page = new List<string>();
                    pages.Add(page);
                }
                page.Add(line);
            }
        }

        public void Save(Stream stream)
        {
            if (closed)
            {
                throw new InvalidOperationException("The document is closed.");
            }
            var bytes = Build();
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Here closing only sets the flag and, when completely is true, empties the pages; the
        /// library's Close(true) also releases the document's resources.
        /// </summary>
        public void Close(bool completely)
        {
            closed = true;
            if (completely)
            {
                pages.Clear();
            }
        }

        static IEnumerable<string> Wrap(string line)
        {
            if (line.Length <= CharactersPerLine)
            {
                yield return line;
                yield break;
            }
            for (int start = 0; start < line.Length; start += CharactersPerLine)
            {
                yield return line.Substring(start, Math.Min(CharactersPerLine, line.Length - start));
            }
        }

        // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content stream per page.
        byte[] Build()
        {
            var pageList = pages.Count == 0 ? new List<List<string>> { new List<string>() } : pages;
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pageList.Select((page, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pageList.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            for (int i = 0; i < pageList.Count; i++)
            {
                var content = new StringBuilder("BT /F1 9 Tf 11 TL 40 802 Td\n");
                foreach (var line in pageList[i])
                {
                    content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
                }
                content.Append("ET");
                string stream = content.ToString();
                // Every page gets an A4 MediaBox whatever the section's PageSetup says, unlike the
                // library's converter, which keeps the Word page size and margins.
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + Encoding.ASCII.GetByteCount(stream) + " >>\nstream\n" + stream + "\nendstream");
            }

            var output = new MemoryStream();
            var offsets = new List<long>();
            Write(output, "%PDF-1.4\n");
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(output.Length);
                Write(output, (i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            long xref = output.Length;
            var table = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (var offset in offsets)
            {
                table.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            }
            table.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            Write(output, table.ToString());
            return output.ToArray();
        }

        // PDF string: backslash, parentheses escaped; characters outside printable ASCII become '?'.
        static string Escape(string text)
        {
            var escaped = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '\\' || c == '(' || c == ')')
                {
                    escaped.Append('\\').Append(c);
                }
                else if (c < 32 || c > 126)
                {
                    escaped.Append('?');
                }
                else
                {
                    escaped.Append(c);
                }
            }
            return escaped.ToString();
        }

        static void Write(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
