namespace DalriFen.Tests.Apoio;

/// <summary>Passos do representante na página do pedido ("Novo Pedido" ou um pedido aberto).</summary>
internal static class TelaPedido
{
    /// <summary>
    /// cliente is the position in the client list, not a code.
    /// </summary>
    public static string EscolheCliente(AppEmTeste app, int cliente)
    {
        app.Comando("toque CmEscolherCliente");
        return app.Comando($"escolha CmListaClientes {cliente}");
    }

    /// <summary>Abre a lista de produtos do pedido, escolhe um, digita quantidade e desconto, insere e volta ao pedido.</summary>
    public static string AdicionaItem(AppEmTeste app, int produto, string quantidade, string desconto = null)
    {
        app.Comando("toque CmEscolherItens");
        app.Comando($"escolha CmListaProdutos {produto}");
        app.Comando($"digite QuantPed {quantidade}");
        if (desconto != null)
            app.Comando($"digite CmDesconto {desconto}");
        app.Comando("toque CmInserirAlterar");
        return app.Comando("volta");
    }

    /// <summary>Pedido novo de um item, com vendedor, condição de pagamento e endereço de entrega, gravado com "Gravar".</summary>
    public static string CriaEGrava(AppEmTeste app, int cliente, int produto, string quantidade = "1", int vendedor = 1, int? endereco = null)
    {
        app.Comando("vai Novo Pedido");
        EscolheCliente(app, cliente);
        AdicionaItem(app, produto, quantidade);
        app.Comando($"escolha Vendedor {vendedor}");
        // The first payment condition is always used.
        app.Comando("escolha Condição de pagamento 1");
        if (endereco != null)
            app.Comando($"escolha Endereço de entrega {endereco}");
        return app.Comando("toque CmGravar");
    }

    /// <summary>Abre o pedido da posição informada na lista de pedidos.</summary>
    public static string Abre(AppEmTeste app, int posicao = 0)
    {
        app.Comando("vai Lista Pedidos");
        return app.Comando($"escolha CmListaPedidos {posicao}");
    }

    /// <summary>Menu "Opções" do pedido: 1 Duplicar, 2 Cancelar, 3 Excluir, 4 Enviar (API), 5 Compartilhar, 0 Fechar.</summary>
    public static string Opcao(AppEmTeste app, string opcao)
    {
        // Envia, not Comando: Comando would answer the options menu with an empty line, but here
        // the chosen option must answer it.
        app.Envia("toque CmOpcoes");
        return app.Comando(opcao);
    }

    /// <summary>Grava um pedido com o aparelho sem internet: fica gravado no aparelho, sem envio ao ERP.</summary>
    public static string CriaSemEnviar(AppEmTeste app, int cliente, int produto)
    {
        // "nenhuma" makes the app see no network. The finally clears it even when a step fails, so
        // later apps in the process have a network again.
        Environment.SetEnvironmentVariable("MAUI_REDE", "nenhuma");
        try
        {
            return CriaEGrava(app, cliente, produto);
        }
        finally
        {
            Environment.SetEnvironmentVariable("MAUI_REDE", null);
        }
    }
}
