using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.Notificacao;
using DalriFen.Persistencia.Pesquisas;
using System.Threading.Tasks;

namespace DalriFen.Servicos.BradatroAPI
{
    /// <summary>
    /// Sync contract for the Bradatro API. Every download method takes buscarTodos, which defaults
    /// to false. A bare call such as ProdutosAsync() asks only for updates, so a full reload must
    /// pass true explicitly. Each download returns a Task&lt;bool&gt; success flag, so a caller
    /// running several downloads in a row can check each result before going on. InicializaAsync
    /// returns a plain Task with no flag. Conectado checks both the connection and the login, and
    /// is the only member here without the Async suffix even though it is awaitable.
    /// </summary>
    public interface ISincronizacaoBradatroAPIServico : INotificacao
    {
        /// <summary>
        /// Iniciar a sincronização.
        /// </summary>
        /// <returns></returns>
        Task InicializaAsync();
        /// <summary>
        /// Baixar clientes da API.
        /// </summary>
        /// <param name="buscarTodos">true, para informar que será baixado todos e false para informar que somente as atualizações devem ser baixadas</param>
        /// <returns></returns>
        Task<bool> ClientesAsync(bool buscarTodos = false);
        /// <summary>
        /// Baixar regras de crédito da API.
        /// </summary>
        /// <param name="buscarTodos">true, para informar que será baixado todos e false para informar que somente as atualizações devem ser baixadas</param>
        /// <returns></returns>
        Task<bool> RegrasCreditoAsync(bool buscarTodos = false);
        /// <summary>
        /// Baixar categorias de crédito da API.
        /// </summary>
        /// <param name="buscarTodos">true, para informar que será baixado todos e false para informar que somente as atualizações devem ser baixadas</param>
        /// <returns></returns>
        Task<bool> CategoriasCreditoAsync(bool buscarTodos = false);
        /// <summary>
        /// Baixar condições de pagamento da API.
        /// </summary>
        /// <param name="buscarTodos">true, para informar que será baixado todos e false para informar que somente as atualizações devem ser baixadas</param>
        /// <returns></returns>
        Task<bool> CondicoesPagamentoAsync(bool buscarTodos = false);
        /// <summary>
        /// Baixar produtos da API.
        /// </summary>
        /// <param name="buscarTodos">true, para informar que será baixado todos e false para informar que somente as atualizações devem ser baixadas</param>
        /// <returns></returns>
        Task<bool> ProdutosAsync(bool buscarTodos = false);
        /// <summary>
        /// Baixar os estoques dos produtos da API.
        /// </summary>
        /// <param name="buscarTodos">true, para informar que será baixado todos e false para informar que somente as atualizações devem ser baixadas</param>
        /// <returns></returns>
        Task<bool> EstoquesAsync(bool buscarTodos = false);
        /// <summary>
        /// Baixar categorias dos produtos da API.
        /// </summary>
        /// <param name="buscarTodos">true, para informar que será baixado todos e false para informar que somente as atualizações devem ser baixadas</param>
        /// <returns></returns>
        Task<bool> CategoriasAsync(bool buscarTodos = false);
        /// <summary>
        /// Baixar marcas dos produtos da API.
        /// </summary>
        /// <param name="buscarTodos">true, para informar que será baixado todos e false para informar que somente as atualizações devem ser baixadas</param>
        /// <returns></returns>
        Task<bool> MarcasAsync(bool buscarTodos = false);
        /// <summary>
        /// Baixar tabelas de preços dos produtos da API.
        /// </summary>
        /// <param name="buscarTodos">true, para informar que será baixado todos e false para informar que somente as atualizações devem ser baixadas</param>
        /// <returns></returns>
        Task<bool> TabelasPrecosAsync(bool buscarTodos = false);
        /// <summary>
        /// Baixar configurações da API.
        /// </summary>
        /// <param name="buscarTodos">true, para informar que será baixado todos e false para informar que somente as atualizações devem ser baixadas</param>
        /// <returns></returns>
        Task<bool> ConfiguracoesAsync(bool buscarTodos = false);
        /// <summary>
        /// Baixar imagens dos produtos da API.
        /// </summary>
        /// <param name="buscarTodos">true, para informar que será baixado todos e false para informar que somente as atualizações devem ser baixadas</param>
        /// <returns></returns>
        Task<bool> ProdutosImagensAsync(bool buscarTodos = false);
        /// <summary>
        /// Testar se está conectado e login válido.
        /// </summary>
        /// <returns></returns>
        Task<bool> Conectado();
    }
}
