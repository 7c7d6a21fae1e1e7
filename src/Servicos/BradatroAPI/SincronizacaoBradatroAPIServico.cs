/*
 * Pulls reference and catalog data from a remote API and saves it locally, one kind of data per
 * method. After each save it records a sync marker, so the next run can ask only for changes since
 * that marker. InicializaAsync clears old errors, runs every sync step in a fixed order, and then
 * shows one alert with either the collected errors or a success message. Each step reads its last
 * marker from App.RegistrosSincronizacoes and picks a full or incremental listing. It copies the
 * API service's notifications, passes non-empty lists to the client or product service, and writes
 * the returned marker through App.ConfiguracaoServico only after the save succeeds.
 */
using DalriFen.Modelos;
using DalriFen.Modelos.Notificacao;
using DalriFen.Persistencia;
using DalriFen.Servicos.@base;
namespace DalriFen.Servicos.BradatroAPI;

/// <summary>
/// Notifications and errors from the services it calls are gathered into the ServicoBase lists.
/// Each method returns only a bool; the details live in those lists.
/// </summary>
public class SincronizacaoBradatroAPIServico: ServicoBase, ISincronizacaoBradatroAPIServico
{
    public readonly IBradatroAPIServico bradatroAPI;
    public readonly IClienteServico clienteServico;
    public readonly IProdutoServico produtoServico;
    public readonly IPedidoPersistencia persistenciaPedido;

    /// <summary>
    /// Sets only the product service. The API, client service and order persistence fields stay
    /// null with this constructor.
    /// </summary>
    public SincronizacaoBradatroAPIServico(IProdutoServico produtoServico )
    {
        this.produtoServico = produtoServico;
    }

    public SincronizacaoBradatroAPIServico(
        IBradatroAPIServico bradatroAPI, 
        IClienteServico clienteServico, 
        IProdutoServico produtoServico,
        IPedidoPersistencia persistenciaPedido)
    {

        this.bradatroAPI = bradatroAPI;
        this.clienteServico = clienteServico;
        this.produtoServico = produtoServico;
        this.persistenciaPedido = persistenciaPedido;
    }

    public async Task InicializaAsync()
    {
        // Errors are cleared first so that TemErros at the end reflects only this run.
        LimpaErros();
        // The return values of the steps are ignored, so every step runs even if an earlier one
        // failed. A failure surfaces only through the errors checked below.
        await ConfiguracoesAsync(buscarTodos: false);
        await RegrasCreditoAsync(buscarTodos: false);
        await CategoriasCreditoAsync(buscarTodos: false);
        await CondicoesPagamentoAsync(buscarTodos: false);
        await ClientesAsync(buscarTodos: false);
        await MarcasAsync(buscarTodos: false);
        await CategoriasAsync(buscarTodos: false);
        await ProdutosAsync(buscarTodos: false);
        await TabelasPrecosAsync(buscarTodos: false);
        await EstoquesAsync(buscarTodos: false);
        await ProdutosImagensAsync(buscarTodos: false);

        if (TemErros)
        {
            await App.TagUtil.ShowAlertAsync("Erro sincronização", ExibeErros(false, false), "OK");
        }
        else
        {
            await App.TagUtil.ShowAlertAsync("Sucesso Sincronização", "Dados sincronizados com sucesso!", "OK");
        }
    }

