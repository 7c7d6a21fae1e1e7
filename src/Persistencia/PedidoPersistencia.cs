/*
 * Stores orders and their items in the local SQLite database: it inserts, replaces and deletes
 * orders, lists them with search filters, reads one order with its items, and marks orders
 * cancelled or sent. Items point to their order through PedidoID, so writes and deletes that touch
 * both tables run in one transaction and handle items relative to the header in a fixed order.
 * Errors are recorded with AdicionaErro under the method's id and returned as false or null
 * instead of thrown.
 */
using SQLite;
using DalriFen.Modelos;
using DalriFen.Modelos.Notificacao;
using DalriFen.Modelos.tabelasBanco;
using DalriFen.Persistencia.@base;
using DalriFen.Persistencia.Pesquisas;

namespace DalriFen.Persistencia
{
    public class PedidoPersistencia : PersistenciaBase<Pedido>, IPedidoPersistencia, INotificacao
    {
        public PedidoPersistencia(IDBConexao configuracao) : base(configuracao)
        { }

        /// <summary>
        /// Inserts a new order and its items in one transaction and copies the generated ids back
        /// onto the caller's objects.
        /// </summary>
        public override async Task<bool> GravarAsync(Pedido pedido)
        {
            string idErro = nameof(GravarAsync);

            if (!InicializaMetodos(idErro)) { return false; }

            try
            {
                await Db.RunInTransactionAsync(tran =>
                {
                    var pedidoTabelaDB = (PedidoTabelaDB)pedido;
                    int alteracoes = tran.Insert(pedidoTabelaDB);
                    if (alteracoes == 0)
                    {
                        AdicionaErro("O pedido não foi gravado. Erro desconhecido", idErro);
                        return;
                    }

                    // Insert fills the row object's auto-increment key, so the header's new Id is
                    // read back from pedidoTabelaDB and then used as each item's PedidoID.
                    pedido.Id = pedidoTabelaDB.Id;

                    for (int i = 0; i < pedido.Itens.Count; i++)
                    {
                        try
                        {
                            var pedidoItemTabelaDB = (PedidoItemTabelaDB)pedido.Itens[i];
                            pedidoItemTabelaDB.PedidoID = pedidoTabelaDB.Id;
                            alteracoes = tran.Insert(pedidoItemTabelaDB);
                            pedido.Itens[i].Id = pedidoItemTabelaDB.Id;
                        }
                        catch (Exception)
                        {
                            // An item failure records which item failed (position, code and name)
                            // and then rethrows. This rolls back the whole transaction, header
                            // included, and lets the outer catch record the exception as well.
                            AdicionaErro($"Erro ao gravar item {pedido.Itens[i].Ordem} código {pedido.Itens[i].Codigo} - {pedido.Itens[i].Nome}", idErro);
                            throw;
                        }
                    }
                });

                return true;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                // The header insert was rolled back, so the Id already copied to the order is
                // reset to 0. Item ids copied before the failure are left as they are.
                pedido.Id = 0;
                return false;
            }
        }

