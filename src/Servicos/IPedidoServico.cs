using DalriFen.Modelos;
using DalriFen.Modelos.Notificacao;
using DalriFen.Persistencia.Pesquisas;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DalriFen.Servicos
{
    /// <summary>
    /// Order service. Saving has three paths that differ by status and destination: GravarAPIAsync
    /// writes a draft (RASCUNHO) to the API, GravarAsync writes a draft to the local database, and
    /// GravarEnviarAsync writes the order as ENVIADO to both. GravarComoEnviadoAsync instead
    /// changes the status of an existing order by idPedido and also takes numeroInterno. Orders are
    /// keyed by an int idPedido throughout. RemoverAsync removes one order, while
    /// RemoverPedidosAsync removes all of them. ConsisteEstoqueAsync checks an item against stock
    /// in the API. RecalculaTotaisItem, CalculaPorcentagemInversa and ListarEnderecosRetiradaFilial
    /// are synchronous, unlike the rest. RecalculaTotaisItem's desconto defaults to 0, so leaving
    /// it out recalculates with no discount. ListarAsync and ListarResumidosAsync take optional
    /// filters that default to null.
    /// </summary>
    public interface IPedidoServico : INotificacao
    {
        /// <summary>
        /// Gravar como RASCUNHO na API.
        /// </summary>
        /// <param name="pedido"></param>
        /// <returns></returns>
        Task<bool> GravarAPIAsync(Pedido pedido);
        /// <summary>
        /// Gravar como RASCUNHO no banco de dados local.
        /// </summary>
        /// <param name="pedido"></param>
        /// <returns></returns>
        Task<bool> GravarAsync(Pedido pedido);
        /// <summary>
        /// Gravar como ENVIADO no banco de dados local e na API, simultaneamente.
        /// </summary>
        /// <param name="pedido"></param>
        /// <returns></returns>
        Task<bool> GravarEnviarAsync(Pedido pedido);
        /// <summary>
        /// Alterar um pedido existente.
        /// </summary>
        /// <param name="pedido"></param>
        /// <returns></returns>
        Task<bool> AlterarAsync(Pedido pedido);
        /// <summary>
        /// Remover um pedido existente.
        /// </summary>
        /// <param name="idPedido"></param>
        /// <returns></returns>
        Task<bool> RemoverAsync(int idPedido);
        /// <summary>
        /// Ler um pedido existente na API.
        /// </summary>
        /// <param name="idPedido"></param>
        /// <returns></returns>
        Task<Pedido> LerAPIAsync(int idPedido);
        /// <summary>
        /// Ler um pedido existente.
        /// </summary>
        /// <param name="idPedido"></param>
        /// <returns></returns>
        Task<Pedido> LerAsync(int idPedido);
        /// <summary>
        /// Cancelar o pedido informado.
        /// </summary>
        /// <param name="idPedido"></param>
        /// <returns></returns>
        Task<bool> CancelarAsync(int idPedido);
        /// <summary>
        /// Altera o status do pedido informado.
        /// </summary>
        /// <param name="idPedido"></param>
        /// <param name="numeroInterno"></param>
        /// <returns></returns>
        Task<bool> GravarComoEnviadoAsync(int idPedido, string numeroInterno);
        /// <summary>
        /// Listar todos os pedidos na API.
        /// </summary>
        /// <returns></returns>
        Task<List<Pedido>> ListarAPIAsync();
        /// <summary>
        /// Listar todos os pedidos disponíveis no banco de dados local.
        /// </summary>
        /// <returns></returns>
        Task<List<Pedido>> ListarAsync(ParametrosPesquisaPedido filtros = null);
        /// <summary>
        /// Listar todos os pedidos disponíveis no banco de dados local.
        /// </summary>
        /// <returns></returns>
        Task<List<PedidoResumido>> ListarResumidosAsync(ParametrosPesquisaPedido filtros = null);
        /// <summary>
        /// Listar todas as condições de pagamento de um cliente.
        /// </summary>
        /// <param name="cliente"></param>
        /// <returns></returns>
        Task<List<CondicaoPagamento>> ListarCondicoesPagametoClienteAsync(Cliente cliente, decimal valorPedido);
        /// <summary>
        /// Listar todas as condições de pagamento de um cliente.
        /// </summary>
        /// <returns></returns>
        Task<List<CondicaoPagamento>> ListarCondicoesPagametoClienteAsync(string regraCredito);
        /// <summary>
        /// Listar todos os endereços de retirada em filial.
        /// </summary>
        /// <returns></returns>
        List<Endereco> ListarEnderecosRetiradaFilial();
        /// <summary>
        /// Remover todos os pedidos.
        /// </summary>
        /// <returns></returns>
        Task<bool> RemoverPedidosAsync();
        /// <summary>
        /// Consiste o item do pedido pesquisando no estoque da API
        /// </summary>
        /// <param name="itemPedido"></param>
        /// <returns></returns>
        Task<bool> ConsisteEstoqueAsync(PedidoItem itemPedido);
        /// <summary>
        /// Recalcula os totais do item do pedido
        /// </summary>
        /// <param name="itemPedido"></param>
        /// <param name="quantidade"></param>
        /// <param name="valorBaseUnitario"></param>
        /// <returns></returns>
        PedidoItem RecalculaTotaisItem(PedidoItem itemPedido, decimal quantidade, decimal valorBaseUnitario, decimal desconto = 0);
        /// <summary>
        /// Calcula diferenca do valor em porcentagem
        /// </summary>
        /// <param name="valorOriginal"></param>
        /// <param name="valorAlterado"></param>
        /// <returns></returns>
        decimal CalculaPorcentagemInversa(decimal valorOriginal, decimal valorAlterado);
        /// <summary>
        /// Recalcula os totais dos itens do pedido na tabela de preço informada.
        /// </summary>
        /// <param name="itensPedido"></param>
        /// <param name="tabelaPrecoNova"></param>
        /// <returns></returns>
        Task<List<PedidoItem>> RecalculaTotaisItensNovaTabelaPrecoAsync(List<PedidoItem> itensPedido, string tabelaPrecoNova);
    }
}
