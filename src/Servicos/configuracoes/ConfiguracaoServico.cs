/*
 * Keeps the app's main configuration, company, seller, API connection settings and synchronization
 * markers in step between local persistence, a remote API client and static fields on App. Each
 * read fetches a record, merges the source's notifications into this service, and stores the
 * result both in its own property and in the matching App field; several reads put a new default
 * object in place of a missing record. Each write checks its input, saves through persistence, and
 * only afterwards refreshes both cached copies. Every public method clears earlier errors first
 * and turns any exception into a recorded error plus a false or null result, so callers check the
 * returned value and notifications rather than catching.
 */
using DalriFen.Modelos.Configuracoes;
using DalriFen.Persistencia;
using DalriFen.Servicos.@base;
using DalriFen.Servicos.BradatroAPI;

namespace DalriFen.Servicos.Configuracoes;

/// <summary>
/// The constructor parameters are kept in the readonly fields below. LimpaErros, AdicionaErro and
/// AdicionaNotificacoes are called without qualification and are not declared here, so they come
/// from ServicoBase.
/// </summary>
public class ConfiguracaoServico(IConfiguracaoPersistencia dbConfig, IConfiguracaoAPIPersistencia dbAPIConfig, IBradatroAPIServico api) : ServicoBase, IConfiguracaoServico
{
    /// <summary>
    /// Local store for the main configuration, company, seller, database version and the per-entity
    /// synchronization markers.
    /// </summary>
    private readonly IConfiguracaoPersistencia persistencia = dbConfig;
    /// <summary>
    /// Separate store used only for the API connection settings, which are read by a fixed code and
    /// written as a whole object.
    /// </summary>
    private readonly IConfiguracaoAPIPersistencia persistenciaConfigAPI = dbAPIConfig;
    /// <summary>
    /// Remote API client used only by the read methods whose names end in APIAsync; its
    /// notifications are merged in the same way as those of local persistence.
    /// </summary>
    private readonly IBradatroAPIServico bradatroAPI = api;

    /// <summary>
    /// These five cached values are always assigned together with the App fields of the same name.
    /// They stay null until the matching read or write has run, and Inicializa runs a read for all
    /// five.
    /// </summary>
    public Empresa Empresa { get; set; }
    public Vendedor Vendedor { get; set; }
    public Modelos.Configuracoes.Configuracao Configuracao { get; set; }
    public RegistrosSincronizacoes RegistrosSincronizacoes { get; set; }
    public ConfiguracaoAPI ConfiguracaoAPI { get; set; }

    /// <summary>
    /// Loads every cached value in a fixed sequence. Each step calls LimpaErros first, so errors
    /// recorded by an earlier step can be cleared before the caller sees them. An exception in one
    /// step is caught inside that step, so the remaining steps still run.
    /// </summary>
    public async Task Inicializa()
    {
        await LerEmpresaAsync();
        await LerVendedorAsync();
        await LerConfiguracaoAPPAsync();
        await LerConfiguracaoAPIAPPAsync();
        await LerRegistrosSincronizacoesAsync();
    }

    /// <summary>
    /// Shared preamble of every public method, so each call starts without errors left over from a
    /// previous call. It always returns true, so the guards that negate it never return early on
    /// its account.
    /// </summary>
    public bool InicializaMetodos()
    {
        LimpaErros();
        return true;
    }