    /// <summary>
    /// Returns true when there was nothing new or the clients were saved. Returns false when saving
    /// failed or an exception was caught.
    /// </summary>
    public async Task<bool> ClientesAsync(bool buscarTodos = false)
    {
        // Tags the error recorded by AdicionaErro, so the alert shows which step threw.
        string idErro = "ClientesAsync";

        try
        {
            // Forcing 0 selects the full listing. For example, buscarTodos false with a stored
            // marker of 42 calls ListarClientesAPartirAsync(42), while a stored marker of 0 calls
            // ListarClientesAsync.
            long ultima_atualizacao = buscarTodos ? 0 : App.RegistrosSincronizacoes.Cliente;
            var consulta = ultima_atualizacao != 0
                                    ? await bradatroAPI.ListarClientesAPartirAsync(ultima_atualizacao)
                                    : await bradatroAPI.ListarClientesAsync();

            // API notifications are copied before the list is checked, so a failed request is
            // still reported even though the method then returns through the empty-list branch.
            AdicionaNotificacoes(bradatroAPI.Notificacoes);


            // A null or empty list returns true and leaves the stored marker untouched, so the
            // next run asks again from the same point.
            if (consulta.lista == null || consulta.lista.Count == 0)
            {
                return true;
            }

            var sucesso = await clienteServico.GravarAsync(consulta.lista);
            AdicionaNotificacoes(clienteServico.Notificacoes);

            if (!sucesso)
            {
                return false;
            }

            // The marker is written only after a successful save, so records that failed to save
            // are requested again next time. The result of this write is not checked; only its
            // notifications are kept.
            await App.ConfiguracaoServico.GravarAtualizacaoClienteAsync(consulta.atualizacao);
            AdicionaNotificacoes(App.ConfiguracaoServico.Notificacoes);

            return true;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    public async Task<bool> RegrasCreditoAsync(bool buscarTodos = false)
    {
        string idErro = "RegrasCreditoAsync";

        try
        {
            long ultima_atualizacao = App.RegistrosSincronizacoes.RegrasCredito;
            // Unlike ClientesAsync, the stored marker is read even when buscarTodos is true, and
            // the OR makes either condition select the full listing.
            var consulta = buscarTodos || ultima_atualizacao == 0
                                    ? await bradatroAPI.ListarRegrasCreditoAsync()
                                    : await bradatroAPI.ListarRegrasCreditoAPartirAsync(ultima_atualizacao);
            AdicionaNotificacoes(bradatroAPI.Notificacoes);

            if (consulta.lista == null || consulta.lista.Count == 0)
            {
                return true;
            }

            // Credit rules are stored through the client service, not the product service.
            var sucesso = await clienteServico.GravarRegraCreditoAsync(consulta.lista);
            AdicionaNotificacoes(clienteServico.Notificacoes);

            if (!sucesso)
            {
                return false;
            }

            await App.ConfiguracaoServico.GravarAtualizacaoRegrasCreditoAsync(consulta.atualizacao);
            AdicionaNotificacoes(App.ConfiguracaoServico.Notificacoes);

            return true;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    public async Task<bool> CategoriasCreditoAsync(bool buscarTodos = false)
    {
        string idErro = "CategoriasCreditoAsync";

        try
        {
            long ultima_atualizacao = App.RegistrosSincronizacoes.CategoriasCredito;
            var consulta = buscarTodos || ultima_atualizacao == 0
                                    ? await bradatroAPI.ListarCategoriasCreditoAsync()
                                    : await bradatroAPI.ListarCategoriasCreditoAPartirAsync(ultima_atualizacao);
            AdicionaNotificacoes(bradatroAPI.Notificacoes);

            if (consulta.lista == null || consulta.lista.Count == 0)
            {
                return true;
            }

            // Same pattern as the credit rules: the full list is used when forced or when no
            // marker is stored yet.
            var sucesso = await clienteServico.GravarCategoriaCreditoAsync(consulta.lista);
            AdicionaNotificacoes(clienteServico.Notificacoes);

            if (!sucesso)
            {
                return false;
            }

            await App.ConfiguracaoServico.GravarAtualizacaoCategoriasCreditoAsync(consulta.atualizacao);
            AdicionaNotificacoes(App.ConfiguracaoServico.Notificacoes);

            return true;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    public async Task<bool> CondicoesPagamentoAsync(bool buscarTodos = false)
    {
        string idErro = "CondicoesPagamentoAsync";

        try
        {
            long ultima_atualizacao = App.RegistrosSincronizacoes.CondicoesPagamento;
            var consulta = buscarTodos || ultima_atualizacao == 0
                                    ? await bradatroAPI.ListarCondicoesPagamentoAsync()
                                    : await bradatroAPI.ListarCondicoesPagamentoAPartirAsync(ultima_atualizacao);
            AdicionaNotificacoes(bradatroAPI.Notificacoes);

            if (consulta.lista == null || consulta.lista.Count == 0)
            {
                return true;
            }

            // Payment conditions are also saved through the client service.
            var sucesso = await clienteServico.GravarCondicaoPagamentoAsync(consulta.lista);
            AdicionaNotificacoes(clienteServico.Notificacoes);

            if (!sucesso)
            {
                return false;
            }

            await App.ConfiguracaoServico.GravarAtualizacaoCondicoesPagamentoAsync(consulta.atualizacao);
            AdicionaNotificacoes(App.ConfiguracaoServico.Notificacoes);

            return true;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    public async Task<bool> ProdutosAsync(bool buscarTodos = false)
    {
        string idErro = "ProdutosAsync";

        try
        {
            long ultima_atualizacao = App.RegistrosSincronizacoes.Produto;
            var consulta = buscarTodos || ultima_atualizacao == 0
                                    ? await bradatroAPI.ListarProdutosAsync()
                                    : await bradatroAPI.ListarProdutosAPartirAsync(ultima_atualizacao);
            AdicionaNotificacoes(bradatroAPI.Notificacoes);

            if (consulta.lista == null || consulta.lista.Count == 0)
            {
                return true;
            }

            // Any notifications from the product service are added whether or not the save
            // succeeded.
            var sucesso = await produtoServico.GravarAsync(consulta.lista);
            AdicionaNotificacoes(produtoServico.Notificacoes);

            if (!sucesso)
            {
                return false;
            }

            await App.ConfiguracaoServico.GravarAtualizacaoProdutoAsync(consulta.atualizacao);
            AdicionaNotificacoes(App.ConfiguracaoServico.Notificacoes);

            return true;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    public async Task<bool> ProdutosImagensAsync(bool buscarTodos = false)
    {
        string idErro = "ProdutosImagensAsync";

        try
        {
            long ultima_atualizacao = App.RegistrosSincronizacoes.Imagens;
            var consulta = buscarTodos || ultima_atualizacao == 0
                                    ? await bradatroAPI.ListarImagensAsync()
                                    : await bradatroAPI.ListarImagensAPartirAsync(ultima_atualizacao);
            AdicionaNotificacoes(bradatroAPI.Notificacoes);

            if (consulta.lista == null || consulta.lista.Count == 0)
            {
                return true;
            }

            // Images come from their own listing and have their own marker, separate from the
            // product marker.
            var sucesso = await produtoServico.GravarImagensAPIAsync(consulta.lista);
            AdicionaNotificacoes(produtoServico.Notificacoes);

            if (!sucesso)
            {
                return false;
            }

            await App.ConfiguracaoServico.GravarAtualizacaoImagensAsync(consulta.atualizacao);
            AdicionaNotificacoes(App.ConfiguracaoServico.Notificacoes);

            return true;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    public async Task<bool> EstoquesAsync(bool buscarTodos = false)
    {
        string idErro = "EstoquesAsync";

        try
        {
            // Stock always uses the incremental call, passing 0 when a full load is wanted,
            // instead of switching to a separate full-listing call.
            long ultima_atualizacao = buscarTodos ? 0 : App.RegistrosSincronizacoes.Estoque;
            var consulta = await bradatroAPI.ListarEstoquesAPartirAsync(ultima_atualizacao);
            AdicionaNotificacoes(bradatroAPI.Notificacoes);

            // Stops before touching local data or the marker if the API service reports errors.
            if (bradatroAPI.TemErros)
            {
                return false;
            }

            // An empty list skips the save but does not return early, so execution still reaches
            // the marker update below.
            if (consulta.lista != null && consulta.lista.Count > 0)
            {
                var sucesso = await produtoServico.GravarEstoquesAsync(consulta.lista);
                AdicionaNotificacoes(produtoServico.Notificacoes);

                if (!sucesso)
                {
                    return false;
                }
            }

            // The marker is written even when the list was empty, so it moves forward to whatever
            // value the API returned.
            await App.ConfiguracaoServico.GravarAtualizacaoEstoqueAsync(consulta.atualizacao);
            AdicionaNotificacoes(App.ConfiguracaoServico.Notificacoes);

            return true;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    public async Task<bool> CategoriasAsync(bool buscarTodos = false)
    {
        string idErro = "CategoriasAsync";

        try
        {
            long ultima_atualizacao = App.RegistrosSincronizacoes.ProdutoCategoria;
            var consulta = buscarTodos || ultima_atualizacao == 0
                                    ? await bradatroAPI.ListarCategoriasProdutosEmUsoAsync()
                                    : await bradatroAPI.ListarCategoriasProdutosEmUsoAPartirAsync(ultima_atualizacao);
            AdicionaNotificacoes(bradatroAPI.Notificacoes);

            if (consulta.lista == null || consulta.lista.Count == 0)
            {
                return true;
            }

            // Product service notifications are copied only when saving categories fails; on
            // success they are not added.
            if (!await produtoServico.GravarCategoriasAsync(consulta.lista))
            {
                AdicionaNotificacoes(produtoServico.Notificacoes);
                return false;
            }

            await App.ConfiguracaoServico.GravarAtualizacaoProdutoCategoriasAsync(consulta.atualizacao);
            AdicionaNotificacoes(App.ConfiguracaoServico.Notificacoes);

            return true;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    public async Task<bool> MarcasAsync(bool buscarTodos = false)
    {
        string idErro = "MarcasAsync";

        try
        {
            long ultima_atualizacao = App.RegistrosSincronizacoes.ProdutoMarca;
            // Brands follow the same in-use listing pattern as categories, each with its own
            // marker.
            var consulta = buscarTodos || ultima_atualizacao == 0
                                    ? await bradatroAPI.ListarMarcasEmUsoAsync()
                                    : await bradatroAPI.ListarMarcasEmUsoAPartirAsync(ultima_atualizacao);
            AdicionaNotificacoes(bradatroAPI.Notificacoes);

            if (consulta.lista == null || consulta.lista.Count == 0)
            {
                return true;
            }

            // As with categories, product service notifications are added only on the failure
            // path.
            if (!await produtoServico.GravarMarcasAsync(consulta.lista))
            {
                AdicionaNotificacoes(produtoServico.Notificacoes);
                return false;
            }

            await App.ConfiguracaoServico.GravarAtualizacaoProdutoMarcasAsync(consulta.atualizacao);
            AdicionaNotificacoes(App.ConfiguracaoServico.Notificacoes);

            return true;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    public async Task<bool> TabelasPrecosAsync(bool buscarTodos = false)
    {
        string idErro = "TabelasPrecosAsync";

        try
        {
            long ultima_atualizacao = App.RegistrosSincronizacoes.TabelasPrecos;
            var consulta = buscarTodos || ultima_atualizacao == 0
                                    ? await bradatroAPI.ListarTabelasPrecosAsync()
                                    : await bradatroAPI.ListarTabelasPrecosAPartirAsync(ultima_atualizacao);
            AdicionaNotificacoes(bradatroAPI.Notificacoes);

            // Like stock, any API error ends the step before prices are saved or the marker
            // changes.
            if (bradatroAPI.TemErros)
            {
                return false;
            }

            if (consulta.lista != null && consulta.lista.Count > 0)
            {
                var sucesso = await produtoServico.GravarPrecosProdutosAsync(consulta.lista);
                AdicionaNotificacoes(produtoServico.Notificacoes);

                if (!sucesso)
                {
                    return false;
                }
            }

            // The marker advances even when no price tables were returned.
            await App.ConfiguracaoServico.GravarAtualizacaoTabelasPrecosAsync(consulta.atualizacao);
            AdicionaNotificacoes(App.ConfiguracaoServico.Notificacoes);

            return true;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    public async Task<bool> ConfiguracoesAsync(bool buscarTodos = false)
    {
        string idErro = "ConfiguracoesAsync";

        try
        {
            long ultima_atualizacao = buscarTodos ? 0 : App.RegistrosSincronizacoes.Configuracoes;
            // Configuration, company and seller are always read in full. None of these three calls
            // takes a marker.
            var configuracao = await bradatroAPI.LerConfiguracoesAsync();
            var empresa = await bradatroAPI.LerEmpresaAsync();
            var vendedor = await bradatroAPI.LerVendedorAsync();
            AdicionaNotificacoes(bradatroAPI.Notificacoes);

            // Only the configuration and the company are required. A null seller is still passed
            // to GravarConfiguracoesAsync.
            if (configuracao == null || empresa == null)
            {
                return false;
            }

            var sucesso = await App.ConfiguracaoServico.GravarConfiguracoesAsync(configuracao, empresa, vendedor);
            AdicionaNotificacoes(App.ConfiguracaoServico.Notificacoes);

            if (!sucesso)
            {
                return false;
            }

            // Stores 0 rather than a value from the API.
            await App.ConfiguracaoServico.GravarAtualizacaoConfiguracoesAsync(0);
            AdicionaNotificacoes(App.ConfiguracaoServico.Notificacoes);

            return true;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    /// <summary>
    /// Returns true only when both the internet check and the API check pass.
    /// </summary>
    public async Task<bool> Conectado()
    {

        var idErro = "Conectado";

        try
        {
            // The internet check is synchronous and runs first, so the API request is made only
            // when it passes.
            if (!bradatroAPI.TestaConexaoInternet())
            {
                // API notifications are copied here only on the failure path of the internet
                // check. A passing check adds nothing until the API test below.
                AdicionaNotificacoes(bradatroAPI.Notificacoes);
                return false;
            }

            bool resultado = await bradatroAPI.TestaConexaoAPIAsync();
            // Notifications from the API test are added whichever result it returns.
            AdicionaNotificacoes(bradatroAPI.Notificacoes);

            return resultado;
        }
        catch (Exception ex)
        {
            // An exception from either check is recorded under "Conectado" and reported as not
            // connected.
            AdicionaErro(ex, idErro);
            return false;
        }

    }
}
