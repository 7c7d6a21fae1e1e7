/*
 * Unit tests of the order arithmetic in PedidoServico and Pedido, with no app or database. Item
 * builds a one-unit line whose prices and value all equal the given price. RecalculaTotaisItem
 * then takes the item, a quantity, a price and an optional discount percent, and returns the
 * updated line.
 */
using DalriFen.Modelos;
using DalriFen.Modelos.@base;
using DalriFen.Modelos.Configuracoes;
using DalriFen.Servicos;

namespace DalriFen.Tests;

/// <summary>
/// Regras de valores do pedido: total do item com desconto e truncamento, limites de preço,
/// percentual inverso, totais do pedido com desconto no valor total, itens inválidos e padrões do pedido.
/// </summary>
public class RegrasPedidoTestes
{
    /// <summary>
    /// Built with null for all four arguments. xUnit creates a new instance for each test, so
    /// errors collected in one test do not reach another.
    /// </summary>
    private readonly PedidoServico servico = new(null, null, null, null);

    private static PedidoItem Item(decimal preco) => new() { Codigo = "P1", QPedida = 1, VrUnit = preco, VrUnitTabela = preco, Valor = preco };

    [Fact]
    public void TotalDoItemAplicaODescontoNoPrecoETruncaOsValores()
    {
        var item = servico.RecalculaTotaisItem(Item(9.99m), 3, 9.99m, 7.5m);

        // The figures match a per-unit discount of 9.99 × 7.5% = 0.74925, cut to 0.74. That gives
        // 9.25 each, 27.75 for three and 2.22 of discount.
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
        // A price of 15, above the maximum of 12, is rejected and the value stays at 10.
        servico.RecalculaTotaisItem(acimaDoMaximo, 2, 15m);
        Assert.Contains("preço máximo", servico.ExibeErros());
        Assert.Equal(10m, acimaDoMaximo.Valor);

        var abaixoDoMinimo = Item(10m);
        abaixoDoMinimo.PrecoMinimo = 9m;
        // 20% off 10 gives 8, which is below the minimum of 9.
        servico.RecalculaTotaisItem(abaixoDoMinimo, 2, 10m, 20m);
        Assert.Contains("preço minimo", servico.ExibeErros());
        Assert.Equal(10m, abaixoDoMinimo.Valor);
    }

    [Fact]
    public void PercentualInversoDaODescontoQueLevaDoPrecoOriginalAoAlterado()
    {
        // Going from 10 to 9 is a 10% discount, while a rise from 9 to 10 gives 0 rather than a
        // negative percent.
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

        // The items are 3 × 10 less 10% = 27 and 2 × 5.55 = 11.10, so 38.10 in all. 5% of that is
        // 1.905, kept as 1.90, which leaves 36.20, and 5 is the total quantity.
        Assert.Equal(38.10m, pedido.ValorMercadoria);
        Assert.Equal(3m, pedido.DescontosProdutos);
        Assert.Equal(1.90m, pedido.DescontoValorTotal);
        Assert.Equal(36.20m, pedido.Valor);
        Assert.Equal(5m, pedido.ItensTotal);
    }

    [Fact]
    public void ItemComQuantidadeZeroNaoEntraNosTotaisNemDeixaOPedidoValido()
    {
        var pedido = new Pedido
        {
            Destinatario = new Cliente { Codigo = "C001" },
            Emissor = new Empresa { CPFCNPJ = "12345678000199" },
            Pagamento = new CondicaoPagamento { Codigo = "001" },
            EnderecoEntrega = new Endereco { Codigo = "EC101" },
            Vendedor = new CodigoNomeDescricao("V01", "Vendedor", null)
        };
        pedido.AdicionaItem(servico.RecalculaTotaisItem(Item(10m), 2, 10m));
        var semQuantidade = new PedidoItem { Codigo = "P2", VrUnit = 5m, VrUnitTabela = 5m, Valor = 5m, Desconto = 1m };
        pedido.AdicionaItem(semQuantidade);

        // The item without QPedida makes the order invalid even though every header field is set.
        Assert.False(pedido.Valido());
        Assert.Contains("Quantidade não pode ser zero.", pedido.ExibeErros());

        pedido.RemoveItem(semQuantidade);
        // After the removal only 2 × 10 counts, and the 1 of discount from the removed line is
        // gone.
        Assert.Equal(20m, pedido.Valor);
        Assert.Equal(0m, pedido.DescontosProdutos);
        Assert.Equal(2m, pedido.ItensTotal);
    }

    [Fact]
    public void PedidoSemCondicaoDePagamentoRecebeAPadrao()
    {
        var pedido = new Pedido();
        pedido.ConsisteValoresInserePadroes(servico.DiasPrevisaoEntregaPadrao(), servico.TransportadoraPadrao(), servico.CIFFOBPadrao(),
            new CondicaoPagamento { Codigo = "001", Nome = "À vista" });

        Assert.Equal("001", pedido.PagamentoCodigo);
    }

    [Fact]
    public void ValoresIguaisComoObjetoNaoSaoDiferentes()
    {
        var pedido = new Pedido();
        // The boxed arguments are separate objects, so the comparison must be by value and not by
        // reference.
        Assert.False(pedido.ValoresDiferentes((object)1.5m, (object)1.5m, "Valor", "teste"));
        Assert.False(pedido.ValoresDiferentes((object)new DateTime(2026, 12, 11), (object)new DateTime(2026, 12, 11), "Data", "teste"));
        Assert.True(pedido.ValoresDiferentes((object)"A", (object)"B", "Status", "teste"));
    }
}
