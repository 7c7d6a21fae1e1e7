/*
 * Exercises the client screens of an app already synchronized with ErpEmTeste. List rows are read
 * as "index) code | name | ..." lines, and the screens are driven with the vai, toque, escolha and
 * digite commands.
 */
using System.Globalization;
using DalriFen.Tests.Apoio;

namespace DalriFen.Tests;

/// <summary>Clientes: lista, pesquisa e paginação (J4), detalhes (J5), mapa (J6) e cópia (J7).</summary>
public class ClientesTestes
{
    [Fact]
    public void ListaPaginaEPesquisaOsClientesAtivos()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);

        var lista = app.Comando("vai Lista Clientes");
        // The first page holds indices 0 to 4, so C006 is left for the next page.
        Assert.Contains("0) C001 | Mercado Bom Preço Ltda | Bom Preço | 11222333000181 | Caxias do Sul", lista);
        Assert.Contains("4) C005 |", lista);
        Assert.DoesNotContain("C006", lista);

        var mais = app.Comando("toque Carregar mais");
        Assert.Contains("6) C007 | Depósito Bento Ltda", mais);
        Assert.DoesNotContain("C008", mais);

        // digite 1 types into element 1, the search field, and the same box matches the city, the
        // CPF/CNPJ and the start of the name.
        var cidade = app.Comando("digite 1 Bento Gonçalves");
        Assert.Contains("C005", cidade);
        Assert.DoesNotContain("C001", cidade);
        Assert.Contains("0) C002 |", app.Comando("digite 1 22333444000192"));
        Assert.Contains("0) C004 | Casa das Tintas", app.Comando("digite 1 Casa das"));
    }

    [Fact]
    public void AbreOClienteComEnderecosEContatos()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        app.Comando("vai Lista Clientes");

        var cliente = app.Comando("escolha CmListaClientes 0");
        Assert.Contains("=== Cliente [ClienteEdicaoPage] ===", cliente);
        Assert.Contains("CPF/CNPJ: 11222333000181", cliente);
        Assert.Contains("1) Rua Tronca, 77. Rio Branco. Caxias do Sul / RS. (ENTREGA)", cliente);
        Assert.Contains("Picker CmContatos «Contatos»: Carlos Souza", cliente);
        Assert.Contains("E-mail: compras@bompreco.example", cliente);
        // Choosing address 1 in the picker shows that address's CEP.
        Assert.Contains("CEP: 95010-100", app.Comando("escolha CmEnderecos 1"));

        // Cliente que não está mais no aparelho (lista aberta antes da limpeza): a página abre vazia, sem exceção.
        app.Comando("vai Lista Clientes");
        app.Comando("vai LimpezaRestauracaoPage");
        app.Envia("toque CmLimparClientes");
        // Answering 1 confirms the removal of all clients.
        app.Comando("1");
        app.Comando("vai Lista Clientes");
        Assert.DoesNotContain("exceção", app.Comando("escolha CmListaClientes 0"));
    }

    [Fact]
    public void AbreOMapaDoEnderecoCentradoNaLocalizacao()
    {
        using var erp = new ErpEmTeste();
        // MAUI_LOCALIZACAO sets the device location that the map link is centred on.
        using var app = AppEmTeste.Sincronizado(erp, new() { ["MAUI_LOCALIZACAO"] = "-29.17,-51.18" });
        app.Comando("vai Lista Clientes");
        app.Comando("escolha CmListaClientes 1");
        // In pt-BR the decimal separator is a comma, yet the link below must still show
        // -29.17,-51.18 with dots.
        CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("pt-BR");

        var mapa = app.Comando("toque CmAbrirMapa");
        // The address is URL-encoded, with spaces written as + and commas as %2c.
        Assert.Contains("abrir: https://www.google.com.br/maps/dir/Avenida+J%C3%BAlio+de+Castilhos%2c+850+-+Centro%2c+Caxias+do+Sul+-+RS%2c+95010-000/@-29.17,-51.18", mapa);
    }

    [Fact]
    public void CopiaOEnderecoEscolhido()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        app.Comando("vai Lista Clientes");
        app.Comando("escolha CmListaClientes 0");
        app.Comando("escolha CmEnderecos 1");

        // The copied text uses commas and dashes, which is a different layout from the dotted one
        // shown on the client page.
        Assert.Contains("área de transferência: Rua Tronca, 77 - Rio Branco, Caxias do Sul - RS, 95010-100", app.Comando("toque CmCopiarEndereco"));
    }
}
