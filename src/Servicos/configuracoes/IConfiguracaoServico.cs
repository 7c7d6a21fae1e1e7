using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.Notificacao;
using System.Threading.Tasks;

namespace DalriFen.Servicos.Configuracoes
{
    /// <summary>
    /// Settings service. GravarConfiguracoesAsync is overloaded as (Configuracao, ConfiguracaoAPI,
    /// Empresa) and (Configuracao, Empresa, Vendedor). A call with null in both the second and
    /// third arguments matches both overloads and will not compile without casts. Each synced area
    /// has its own GravarAtualizacao...Async taking a long numeroLog, the same type as the
    /// UltimoLog from IClienteServico.ListarAPIAsync. GravarNovaVersaoBancoDadosAsync takes an int
    /// and, per its doc, controls table creation and removal updates, separate from the sync logs.
    /// Two names are easy to mix up: LerConfiguracaoAPPAPIAsync reads the app settings
    /// (Configuracao) from the API, while LerConfiguracaoAPIAPPAsync reads the API connection
    /// settings (ConfiguracaoAPI). Inicializa has no Async suffix but returns a Task.
    /// </summary>
    public interface IConfiguracaoServico : INotificacao
    {
        /// <summary>
        /// Read-write on the interface. LerEmpresaAsync and GravarEmpresaAsync handle the stored
        /// copy, and LerEmpresaAPIAsync reads it from the API.
        /// </summary>
        Empresa Empresa { get; set; }
        /// <summary>
        /// Stored through GravarVendedorAsync and LerVendedorAsync; LerVendedorAPIAsync reads it
        /// from the API.
        /// </summary>
        Vendedor Vendedor { get; set; }
        /// <summary>
        /// App settings. The matching calls are LerConfiguracaoAPPAsync and
        /// GravarConfiguracaoAPPAsync, not the ConfiguracaoAPI pair.
        /// </summary>
        Configuracao Configuracao { get; set; }
        /// <summary>
        /// Stored and read as one object by GravarRegistrosSincronizacoesAsync and
        /// LerRegistrosSincronizacoesAsync.
        /// </summary>
        RegistrosSincronizacoes RegistrosSincronizacoes { get; set; }
        /// <summary>
        /// API connection settings, paired with LerConfiguracaoAPIAPPAsync and
        /// GravarConfiguracaoAPIAPPAsync.
        /// </summary>
        ConfiguracaoAPI ConfiguracaoAPI { get; set; }
        /// <summary>
        /// Inicializa o serviço.
        /// </summary>
        /// <returns></returns>
        Task Inicializa();
        /// <summary>
        /// Gravar as configurações do app.
        /// </summary>
        /// <param name="configuracao"></param>
        /// <returns></returns>
        Task<bool> GravarConfiguracaoAPPAsync(Configuracao configuracao);
        /// <summary>
        /// Ler as configurações do app.
        /// </summary>
        /// <returns></returns>
        Task<Configuracao> LerConfiguracaoAPPAsync();
        /// <summary>
        /// Ler as configurações do app na API.
        /// </summary>
        /// <returns></returns>
        Task<Configuracao> LerConfiguracaoAPPAPIAsync();
        /// <summary>
        /// Gravar as configurações do sistema.
        /// </summary>
        /// <param name="configuracao"></param>
        /// <param name="configuracaoAPI"></param>
        /// <param name="empresa"></param>
        /// <returns></returns>
        Task<bool> GravarConfiguracoesAsync(Configuracao configuracao, ConfiguracaoAPI configuracaoAPI, Empresa empresa);
        /// <summary>
        /// Gravas as configurações do sistema.
        /// </summary>
        /// <param name="configuracao"></param>
        /// <param name="empresa"></param>
        /// <param name="vendedor"></param>
        /// <returns></returns>
        Task<bool> GravarConfiguracoesAsync(Configuracao configuracao, Empresa empresa, Vendedor vendedor);
        /// <summary>
        /// Gravar a informação se o aplicativo foi configurado.
        /// </summary>
        /// <returns></returns>
        Task<bool> GravarAplicativoConfiguradoAsync();
        /// <summary>
        /// Gravar a versão do banco de dados para controle de updates de criação e remoção de tabelas
        /// </summary>
        /// <param name="novaVersao"></param>
        /// <returns></returns>
        Task<bool> GravarNovaVersaoBancoDadosAsync(int novaVersao);
        /// <summary>
        /// Grava os registros de sincronizações.
        /// </summary>
        /// <param name="registros"></param>
        /// <returns></returns>
        Task<bool> GravarRegistrosSincronizacoesAsync(RegistrosSincronizacoes registros);
        /// <summary>
        /// Ler os registros de sincronizações.
        /// </summary>
        /// <returns></returns>
        Task<RegistrosSincronizacoes> LerRegistrosSincronizacoesAsync();
        /// <summary>
        /// Gravar última atualização do estoque.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoEstoqueAsync(long numeroLog);
        /// <summary>
        /// Gravar última atualização dos preços.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoPrecosAsync(long numeroLog);
        /// <summary>
        /// Gravar última atualização dos produtos.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoProdutoAsync(long numeroLog);
        /// <summary>
        /// Gravar última atualização dos clientes.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoClienteAsync(long numeroLog);
        /// <summary>
        /// Gravar última atualização dos pedidos.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoPedidoAsync(long numeroLog);
        /// <summary>
        /// Gravar última atualização financeira.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoFinanceiroAsync(long numeroLog);
        /// <summary>
        /// Gravar última atualização das configurações.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoConfiguracoesAsync(long numeroLog);
        /// <summary>
        /// Gravar última atualização dos produtos das marcas.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoProdutoMarcasAsync(long numeroLog);
        /// <summary>
        /// Gravar última atualização dos produtos das categorias.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoProdutoCategoriasAsync(long numeroLog);
        /// <summary>
        /// Gravar última atualização das regras de crédito.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoRegrasCreditoAsync(long numeroLog);
        /// <summary>
        /// Gravar última atualização das categorias de crédito
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoCategoriasCreditoAsync(long numeroLog);
        /// <summary>
        /// Gravar última atualização das condições de pagametos.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoCondicoesPagamentoAsync(long numeroLog);
        /// <summary>
        /// Gravar última atualização das tabelas de preços.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoTabelasPrecosAsync(long numeroLog);
        /// <summary>
        /// Gravar última atualização das imagens de produtos.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<bool> GravarAtualizacaoImagensAsync(long numeroLog);
        /// <summary>
        /// Gravar a empresa do aplicativo.
        /// </summary>
        /// <param name="empresa"></param>
        /// <returns></returns>
        Task<bool> GravarEmpresaAsync(Empresa empresa);
        /// <summary>
        /// Ler a empresa do aplicativo.
        /// </summary>
        /// <returns></returns>
        Task<Empresa> LerEmpresaAsync();
        /// <summary>
        /// Ler empresa na API.
        /// </summary>
        /// <returns></returns>
        Task<Empresa> LerEmpresaAPIAsync();
        /// <summary>
        /// Gravar o vendedor do aplicativo.
        /// </summary>
        /// <param name="vendedor"></param>
        /// <returns></returns>
        Task<bool> GravarVendedorAsync(Vendedor vendedor);
        /// <summary>
        /// Ler o vendedor do aplicativo.
        /// </summary>
        /// <returns></returns>
        Task<Vendedor> LerVendedorAsync();
        /// <summary>
        /// Ler vendedor na API.
        /// </summary>
        /// <returns></returns>
        Task<Vendedor> LerVendedorAPIAsync();
        /// <summary>
        /// Gravar as configurações de comunicação com a API.
        /// </summary>
        /// <param name="configuracao"></param>
        /// <returns></returns>
        Task<bool> GravarConfiguracaoAPIAPPAsync(ConfiguracaoAPI configuracao);
        /// <summary>
        /// Ler as configurações de comunicação com a API.
        /// </summary>
        /// <returns></returns>
        Task<ConfiguracaoAPI> LerConfiguracaoAPIAPPAsync();
    }
}
