/*
 * Clears locally stored clients, products or orders, or resets the synchronization records and
 * syncs again. The three services come through the constructor from dependency injection. Each
 * clearing handler passes a label, the service's removal method and the same service as its error
 * source to LimparAsync, which asks for confirmation, runs the removal, then checks both the
 * result and the service's errors. Restoration saves empty records and then opens
 * SincronizacaoPage with VoltarPagina set.
 */
using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.Notificacao;
using DalriFen.Servicos;
using Utilitarios;

namespace DalriFen.Paginas;

public partial class LimpezaRestauracaoPage : ContentPage
{
    private readonly IClienteServico clienteServico;
    private readonly IProdutoServico produtoServico;
    private readonly IPedidoServico pedidoServico;

    public LimpezaRestauracaoPage(IClienteServico clienteServico, IProdutoServico produtoServico, IPedidoServico pedidoServico)
    {
        InitializeComponent();

        this.clienteServico = clienteServico;
        this.produtoServico = produtoServico;
        this.pedidoServico = pedidoServico;
    }

    /// <summary>
    /// Pede confirmação e executa a limpeza, mostrando o resultado.
    /// </summary>
    private async Task LimparAsync(string dados, Func<Task<bool>> limpeza, INotificacao servico)
    {
        if (!await App.TagUtil.ShowConfirmation("Confirme", $"Remover todos os {dados} deste aparelho?"))
            return;

        // Either signal counts as failure, so a true result still shows the errors if the service
        // reports any.
        if (!await limpeza() || servico.TemErros)
        {
            await Util.ExibeErroAsync(servico.ExibeErros(false, false), "Erro");
            return;
        }

        await App.TagUtil.ShowAlertAsync("Sucesso", $"Os {dados} foram removidos.");
    }

    /// <summary>
    /// The method group is bound to the injected instance, and that same instance is passed as
    /// INotificacao, so the errors read are those of the service that did the removal.
    /// </summary>
    private async void EvLimparClientes(object sender, EventArgs e) =>
        await LimparAsync("clientes", clienteServico.RemoverClientesAsync, clienteServico);

    private async void EvLimparProdutos(object sender, EventArgs e) =>
        await LimparAsync("produtos", produtoServico.RemoverProdutosAsync, produtoServico);

    private async void EvLimparPedidos(object sender, EventArgs e) =>
        await LimparAsync("pedidos", pedidoServico.RemoverPedidosAsync, pedidoServico);

    /// <summary>
    /// Zera os registros de sincronização e sincroniza tudo de novo.
    /// </summary>
    private async void EvRestaurar(object sender, EventArgs e)
    {
        if (!await App.TagUtil.ShowConfirmation("Confirme", "Zerar os registros de sincronização e buscar todos os dados novamente?"))
            return;

        // The emptied records are stored before navigating, so SincronizacaoPage runs against
        // them.
        if (!await App.ConfiguracaoServico.GravarRegistrosSincronizacoesAsync(new RegistrosSincronizacoes()))
        {
            await Util.ExibeErroAsync(App.ConfiguracaoServico.ExibeErros(false, false), "Erro");
            return;
        }

        await Util.AcessaPagina("SincronizacaoPage", "VoltarPagina", true);
    }
}
