// Stand-in for the enumerations of Syncfusion's Word document library that the app sets.
namespace Syncfusion.DocIO
{
    public enum ShapeHorizontalAlignment
    {
        None,
        Left,
        Center,
        Right
    }

    public enum ShapeVerticalAlignment
    {
        None,
        Top,
        Center,
        Bottom
    }
}

namespace Syncfusion.DocIO.DLS
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }

    /// <summary>
    /// Only two heading levels here, so BodyText is 2; the library's enum has Level3 to Level9
    /// before BodyText, so cast values differ.
    /// </summary>
    public enum OutlineLevel
    {
        Level1,
        Level2,
        BodyText
    }

    public enum LineSpacingRule
    {
        AtLeast,
        Exactly,
        Multiple
    }

    public enum TabJustification
    {
        Left,
        Centered,
        Right
    }

    public enum TabLeader
    {
        NoLeader,
        Dotted,
        Hyphenated
    }

    public enum HorizontalOrigin
    {
        Margin,
        Page,
        Column
    }

    public enum VerticalOrigin
    {
        Margin,
        Page,
        Paragraph
    }

    public enum TextWrappingStyle
    {
        Inline,
        Square,
        InFrontOfText
    }

    public enum TextWrappingType
    {
        Both,
        Left,
        Right
    }

    public enum TableRowHeightType
    {
        AtLeast,
        Exactly
    }

    public enum CellMerge
    {
        None,
        Start,
        Continue
    }

    public enum AutoShapeType
    {
        Line,
        Rectangle
    }

    public enum LineDashing
    {
        Solid,
        Dash,
        Dot
    }

    public enum LineStyle
    {
        Single,
        Double,
        ThinThick
    }
}
