// Stand-in de Syncfusion.Pdf / Syncfusion.Pdf.Graphics: os membros que o PedidoPdfServico chama, desenhando de verdade
// pelo PDFsharp (página A4 com margens de 40 pt, coordenadas da área útil como na Syncfusion). Sem licença válida
// (Syncfusion.Licensing sempre recusa) cada página sai com a linha de documento não licenciado.
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Fonts;
using Syncfusion.Drawing;
using Syncfusion.Licensing;

namespace Syncfusion.Pdf
{
    using Syncfusion.Pdf.Graphics;

    public class PdfDocument
    {
        internal const float Margem = 40;
        private readonly PdfSharp.Pdf.PdfDocument documento = new();

        public PdfDocument()
        {
            Pages = new PdfPageCollection(this);
        }

        public PdfPageCollection Pages { get; }

        internal PdfPage NovaPagina() => new(documento.AddPage());

        public void Save(Stream stream)
        {
            foreach (var pagina in Pages.Paginas)
            {
                if (!SyncfusionLicenseProvider.Licenciado && PdfTrueTypeFont.Primeira is PdfTrueTypeFont fonte)
                    pagina.Graphics.Grafico.DrawString("Documento gerado sem licença válida da Syncfusion (não licenciado).",
                        fonte.Fonte(6), XBrushes.Gray, new XPoint(0, pagina.GetClientSize().Height + Margem / 2));
                pagina.Graphics.Grafico.Dispose();
            }
            documento.Save(stream, false);
        }
    }

    public class PdfPageCollection
    {
        private readonly PdfDocument documento;
        internal readonly List<PdfPage> Paginas = new();

        internal PdfPageCollection(PdfDocument documento)
        {
            this.documento = documento;
        }

        public PdfPage Add()
        {
            var pagina = documento.NovaPagina();
            Paginas.Add(pagina);
            return pagina;
        }
    }

    public class PdfPage
    {
        private readonly PdfSharp.Pdf.PdfPage pagina;

        internal PdfPage(PdfSharp.Pdf.PdfPage pagina)
        {
            this.pagina = pagina;
            var grafico = XGraphics.FromPdfPage(pagina);
            grafico.TranslateTransform(PdfDocument.Margem, PdfDocument.Margem);
            Graphics = new PdfGraphics(grafico);
        }

        public PdfGraphics Graphics { get; }

        public SizeF GetClientSize() => new((float)pagina.Width.Point - 2 * PdfDocument.Margem, (float)pagina.Height.Point - 2 * PdfDocument.Margem);
    }
}

namespace Syncfusion.Pdf.Graphics
{
    public enum PdfFontStyle
    {
        Regular = 0,
        Bold = 1
    }

    public enum PdfTextAlignment
    {
        Left,
        Center,
        Right
    }

    public enum PdfVerticalAlignment
    {
        Top,
        Middle,
        Bottom
    }

    public enum PdfWordWrapType
    {
        None,
        WordOnly
    }

    public struct PdfColor
    {
        private readonly Color cor;

        public PdfColor(Color color)
        {
            cor = color;
        }

        public int ToArgb() => cor.A << 24 | cor.R << 16 | cor.G << 8 | cor.B;

        internal XColor Cor => XColor.FromArgb(cor.A, cor.R, cor.G, cor.B);
    }

    public abstract class PdfBrush
    {
        internal abstract XBrush Pincel { get; }
        internal abstract XColor Cor { get; }
    }

    public class PdfSolidBrush : PdfBrush
    {
        private readonly PdfColor cor;

        public PdfSolidBrush(PdfColor color)
        {
            cor = color;
        }

        internal override XBrush Pincel => new XSolidBrush(cor.Cor);
        internal override XColor Cor => cor.Cor;
    }

    public class PdfPen
    {
        public PdfPen(PdfColor color)
        {
            Caneta = new XPen(color.Cor, 1);
        }

        public PdfPen(PdfBrush brush, float width)
        {
            Caneta = new XPen(brush.Cor, width);
        }

        internal XPen Caneta { get; }
    }

    public class PdfStringFormat
    {
        public PdfStringFormat()
        {
        }

        public PdfStringFormat(PdfTextAlignment alignment, PdfVerticalAlignment lineAlignment)
        {
            Alignment = alignment;
            LineAlignment = lineAlignment;
        }

        public PdfTextAlignment Alignment { get; set; }
        public PdfVerticalAlignment LineAlignment { get; set; }
        /// <summary>
        /// LineSpacing, WordWrap and CharacterSpacing are only stored here, and no drawing code in
        /// this stub reads them. Syncfusion, by contrast, applies them when it lays out text.
        /// </summary>
        public float LineSpacing { get; set; }
        public PdfWordWrapType WordWrap { get; set; }
        public float CharacterSpacing { get; set; }

        internal XParagraphAlignment Paragrafo => Alignment switch
        {
            PdfTextAlignment.Center => XParagraphAlignment.Center,
            PdfTextAlignment.Right => XParagraphAlignment.Right,
            _ => XParagraphAlignment.Left
        };