        /// <summary>
        /// Replaces a stored order in one transaction: it deletes the items, updates the header by
        /// Id and inserts the current items again. Items dropped from the list disappear, and
        /// reinserted items get new ids that are not copied back to pedido.Itens.
        /// </summary>
        public async Task<bool> AlterarAsync(Pedido pedido)
        {
            string idErro = nameof(AlterarAsync);

            if (!InicializaMetodos(idErro)) { return false; }

            try
            {
                string queryDelete =
                $@"
                                delete from {PedidoItemTabelaDB.TabelaNome()}
                                    where {PedidoItemTabelaDB.TabelaNome()}.{nameof(PedidoItemTabelaDB.PedidoID)} = ?";

                await Db.RunInTransactionAsync(tran =>
                {
                    var pedidoTabelaDB = (PedidoTabelaDB)pedido;

                    // Deleted item rows and the updated header are added together: 2 stored items
                    // plus an existing header gives 3. The count is 0, and the error is recorded,
                    // only when nothing matched pedido.Id.
                    int alteracoes = tran.Execute(queryDelete, pedido.Id);
                    alteracoes += tran.Update(pedidoTabelaDB);

                    if (alteracoes == 0)
                    {
                        AdicionaErro("O pedido não foi gravado. Erro desconhecido", idErro);
                        return;
                    }

                    for (int i = 0; i < pedido.Itens.Count; i++)
                    {
                        try
                        {
                            var pedidoItemTabelaDB = (PedidoItemTabelaDB)pedido.Itens[i];
                            pedidoItemTabelaDB.PedidoID = pedidoTabelaDB.Id;
                            tran.Insert(pedidoItemTabelaDB);
                        }
                        catch (Exception)
                        {
                            AdicionaErro($"Erro ao gravar item {pedido.Itens[i].Ordem} código {pedido.Itens[i].Codigo} - {pedido.Itens[i].Nome}", idErro);
                            throw;
                        }
                    }
                });

                return true;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        public async Task<bool> RemoverAsync(int pedidoID)
        {
            string idErro = nameof(RemoverAsync);

            if (!InicializaMetodos(idErro)) { return false; }

            try
            {
                string queryDeleteItens =
                $@"
                                delete from {PedidoItemTabelaDB.TabelaNome()}
                                    where {PedidoItemTabelaDB.TabelaNome()}.{nameof(PedidoItemTabelaDB.PedidoID)} = ?";

                string queryDeletePedido =
                $@"
                                delete from {PedidoTabelaDB.TabelaNome()}
                                    where {PedidoTabelaDB.TabelaNome()}.{nameof(PedidoTabelaDB.Id)} = ?";

                // Deletes the items before the header in one transaction, so both go or neither
                // does. It returns true even when no order has that id.
                await Db.RunInTransactionAsync(tran =>
                {
                    tran.Execute(queryDeleteItens, pedidoID);
                    tran.Execute(queryDeletePedido, pedidoID);
                });

                return true;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        public async Task<List<Pedido>> ListarAsync(ParametrosPesquisaPedido filtros = null)
        {
            string idErro = nameof(ListarAsync) + $"-{filtros}";

            if (!InicializaMetodos(idErro)) { return null; }

            try
            {
                if (filtros == null) { filtros = new ParametrosPesquisaPedido(false); }

                // The SQL and its parameter values both come from the same filter object, so the ?
                // placeholders from QuerySelectTodos and the values from ListarValores must line
                // up in order.
                return await Db.QueryAsync<Pedido>(PedidoTabelaDB.QuerySelectTodos(filtros), filtros.ListarValores());
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        public async Task<List<PedidoItem>> ListarItensPedidoAsync(ParametrosPesquisaPedido filtros = null)
        {
            // The error id uses the ListarAsync name, so errors from this method are recorded
            // under that label.
            string idErro = nameof(ListarAsync) + $"-{filtros}";

            if (!InicializaMetodos(idErro)) { return null; }

            try
            {
                if (filtros == null) { filtros = new ParametrosPesquisaPedido(false); }

                // Paging is turned off before the query is built so the item query is not limited
                // to one page. The change also stays on the caller's filter object.
                filtros.DesabilitaPaginacao();
                return await Db.QueryAsync<PedidoItem>(PedidoItemTabelaDB.QuerySelectTodos(filtros), filtros.ListarValores());
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        public async Task<List<PedidoResumido>> ListarResumidosAsync(ParametrosPesquisaPedido filtros = null)
        {
            string idErro = nameof(ListarAsync) + $"-{filtros}";

            if (!InicializaMetodos(idErro)) { return null; }

            try
            {
                if (filtros == null) { filtros = new ParametrosPesquisaPedido(false); }

                // Handles the filter the same way as ListarAsync but uses the listing query and
                // maps the rows to PedidoResumido.
                return await Db.QueryAsync<PedidoResumido>(PedidoTabelaDB.QuerySelectListagem(filtros), filtros.ListarValores());
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        public async Task<Pedido> LerAsync(int idPedido)
        {
            string idErro = nameof(LerAsync);

            if (!InicializaMetodos(idErro)) { return null; }

            try
            {
                Pedido pedido = new Pedido();
                // Reads the header and its items in one transaction so that both come from the
                // same database state.
                await Db.RunInTransactionAsync(tran =>
                {
                    pedido = tran.Table<Pedido>().Where(x => x.Id == idPedido).FirstOrDefault();
                    // When no order matches, pedido becomes null and is returned as null after the
                    // error. An order without items is still returned, with an empty Itens list
                    // and an error recorded.
                    if (pedido == null)
                    {
                        AdicionaErro($"Consulta não localizou pedido id {idPedido}.", idErro);
                        return;
                    }

                    pedido.Itens = tran.Table<PedidoItem>().Where(x => x.PedidoID == idPedido).ToList();
                    if (pedido.Itens == null || pedido.Itens.Count == 0)
                    {
                        AdicionaErro("A consulta por itens do pedido não retornou resultados.", idErro);
                        return;
                    }
                });

                return pedido;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        public async Task<bool> CancelarAsync(int idPedido)
        {
            string idErro = nameof(CancelarAsync);

            if (!InicializaMetodos(idErro)) { return false; }

            try
            {
                // Cancelling sets StatusCodigo to 'C' on the row whose literal id column matches.
                // It returns true even if no row matched.
                string query =
                $@"
                                update {PedidoTabelaDB.TabelaNome()}
                                    set {nameof(PedidoTabelaDB.StatusCodigo)} = 'C'
                                where id = ?";

                await Db.QueryAsync<PedidoTabelaDB>(query, idPedido);

                return true;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        public async Task<bool> GravarComoEnviadoAsync(int idPedido, string numeroInterno)
        {
            string idErro = nameof(GravarComoEnviadoAsync);

            if (!InicializaMetodos(idErro)) { return false; }

            try
            {
                string query =
                $@"    update {PedidoTabelaDB.TabelaNome()}
        set 
            {nameof(PedidoTabelaDB.Enviado)} = 'S',
            {nameof(PedidoTabelaDB.NumeroInterno)} = ?
    where id = ?";

                // The arguments follow the order of the placeholders: numeroInterno first, then
                // the order id.
                await Db.QueryAsync<PedidoTabelaDB>(query, numeroInterno, idPedido);

                return true;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        public async Task<bool> RemoverPedidosAsync()
        {
            string idErro = nameof(RemoverPedidosAsync);

            if (!InicializaMetodos(idErro)) { return false; }

            try
            {
                string queryPedido = "delete from " + PedidoTabelaDB.TabelaNome();
                string queryPedidoItem = "delete from " + PedidoItemTabelaDB.TabelaNome();

                int alteracoes = 0;
                bool sucesso = false;
                // Deletes every item and then every order in one transaction.
                await Db.RunInTransactionAsync(tran =>
                {
                    alteracoes += tran.Execute(queryPedidoItem);
                    alteracoes += tran.Execute(queryPedido);
                    // sucesso is set only when both deletes finish inside the callback; the row
                    // count in alteracoes is not part of the result.
                    sucesso = true;
                });

                return sucesso;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }
    }
}
