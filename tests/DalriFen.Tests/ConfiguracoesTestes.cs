/*
 * Covers the settings pages of a synchronized app. These are the list rules, which must survive
 * both a synchronization and a restart, the records, company, vendor and start pages, clearing and
 * restoring data, and the WinUI order page chosen through MAUI_PLATAFORMA.
 */
using System.Text.RegularExpressions;
using DalriFen.Tests.Apoio;

namespace DalriFen.Tests;

/// <summary>Regras (J18), registros (J19), vendedor (J20), empresa (J21), limpeza e restauração (J22),
/// início (J24) e a variante Windows.</summary>
public class ConfiguracoesTestes
{
    [Fact]
    public void RegrasDasListasFicamGravadasResistemASincronizacaoEValemNasListas()
    {
        using var erp = new ErpEmTeste();
        string pasta;
        using (var app = AppEmTeste.Sincronizado(erp))
        {
            pasta = app.Pasta;
            Assert.Contains("Produto pela tabela do cliente: S", app.Comando("vai Regras"));
            // Grouping option 1 is stored as C, and the product list is set to two items per page.
            app.Comando("escolha CmAgruparListaCliente 1");
            app.Comando("digite CmItensListaProdutos 2");
            Assert.Contains("Configurações gravadas.", app.Comando("toque CmGravar"));
            // Synchronizing afterwards must not overwrite the saved rules, and the query reads the
            // row for the company's CNPJ.
            app.Comando("vai Sincronização");
            Assert.Equal("C|2", app.Consulta("select AgruparListaCliente || '|' || ItensListaProdutos from Configuracoes where EmpresaCNPJ = '12345678000199'"));
        }

        using var reaberto = new AppEmTeste(pasta);
        // A new instance on the same folder applies the rules: clients are grouped by city and
        // products show two per page, at indices 0 and 1.
        Assert.Contains("▸ Caxias do Sul (4)", reaberto.Comando("vai Lista Clientes"));
        var produtos = reaberto.Comando("vai Lista Produtos");
        Assert.Contains("1) P001 |", produtos);
        Assert.DoesNotContain("2) ", produtos);
    }

    [Fact]
    public void PaginasMostramRegistrosEmpresaVendedorEInicio()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);

        var registros = app.Comando("vai API Registros (Sincronizações)");
        // The records page shows the client count stored in RegistrosSincronizacoes.
        Assert.Contains($"Clientes: {app.Consulta("select Cliente from RegistrosSincronizacoes")}", registros);
        Assert.DoesNotContain("Produtos: 0", registros);

        var empresa = app.Comando("vai Empresa");
        Assert.Contains("DalriFen Distribuidora Ltda", empresa);
        Assert.Contains("CNPJ: 12345678000199", empresa);
        Assert.Contains("Rua Moreira César, 3200. Pio X. Caxias do Sul / RS. (RETIRADA)", empresa);
        Assert.Contains("Comercial DalriFen | 54999990000 | comercial@dalrifen.example", empresa);

        Assert.Contains("Desculpe, indisponível...", app.Comando("vai Vendedor"));
        Assert.Contains("DalriFen - TagMobile", app.Comando("vai Inicio"));
    }

    [Fact]
    public void LimpaOsDadosERestauraPelaSincronizacao()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        TelaPedido.CriaEGrava(app, 0, 0);
        app.Comando("vai Limpeza / Restauração");

        app.Envia("toque CmLimparClientes");
        // Answering 0 declines, so the eight clients stay.
        app.Comando("0");
        Assert.Equal("8", app.Consulta("select count(*) from Clientes"));
        // Each clear button asks for confirmation, and answering 1 empties its table, after which
        // the lists show no items.
        foreach (var (botao, tabela) in new[] { ("CmLimparClientes", "Clientes"), ("CmLimparProdutos", "Produtos"), ("CmLimparPedidos", "Pedidos") })
        {
            Assert.Contains("Remover todos os", app.Envia($"toque {botao}"));
            Assert.Contains("foram removidos.", app.Comando("1"));
            Assert.Equal("0", app.Consulta($"select count(*) from {tabela}"));
        }
        Assert.Contains("(nenhum item)", app.Comando("vai Lista Clientes"));
        Assert.Contains("(nenhum item)", app.Comando("vai Lista Pedidos"));

        app.Comando("vai Limpeza / Restauração");
        app.Envia("toque CmRestaurar");
        // Restoring leads to the synchronization page, which fills the clients and products again
        // from ErpEmTeste.
        Assert.Contains("-> SincronizacaoPage", app.Comando("1"));
        Assert.Equal("8", app.Consulta("select count(*) from Clientes"));
        Assert.Equal("7", app.Consulta("select count(*) from Produtos"));
        Assert.NotEqual("0", app.Consulta("select Produto from RegistrosSincronizacoes"));
    }

    [Fact]
    public void NoWindowsOPedidoUsaAPaginaDoWindows()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp, new() { ["MAUI_PLATAFORMA"] = "WinUI" });

        Assert.Contains("=== Pedido [PedidoEdicaoPageWindows] ===", app.Comando("vai Novo Pedido"));
        TelaPedido.EscolheCliente(app, 1);
        var pedido = TelaPedido.AdicionaItem(app, 0, "2");
        // On the WinUI page the vendor and payment pickers are found by their labels and chosen by
        // element number.
        app.Comando($"escolha {Numero(pedido, "Escolha um vendedor")} 1");
        app.Comando($"escolha {Numero(pedido, "Cond. Pagamento")} 1");
        Assert.Contains("Pedido gravado e enviado com sucesso!", app.Comando("toque CmGravar"));
        // Client 1 pays 50.49 for product 0, so two units total 100.98.
        Assert.Equal("100.98", app.Consulta("select Valor from Pedidos"));

        // Opening a saved order still routes from PedidoEdicaoPage to the Windows page.
        Assert.Contains("[PedidoEdicaoPage → PedidoEdicaoPageWindows]", TelaPedido.Abre(app));
        Assert.Contains("abrir: https://vendor.example", app.Comando("vai Ajuda V.1.220923"));
    }

    /// <summary>Número do elemento da página cuja linha contém o texto.</summary>
    private static int Numero(string tela, string texto) =>
        int.Parse(Regex.Match(tela, @"(\d+)\. [^\n]*" + Regex.Escape(texto)).Groups[1].Value);
}
