// Stand-in for Syncfusion's WordDocument and its sections: an ordered list of paragraphs and tables per section, whose text the renderer reads.
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Drawing;

namespace Syncfusion.DocIO.DLS
{
    public class WordDocument
    {
        readonly List<WSection> sections = new List<WSection>();
        readonly List<WParagraphStyle> styles = new List<WParagraphStyle>();

        // A document with one empty section, ready to write into.
        public void EnsureMinimal()
        {
            if (sections.Count == 0)
            {
                AddSection();
            }
        }

        public WSection LastSection
        {
            get { return sections.LastOrDefault(); }
        }

        public IWSection AddSection()
        {
            var section = new WSection();
            sections.Add(section);
            return section;
        }

        public IWParagraphStyle AddParagraphStyle(string name)
        {
            var style = new WParagraphStyle(name);
            styles.Add(style);
            return style;
        }

        // The text of each section, line by line (a section starts a new page).
        internal List<List<string>> SectionLines()
        {
            return sections.Select(section => section.Lines()).ToList();
        }
    }

    public interface IWSection
    {
        WPageSetup PageSetup { get; }

        IWParagraph AddParagraph();

        IWTable AddTable();
    }

    public class WSection : IWSection
    {
        // Paragraphs and tables in the order they were added.
        readonly List<object> body = new List<object>();

        public WPageSetup PageSetup { get; } = new WPageSetup();

        public IWParagraph AddParagraph()
        {
            var paragraph = new WParagraph();
            body.Add(paragraph);
            return paragraph;
        }

        public IWTable AddTable()
        {
            var table = new WTable();
            body.Add(table);
            return table;
        }

        internal List<string> Lines()
        {
            var lines = new List<string>();
            foreach (var item in body)
            {
                if (item is WParagraph paragraph)
                {
                    lines.AddRange(paragraph.Lines());
                }
                else if (item is WTable table)
                {
                    lines.AddRange(table.Lines());
                }
            }
            return lines;
        }
    }

    public class WPageSetup
    {
        public MarginsF Margins { get; } = new MarginsF();

        public SizeF PageSize { get; set; } = Syncfusion.DocIO.DLS.PageSize.Letter;
    }

    public class MarginsF
    {
        public float All { get; set; }
    }

    public static class PageSize
    {
        public static readonly SizeF A4 = new SizeF(595.3f, 841.9f);

        internal static readonly SizeF Letter = new SizeF(612f, 792f);
    }
}
