/*
 * Coordinates order (Pedido) work: validating an order and filling its defaults, saving it locally
 * or sending it to the Bradatro API, reading it back with its customer, delivery address and
 * payment data, and listing, cancelling and removing orders, plus price recalculation and stock
 * checks for items. ModoAPI() decides per call whether saves and listings go straight to the API
 * or through IPedidoPersistencia. Every save path first runs ConsisteValidaPedidoAsync, which
 * changes the order before Valido is checked. Collaborators report problems through their
 * Notificacoes, which are copied here with AdicionaNotificacoes. Most methods catch exceptions,
 * record them with AdicionaErro and return false, null or an empty list instead of throwing.
 */
using System.Reflection;
using DalriFen.Modelos;
using DalriFen.Modelos.@base;
using DalriFen.Modelos.Notificacao;
using DalriFen.Persistencia;
using DalriFen.Persistencia.Pesquisas;
using DalriFen.Servicos.@base;
using DalriFen.Servicos.BradatroAPI;
using Utilitarios;
using DalriFen.Modelos.@base.Enums;

namespace DalriFen.Servicos
{
    public class PedidoServico : ServicoBase, IPedidoServico
    {
        public readonly IBradatroAPIServico bradatroAPI;
        public readonly IPedidoPersistencia persistencia;
        public readonly IClienteServico clienteServico;
        public readonly IProdutoServico produtoServico;

        /// <summary>
        /// Cache for CondicaoPagamentoPadraoAsync. While it is null, each call queries
        /// clienteServico again, so a failed or empty lookup is retried on the next call.
        /// </summary>
        public CondicaoPagamento condicaoPagamentoPadrao;

        public PedidoServico(IBradatroAPIServico bradatroAPI, IPedidoPersistencia persistencia, IClienteServico clienteServico, IProdutoServico produtoServico) : base()
        {
            this.bradatroAPI = bradatroAPI;
            this.persistencia = persistencia;
            this.clienteServico = clienteServico;
            this.produtoServico = produtoServico;
        }