    /// <summary>
    /// Saves only the main configuration. Success is judged by persistencia.TemErros rather than by
    /// the returned flag: when persistence reports no errors, Configuracao and App.Configuracao are
    /// replaced, and the flag from persistence is what the caller receives.
    /// </summary>
    public async Task<bool> GravarConfiguracaoAPPAsync(Modelos.Configuracoes.Configuracao configuracao)
    {
        var idErro = "GravarConfiguracaoAPPAsync";

        // A configuracao rejected by ObjetoInvalido ends the call with false before anything is
        // written.
        if (
            !InicializaMetodos() ||
            this.ObjetoInvalido(configuracao, nameof(configuracao), idErro)
        )
            return false;    
        try
        {
            var sucesso = await persistencia.GravarConfiguracaoAsync(configuracao);
            AdicionaNotificacoes(persistencia.Notificacoes);
            if (persistencia.TemErros)
                return false;

            // The chained assignment makes the property and App.Configuracao point at the caller's
            // own instance, so later edits to that object show through both.
            App.Configuracao = Configuracao = configuracao;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Reads the stored configuration. Notifications are merged but not checked, so both an empty
    /// store and a read that reported errors yield a new default Configuracao; null is returned
    /// only when an exception was thrown.
    /// </summary>
    public async Task<Modelos.Configuracoes.Configuracao> LerConfiguracaoAPPAsync()
    {
        var idErro = "LerConfiguracaoAPPAsync";

        if (!InicializaMetodos())
            return null;

        try
        {
            var config = await persistencia.LerConfiguracaoAsync();
            
            AdicionaNotificacoes(persistencia.Notificacoes);

            Modelos.Configuracoes.Configuracao configuracao = config ?? new Modelos.Configuracoes.Configuracao();
            
            App.Configuracao = Configuracao = configuracao;
            
            return Configuracao;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return null;
        }
    }

    /// <summary>
    /// Same flow as LerConfiguracaoAPPAsync, but the source is the remote API. The fetched
    /// configuration replaces the cached one in memory only and is not written to local persistence
    /// here.
    /// </summary>
    public async Task<Modelos.Configuracoes.Configuracao> LerConfiguracaoAPPAPIAsync()
    {
            var idErro = "LerConfiguracaoAPPAPIAsync";

            if (!InicializaMetodos())
                return null;
            try
            {
                var config = await bradatroAPI.LerConfiguracoesAsync();

            AdicionaNotificacoes(bradatroAPI.Notificacoes);

                Modelos.Configuracoes.Configuracao configuracao = config ?? new Modelos.Configuracoes.Configuracao();

                App.Configuracao = Configuracao = configuracao;

            return Configuracao;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return null;
            }        
    }

    /// <summary>
    /// Saves the configuration, API settings and company in a single persistence call.
    /// App.Configuracao must already be set, for example by Inicializa; otherwise reading its
    /// fields throws, and the call returns false with a recorded error.
    /// </summary>
    public async Task<bool> GravarConfiguracoesAsync(Modelos.Configuracoes.Configuracao configuracao, ConfiguracaoAPI configuracaoAPI, Empresa empresa)
    {
        var idErro = "GravarConfiguracoesAsync";

        if(
            !InicializaMetodos() ||
            this.ObjetoInvalido(configuracao, nameof(configuracao), idErro) ||
            this.ObjetoInvalido(configuracaoAPI, nameof(configuracaoAPI), idErro) ||
            this.ObjetoInvalido(empresa, nameof(empresa), idErro)
        ) return false;
        try
        {
            // The ??= assignments only fill gaps. Example: Configurado null with
            // App.Configuracao.Configurado true becomes true, while a Configurado of false stays
            // false. SomenteAPI follows the same rule.
            configuracao.Configurado ??= App.Configuracao.Configurado;
            configuracao.SomenteAPI ??= App.Configuracao.SomenteAPI;
            // EmpresaCNPJ is always taken from the company saved in the same call, whatever the
            // caller put there.
            configuracao.EmpresaCNPJ = empresa.CPFCNPJ;
            // The version, the list grouping flags and the three list size values are copied from
            // the current App configuration. Any values the caller set on these fields are
            // discarded.
            configuracao.Versao = App.Configuracao.Versao;
            configuracao.AgruparListaCliente = App.Configuracao.AgruparListaCliente;
            configuracao.AgruparListaProduto = App.Configuracao.AgruparListaProduto;
            configuracao.ItensListaClientes = App.Configuracao.ItensListaClientes;
            configuracao.ItensListaPedidos = App.Configuracao.ItensListaPedidos;
            configuracao.ItensListaProdutos = App.Configuracao.ItensListaProdutos;

            // Caches change only after persistence returns true. A failed save leaves App
            // untouched, but the caller's configuracao object keeps the fields rewritten above.
            var sucesso = await persistencia.GravarConfiguracoesAsync(configuracao, configuracaoAPI, empresa);
            AdicionaNotificacoes(persistencia.Notificacoes);
            if (!sucesso)
                return false;

            App.Configuracao = Configuracao = configuracao;
            App.ConfiguracaoAPI = ConfiguracaoAPI = configuracaoAPI;
            App.Empresa = Empresa = empresa;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Same merge and save as the other overload, with the seller taking the place of the API
    /// settings. vendedor is not validated, so a null value goes to persistence and, on success, is
    /// stored in Vendedor and App.Vendedor.
    /// </summary>
    public async Task<bool> GravarConfiguracoesAsync(Modelos.Configuracoes.Configuracao configuracao, Empresa empresa, Vendedor vendedor)
    {
        var idErro = "GravarConfiguracoesAsync";

        if(
            !InicializaMetodos() ||
            this.ObjetoInvalido(configuracao, nameof(configuracao), idErro) ||
            this.ObjetoInvalido(empresa, nameof(empresa), idErro)
        ) return false;
        try
        {
            configuracao.Configurado ??= App.Configuracao.Configurado;
            configuracao.SomenteAPI ??= App.Configuracao.SomenteAPI;
            configuracao.EmpresaCNPJ = empresa.CPFCNPJ;
            configuracao.Versao = App.Configuracao.Versao;
            configuracao.AgruparListaCliente = App.Configuracao.AgruparListaCliente;
            configuracao.AgruparListaProduto = App.Configuracao.AgruparListaProduto;
            configuracao.ItensListaClientes = App.Configuracao.ItensListaClientes;
            configuracao.ItensListaPedidos = App.Configuracao.ItensListaPedidos;
            configuracao.ItensListaProdutos = App.Configuracao.ItensListaProdutos;

            var sucesso = await persistencia.GravarConfiguracoesAsync(configuracao, empresa, vendedor);
            AdicionaNotificacoes(persistencia.Notificacoes);
            if (!sucesso)
                return false;

            App.Configuracao = Configuracao = configuracao;
            App.Empresa = Empresa = empresa;
            App.Vendedor = Vendedor = vendedor;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Only persistence is called here; this method updates no cached property and no App field,
    /// and it returns the persistence flag unchanged.
    /// </summary>
    public async Task<bool> GravarAplicativoConfiguradoAsync()
    {
        var idErro = "GravarAplicativoConfiguradoAsync";

        if (!InicializaMetodos())
            return false;

        try
        {
            var sucesso = await persistencia.GravarAplicativoConfigurado();
            AdicionaNotificacoes(persistencia.Notificacoes);
            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }    

    /// <summary>
    /// Passes novaVersao to persistence without any range check and returns its flag; nothing is
    /// cached.
    /// </summary>
    public async Task<bool> GravarNovaVersaoBancoDadosAsync(int novaVersao)
    {
        var idErro = "GravarNovaVersaoBancoDadosAsync";

        if (!InicializaMetodos())
            return false;

        try
        {
            var sucesso = await persistencia.GravarNovaVersaoBancoDados(novaVersao);
            AdicionaNotificacoes(persistencia.Notificacoes);
            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }
    
    /// <summary>
    /// Replaces the whole set of synchronization markers at once. On success both caches point at
    /// the caller's instance, which the per-entity methods below then change field by field.
    /// </summary>
    public async Task<bool> GravarRegistrosSincronizacoesAsync(RegistrosSincronizacoes registros)
    {
        var idErro = "GravarRegistrosSincronizacoesAsync";

        if (
            !InicializaMetodos() ||
            this.ObjetoInvalido(registros, nameof(registros), idErro)
        )

            return false;

        try
        {
            var sucesso = await persistencia.GravarRegistrosSincronizacoesAsync(registros);

            AdicionaNotificacoes(persistencia.Notificacoes);

            if (!sucesso)
                return false;

            App.RegistrosSincronizacoes = RegistrosSincronizacoes = registros;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Reads all markers. A missing record becomes a new RegistrosSincronizacoes, so the per-entity
    /// updates below have an object to write into; the property and the App field share that one
    /// instance.
    /// </summary>
    public async Task<RegistrosSincronizacoes> LerRegistrosSincronizacoesAsync()
    {
        var idErro = "LerRegistrosSincronizacoesAsync";
        if (!InicializaMetodos())
            return null;

        try
        {
            var registros = await persistencia.LerRegistrosSincronizacoesAsync();
            AdicionaNotificacoes(persistencia.Notificacoes);

            App.RegistrosSincronizacoes = RegistrosSincronizacoes = registros ?? new RegistrosSincronizacoes();
            return RegistrosSincronizacoes;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return null;
        }
    }
    
    /// <summary>
    /// Pattern shared by every GravarAtualizacao method: persist numeroLog under a fixed key
    /// string, then copy it into the matching field of the cached markers. Example: numeroLog 42 is
    /// stored under "Cliente", and both Cliente fields become 42. RegistrosSincronizacoes must be
    /// non-null; otherwise the in-memory step throws after the value was already persisted, and the
    /// call returns false.
    /// </summary>
    public async Task<bool> GravarAtualizacaoClienteAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoClienteAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            // The key is passed verbatim to persistence, so its spelling alone selects which
            // marker is written.
            var identificador = "Cliente";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            // With no persistence errors the cache is updated and the raw persistence flag is
            // returned, whether it is true or false.
            if(persistencia.TemErros)
                return false;

            // After a read or a whole-set write, the property and the App field are one object, so
            // the second assignment only has an effect when the two refer to different objects.
            RegistrosSincronizacoes.Cliente = numeroLog;
            App.RegistrosSincronizacoes.Cliente = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Same marker update as GravarAtualizacaoClienteAsync, using the "Configuracoes" key and
    /// field.
    /// </summary>
    public async Task<bool> GravarAtualizacaoConfiguracoesAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoConfiguracoesAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var identificador = "Configuracoes";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            if(persistencia.TemErros)
                return false;

            RegistrosSincronizacoes.Configuracoes = numeroLog;
            App.RegistrosSincronizacoes.Configuracoes = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Same marker update, using the "Estoque" key and field.
    /// </summary>
    public async Task<bool> GravarAtualizacaoEstoqueAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoEstoqueAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var identificador = "Estoque";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            if(persistencia.TemErros)
                return false;

            RegistrosSincronizacoes.Estoque = numeroLog;
            App.RegistrosSincronizacoes.Estoque = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Same marker update, using the "Financeiro" key and field.
    /// </summary>
    public async Task<bool> GravarAtualizacaoFinanceiroAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoFinanceiroAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var identificador = "Financeiro";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            if(persistencia.TemErros)
                return false;

            RegistrosSincronizacoes.Financeiro = numeroLog;
            App.RegistrosSincronizacoes.Financeiro = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Same marker update, using the "Pedido" key and field.
    /// </summary>
    public async Task<bool> GravarAtualizacaoPedidoAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoPedidoAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var identificador = "Pedido";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            if(persistencia.TemErros)
                return false;

            RegistrosSincronizacoes.Pedido = numeroLog;
            App.RegistrosSincronizacoes.Pedido = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }


    /// <summary>
    /// Same marker update, using the "Precos" key and field; this is a different marker from
    /// "TabelasPrecos" further down.
    /// </summary>
    public async Task<bool> GravarAtualizacaoPrecosAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoPrecosAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var identificador = "Precos";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            if(persistencia.TemErros)
                return false;

            RegistrosSincronizacoes.Precos = numeroLog;
            App.RegistrosSincronizacoes.Precos = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Same marker update, using the "Produto" key and field.
    /// </summary>
    public async Task<bool> GravarAtualizacaoProdutoAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoProdutoAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var identificador = "Produto";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            if(persistencia.TemErros)
                return false;

            RegistrosSincronizacoes.Produto = numeroLog;
            App.RegistrosSincronizacoes.Produto = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// The key and the field written are the singular "ProdutoCategoria", even though the method
    /// name is plural.
    /// </summary>
    public async Task<bool> GravarAtualizacaoProdutoCategoriasAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoProdutoCategoriasAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var identificador = "ProdutoCategoria";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            if(persistencia.TemErros)
                return false;

            RegistrosSincronizacoes.ProdutoCategoria = numeroLog;
            App.RegistrosSincronizacoes.ProdutoCategoria = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }
    /// <summary>
    /// The key and the field written are the singular "ProdutoMarca", even though the method name
    /// is plural.
    /// </summary>
    public async Task<bool> GravarAtualizacaoProdutoMarcasAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoProdutoMarcasAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var identificador = "ProdutoMarca";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            if(persistencia.TemErros)
                return false;

            RegistrosSincronizacoes.ProdutoMarca = numeroLog;
            App.RegistrosSincronizacoes.ProdutoMarca = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }
    
    /// <summary>
    /// Same marker update, using the "RegrasCredito" key and field.
    /// </summary>
    public async Task<bool> GravarAtualizacaoRegrasCreditoAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoRegrasCreditoAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var identificador = "RegrasCredito";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            if(persistencia.TemErros)
                return false;

            RegistrosSincronizacoes.RegrasCredito = numeroLog;
            App.RegistrosSincronizacoes.RegrasCredito = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Same marker update, using the "CategoriasCredito" key and field.
    /// </summary>
    public async Task<bool> GravarAtualizacaoCategoriasCreditoAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoCategoriasCreditoAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var identificador = "CategoriasCredito";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            if(persistencia.TemErros)
                return false;

            RegistrosSincronizacoes.CategoriasCredito = numeroLog;
            App.RegistrosSincronizacoes.CategoriasCredito = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Same marker update, using the "CondicoesPagamento" key and field.
    /// </summary>
    public async Task<bool> GravarAtualizacaoCondicoesPagamentoAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoCondicoesPagamentoAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var identificador = "CondicoesPagamento";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            if(persistencia.TemErros)
                return false;

            RegistrosSincronizacoes.CondicoesPagamento = numeroLog;
            App.RegistrosSincronizacoes.CondicoesPagamento = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Same marker update, using the "TabelasPrecos" key and field.
    /// </summary>
    public async Task<bool> GravarAtualizacaoTabelasPrecosAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoTabelasPrecosAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var identificador = "TabelasPrecos";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            if(persistencia.TemErros)
                return false;

            RegistrosSincronizacoes.TabelasPrecos = numeroLog;
            App.RegistrosSincronizacoes.TabelasPrecos = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Same marker update, using the "Imagens" key and field.
    /// </summary>
    public async Task<bool> GravarAtualizacaoImagensAsync(long numeroLog)
    {
        var idErro = "GravarAtualizacaoImagensAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var identificador = "Imagens";
            var sucesso = await persistencia.GravarAtualizarRegistroSincronizacao(identificador, numeroLog);
            AdicionaNotificacoes(persistencia.Notificacoes);

            if(persistencia.TemErros)
                return false;

            RegistrosSincronizacoes.Imagens = numeroLog;
            App.RegistrosSincronizacoes.Imagens = numeroLog;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Saves the company on its own. Unlike the combined saves, nothing in Configuracao, such as
    /// EmpresaCNPJ, is changed to match it.
    /// </summary>
    public async Task<bool> GravarEmpresaAsync(Empresa empresa)
    {
        var idErro = "GravarEmpresaAsync";

        if (
            !InicializaMetodos() ||
            this.ObjetoInvalido(empresa, nameof(empresa), idErro)
        )
            return false;

        try
        {
            var sucesso = await persistencia.GravarEmpresaAsync(empresa);
            AdicionaNotificacoes(persistencia.Notificacoes);
            if (!sucesso)
                return false;

            Empresa = empresa;
            App.Empresa = empresa;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// Reads the stored company; null comes back only when an exception was thrown.
    /// </summary>
    public async Task<Empresa> LerEmpresaAsync()
    {
        var idErro = "LerEmpresaAsync";

        if (!InicializaMetodos())
            return null;

        try
        {
            var empresa = await persistencia.LerEmpresaAsync();
            AdicionaNotificacoes(persistencia.Notificacoes);

            Empresa = empresa ?? new Empresa();

            // When nothing is stored, Empresa and App.Empresa each get their own new instance, so
            // editing one leaves the other unchanged; a stored company is shared by both.
            App.Empresa = empresa ?? new Empresa();

            return Empresa;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return null;
        }
    }

    /// <summary>
    /// Fetches the company from the remote API with no default substitution, so a null response
    /// leaves both Empresa and App.Empresa null. The result is not saved locally.
    /// </summary>
    public async Task<Empresa> LerEmpresaAPIAsync()
    {
        var idErro = "LerEmpresaAPIAsync";

        if (!InicializaMetodos())
            return null;

        try
        {
            Empresa = await bradatroAPI.LerEmpresaAsync();
            App.Empresa = Empresa;

            AdicionaNotificacoes(bradatroAPI.Notificacoes);

            return Empresa;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return null;
        }
    }
    
    /// <summary>
    /// Unlike the seller save in the second GravarConfiguracoesAsync overload, this one validates
    /// its argument. The caches change only when persistence returns true.
    /// </summary>
    public async Task<bool> GravarVendedorAsync(Vendedor vendedor)
    {
        var idErro = "GravarVendedorAsync";

        if (
            !InicializaMetodos() ||
            this.ObjetoInvalido(vendedor, nameof(vendedor), idErro)
        )
            return false;

        try
        {
            var sucesso = await persistencia.GravarVendedorAsync(vendedor);
            AdicionaNotificacoes(persistencia.Notificacoes);
            if (!sucesso)
                return false;

            Vendedor = vendedor;
            App.Vendedor = vendedor;

            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }

    /// <summary>
    /// A missing seller is replaced by a single new Vendedor, shared by the property and
    /// App.Vendedor.
    /// </summary>
    public async Task<Vendedor> LerVendedorAsync()
    {
        var idErro = "LerVendedorAsync";

        if (!InicializaMetodos())
            return null;

        try
        {
            var vendedor = await persistencia.LerVendedorAsync();
            AdicionaNotificacoes(persistencia.Notificacoes);

            Vendedor = vendedor ?? new();

            App.Vendedor = Vendedor;

            return Vendedor;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return null;
        }
    }

    /// <summary>
    /// Same as LerEmpresaAPIAsync but for the seller: a null response from the API is cached as
    /// null.
    /// </summary>
    public async Task<Vendedor> LerVendedorAPIAsync()
    {
        var idErro = "LerVendedorAPIAsync";

        if (!InicializaMetodos())
            return null;

        try
        {
            Vendedor = await bradatroAPI.LerVendedorAsync();
            App.Vendedor = Vendedor;

            AdicionaNotificacoes(bradatroAPI.Notificacoes);

            return Vendedor;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return null;
        }
    }

    /// <summary>
    /// Saves the API settings with no argument check. Notifications are merged only when the store
    /// reports errors, so any notifications from a save without errors are not passed on.
    /// </summary>
    public async Task<bool> GravarConfiguracaoAPIAPPAsync(ConfiguracaoAPI configuracao)
    {
        var idErro = "GravarConfiguracaoAPIAPPAsync";

        if(!InicializaMetodos())
            return false;

        try
        {
            var sucesso = await persistenciaConfigAPI.GravarAsync(configuracao);
            
            if(persistenciaConfigAPI.TemErros)
            {
                AdicionaNotificacoes(persistenciaConfigAPI.Notificacoes);
                return false;
            }

            ConfiguracaoAPI = configuracao;
            App.ConfiguracaoAPI = configuracao;
            return sucesso;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return false;
        }
    }
    
    /// <summary>
    /// Reads the API settings stored under the code held in App._CODIGOAPIPROFOX; if the store
    /// reports errors, its notifications are merged and null is returned.
    /// </summary>
    public async Task<ConfiguracaoAPI> LerConfiguracaoAPIAPPAsync()
    {
        var idErro = "LerConfiguracaoAPIAPPAsync";

        if (!InicializaMetodos())
            return null;

        try
        {
            var configApi = await persistenciaConfigAPI.LerPorCodigoAsync(App._CODIGOAPIPROFOX);
            if(persistenciaConfigAPI.TemErros)
            {
                AdicionaNotificacoes(persistenciaConfigAPI.Notificacoes);
                return null;
            }

            // Only the property falls back to a new ConfiguracaoAPI. App.ConfiguracaoAPI and the
            // return value stay null when nothing is stored, so callers must handle null even when
            // no error was recorded.
            ConfiguracaoAPI = configApi ?? new ConfiguracaoAPI();
            App.ConfiguracaoAPI = configApi;
            return configApi;
        }
        catch (Exception e)
        {
            AdicionaErro(e, idErro);
            return null;
        }
    }
}
