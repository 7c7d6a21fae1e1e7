/*
 * Follows orders from creation to sending in an app synchronized with ErpEmTeste, whose received
 * orders are read from erp.Dados.Lista("pedidos"). The TelaPedido helpers take list indices for
 * the client and the product, plus a quantity and an optional discount, and Opcao picks an entry
 * from the order's options. Each test checks both the screen text and the rows in Pedidos and
 * PedidosItens. The newest order comes first in the list, so index 0 is the latest.
 */
using DalriFen.Tests.Apoio;

namespace DalriFen.Tests;

/// <summary>Pedidos: criar e enviar (J12), lista e pesquisa (J10), abrir (J11), duplicar (J13), cancelar (J14),
/// excluir (J15), enviar (J16) e as regras de condição de pagamento e estoque.</summary>
public class PedidosTestes
{
    [Fact]
    public void CriaGravaEEnviaOPedidoComDescontos()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        app.Comando("vai Novo Pedido");
        TelaPedido.EscolheCliente(app, 0);
        // Client 0's price for P001 is 45.90, and 10% off is 4.59 per unit. That gives 41.31 each,
        // 123.93 for three and 13.77 of discount.
        TelaPedido.AdicionaItem(app, 0, "3", "10");
        app.Comando("toque CmEscolherItens");
        app.Comando("escolha CmListaProdutos 0");
        app.Comando("digite QuantPed 1");
        Assert.Contains("(10% desc.) ou ignorar essa inclusão?", app.Comando("toque CmInserirAlterar"));
        app.Comando("volta");
        var itens = TelaPedido.AdicionaItem(app, 3, "2");
        Assert.Contains("0) P001 | Martelo de unha 27mm | 3 | UN | 41.31 | 13.77 | 123.93", itens);
        Assert.Contains("1) P004 | Tinta acrílica branca 18L | 2 | LT | 289.9 | 0.0 | 579.8", itens);

        app.Comando("escolha Vendedor 1");
        app.Comando("escolha Condição de pagamento 1");
        app.Comando("digite CmObservacoesPedido Entregar pela manhã");
        app.Envia("toque CmEditarDesconto");
        // A 5% discount on the total of 703.73 (123.93 + 579.80) is 35.1865, which is kept as
        // 35.18, so the order comes to 668.55. The 48.95 is 35.18 plus the 13.77 of item
        // discounts.
        var totais = app.Comando("5");
        Assert.Contains("668.55", totais);
        Assert.Contains("48.95", totais);

