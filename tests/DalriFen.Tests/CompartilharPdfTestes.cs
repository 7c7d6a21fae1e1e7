/*
 * Saves an order as a PDF through the order options and checks its text. The text is extracted
 * with the external pdftotext tool, which must be on the PATH.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using DalriFen.Tests.Apoio;

namespace DalriFen.Tests;

/// <summary>Compartilhar o pedido em PDF (J17).</summary>
public class CompartilharPdfTestes
{
    [Fact]
    public void CompartilharGravaOPdfDoPedidoEOAbre()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        // Client index 3 is Casa das Tintas, and product 3 at quantity 2 gives the 579.80 checked
        // below, which is 2 × 289.90.
        TelaPedido.CriaEGrava(app, 3, 3, "2");
        TelaPedido.Abre(app);

        var tela = TelaPedido.Opcao(app, "5");
        var arquivo = Regex.Match(tela, @"abrir: (.+pedido-1\.pdf)").Groups[1].Value;
        Assert.StartsWith(Path.Combine(app.Pasta, "android"), arquivo);

        var texto = Texto(arquivo);
        Assert.Contains("PEDIDO Nº 1", texto);
        Assert.Contains("Casa das Tintas Ltda", texto);
        Assert.Contains("Tinta acrílica branca 18L", texto);
        Assert.Contains("579.80", texto);
        Assert.DoesNotContain("Tel.: )", texto);
    }

    private static string Texto(string pdf)
    {
        var processo = Process.Start(new ProcessStartInfo("pdftotext", $"-layout \"{pdf}\" -") { RedirectStandardOutput = true });
        // Standard output is read to its end before WaitForExit, so a full pipe cannot stall the
        // child process.
        var texto = processo.StandardOutput.ReadToEnd();
        processo.WaitForExit();
        return texto;
    }
}