        /// <summary>
        /// Validates first, then branches. In API mode the order goes to GravarAPIAsync, which runs
        /// the same validation again. Otherwise an Id of 0 means a new order to insert, and any
        /// other Id means an update of an existing one.
        /// </summary>
        public async Task<bool> GravarAsync(Pedido pedido)
        {
            string idErro = nameof(GravarAsync);
            try
            {
                if (!(await ConsisteValidaPedidoAsync(pedido)))
                {
                    return false;
                }

                if (ModoAPI()){
                    return await GravarAPIAsync(pedido);
                }

                bool result = false;
                if (pedido.Id == 0)
                {
                    result = await persistencia.GravarAsync(pedido);
                }
                else {
                    result = await persistencia.AlterarAsync(pedido);
                }

                // Persistence messages are merged even when result is true, so callers may see
                // warnings alongside a successful save.
                AdicionaNotificacoes(persistencia.Notificacoes);
                return result;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Sends the order to the API and then records the sent state locally. Enviado and
        /// NumeroInterno are set on the in-memory order before GravarComoEnviadoAsync runs. If that
        /// local update fails, the caller's object still shows as sent.
        /// </summary>
        public async Task<bool> GravarAPIAsync(Pedido pedido)
        {
            string idErro = nameof(GravarAPIAsync);
            try
            {
                if (!(await ConsisteValidaPedidoAsync(pedido)))
                {
                    return false;
                }

                string numeroInterno = await bradatroAPI.GravarPedidoAsync(pedido);
                AdicionaNotificacoes(bradatroAPI.Notificacoes);
                // TemErros is checked after the notifications are copied, so the API's messages
                // reach the caller even when the send is rejected.
                if (bradatroAPI.TemErros) { 
                    return false;
                }

                pedido.Enviado = "S";
                pedido.NumeroInterno = numeroInterno;
                return await GravarComoEnviadoAsync(pedido.Id, numeroInterno);
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// In API mode this is the same as GravarAPIAsync. Otherwise the order is saved locally
        /// first, and the API is contacted only when that save succeeds. A true result therefore
        /// means both steps succeeded.
        /// </summary>
        public async Task<bool> GravarEnviarAsync(Pedido pedido)
        {
            string idErro = nameof(GravarEnviarAsync);
            try
            {
                if (ModoAPI())
                {
                    return await GravarAPIAsync(pedido);
                }
                else
                {
                    bool gravado = await GravarAsync(pedido);
                    if (!gravado){
                        return false;
                    }
                    bool gravadoApi = await GravarAPIAsync(pedido);
                    return gravado && gravadoApi;
                }
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Unlike GravarAsync, this marks the order with status A before calling
        /// persistencia.AlterarAsync. In API mode it skips that status and sends the order instead.
        /// </summary>
        public async Task<bool> AlterarAsync(Pedido pedido)
        {
            string idErro = nameof(AlterarAsync);
            try
            {
                if (!(await ConsisteValidaPedidoAsync(pedido)))
                {
                    return false;
                }

                if (ModoAPI())
                {
                    return await GravarAPIAsync(pedido);
                }

                pedido.AdicionaStatus(EnumStatusPedido.A.ToString());
                bool result = await persistencia.AlterarAsync(pedido);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return result;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        public async Task<bool> RemoverAsync(int idPedido)
        {
            string idErro = nameof(RemoverAsync);
            // Zero and negative ids are rejected here before persistence is touched.
            if (ValorZeroOuNegativo(idPedido, nameof(idPedido), idErro)){
                return false;
            }

            try
            {
                bool result = await persistencia.RemoverAsync(idPedido);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return result;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// The guard rejects only negative ids, so 0 still reaches persistence. Null is returned
        /// when the order or its customer is missing. The delivery address and payment condition
        /// may come back null and are still attached. The emitter always comes from LerEmpresa. The
        /// seller is overwritten by LerVendedor only when the configuration forbids setting it on
        /// the order.
        /// </summary>
        public async Task<Pedido?> LerAsync(int idPedido)
        {
            string idErro = nameof(LerAsync);
            if (ValorNegativo(idPedido, nameof(idPedido), idErro)) { 
                return null;
            }

            try
            {
                Pedido? pedido = await persistencia.LerAsync(idPedido);
                AdicionaNotificacoes(persistencia.Notificacoes);
                if (pedido == null) { 
                    return null;
                }

                Cliente? cliente = await clienteServico.LerAsync(pedido.DestinatarioCNPJCPF);
                AdicionaNotificacoes(clienteServico.Notificacoes);
                if (cliente == null) {
                    return null;
                }

                CondicaoPagamento? cp = await clienteServico.LerCondicaoPagamentoAsync(pedido.PagamentoCodigo);
                AdicionaNotificacoes(clienteServico.Notificacoes);
                // Picks the customer's address whose Codigo matches EnderecoEntregaCodigo. With no
                // match, AdicionaEntrega receives null.
                Endereco? endereco = cliente.Enderecos.FirstOrDefault(x => x.Codigo == pedido.EnderecoEntregaCodigo);
                pedido.AdicionaCliente(cliente);
                pedido.AdicionaEntrega(endereco);
                pedido.AdicionaCondicaoPagamento(cp);
                pedido.AdicionaEmissor(LerEmpresa());
                if (!App.Configuracao.PermiteDefinirVendedorNoPedidoBool)
                {
                    pedido.AdicionaVendedor(LerVendedor());
                }
                // Re-applies the stored StatusCodigo through AdicionaStatus, which lets the order
                // rebuild its status from the code it was saved with.
                pedido.AdicionaStatus(pedido.StatusCodigo);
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
            if (IdInvalido(idPedido, nameof(idPedido), idErro))
            {
                return false;
            }

            try
            {
                bool result = await persistencia.CancelarAsync(idPedido);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return result;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Needs both a valid id and a non-blank internal number. GravarAPIAsync passes the number
        /// returned by the API, so an empty reply from the API fails here.
        /// </summary>
        public async Task<bool> GravarComoEnviadoAsync(int idPedido, string numeroInterno)
        {
            string idErro = nameof(GravarComoEnviadoAsync);
            if (IdInvalido(idPedido, nameof(idPedido), idErro)
                || StringInvalida(numeroInterno, nameof(numeroInterno), idErro))
            {
                return false;
            }
            try
            {
                bool result = await persistencia.GravarComoEnviadoAsync(idPedido, numeroInterno);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return result;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// In API mode the filtros argument is ignored, because ListarAPIAsync takes no filters. A
        /// null list from persistence is turned into an empty one, so callers never receive null.
        /// </summary>
        public async Task<List<Pedido>> ListarAsync(ParametrosPesquisaPedido? filtros = null)
        {
            string idErro = nameof(ListarAsync);
            try
            {
                if (ModoAPI())
                {
                    return await ListarAPIAsync();
                }

                List <Pedido>? lista = await persistencia.ListarAsync(filtros);
                AdicionaNotificacoes(persistencia.Notificacoes);
                if (lista == null){
                    lista = new List<Pedido>();
                }
                return lista;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<Pedido>();
            }
        }

        /// <summary>
        /// Always reads from local persistence, whatever ModoAPI() returns.
        /// </summary>
        public async Task<List<PedidoResumido>> ListarResumidosAsync(ParametrosPesquisaPedido? filtros = null)
        {
            string idErro = nameof(ListarAsync);
            try
            {

                List<PedidoResumido>? lista = await persistencia.ListarResumidosAsync(filtros);
                AdicionaNotificacoes(persistencia.Notificacoes);
                if (lista == null)
                {
                    lista = new List<PedidoResumido>();
                }
                return lista;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<PedidoResumido>();
            }
        }

        public async Task<List<Pedido>> ListarAPIAsync()
        {
            string idErro = nameof(ListarAPIAsync);
            try
            {
                var lista = await bradatroAPI.ListarPedidosAsync();
                AdicionaNotificacoes(bradatroAPI.Notificacoes);
                // The API call returns a tuple, and only its first item, the order list, is used
                // here. A null list becomes empty.
                return lista.Item1 ?? new List<Pedido>();
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<Pedido>();
            }
        }

        /// <summary>
        /// A API não tem leitura de um pedido: procura-o na listagem de pedidos da API.
        /// </summary>
        public async Task<Pedido?> LerAPIAsync(int idPedido)
        {
            // Errors from the listing are recorded by ListarAPIAsync. This method returns null
            // both when the listing failed and when no order has that Id.
            var lista = await ListarAPIAsync();
            return lista.FirstOrDefault(x => x.Id == idPedido);
        }

        public async Task<bool> RemoverPedidosAsync()
        {
            string idErro = nameof(RemoverPedidosAsync);
            try
            {
                bool result = await persistencia.RemoverPedidosAsync();
                AdicionaNotificacoes(persistencia.Notificacoes);
                return result;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Returns the payment conditions allowed for this customer and order value. When that list
        /// is empty and a default condition exists, a list holding only the default is returned
        /// instead. The error id includes the customer code and value to tell calls apart.
        /// </summary>
        public async Task<List<CondicaoPagamento>> ListarCondicoesPagametoClienteAsync(Cliente cliente, decimal valorPedido)
        {
            string idErro = nameof(ListarCondicoesPagametoClienteAsync) + "-" + cliente?.Codigo + "-" + valorPedido;
            if (ObjetoInvalido(cliente, "Cliente", idErro)) { 
                return new List<CondicaoPagamento>();
            }

            try
            {
                List<CondicaoPagamento> lista = await clienteServico.ListarCondicoesPagamentoAsync(cliente, valorPedido);
                AdicionaNotificacoes(clienteServico.Notificacoes);

                CondicaoPagamento cp = await CondicaoPagamentoPadraoAsync();
                // Example: the customer has no allowed conditions and the default is condition X,
                // so the result is [X]. If the customer has conditions [A, B], the default is not
                // added.
                lista = lista.Count == 0 && cp != null ? new List<CondicaoPagamento> { cp } : lista;
                return lista;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<CondicaoPagamento>();
            }
        }

        /// <summary>
        /// Same fallback as the overload above, but the conditions are looked up by credit category
        /// instead of customer and order value.
        /// </summary>
        public async Task<List<CondicaoPagamento>> ListarCondicoesPagametoClienteAsync(string categoriaCredito)
        {
            string idErro = nameof(ListarCondicoesPagametoClienteAsync) + "-" + categoriaCredito;
            if (StringInvalida(categoriaCredito, nameof(categoriaCredito), idErro))
            {
                return new List<CondicaoPagamento>();
            }

            try
            {
                List<CondicaoPagamento> lista = await clienteServico.ListarCondicoesPagamentoAsync(categoriaCredito);
                AdicionaNotificacoes(clienteServico.Notificacoes);

                CondicaoPagamento cp = await CondicaoPagamentoPadraoAsync();
                lista = lista.Count == 0 && cp != null ? new List<CondicaoPagamento> { cp } : lista;
                return lista;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<CondicaoPagamento>();
            }
        }

        /// <summary>
        /// Builds pickup addresses from the company's addresses. Each entry gets Tipo RETIRADA and
        /// a title that shows the street.
        /// </summary>
        public List<Endereco> ListarEnderecosRetiradaFilial()
        {
            string idErro = MethodBase.GetCurrentMethod().Name;
            try
            {
                // The entries are changed below, so the loop works on the list returned by
                // Util.DuplicaObjeto rather than on App.Empresa.Enderecos itself.
                List<Endereco>? filiais = Util.DuplicaObjeto(App.Empresa.Enderecos);
                if (filiais == null || filiais.Count == 0)
                {
                    return new List<Endereco>();
                }

                List<Endereco> retorno = new List<Endereco>();
                for (int i = 0; i < filiais.Count; i++)
                {
                    filiais[i].Tipo = EnumTipoEnderecoContato.RETIRADA.ToString();
                    // Example: Titulo "Matriz", Logradouro "Rua A", Numero "10", Bairro "Centro"
                    // gives "[RETIRADA] - Matriz (Rua A, 10. Centro)".
                    filiais[i].Titulo = $"[RETIRADA] - {filiais[i].Titulo} " +
                        $"({filiais[i].Logradouro}, {filiais[i].Numero}. {filiais[i].Bairro})";
                    retorno.Add(filiais[i]);
                }

                return retorno;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<Endereco>();
            }
        }

        /// <summary>
        /// Reprices each item from the new price table and changes the given list in place. It
        /// returns null when the list or table name is invalid, and the same list unchanged when it
        /// is empty. Items with no price, or a zero price, in the new table are reported and
        /// dropped. An item whose lookup throws is reported but kept with its old values.
        /// </summary>
        public async Task<List<PedidoItem>> RecalculaTotaisItensNovaTabelaPrecoAsync(List<PedidoItem> itensPedido, string tabelaPrecoNova)
        {
            string idErro = nameof(RecalculaTotaisItensNovaTabelaPrecoAsync);
            LimpaErros();
            if (ObjetoInvalido(itensPedido, nameof(itensPedido), idErro) 
                || StringInvalida(tabelaPrecoNova, nameof(tabelaPrecoNova), idErro))
            {
                return null;
            }
            if (itensPedido.Count == 0) { 
                return itensPedido; 
            }

            try
            {
                List<int> itensRemover = new();
                for(int i = 0; i <  itensPedido.Count; i++)
                {
                    try
                    {
                        TabelaPrecoProduto? tabelaProduto = await produtoServico.LerTabelaPrecoProdutoAsync(itensPedido[i].Codigo, tabelaPrecoNova);
                        if (tabelaProduto == null || tabelaProduto.Preco == 0)
                        {
                            AdicionaErro($"Produto {itensPedido[i].Codigo} não tem preço na tabela {tabelaPrecoNova}.", idErro);
                            // Indexes are collected rather than removed inside the loop, so that
                            // removing one item does not shift the positions of the items still to
                            // visit.
                            itensRemover.Add(i);
                            continue;
                        }
                        // RecalculaTotaisItem starts with LimpaErros. The loop therefore holds the
                        // Notificacoes reference taken before the call and inserts its entries at
                        // the front afterwards.
                        var errosItensAnteriores = Notificacoes;
                        // The item's current QPedida is reused, so only the unit price changes. If
                        // the price breaks the item's minimum or maximum, RecalculaTotaisItem
                        // reports it and leaves the item as it was.
                        RecalculaTotaisItem(itensPedido[i], itensPedido[i].QPedida, tabelaProduto.Preco);
                        Notificacoes.InsertRange(0, errosItensAnteriores);
                    }
                    catch (Exception ex)
                    {
                        AdicionaErro(ex, idErro);
                    }
                }

                // Removal walks backwards. Example: with itensRemover [1, 3], index 3 goes first,
                // so index 1 still points at the original second item.
                for(int i = itensRemover.Count - 1; i >= 0; i--)
                {
                    itensPedido.RemoveAt(itensRemover[i]);
                }
                return itensPedido;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return itensPedido;
            }
        }

        /// <summary>
        /// Recomputes an item's totals from a quantity, a base unit price and a discount. It clears
        /// earlier errors and returns null when the item is null or when the quantity or price is
        /// zero or negative. A price-limit breach records an error and returns the item untouched.
        /// Only on success are value, discount, quantity, unit price and weights all written
        /// together.
        /// </summary>
        public PedidoItem RecalculaTotaisItem(PedidoItem itemPedido, decimal quantidade, decimal valorBaseUnitario, decimal desconto = 0)
        {
            string idErro = MethodBase.GetCurrentMethod().Name;
            LimpaErros();
            if (ObjetoInvalido(itemPedido, nameof(itemPedido), idErro) 
                || ValorZeroOuNegativo(quantidade, nameof(quantidade), idErro)
                || ValorZeroOuNegativo(valorBaseUnitario, nameof(valorBaseUnitario), idErro)
                )
            {
                return null;
            }

            try
            {
                // A PrecoMaximo of 0 or less disables the ceiling check.
                if (valorBaseUnitario > itemPedido.PrecoMaximo && itemPedido.PrecoMaximo > 0)
                {
                    AdicionaErro($"O preço máximo permitido na tabela {itemPedido.TabelaPrecos} é de R$ {itemPedido.PrecoMaximo}", idErro);
                    valorBaseUnitario = itemPedido.VrUnitTabela;
                    return itemPedido;
                }

                // A negative discount is treated as none before the discounted unit price is
                // derived.
                desconto = desconto < 0 ? 0 : desconto;
                decimal vrUnitMenor = valorBaseUnitario - Util.CalculaDescontoRemovendoZeros(valorBaseUnitario, desconto);
                

                // The floor is checked against the discounted unit price, not the base one. A
                // PrecoMinimo of 0 or less disables it.
                if (vrUnitMenor < itemPedido.PrecoMinimo && itemPedido.PrecoMinimo > 0)
                {
                    AdicionaErro($"O preço minimo permitido na tabela {itemPedido.TabelaPrecos} é de R$ {itemPedido.PrecoMinimo}", idErro);
                    valorBaseUnitario = itemPedido.VrUnitTabela;
                    return itemPedido;
                }

                // Both totals are truncated by Util.Trunca before they are subtracted. Example:
                // base 10.00, discounted unit 9.00, quantity 3 gives products 30 and 27, so Valor
                // is 27 and Desconto is 3.
                decimal valorSemDesconto = Util.Trunca(valorBaseUnitario * quantidade);
                decimal valor = Util.Trunca(vrUnitMenor * quantidade);
                decimal valorDesconto = valorSemDesconto - valor;

                itemPedido.Valor = valor;
                itemPedido.Desconto = valorDesconto;
                itemPedido.DescontoPerc = desconto;
                itemPedido.QPedida = quantidade;
                itemPedido.VrUnit = vrUnitMenor;
                // Weights scale with the quantity. Example: a gross unit weight of 1.5 at quantity
                // 4 gives PesoBrutoTotal 6.
                itemPedido.PesoBrutoTotal = itemPedido.PesoBrutoUnitario * quantidade;
                itemPedido.PesoLiquidoTotal = itemPedido.PesoLiquidoUnitario * quantidade;
                return itemPedido;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return itemPedido;
            }
        }

        /// <summary>
        /// Both values must be above zero, or 0 is returned. Util.CalculaPorcentagemInversa
        /// receives them in the order altered, then original. A negative result is clamped to 0,
        /// and any other result is rounded to 5 decimal places.
        /// </summary>
        public decimal CalculaPorcentagemInversa(decimal valorOriginal, decimal valorAlterado)
        {
            string idErro = MethodBase.GetCurrentMethod().Name;
            if (ValorZeroOuNegativo(valorOriginal, nameof(valorOriginal), idErro)
                || ValorZeroOuNegativo(valorAlterado, nameof(valorAlterado), idErro))
            {
                return 0;
            }
            try
            {
                decimal percentualDesconto = Util.CalculaPorcentagemInversa(valorAlterado, valorOriginal);

                percentualDesconto = percentualDesconto < 0 ? 0 : Util.Arredonda(percentualDesconto, 5);
                return percentualDesconto;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return 0;
            }
        }

        /// <summary>
        /// Runs before every save. It clears earlier errors, then stamps Origem, the emitter and,
        /// unless the configuration allows choosing one, the seller. It fills missing values
        /// through ConsisteValoresInserePadroes with 2 delivery days, carrier "0000", freight code
        /// "9" and the default payment condition, then checks Valido. The order is changed even
        /// when it turns out invalid.
        /// </summary>
        public async Task<bool> ConsisteValidaPedidoAsync(Pedido pedido)
        {
            string idErro = nameof(ConsisteValidaPedidoAsync);
            LimpaErros();
            if (ObjetoInvalido(pedido, nameof(pedido), idErro))
            {
                return false;
            }

            try
            {
                pedido.Origem = "TAGMOBILE";
                pedido.AdicionaEmissor(LerEmpresa());
                if (!App.Configuracao.PermiteDefinirVendedorNoPedidoBool)
                {
                    pedido.AdicionaVendedor(LerVendedor());
                }

                // This local variable shadows the cache field of the same name. The field is still
                // filled, inside CondicaoPagamentoPadraoAsync.
                CondicaoPagamento? condicaoPagamentoPadrao = await CondicaoPagamentoPadraoAsync();
                pedido.ConsisteValoresInserePadroes(DiasPrevisaoEntregaPadrao(),
                    TransportadoraPadrao(), CIFFOBPadrao(), condicaoPagamentoPadrao);

                bool valido = ValidaPedido(pedido);
                if (!valido)
                {
                    // The order's own notifications are copied only on failure, so they explain
                    // why Valido returned false.
                    AdicionaNotificacoes(pedido.Notificacoes);
                }
                return valido;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }


        }

        /// <summary>
        /// A null order throws on the Valido call, and the catch turns that into a recorded error
        /// and false.
        /// </summary>
        public bool ValidaPedido(Pedido? pedido)
        {
            string idErro = MethodBase.GetCurrentMethod().Name;
            try
            {
                return pedido.Valido();
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Stock is checked only when VendeSemEstoque is "N"; any other setting accepts the item
        /// straight away. Live stock is read through App.BradatroAPIServico rather than the
        /// injected bradatroAPI. A successful reading is saved locally before it is compared with
        /// the ordered quantity.
        /// </summary>
        public async Task<bool> ConsisteEstoqueAsync(PedidoItem? itemPedido)
        {
            string idErro = nameof(ConsisteEstoqueAsync);
            LimpaErros();
            if (ObjetoInvalido(itemPedido, nameof(itemPedido), idErro))
            {
                return false;
            }
            try
            {
                if (App.Configuracao.VendeSemEstoque == "N")
                {
                    ProdutoEstoque? produtoEstoque = await App.BradatroAPIServico.LerEstoqueAsync(itemPedido.Codigo);
                    // When the live query fails, the item's cached QDisponivel decides instead.
                    // The item is still accepted if that quantity is enough, so true can come back
                    // with an error already recorded.
                    if (App.BradatroAPIServico.TemErros || produtoEstoque == null)
                    {
                        AdicionaErro("Erro ao consultar [em tempo real] estoque do produto." +
                            Environment.NewLine +
                            App.BradatroAPIServico.ExibeErros(), idErro);

                        if (itemPedido.QDisponivel <= 0 || itemPedido.QDisponivel < itemPedido.QPedida)
                        {
                            AdicionaErro($"A quantidade pedida ({itemPedido.QPedida}) é superior à quantidade em estoque {itemPedido.QDisponivel}." +
                                Environment.NewLine +
                                App.BradatroAPIServico.ExibeErros(), idErro);
                            return false;
                        }
                        // The item is accepted but tagged in DadosAdicionais, so the order carries
                        // a note that stock could not be confirmed.
                        itemPedido.DadosAdicionais += $"[AlertaEstoque: Não foi possivel verificar o estoque atualizado].";
                        return true;
                    }

                    await produtoServico.GravarEstoquesAsync(new List<ProdutoEstoque> { produtoEstoque });
                    AdicionaNotificacoes(produtoServico.Notificacoes);

                    // Example: Saldo 5 with QPedida 8 is rejected, while Saldo 5 with QPedida 5
                    // passes. A zero or negative Saldo is always rejected.
                    if (produtoEstoque.Saldo <= 0 || produtoEstoque.Saldo < itemPedido.QPedida)
                    {
                        AdicionaErro($"A quantidade pedida ({itemPedido.QPedida}) é superior à quantidade em estoque {produtoEstoque.Saldo}." +
                                Environment.NewLine +
                                App.BradatroAPIServico.ExibeErros(), idErro);
                        return false;
                    }
                    return true;
                }
                return true;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Returns a new "no carrier" placeholder on each call. ConsisteValidaPedidoAsync passes it
        /// as the default carrier.
        /// </summary>
        public Transportadora TransportadoraPadrao()
        {
            return new Transportadora
            {
                Codigo = "0000",
                Nome = "Sem Tranportadora"
            };
        }

        /// <summary>
        /// Default freight mode passed to ConsisteValoresInserePadroes, a new instance each call.
        /// </summary>
        public CodigoNomeDescricao CIFFOBPadrao()
        {
            return new CodigoNomeDescricao()
            {
                Codigo = "9",
                Nome = "Sem Transporte",
                Descricao = "Sem Transporte"
            };
        }

        /// <summary>
        /// Looks up the default payment condition once and serves it from the field afterwards. A
        /// null result is not cached, so the next call queries clienteServico again. Any error text
        /// from clienteServico is added to this service's errors.
        /// </summary>
        public async Task<CondicaoPagamento?> CondicaoPagamentoPadraoAsync()
        {
            string idErro = nameof(CondicaoPagamentoPadraoAsync);
            try
            {
                if (condicaoPagamentoPadrao == null)
                {
                    CondicaoPagamento? condicao = await clienteServico.LerCondicaoPagamentoPadraoAsync();
                    AdicionaErro(clienteServico.ExibeErros(), idErro);
                    condicaoPagamentoPadrao = condicao;
                    return condicao;
                }
                return condicaoPagamentoPadrao;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Default number of days for the delivery forecast, used when ConsisteValidaPedidoAsync
        /// fills an order's missing values.
        /// </summary>
        public int DiasPrevisaoEntregaPadrao()
        {
            return 2;
        }
    }
}
