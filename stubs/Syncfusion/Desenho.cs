// Stand-in de Syncfusion.Drawing: pontos, tamanhos, retângulos e cores usados pelo PDF do pedido.
namespace Syncfusion.Drawing;

public struct PointF
{
    public PointF(float x, float y)
    {
        X = x;
        Y = y;
    }

    public float X { get; set; }
    public float Y { get; set; }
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

public struct RectangleF
{
    public RectangleF(float x, float y, float width, float height)
    {
        X = x;
        Y = y;
        Width = width;
        Height = height;
    }

    public RectangleF(PointF location, SizeF size) : this(location.X, location.Y, size.Width, size.Height)
    {
    }

    public float X { get; set; }
    public float Y { get; set; }
    public float Width { get; set; }
    public float Height { get; set; }
    public float Bottom => Y + Height;
}

/// <summary>
/// Only White and Black are named here, while Syncfusion's Color offers many more named colors.
/// </summary>
public readonly struct Color
{
    private Color(int a, int r, int g, int b)
    {
        A = (byte)a;
        R = (byte)r;
        G = (byte)g;
        B = (byte)b;
    }

    public byte A { get; }
    public byte R { get; }
    public byte G { get; }
    public byte B { get; }

    public static Color White => new(255, 255, 255, 255);
    public static Color Black => new(255, 0, 0, 0);

    public static Color FromArgb(int alpha, int red, int green, int blue) => new(alpha, red, green, blue);
}
