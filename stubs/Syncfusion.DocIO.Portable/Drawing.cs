// Stand-in for Syncfusion.Drawing's Color and SizeF, as the document library uses them.
namespace Syncfusion.Drawing
{
    /// <summary>
    /// Only three named colors and no conversions here; the library's Color has many more.
    /// </summary>
    public struct Color
    {
        public Color(byte a, byte r, byte g, byte b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        public byte A { get; }

        public byte R { get; }

        public byte G { get; }

        public byte B { get; }

        public static Color White { get; } = new Color(255, 255, 255, 255);

        public static Color LightGray { get; } = new Color(255, 211, 211, 211);

        public static Color DarkGray { get; } = new Color(255, 169, 169, 169);
    }

    public struct SizeF
    {
        public SizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; set; }

        public float Height { get; set; }
    }
}
