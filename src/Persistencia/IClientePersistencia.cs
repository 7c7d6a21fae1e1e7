/*
 * Asynchronous storage contract for clients and their credit data: clients, addresses, contacts,
 * payment conditions, credit rules and credit categories. Because it inherits the notification
 * interface, callers can check TemErros and ExibeErros after a call. Several writes come in two
 * overloads, one for a single item and one for a list. Writes return a bool.
 */
using DalriFen.Modelos;
using DalriFen.Modelos.Notificacao;
using DalriFen.Persistencia.Pesquisas;

namespace DalriFen.Persistencia
{
    public interface IClientePersistencia : INotificacao
    {
        Task<Cliente> LerAsync(string cnpj);
        
        /// <summary>
        /// Filters are optional and default to null. The summarised variant below takes the same
        /// filter type.
        /// </summary>
        Task<List<Cliente>> ListarAsync(ParametrosPesquisaCliente? filtros = null);
        
        Task<List<ClienteResumido>> ListarResumidoAsync(ParametrosPesquisaCliente? filtros = null);
        
        Task<bool> GravarAsync(Cliente item);
        
        Task<bool> GravarAsync(List<Cliente> lista);

        Task<bool> RemoverClientesAsync();
        
        /// <summary>
        /// The cnpj argument may be omitted, defaulting to null. ListarContatosAsync takes it the
        /// same way.
        /// </summary>
        Task<List<Endereco>> ListarEnderecosAsync(string cnpj = null);
        
        Task<bool> GravarEnderecoAsync(Endereco endereco);

        Task<List<Contato>> ListarContatosAsync(string cnpj = null);
        
        Task<bool> GravarContatoAsync(Contato contato);

        Task<CondicaoPagamento> LerCondicaoPagamentoAsync(string codigoCondicao);

        Task<CondicaoPagamento> LerCondicaoPagamentoPadraoAsync();

        Task<List<CondicaoPagamento>> ListarCondicoesPagamentoAsync();

        /// <summary>
        /// Two overloads pick payment conditions under a credit rule. This one works from a client
        /// and an order value. The next one works from a rule code, with the value defaulting to
        /// zero.
        /// </summary>
        Task<List<CondicaoPagamento>> ListarCondicoesPagamentoRegraCreditoAsync(Cliente cliente, decimal valorPedido);

        Task<List<CondicaoPagamento>> ListarCondicoesPagamentoRegraCreditoAsync(string codigoRegra, decimal valorPedido = 0);

        Task<bool> GravarCondicaoPagamentoAsync(CondicaoPagamento condicaoPagamento);

        Task<bool> GravarCondicaoPagamentoAsync(List<CondicaoPagamento> lista);

        Task<bool> GravarRegraCreditoAsync(RegraCredito regra);

        Task<bool> GravarRegraCreditoAsync(List<RegraCredito> lista);

        Task<List<RegraCredito>> ListarRegrasCreditoAsync();

        Task<CategoriaCredito> LerCategoriaCreditoAsync(string codigoCategoria);

        Task<List<CategoriaCredito>> ListarCategoriasCreditoAsync();

        Task<bool> GravarCategoriaCreditoAsync(CategoriaCredito categoria);

        Task<bool> GravarCategoriaCreditoAsync(List<CategoriaCredito> lista);

        /// <summary>
        /// Links between rules and payment conditions are read by rule code and written as a list.
        /// </summary>
        Task<List<RegraCreditoCondicaoPagamento>> ListarRegrasCreditoCondicoesPagamentoAsync(string codigoRegra);

        Task<bool> GravarCondicoesPagamentoRegraCreditoAsync(List<RegraCreditoCondicaoPagamento> listaCondicoesRegra);
    }
}
