using DalriFen.Modelos;
using DalriFen.Servicos;

namespace DalriFen.Tests;

/// <summary>
/// Regras de valores do pedido: total do item com desconto e truncamento, limites de preço,
/// percentual inverso e totais do pedido com desconto no valor total.
/// </summary>
public class RegrasPedidoTestes
{
    private readonly PedidoServico servico = new(null, null, null, null);

    private static PedidoItem Item(decimal preco) => new() { Codigo = "P1", QPedida = 1, VrUnit = preco, VrUnitTabela = preco, Valor = preco };

    [Fact]
    public void TotalDoItemAplicaODescontoNoPrecoETruncaOsValores()
    {
        var item = servico.RecalculaTotaisItem(Item(9.99m), 3, 9.99m, 7.5m);

        Assert.Equal(9.25m, item.VrUnit);
        Assert.Equal(27.75m, item.Valor);
        Assert.Equal(2.22m, item.Desconto);
        Assert.Equal(7.5m, item.DescontoPerc);
        Assert.False(servico.TemErros);
    }

    [Fact]
    public void PrecoForaDosLimitesDaTabelaNaoAlteraOItem()
    {
        var acimaDoMaximo = Item(10m);
        acimaDoMaximo.PrecoMaximo = 12m;
        servico.RecalculaTotaisItem(acimaDoMaximo, 2, 15m);
        Assert.Contains("preço máximo", servico.ExibeErros());
        Assert.Equal(10m, acimaDoMaximo.Valor);

        var abaixoDoMinimo = Item(10m);
        abaixoDoMinimo.PrecoMinimo = 9m;
        servico.RecalculaTotaisItem(abaixoDoMinimo, 2, 10m, 20m);
        Assert.Contains("preço minimo", servico.ExibeErros());
        Assert.Equal(10m, abaixoDoMinimo.Valor);
    }

    [Fact]
    public void PercentualInversoDaODescontoQueLevaDoPrecoOriginalAoAlterado()
    {
        Assert.Equal(10m, servico.CalculaPorcentagemInversa(10m, 9m));
        Assert.Equal(0m, servico.CalculaPorcentagemInversa(9m, 10m));
    }

    [Fact]
    public void DescontoNoValorTotalIncideSobreOsItensESeMantemAoRecalcular()
    {
        var pedido = new Pedido();
        pedido.AdicionaItem(servico.RecalculaTotaisItem(Item(10m), 3, 10m, 10m));
        pedido.AdicionaItem(servico.RecalculaTotaisItem(new PedidoItem { Codigo = "P2", VrUnitTabela = 5.55m }, 2, 5.55m));

        pedido.AdicionaDescontoValorTotal(5m);
        pedido.RecalculaTotais();

        Assert.Equal(38.10m, pedido.ValorMercadoria);
        Assert.Equal(3m, pedido.DescontosProdutos);
        Assert.Equal(1.90m, pedido.DescontoValorTotal);
        Assert.Equal(36.20m, pedido.Valor);
        Assert.Equal(5m, pedido.ItensTotal);
    }
}
