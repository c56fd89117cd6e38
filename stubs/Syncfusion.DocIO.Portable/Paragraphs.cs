// Stand-in for Syncfusion's paragraphs, text ranges, pictures, shapes and styles: the text is kept, the formatting is only held.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syncfusion.Drawing;

namespace Syncfusion.DocIO.DLS
{
    public interface IWParagraph
    {
        WParagraphFormat ParagraphFormat { get; }

        IWTextRange AppendText(string text);

        IWPicture AppendPicture(Stream imageStream);

        Shape AppendShape(AutoShapeType type, float width, float height);

        void ApplyStyle(string styleName);
    }

    public class WParagraph : IWParagraph
    {
        // Text ranges and shapes in the order they were appended.
        readonly List<object> items = new List<object>();

        public WParagraphFormat ParagraphFormat { get; } = new WParagraphFormat();

        internal string StyleName { get; private set; }

        public IWTextRange AppendText(string text)
        {
            var range = new WTextRange { Text = text };
            items.Add(range);
            return range;
        }

        /// <summary>
        /// The stream is ignored and no image is read or kept; the library loads the picture from
        /// it, so nothing of the image reaches the PDF here.
        /// </summary>
        public IWPicture AppendPicture(Stream imageStream)
        {
            var picture = new WPicture();
            items.Add(picture);
            return picture;
        }

        public Shape AppendShape(AutoShapeType type, float width, float height)
        {
            var shape = new Shape(type, width, height);
            items.Add(shape);
            return shape;
        }

        /// <summary>
        /// Only records the name, with no lookup among the document's styles; the library links the
        /// paragraph to the document's style of that name and takes its formatting from it.
        /// </summary>
        public void ApplyStyle(string styleName)
        {
            StyleName = styleName;
        }

        // The paragraph's text (tabs as spaces) and then the text of the shapes in it.
        internal string Text
        {
            get { return string.Concat(items.OfType<WTextRange>().Select(range => range.Text)).Replace("\t", "    "); }
        }

        internal List<string> Lines()
        {
            var lines = Text.Replace("\r", string.Empty).Split('\n').ToList();
            foreach (var shape in items.OfType<Shape>())
            {
                lines.AddRange(shape.TextBody.Lines());
            }
            return lines;
        }
    }

    public class WParagraphFormat
    {
        public HorizontalAlignment HorizontalAlignment { get; set; }

        public OutlineLevel OutlineLevel { get; set; }

        public float LeftIndent { get; set; }

        public float RightIndent { get; set; }

        public float FirstLineIndent { get; set; }

        public float LineSpacing { get; set; }

        public LineSpacingRule LineSpacingRule { get; set; }

        public float BeforeSpacing { get; set; }

        public float AfterSpacing { get; set; }

        public TabCollection Tabs { get; } = new TabCollection();
    }

    // Tab stops are only held; the text keeps its tabs as spaces.
    public class TabCollection
    {
        /// <summary>
        /// Empty body: the position, justification and leader are dropped, whereas the library adds
        /// a tab stop to the collection.
        /// </summary>
        public void AddTab(float position, TabJustification justification, TabLeader leader)
        {
        }
    }

    public interface IWTextRange
    {
        WCharacterFormat CharacterFormat { get; }

        string Text { get; set; }
    }

    public class WTextRange : IWTextRange
    {
        public WCharacterFormat CharacterFormat { get; } = new WCharacterFormat();

        public string Text { get; set; }
    }

    public class WCharacterFormat
    {
        public float FontSize { get; set; }

        public string FontName { get; set; }

        public bool Bold { get; set; }

        public Color TextColor { get; set; }
    }

    public interface IWPicture
    {
        ShapeHorizontalAlignment HorizontalAlignment { get; set; }

        ShapeVerticalAlignment VerticalAlignment { get; set; }

        float HorizontalPosition { get; set; }

        HorizontalOrigin HorizontalOrigin { get; set; }

        VerticalOrigin VerticalOrigin { get; set; }

        float Height { get; set; }

        float Width { get; set; }

        TextWrappingStyle TextWrappingStyle { get; set; }
    }

    public class WPicture : IWPicture
    {
        public ShapeHorizontalAlignment HorizontalAlignment { get; set; }

        public ShapeVerticalAlignment VerticalAlignment { get; set; }

        public float HorizontalPosition { get; set; }

        public HorizontalOrigin HorizontalOrigin { get; set; }

        public VerticalOrigin VerticalOrigin { get; set; }

        public float Height { get; set; }

        public float Width { get; set; }

        public TextWrappingStyle TextWrappingStyle { get; set; }
    }

    public class Shape
    {
        internal Shape(AutoShapeType type, float width, float height)
        {
            AutoShapeType = type;
            Width = width;
            Height = height;
        }

        internal AutoShapeType AutoShapeType { get; }

        internal float Width { get; }

        internal float Height { get; }

        public float VerticalPosition { get; set; }

        public HorizontalOrigin HorizontalOrigin { get; set; }

        public VerticalOrigin VerticalOrigin { get; set; }

        public LineFormat LineFormat { get; } = new LineFormat();

        public FillFormat FillFormat { get; } = new FillFormat();

        public WrapFormat WrapFormat { get; } = new WrapFormat();

        public WTextBody TextBody { get; } = new WTextBody();
    }

    public class LineFormat
    {
        public LineDashing DashStyle { get; set; }

        public LineStyle Style { get; set; }

        public bool Line { get; set; }

        public Color Color { get; set; }
    }

    public class FillFormat
    {
        public bool Fill { get; set; }

        public Color Color { get; set; }
    }

    public class WrapFormat
    {
        public TextWrappingStyle TextWrappingStyle { get; set; }

        public TextWrappingType TextWrappingType { get; set; }
    }

    // The text inside a shape.
    public class WTextBody
    {
        readonly List<WParagraph> paragraphs = new List<WParagraph>();

        public IWParagraph AddParagraph()
        {
            var paragraph = new WParagraph();
            paragraphs.Add(paragraph);
            return paragraph;
        }

        internal List<string> Lines()
        {
            return paragraphs.SelectMany(paragraph => paragraph.Lines()).ToList();
        }
    }

    public interface IWParagraphStyle
    {
        string Name { get; }

        WCharacterFormat CharacterFormat { get; }

        WParagraphFormat ParagraphFormat { get; }
    }

    public class WParagraphStyle : IWParagraphStyle
    {
        internal WParagraphStyle(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public WCharacterFormat CharacterFormat { get; } = new WCharacterFormat();

        public WParagraphFormat ParagraphFormat { get; } = new WParagraphFormat();
    }
}