        internal XStringFormat Formato => new()
        {
            Alignment = Alignment switch
            {
                PdfTextAlignment.Center => XStringAlignment.Center,
                PdfTextAlignment.Right => XStringAlignment.Far,
                _ => XStringAlignment.Near
            },
            LineAlignment = LineAlignment switch
            {
                PdfVerticalAlignment.Middle => XLineAlignment.Center,
                PdfVerticalAlignment.Bottom => XLineAlignment.Far,
                _ => XLineAlignment.Near
            }
        };
    }

    public abstract class PdfFont
    {
        public abstract float Height { get; }

        public abstract SizeF MeasureString(string text);
    }

    /// <summary>Fonte TrueType lida do stream (a do app é embutida); servida ao PDFsharp por um resolvedor próprio.</summary>
    public class PdfTrueTypeFont : PdfFont
    {
        private static readonly Resolvedor resolvedor = new();
        private static readonly XGraphics medidor;
        private readonly XFont fonte;
        private readonly string familia;

        static PdfTrueTypeFont()
        {
            GlobalFontSettings.FontResolver = resolvedor;
            medidor = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
        }

        public PdfTrueTypeFont(Stream fontStream, float size, PdfFontStyle style)
        {
            if (fontStream.CanSeek)
                fontStream.Position = 0;
            using var bytes = new MemoryStream();
            fontStream.CopyTo(bytes);
            familia = resolvedor.Registra(bytes.ToArray());
            fonte = new XFont(familia, size, style == PdfFontStyle.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
            Primeira ??= this;
        }

        internal static PdfTrueTypeFont Primeira { get; private set; }

        internal XFont Xfonte => fonte;

        public override float Height => (float)fonte.GetHeight();

        public override SizeF MeasureString(string text)
        {
            var tamanho = medidor.MeasureString(text ?? "", fonte);
            return new SizeF((float)tamanho.Width, (float)tamanho.Height);
        }

        internal XFont Fonte(double tamanho) => new(familia, tamanho);

        private sealed class Resolvedor : IFontResolver
        {
            private readonly Dictionary<string, byte[]> fontes = new();

            public string Registra(byte[] dados)
            {
                lock (fontes)
                {
                    var existente = fontes.FirstOrDefault(f => f.Value.AsSpan().SequenceEqual(dados)).Key;
                    if (existente != null)
                        return existente;
                    var nome = $"Fonte{fontes.Count}";
                    fontes[nome] = dados;
                    return nome;
                }
            }

            public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) =>
                new(familyName, bold, italic);

            public byte[] GetFont(string faceName)
            {
                lock (fontes)
                    return fontes[faceName];
            }
        }
    }

    public class PdfGraphics
    {
        internal PdfGraphics(XGraphics grafico)
        {
            Grafico = grafico;
        }

        internal XGraphics Grafico { get; }

        public void DrawLine(PdfPen pen, PointF point1, PointF point2) =>
            Grafico.DrawLine(pen.Caneta, point1.X, point1.Y, point2.X, point2.Y);

        public void DrawRectangle(PdfPen pen, RectangleF rectangle) =>
            Grafico.DrawRectangle(pen.Caneta, Retangulo(rectangle));

        public void DrawRectangle(PdfBrush brush, RectangleF rectangle) =>
            Grafico.DrawRectangle(brush.Pincel, Retangulo(rectangle));

        /// <summary>Texto ancorado no ponto (à esquerda, centrado ou à direita dele e acima, no meio ou abaixo, conforme o formato).</summary>
        public void DrawString(string s, PdfFont font, PdfBrush brush, PointF point, PdfStringFormat format) =>
            Grafico.DrawString(s ?? "", Fonte(font), brush.Pincel, new XPoint(point.X, point.Y), (format ?? new PdfStringFormat()).Formato);

        /// <summary>Texto dentro do retângulo, quebrando as linhas quando não cabe numa só.</summary>
        public void DrawString(string s, PdfFont font, PdfBrush brush, RectangleF layoutRectangle, PdfStringFormat format)
        {
            format ??= new PdfStringFormat();
            var retangulo = Retangulo(layoutRectangle);
            // When the text needs wrapping, it goes through XTextFormatter anchored at the
            // top-left. The horizontal alignment is kept through Paragrafo, but the vertical
            // LineAlignment is dropped, so the wrapped text always starts at the top of the
            // rectangle. Syncfusion, by contrast, also aligns wrapped text vertically.
            if (font.MeasureString(s).Width <= layoutRectangle.Width)
                Grafico.DrawString(s ?? "", Fonte(font), brush.Pincel, retangulo, format.Formato);
            else
                new XTextFormatter(Grafico) { Alignment = format.Paragrafo }.DrawString(s ?? "", Fonte(font), brush.Pincel, retangulo, XStringFormats.TopLeft);
        }

        /// <summary>
        /// Only PdfTrueTypeFont can be drawn here, because the cast throws InvalidCastException for
        /// any other PdfFont subclass. Syncfusion's drawing methods accept any PdfFont.
        /// </summary>
        internal static XFont Fonte(PdfFont fonte) => ((PdfTrueTypeFont)fonte).Xfonte;

        internal static XRect Retangulo(RectangleF r) => new(r.X, r.Y, r.Width, r.Height);
    }
}
