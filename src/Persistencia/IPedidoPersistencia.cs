/*
 * Asynchronous storage contract for orders: write, change, remove, cancel and read by integer id,
 * and list in full or summarised form with optional filters.
 */
using DalriFen.Modelos;
using DalriFen.Modelos.Notificacao;
using DalriFen.Persistencia.Pesquisas;

namespace DalriFen.Persistencia
{
    public interface IPedidoPersistencia : INotificacao
    {
        Task<bool> GravarAsync(Pedido pedido);

        Task<bool> AlterarAsync(Pedido pedido);

        Task<bool> RemoverAsync(int pedidoID);

        Task<Pedido> LerAsync(int idPedido);

        Task<bool> CancelarAsync(int idPedido);

        Task<List<Pedido>> ListarAsync(ParametrosPesquisaPedido? filtros = null);

        Task<List<PedidoResumido>> ListarResumidosAsync(ParametrosPesquisaPedido? filtros = null);

        /// <summary>
        /// Marks an order as sent, pairing its int id with an internal number given as a string.
        /// </summary>
        Task<bool> GravarComoEnviadoAsync(int idPedido, string numeroInterno);
        
        Task<bool> RemoverPedidosAsync();
    }
}
