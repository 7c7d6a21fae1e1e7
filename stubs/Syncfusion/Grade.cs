// Stand-in de Syncfusion.Pdf.Grid: a grade de itens e de totais do PDF do pedido, desenhada pelo PDFsharp
// (colunas com largura, cabeçalho, linhas com fonte, cor e alinhamento por célula).
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf.Grid;

public enum PdfGridBuiltinStyle
{
    ListTable4Accent3
}

public class PdfGridColumn
{
    public float Width { get; set; }
}

public class PdfGridColumnCollection
{
    internal readonly List<PdfGridColumn> Colunas = new();

    public PdfGridColumn this[int index] => Colunas[index];

    public void Add(int count)
    {
        for (var i = 0; i < count; i++)
            Colunas.Add(new PdfGridColumn());
    }
}

public class PdfGridRowStyle
{
    public PdfBrush BackgroundBrush { get; set; }
    public PdfBrush TextBrush { get; set; }
    public PdfFont Font { get; set; }
}

public class PdfGridCellStyle
{
    public PdfFont Font { get; set; }
}

public class PdfGridCell
{
    public object Value { get; set; }
    public PdfStringFormat StringFormat { get; set; }
    public PdfGridCellStyle Style { get; } = new();
}

public class PdfGridCellCollection
{
    private readonly PdfGrid grade;
    private readonly Dictionary<int, PdfGridCell> celulas = new();

    internal PdfGridCellCollection(PdfGrid grade)
    {
        this.grade = grade;
    }

    public PdfGridCell this[int index]
    {
        get
        {
            if (index < 0 || index >= grade.Columns.Colunas.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            if (!celulas.TryGetValue(index, out var celula))
                celulas[index] = celula = new PdfGridCell();
            return celula;
        }
    }
}

public class PdfGridRow
{
    internal PdfGridRow(PdfGrid grade)
    {
        Cells = new PdfGridCellCollection(grade);
    }

    public PdfGridRowStyle Style { get; } = new();
    public PdfGridCellCollection Cells { get; }
}

public class PdfGridRowCollection
{
    private readonly PdfGrid grade;
    internal readonly List<PdfGridRow> Linhas = new();

    internal PdfGridRowCollection(PdfGrid grade)
    {
        this.grade = grade;
    }

    public PdfGridRow Add()
    {
        var linha = new PdfGridRow(grade);
        Linhas.Add(linha);
        return linha;
    }
}

public class PdfGridHeaderCollection
{
    private readonly PdfGrid grade;
    internal readonly List<PdfGridRow> Linhas = new();

    internal PdfGridHeaderCollection(PdfGrid grade)
    {
        this.grade = grade;
    }

    public PdfGridRow[] Add(int count)
    {
        var novas = Enumerable.Range(0, count).Select(_ => new PdfGridRow(grade)).ToArray();
        Linhas.AddRange(novas);
        return novas;
    }
}

public class PdfGridLayoutResult
{
    internal PdfGridLayoutResult(PdfPage page, RectangleF bounds)
    {
        Page = page;
        Bounds = bounds;
    }

    /// <summary>Página onde a grade terminou (aqui a grade não passa para outra página: é a mesma).</summary>
    public PdfPage Page { get; }
    public RectangleF Bounds { get; }
}

public class PdfGrid
{
    private const double Folga = 2;
    /// <summary>
    /// Set by ApplyBuiltinStyle for any style passed, since its argument is ignored; its only
    /// effect is a light gray fill on every other body row, starting with the first.
    /// </summary>
    private bool listrada;

    public PdfGrid()
    {
        Rows = new PdfGridRowCollection(this);
        Headers = new PdfGridHeaderCollection(this);
    }

    public PdfGridColumnCollection Columns { get; } = new();
    public PdfGridRowCollection Rows { get; }
    public PdfGridHeaderCollection Headers { get; }

    /// <summary>ListTable4Accent3: bordas finas cinza e linhas alternadas em cinza claro.</summary>
    public void ApplyBuiltinStyle(PdfGridBuiltinStyle gridStyle) => listrada = true;

    /// <summary>
    /// Unlike Syncfusion's PdfGrid, which by default carries rows that do not fit onto new pages,
    /// every row is drawn on this page, even past its bottom edge.
    /// </summary>
    public PdfGridLayoutResult Draw(PdfPage page, PointF location)
    {
        var grafico = page.Graphics.Grafico;
        var larguraLivre = page.GetClientSize().Width - location.X;
        var semLargura = Columns.Colunas.Count(c => c.Width <= 0);
        var larguras = Columns.Colunas.Select(c => c.Width > 0 ? c.Width
            : (larguraLivre - Columns.Colunas.Sum(x => x.Width)) / Math.Max(1, semLargura)).ToList();
        var borda = new XPen(XColors.Silver, 0.5);
        double y = location.Y;
        var linhas = Headers.Linhas.Select(l => (Linha: l, Cabecalho: true)).Concat(Rows.Linhas.Select(l => (Linha: l, Cabecalho: false)));
        var indice = 0;
        foreach (var (linha, cabecalho) in linhas)
        {
            var altura = Enumerable.Range(0, larguras.Count).Max(i => AlturaTexto(linha, i, larguras[i], grafico)) + 2 * Folga;
            double x = location.X;
            for (var i = 0; i < larguras.Count; i++)
            {
                var retangulo = new XRect(x, y, larguras[i], altura);
                var fundo = linha.Style.BackgroundBrush?.Pincel
                    ?? (listrada && !cabecalho && indice % 2 == 0 ? new XSolidBrush(XColor.FromArgb(235, 235, 235)) : null);
                if (fundo != null)
                    grafico.DrawRectangle(fundo, retangulo);
                grafico.DrawRectangle(borda, retangulo);
                var celula = linha.Cells[i];
                var texto = celula.Value?.ToString() ?? "";
                if (texto.Length > 0)
                {
                    var interno = new XRect(x + Folga, y + Folga, larguras[i] - 2 * Folga, altura - 2 * Folga);
                    new XTextFormatter(grafico) { Alignment = (celula.StringFormat ?? new PdfStringFormat()).Paragrafo }
                        .DrawString(texto, Fonte(linha, i), linha.Style.TextBrush?.Pincel ?? XBrushes.Black, interno, XStringFormats.TopLeft);
                }
                x += larguras[i];
            }
            y += altura;
            if (!cabecalho)
                indice++;
        }
        return new PdfGridLayoutResult(page, new RectangleF(location.X, location.Y, larguras.Sum(), (float)(y - location.Y)));
    }

    private static XFont Fonte(PdfGridRow linha, int coluna) =>
        PdfGraphics.Fonte(linha.Cells[coluna].Style.Font ?? linha.Style.Font ?? PdfTrueTypeFont.Primeira);

    /// <summary>Altura do texto da célula quebrado na largura da coluna.</summary>
    private static double AlturaTexto(PdfGridRow linha, int coluna, double largura, XGraphics grafico)
    {
        var fonte = Fonte(linha, coluna);
        var palavras = (linha.Cells[coluna].Value?.ToString() ?? "").Split(' ');
        var linhas = 1;
        var atual = "";
        foreach (var palavra in palavras)
        {
            var tentativa = atual.Length == 0 ? palavra : atual + " " + palavra;
            if (atual.Length > 0 && grafico.MeasureString(tentativa, fonte).Width > largura - 2 * Folga)
            {
                linhas++;
                atual = palavra;
            }
            else
                atual = tentativa;
        }
        return linhas * fonte.GetHeight();
    }
}
