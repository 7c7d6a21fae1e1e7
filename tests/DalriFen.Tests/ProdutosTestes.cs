/*
 * Checks the product lists both from the menu and from the item picker of a new order. In the
 * picker, prices follow the chosen client's table and stock limits what can be chosen. Grouping by
 * category or brand is set on the Regras page.
 */
using System.Text.RegularExpressions;
using DalriFen.Tests.Apoio;

namespace DalriFen.Tests;

/// <summary>Produtos: lista, pesquisa e tabela de preço (J8), agrupamento, detalhes (J9) e escolha no pedido.</summary>
public class ProdutosTestes
{
    /// <summary>
    /// Starts a new order, picks the client at the given index and returns the product picker
    /// screen.
    /// </summary>
    private static string ItensDoPedidoDoCliente(AppEmTeste app, int cliente)
    {
        app.Comando("vai Novo Pedido");
        app.Comando("toque CmEscolherCliente");
        app.Comando($"escolha CmListaClientes {cliente}");
        return app.Comando("toque CmEscolherItens");
    }

    [Fact]
    public void ListaOsProdutosComOsPrecosDaTabelaDoCliente()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);

        var tabela2 = ItensDoPedidoDoCliente(app, 1);
        // Client 1's table prices P001 at 50.49, and the first page ends at index 4.
        Assert.Contains("0) P001 | Martelo de unha 27mm | R$ 50.49 | Forte | Ferramentas | Estoque: 25", tabela2);
        Assert.Contains("4) P005 |", tabela2);
        Assert.DoesNotContain("P006", tabela2);

        var mais = app.Comando("toque Carregar mais");
        Assert.Contains("5) P006 | Selador acrílico 18L | R$ 174.90 | Forte | Tintas | Estoque: 0", mais);
        Assert.Contains("6) P007 |", mais);

        var pesquisa = app.Comando("digite 1 Selador");
        Assert.Contains("0) P006 |", pesquisa);
        Assert.DoesNotContain("P001", pesquisa);

        app.Comando("volta");
        app.Comando("toque CmEscolherCliente");
        app.Comando("escolha CmListaClientes 0");
        // After switching to client 0, the same product shows 45.90.
        Assert.Contains("0) P001 | Martelo de unha 27mm | R$ 45.90 |", app.Comando("toque CmEscolherItens"));
    }

    [Fact]
    public void AgrupaOsProdutosPorCategoriaEPorMarca()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        app.Comando("vai Regras");
        // Option 1 groups by category, and option 2 below groups by brand.
        app.Comando("escolha CmAgruparListaProduto 1");
        app.Comando("toque CmGravar");

        var categorias = app.Comando("vai Lista Produtos");
        Assert.Contains("▸ Ferramentas (6)", categorias);
        Assert.Contains("▸ Tintas (8)", categorias);
        // Grouped lists show no Carregar mais button.
        Assert.DoesNotContain("[Carregar mais]", categorias);

        app.Comando("vai Regras");
        app.Comando("escolha CmAgruparListaProduto 2");
        app.Comando("toque CmGravar");
        var marcas = ItensDoPedidoDoCliente(app, 1);
        Assert.Contains("▸ Cor Viva (3)", marcas);
        Assert.Contains("▸ Forte (4)", marcas);
    }

    [Fact]
    public void AbreOProdutoComEstoqueEImagem()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        app.Comando("vai Lista Produtos");

        var produto = app.Comando("escolha CmListaProdutos 0");
        Assert.Contains("=== Martelo de unha 27mm [ProdutoEdicaoPage] ===", produto);
        Assert.Contains("Estoque: 25 UN", produto);
        // The screen names the image path, and that file must exist on disk.
        var imagem = Regex.Match(produto, @"\[imagem: (.+)\]").Groups[1].Value;
        Assert.True(File.Exists(imagem), imagem);
        Assert.EndsWith("p001-martelo.png", imagem);
    }

    [Fact]
    public void EscolheOProdutoDoPedidoSoComEstoque()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        ItensDoPedidoDoCliente(app, 1);
        // P006, which has no stock, sits at index 5 on the second page.
        app.Comando("toque Carregar mais");

        var semEstoque = app.Comando("escolha CmListaProdutos 5");
        Assert.Contains("Produto sem estoque.", semEstoque);
        // The refusal keeps the picker open instead of moving to the item page.
        Assert.DoesNotContain("-> PedidoItemEdicaoPage", semEstoque);

        Assert.Contains("-> PedidoItemEdicaoPage", app.Comando("escolha CmListaProdutos 0"));
    }
}