        var gravado = app.Comando("toque CmGravar");
        Assert.Contains("Pedido gravado e enviado com sucesso!", gravado);
        Assert.Contains("NOVO", gravado);
        // The concatenation checks the stored totals, the codes, the notes, S for sent and
        // NumeroInterno 1001 after sending.
        Assert.Equal("668.55|35.18|13.77|003|V02|EC101|Entregar pela manhã|S|1001", app.Consulta(
            "select Valor || '|' || DescontoValorTotal || '|' || DescontosProdutos || '|' || PagamentoCodigo || '|' || VendedorCodigo || '|' || " +
            "EnderecoEntregaCodigo || '|' || PedidoObservacoes || '|' || Enviado || '|' || NumeroInterno from Pedidos"));
        Assert.Equal("2", app.Consulta("select count(*) from PedidosItens"));
        // The expected delivery date lands two days after the order date.
        Assert.Equal("2", app.Consulta("select cast(julianday(DataPrevEntrega) - julianday(Data) as int) from Pedidos"));
        var enviado = Assert.Single(erp.Dados.Lista("pedidos").Itens);
        Assert.Equal(668.55m, (decimal)enviado["valor"]);
        Assert.Equal(2, enviado["itens"].AsArray().Count);
    }

    [Fact]
    public void CondicoesDePagamentoSeguemARegraDeCreditoEOValorMinimo()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        app.Comando("vai Novo Pedido");

        var prata = TelaPedido.EscolheCliente(app, 1);
        Assert.Contains("002 - 30 dias", prata);
        Assert.DoesNotContain("003 - 30/60/90 dias", prata);

        var ouro = TelaPedido.EscolheCliente(app, 0);
        Assert.Contains("001 - À vista", ouro);
        Assert.DoesNotContain("002 - 30 dias", ouro);
        Assert.DoesNotContain("003 - 30/60/90 dias", ouro);
        // Option 003 stays hidden after one unit of product 2 and appears once two units of
        // product 3 are added, so it depends on the order value.
        Assert.DoesNotContain("003 - 30/60/90 dias", TelaPedido.AdicionaItem(app, 2, "1"));
        Assert.Contains("003 - 30/60/90 dias", TelaPedido.AdicionaItem(app, 3, "2"));

        // Cliente de outra tabela de preço: os itens vão ao preço dela; o que não tem preço nela sai do pedido, com aviso.
        app.Consulta("delete from TabelasPrecos where CodProduto = 'P003' and TabelaPreco = 'T2'");
        var outraTabela = TelaPedido.EscolheCliente(app, 1);
        Assert.Contains("Produto P003 não tem preço na tabela T2.", outraTabela);
        // Splitting on === leaves the body of the last screen as the final part.
        var pagina = outraTabela.Split("===")[^1];
        Assert.Contains("0) P004 | Tinta acrílica branca 18L | 2 | LT | 318.89", pagina);
        Assert.DoesNotContain("P003", pagina);
        // 637.78 is 2 × 318.89, which is P004 at the T2 price. The pattern allows \r\n and the
        // element number before the value.
        Assert.Matches(@"Valor total\r?\n\s*\d+\. 637\.78", pagina);
    }

    [Fact]
    public void ItemAcimaDoEstoqueERecusado()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        app.Comando("vai Novo Pedido");
        TelaPedido.EscolheCliente(app, 0);
        app.Comando("toque CmEscolherItens");
        app.Comando("escolha CmListaProdutos 3");
        app.Comando("digite QuantPed 20");

        var recusado = app.Comando("toque CmInserirAlterar");
        // 20 units exceed the 12 in stock for product 3.
        Assert.Contains("A quantidade pedida (20) é superior à quantidade em estoque 12", recusado);
        // The second-to-last part is the last screen's title, so the item page must still be
        // showing.
        Assert.Contains("[PedidoItemEdicaoPage]", recusado.Split("===")[^2]);
    }

    [Fact]
    public void ListaPesquisaEPaginaOsPedidos()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        TelaPedido.CriaEGrava(app, 0, 0);
        TelaPedido.CriaEGrava(app, 1, 3);

        var lista = app.Comando("vai Lista Pedidos");
        // Order 2, which was saved last, is listed first.
        Assert.Contains("0) 2 | Ferragem Serrana Ltda |", lista);
        Assert.Contains("1) 1 | Mercado Bom Preço Ltda |", lista);
        Assert.Contains("| 318.89 | A | [x]", lista);

        var cliente = app.Comando("digite 1 Serrana");
        Assert.Contains("0) 2 |", cliente);
        Assert.DoesNotContain("1) 1 |", cliente);
        // The search matches product names in the items as well as client names.
        var produto = app.Comando("digite 1 Martelo");
        Assert.Contains("0) 1 | Mercado Bom Preço Ltda", produto);
        Assert.DoesNotContain("Serrana", produto);

        app.Comando("vai Regras");
        // One order per page puts order 1 behind Carregar mais.
        app.Comando("digite CmItensListaPedidos 1");
        app.Comando("toque CmGravar");
        var pagina = app.Comando("vai Lista Pedidos");
        Assert.DoesNotContain("1) 1 |", pagina);
        Assert.Contains("1) 1 |", app.Comando("toque Carregar mais"));
    }

    [Fact]
    public void AbreUmPedidoGravado()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        // vendedor and endereco are picker indices, and they end up stored as V03 and EC102 below.
        TelaPedido.CriaEGrava(app, 0, 3, "2", vendedor: 2, endereco: 2);

        var pedido = TelaPedido.Abre(app);
        Assert.Contains("1 - Aberto", pedido);
        Assert.Contains("Mercado Bom Preço Ltda", pedido);
        Assert.Contains("0) P004 | Tinta acrílica branca 18L | 2 | LT | 289.9 | 0 | 579.8", pedido);
        Assert.Contains("«Condição de pagamento»: 003 - 30/60/90 dias", pedido);
        Assert.Contains("«Endereço de entrega»: Rua Tronca, 77", pedido);
        Assert.Contains("«Vendedor»: Pedro Representante", pedido);
        app.Comando("toque CmGravar");
        Assert.Equal("V03|EC102", app.Consulta("select VendedorCodigo || '|' || EnderecoEntregaCodigo from Pedidos"));
    }

    [Fact]
    public void DuplicaOPedidoComoUmNovo()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        TelaPedido.CriaEGrava(app, 0, 0);
        TelaPedido.Abre(app);
        // Option 2 cancels the original before option 1 duplicates it, so order 1 ends as C and
        // the copy as A.
        TelaPedido.Opcao(app, "2");

        Assert.Contains("DUPLI. (1)", TelaPedido.Opcao(app, "1"));
        app.Comando("escolha Vendedor 2");
        Assert.Contains("Pedido gravado e enviado com sucesso!", app.Comando("toque CmGravar"));
        Assert.Equal("1:V02:C,2:V03:A", app.Consulta("select group_concat(Id || ':' || VendedorCodigo || ':' || StatusCodigo) from Pedidos"));
        // SQLite compares the stored dates, and 1 means the copy's Data is later than the
        // original's.
        Assert.Equal("1", app.Consulta("select (select Data from Pedidos where Id = 2) > (select Data from Pedidos where Id = 1)"));
        Assert.Equal(2, erp.Dados.Lista("pedidos").Itens.Count);
    }

    [Fact]
    public void CancelaOPedidoSoPelaOpcaoCancelar()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        TelaPedido.CriaEGrava(app, 0, 0);
        TelaPedido.Abre(app);

        // Option 0 leaves the status open. Only option 2 cancels, and the C reaches the database
        // when the order is saved.
        TelaPedido.Opcao(app, "0");
        Assert.Equal("A", app.Consulta("select StatusCodigo from Pedidos"));
        var cancelado = TelaPedido.Opcao(app, "2");
        Assert.Contains("Pedido cancelado com sucesso!", cancelado);
        Assert.Contains("1 - Cancelado", cancelado);
        app.Comando("toque CmGravar");
        Assert.Equal("C", app.Consulta("select StatusCodigo from Pedidos"));
        Assert.Contains("| C | [x]", app.Comando("vai Lista Pedidos"));
    }

    [Fact]
    public void ExcluiSoOPedidoAindaNaoEnviado()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        TelaPedido.CriaEGrava(app, 0, 0);
        // CriaSemEnviar saves order 2 without a connection, so it stays unsent.
        Assert.Contains("Sem conexão com internet", TelaPedido.CriaSemEnviar(app, 1, 1));

        // Index 1 is the older order 1, already sent, which option 3 refuses to remove.
        TelaPedido.Abre(app, 1);
        Assert.Contains("O pedido atual já foi enviado. Você tem a opção de cancelá-lo.", TelaPedido.Opcao(app, "3"));

        TelaPedido.Abre(app, 0);
        app.Envia("toque CmOpcoes");
        // Envia returns the confirmation prompt, which the following Comando("1") accepts.
        Assert.Contains("Deseja remover o pedido 2 do cliente Serrana?", app.Envia("3"));
        Assert.Contains("Pedido removido com sucesso!", app.Comando("1"));
        Assert.Equal("1", app.Consulta("select group_concat(Id) from Pedidos"));
        // Removing the order also deletes its items.
        Assert.Equal("0", app.Consulta("select count(*) from PedidosItens where PedidoID = 2"));
    }

    [Fact]
    public void EnviaAoErpUmPedidoGravadoSemConexao()
    {
        using var erp = new ErpEmTeste();
        using var app = AppEmTeste.Sincronizado(erp);
        TelaPedido.CriaSemEnviar(app, 1, 1);
        Assert.Equal("N", app.Consulta("select Enviado from Pedidos"));
        Assert.Empty(erp.Dados.Lista("pedidos").Itens);

        TelaPedido.Abre(app);
        // Option 4 sends the order, and after that removal is refused as for any sent order.
        Assert.Contains("Pedido enviado com sucesso.", TelaPedido.Opcao(app, "4"));
        Assert.Contains("O pedido atual já foi enviado.", TelaPedido.Opcao(app, "3"));
        Assert.Equal("S|1001", app.Consulta("select Enviado || '|' || NumeroInterno from Pedidos"));
        // ErpEmTeste received the CNPJ of client 1 as the destination.
        Assert.Equal("22333444000192", (string)Assert.Single(erp.Dados.Lista("pedidos").Itens)["destinatarioCNPJCPF"]);
    }
}
