// Stand-in for Syncfusion's tables, rows and cells: each row becomes one line of its cells' text.
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Drawing;

namespace Syncfusion.DocIO.DLS
{
    public interface IWTable
    {
        RowFormat TableFormat { get; }

        WTableRow AddRow();

        WTableRow AddRow(bool isCopyFormat, bool autoPopulateCells);
    }

    public class WTable : IWTable
    {
        readonly List<WTableRow> rows = new List<WTableRow>();

        public RowFormat TableFormat { get; } = new RowFormat();

        // As many empty cells as the row before.
        public WTableRow AddRow()
        {
            return AddRow(true, true);
        }

        /// <summary>
        /// isCopyFormat is ignored, so the new row takes no format from the previous row, unlike
        /// the library; only the cell count is copied, and only when autoPopulateCells is true and
        /// a row already exists.
        /// </summary>
        public WTableRow AddRow(bool isCopyFormat, bool autoPopulateCells)
        {
            var row = new WTableRow();
            var previous = rows.LastOrDefault();
            if (previous != null && autoPopulateCells)
            {
                for (int i = 0; i < previous.Cells.Count; i++)
                {
                    row.AddCell();
                }
            }
            rows.Add(row);
            return row;
        }

        // Cells joined by " | "; a cell merged into the one before it and empty is left out.
        internal List<string> Lines()
        {
            return rows.Select(row => string.Join(" | ", row.Cells
                .Where(cell => !(cell.CellFormat.HorizontalMerge == CellMerge.Continue && string.IsNullOrWhiteSpace(cell.Text)))
                .Select(cell => cell.Text))).ToList();
        }
    }

    public class WTableRow
    {
        internal List<WTableCell> Cells { get; } = new List<WTableCell>();

        public bool IsHeader { get; set; }

        public RowFormat RowFormat { get; } = new RowFormat();

        public TableRowHeightType HeightType { get; set; }

        public WTableCell AddCell()
        {
            var cell = new WTableCell();
            Cells.Add(cell);
            return cell;
        }
    }

    public class WTableCell
    {
        readonly List<WParagraph> paragraphs = new List<WParagraph>();

        public float Width { get; set; }

        public CellFormat CellFormat { get; } = new CellFormat();

        public IWParagraph AddParagraph()
        {
            var paragraph = new WParagraph();
            paragraphs.Add(paragraph);
            return paragraph;
        }

        internal string Text
        {
            get { return string.Join(" ", paragraphs.Select(paragraph => paragraph.Text.Replace("\n", " ").Trim())).Trim(); }
        }
    }

    public class RowFormat
    {
        public float LeftIndent { get; set; }

        public Color BackColor { get; set; }

        public Paddings Paddings { get; } = new Paddings();
    }

    public class Paddings
    {
        public float Top { get; set; }

        public float Left { get; set; }

        public float Right { get; set; }

        public float Bottom { get; set; }
    }

    public class CellFormat
    {
        public CellMerge HorizontalMerge { get; set; }
    }
}
