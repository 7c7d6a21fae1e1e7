using DalriFen.Modelos;
using DalriFen.Modelos.Notificacao;
using DalriFen.Persistencia.Pesquisas;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DalriFen.Servicos
{
    public interface IClienteServico : INotificacao
    {
        /// <summary>
        /// Gravar um cliente.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        Task<bool> GravarAPIAsync(Cliente item);
        /// <summary>
        /// Gravar um cliente.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        Task<bool> GravarAsync(Cliente item);
        /// <summary>
        /// Gravar uma lista de cliente.
        /// </summary>
        /// <param name="lista"></param>
        /// <returns></returns>
        Task<bool> GravarAsync(List<Cliente> lista);
        /// <summary>
        /// Gravar categoria de crédito.
        /// </summary>
        /// <param name="categoria"></param>
        /// <returns></returns>
        Task<bool> GravarCategoriaCreditoAsync(CategoriaCredito categoria);
        /// <summary>
        /// Gravar categorias de crédito.
        /// </summary>
        /// <param name="lista"></param>
        /// <returns></returns>
        Task<bool> GravarCategoriaCreditoAsync(List<CategoriaCredito> lista);
        /// <summary>
        /// Gravar condição de pagamento.
        /// </summary>
        /// <param name="condicaoPagamento"></param>
        /// <returns></returns>
        Task<bool> GravarCondicaoPagamentoAsync(CondicaoPagamento condicaoPagamento);
        /// <summary>
        /// Gravar condições de pagamentos.
        /// </summary>
        /// <param name="lista"></param>
        /// <returns></returns>
        Task<bool> GravarCondicaoPagamentoAsync(List<CondicaoPagamento> lista);
        /// <summary>
        /// Gravar lista de condições de pagamentos de regras de créditos.
        /// </summary>
        /// <param name="listaCondicoesRegra"></param>
        /// <returns></returns>
        Task<bool> GravarCondicoesPagamentoRegraCreditoAsync(List<RegraCreditoCondicaoPagamento> listaCondicoesRegra);
        /// <summary>
        /// Gravar um contato de cliente.
        /// </summary>
        /// <param name="contato"></param>
        /// <returns></returns>
        Task<bool> GravarContatoAsync(Contato contato);
        /// <summary>
        /// Gravar um endereço de cliente.
        /// </summary>
        /// <param name="endereco"></param>
        /// <returns></returns>
        Task<bool> GravarEnderecoAsync(Endereco endereco);
        /// <summary>
        /// Gravar regra de crédito.
        /// </summary>
        /// <param name="regra"></param>
        /// <returns></returns>
        Task<bool> GravarRegraCreditoAsync(RegraCredito regra);
        /// <summary>
        /// Gravar regras de crédito.
        /// </summary>
        /// <param name="lista"></param>
        /// <returns></returns>
        Task<bool> GravarRegraCreditoAsync(List<RegraCredito> lista);
        /// <summary>
        /// Ler um cliente pelo CNPJ.
        /// </summary>
        /// <param name="cnpj"></param>
        /// <returns></returns>
        Task<Cliente> LerAPIAsync(string cnpj);
        /// <summary>
        /// Ler um cliente pelo CNPJ.
        /// </summary>
        /// <param name="cnpj"></param>
        /// <returns></returns>
        Task<Cliente> LerAsync(string cnpj);
        /// <summary>
        /// Ler uma categoria de crédito pelo código.
        /// </summary>
        /// <param name="codigo"></param>
        /// <returns></returns>
        Task<CategoriaCredito> LerCategoriaCreditoAsync(string codigo);
        /// <summary>
        /// Ler uma condição de pagamento pelo código.
        /// </summary>
        /// <param name="codigoCondicao"></param>
        /// <returns></returns>
        Task<CondicaoPagamento> LerCondicaoPagamentoAsync(string codigoCondicao);
        /// <summary>
        /// Ler condição de pagamento padrão para o cliente.
        /// </summary>
        /// <returns></returns>
        Task<CondicaoPagamento> LerCondicaoPagamentoPadraoAsync();
        /// <summary>
        /// Listar todos os clientes e informar o ultimo log.
        /// </summary>
        /// <returns></returns>
        Task<(List<Cliente> Clientes, long UltimoLog)> ListarAPIAsync();
        /// <summary>
        /// Listar todos os clientes.
        /// </summary>      
        /// <returns></returns>
        Task<List<Cliente>> ListarAsync();
        /// <summary>
        /// Listar todas as categorias de créditos da API.
        /// </summary>
        /// <returns></returns>
        Task<List<CategoriaCredito>> ListarCategoriasCreditoAPIAsync();
        /// <summary>
        /// Listar todas as categorias de créditos.
        /// </summary>
        /// <returns></returns>
        Task<List<CategoriaCredito>> ListarCategoriasCreditoAsync();
        /// <summary>
        /// Listar todas as condições de pagamentos da API.
        /// </summary>
        /// <returns></returns>
        Task<List<CondicaoPagamento>> ListarCondicoesPagamentoAPIAsync();
        /// <summary>
        /// Listar todas as condições de pagamentos de acordo com a regra de crédito do cliente.
        /// </summary>
        /// <param name="cliente"></param>
        /// <param name="valorPedido"></param>
        /// <returns></returns>
        Task<List<CondicaoPagamento>> ListarCondicoesPagamentoAsync(Cliente cliente, decimal valorPedido);
        /// <summary>
        /// Listar todas as condições de pagamentos de acordo com a regra de crédito informada.
        /// </summary>
        /// <param name="codigoRegra"></param>
        /// <returns></returns>
        Task<List<CondicaoPagamento>> ListarCondicoesPagamentoAPIAsync(string codigoRegra);
        /// <summary>
        /// Listar todas as condições de pagamentos.
        /// </summary>
        /// <returns></returns>
        Task<List<CondicaoPagamento>> ListarCondicoesPagamentoAsync();
        /// <summary>
        /// Listar todas as condições de pagamentos de acordo com a regra de crédito informada.
        /// </summary>
        /// <param name="codigoRegra"></param>
        /// <returns></returns>
        Task<List<CondicaoPagamento>> ListarCondicoesPagamentoAsync(string codigoRegra);
        /// <summary>
        /// Listar todas as condições de pagamento de uma regra de créditos da API.
        /// </summary>
        /// <param name="codigoRegra"></param>
        /// <returns></returns>
        Task<List<RegraCreditoCondicaoPagamento>> ListarCondicoesPagamentoRegraCreditoAPIAsync(string codigoRegra);
        /// <summary>
        /// Listar todas as condições de pagamento de uma regra de créditos.
        /// </summary>
        /// <param name="codigoRegra"></param>
        /// <returns></returns>
        Task<List<RegraCreditoCondicaoPagamento>> ListarCondicoesPagamentoRegraCreditoAsync(string codigoRegra);
        /// <summary>
        /// Listar todos os contatos de clientes da API.
        /// </summary>
        /// <param name="cnpj"></param>
        /// <returns></returns>
        Task<List<Contato>> ListarContatosAPIAsync(string cnpj = null);
        /// <summary>
        /// Listar todos os contatos de clientes.
        /// </summary>
        /// <param name="cnpj"></param>
        /// <returns></returns>
        Task<List<Contato>> ListarContatosAsync(string cnpj = null);
        /// <summary>
        /// Listar todos os endereços dos clientes da API.
        /// </summary>
        /// <param name="cnpj"></param>
        /// <returns></returns>
        Task<List<Endereco>> ListarEnderecosAPIAsync(string cnpj = null);
        /// <summary>
        /// Listar todos os endereços dos clientes.
        /// </summary>
        /// <param name="cnpj"></param>
        /// <returns></returns>
        Task<List<Endereco>> ListarEnderecosAsync(string cnpj = null);
        /// <summary>
        /// Listar todas as regras de crédito da API.
        /// </summary>
        /// <returns></returns>
        Task<List<RegraCredito>> ListarRegrasCreditoAPIAsync();
        /// <summary>
        /// Listar todas as regras de crédito.
        /// </summary>
        /// <returns></returns>
        Task<List<RegraCredito>> ListarRegrasCreditoAsync();
        /// <summary>
        /// Listar clientes resumidos da API.
        /// </summary>
        /// <returns></returns>
        Task<List<ClienteResumido>> ListarResumidosAPIAsync();
        /// <summary>
        /// Listar todos os clientes resumidos.
        /// </summary>
        /// <returns></returns>
        Task<List<ClienteResumido>> ListarResumidosAsync(ParametrosPesquisaCliente filtros = null);
        /// <summary>
        /// Remover todos os clientes.
        /// </summary>
        /// <returns></returns>
        Task<bool> RemoverClientesAsync();
    }
}
