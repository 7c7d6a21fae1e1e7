/*
 * Routes client, payment-condition, credit-rule, credit-category, contact and address operations
 * either to a remote API or to a local persistence layer, chosen per call by ModoAPI(). Each
 * method follows the same path: it validates its input, calls the chosen backend, copies that
 * backend's notifications into this service, and turns any exception from inside its try block
 * into a recorded error plus a neutral result (false, null or an empty list). Callers therefore
 * learn about problems from the return value together with the notifications this instance
 * collects. Several methods never check ModoAPI and always use persistence. Several writes return
 * true in API mode without storing anything.
 */
using DalriFen.Modelos;
using DalriFen.Persistencia;
using DalriFen.Persistencia.Pesquisas;
using DalriFen.Servicos.@base;
using DalriFen.Servicos.BradatroAPI;
using Util = Utilitarios.Util;

namespace DalriFen.Servicos
{
    public class ClienteServico : ServicoBase, IClienteServico
    {
        #region =============================================================================== Atributos ================================================================================= 
        /// <summary>
        /// Remote backend. After each call its TemErros and Notificacoes are read, so its problems
        /// reach the caller through this service rather than as exceptions.
        /// </summary>
        public readonly IBradatroAPIServico bradatroAPI;
        /// <summary>
        /// Local backend. It is used whenever ModoAPI() is false, and always by the methods that
        /// skip the mode check, such as the list overloads of GravarAsync and
        /// GravarRegraCreditoAsync.
        /// </summary>
        public readonly IClientePersistencia persistencia;
        #endregion ============================================================================ FIM Atributos ================================================================================ 

        #region =============================================================================== Construtores ============================================================================== 
        /// <summary>
        /// Stores both dependencies as given. A null dependency only shows up when a method uses
        /// it, as an exception caught and recorded inside that method.
        /// </summary>
        public ClienteServico(IClientePersistencia db, IBradatroAPIServico api)
        {
            bradatroAPI = api;
            persistencia =  db;
        }
        #endregion ============================================================================ FIM Construtores ========================================================================= 

        #region =============================================================================== Públicos (I/O) ============================================================================ 
        /// <summary>
        /// Saves one client. In API mode the whole job, including notification handling, is handed
        /// to GravarAPIAsync. Otherwise it writes locally and copies every persistence
        /// notification, not only errors.
        /// </summary>
        public async Task<bool> GravarAsync(Cliente item)
        {
            // Tag passed to the validation and error helpers so that recorded messages point back
            // to this method.
            string idErro = "GravarAsync";

            // Validation runs before the try block, so a rejected item returns false without
            // reaching either backend.
            if (ObjetoInvalido(item, nomeParametro: "item", idErro)) return false;

            try
            {
                if (ModoAPI())
                {
                    return await GravarAPIAsync(item);
                }

                bool grava = await persistencia.GravarAsync(item);

                // Copied whether or not the write succeeded. The boolean result comes from
                // persistence alone.
                AdicionaNotificacoes(persistencia.Notificacoes);

                return grava;
            }
            catch (Exception e)
            {
                // Any exception becomes a recorded error and a false result, so callers never see
                // it thrown.
                AdicionaErro(e, idErro);
                return false;
            }
        }

        /// <summary>
        /// Unlike the single-item overload, this one never consults ModoAPI, so a list of clients
        /// always goes to local persistence.
        /// </summary>
        public async Task<bool> GravarAsync(List<Cliente> lista)
        {
            string idErro = "GravarAsync";

            // An empty list also returns false. The Count check adds no message of its own, so
            // only ObjetoInvalido can record something on this early exit.
            if (ObjetoInvalido(lista, nomeParametro: "lista", idErro) || lista.Count == 0)
            {
                return false;
            }

            try
            {
                bool grava = await persistencia.GravarAsync(lista);

                AdicionaNotificacoes(persistencia.Notificacoes);

                return grava;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return false;
            }
        }

        /// <summary>
        /// Sends one client to the API. Success means only that the API returned a non-null client.
        /// When the API returns null without setting TemErros, the result is false and nothing is
        /// recorded here.
        /// </summary>
        public async Task<bool> GravarAPIAsync(Cliente item)
        {
            string idErro = "GravarAPIAsync";

            if (ObjetoInvalido(item, nomeParametro: "item", idErro)) return false;

            try
            {
                // The returned client replaces only the local parameter; the caller's reference
                // still points to the object it passed in.
                item = await bradatroAPI.GravarClienteAsync(item);

                if (bradatroAPI.TemErros)
                {
                    AdicionaNotificacoes(bradatroAPI.Notificacoes);
                }

                return item != null;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return false;
            }
        }

        /// <summary>
        /// Always removes through persistence, whatever the mode. It takes no argument, so what
        /// gets removed is decided entirely by the persistence layer.
        /// </summary>
        public async Task<bool> RemoverClientesAsync()
        {
            string idErro = "RemoverClientesAsync";

            try
            {
                // Notifications are copied unconditionally after the call, as in the GravarAsync
                // overloads.
                bool remove = await persistencia.RemoverClientesAsync();

                AdicionaNotificacoes(persistencia.Notificacoes);

                return remove;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return false;
            }
        }

        /// <summary>
        /// Reads one client by CNPJ from the API or the local store. A null result can mean invalid
        /// input, no client returned, or a caught exception; only the recorded notifications tell
        /// these apart.
        /// </summary>
        public async Task<Cliente?> LerAsync(string cnpj)
        {
            string idErro = "LerAsync";

            if (StringInvalida(cnpj, nomeParametro: "cnpj", idErro)) return null;

            try
            {
                Cliente? cliente = new Cliente();

                if (ModoAPI())
                {
                    // LerAPIAsync validates again and copies API notifications itself, so this
                    // branch adds nothing of its own.
                    cliente = await LerAPIAsync(cnpj);
                }
                else
                {
                    cliente = await persistencia.LerAsync(cnpj);

                    // Persistence notifications are copied only when errors exist, so warnings
                    // without errors are not forwarded on this path.
                    if (persistencia.TemErros)
                    {
                        AdicionaNotificacoes(persistencia.Notificacoes);
                    }
                }

                return cliente;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return null;
            }
        }

        /// <summary>
        /// Reads one client directly from the API, whatever the mode, and returns null if
        /// validation fails or an exception is caught.
        /// </summary>
        public async Task<Cliente?> LerAPIAsync(string cnpj)
        {
            string idErro = "LerAPIAsync";

            if (StringInvalida(cnpj, nomeParametro: "cnpj", idErro)) return null;

            try
            {
                Cliente? retorno = await bradatroAPI.LerClienteAsync(cnpj);

                if (bradatroAPI.TemErros)
                {
                    AdicionaNotificacoes(bradatroAPI.Notificacoes);
                }

                return retorno;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return null;
            }
        }

        /// <summary>
        /// Lists full clients. In API mode it calls the API directly rather than through
        /// ListarAPIAsync. It keeps only the list (Item1), drops the log number, and copies no API
        /// notifications on that path.
        /// </summary>
        public async Task<List<Cliente>> ListarAsync()
        {
            string idErro = "ListarAsync";

            try
            {
                List<Cliente> lista = new List<Cliente>();

                if (ModoAPI())
                {
                    lista = (await bradatroAPI.ListarClientesAsync()).Item1;
                }
                else
                {
                    lista = await persistencia.ListarAsync(filtros: null);

                    if (persistencia.TemErros)
                    {
                        AdicionaNotificacoes(persistencia.Notificacoes);
                    }
                }

                // A null list from either backend becomes an empty list, so callers can iterate
                // without checking for null.
                return lista ?? new List<Cliente>();
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<Cliente>();
            }
        }

        /// <summary>
        /// Returns the API's pair unchanged: the client list and a log number. On an exception the
        /// pair is (null, 0), so unlike ListarAsync, callers here must handle a null list.
        /// </summary>
        public async Task<(List<Cliente>?, long)> ListarAPIAsync()
        {
            string idErro = "ListarAPIAsync";

            try
            {
                (List<Cliente>? clientes, long numeroLog) retorno = await bradatroAPI.ListarClientesAsync();

                if (bradatroAPI.TemErros)
                {
                    AdicionaNotificacoes(bradatroAPI.Notificacoes);
                }

                return retorno;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return (null, 0);
            }
        }

        /// <summary>
        /// Lists summarized clients. The sort order is set from the grouping configuration before
        /// the backend is queried.
        /// </summary>
        public async Task<List<ClienteResumido>> ListarResumidosAsync(
            ParametrosPesquisaCliente? filtros = null)
        {
            string idErro = "ListarResumidosAsync";

            try
            {
                List<ClienteResumido> lista = new List<ClienteResumido>();

                // Without caller filters, a fresh set with paging already disabled is used.
                if (filtros == null)
                {
                    filtros = new ParametrosPesquisaCliente(desabilitaPaginacao: true);
                }

                // Values other than "B", "C" or "N" match no case and leave the filters untouched,
                // the same outcome as "N".
                switch (App.Configuracao.AgruparListaCliente)
                {
                    // Bairro is set before Cidade. Both B and C switch paging off even on filters
                    // the caller supplied, and because the filter object is a reference type, the
                    // caller's own object is changed in place.
                    case "B":
                        // Bairro e cidade
                        filtros.DefinirCampoOrdenacao("Bairro", Modelos.@base.Enums.EnumSQLOrdenacaoASCDESC.ASC);
                        filtros.DefinirCampoOrdenacao("Cidade", Modelos.@base.Enums.EnumSQLOrdenacaoASCDESC.ASC);
                        filtros.DesabilitaPaginacao();
                        break;
                    case "C":
                        // Somente cidade
                        filtros.DefinirCampoOrdenacao("Cidade", Modelos.@base.Enums.EnumSQLOrdenacaoASCDESC.ASC);
                        filtros.DesabilitaPaginacao();
                        break;
                    case "N":
                        // Não agrupar
                        break;
                }

                // In API mode the filters prepared above are not passed on, because
                // ListarResumidosAPIAsync takes no parameters.
                if (ModoAPI())
                {
                    lista = await ListarResumidosAPIAsync();
                }
                else
                {
                    lista = await persistencia.ListarResumidoAsync(filtros: filtros);

                    if (persistencia.TemErros)
                    {
                        AdicionaNotificacoes(persistencia.Notificacoes);
                    }
                }

                return lista ?? new List<ClienteResumido>();
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<ClienteResumido>();
            }
        }

        /// <summary>
        /// Gets summarized clients from the API, whatever the mode. Notifications are copied only
        /// on errors, and a null list is replaced by an empty one.
        /// </summary>
        public async Task<List<ClienteResumido>> ListarResumidosAPIAsync()
        {
            string idErro = "ListarResumidosAPIAsync";

            try
            {
                List<ClienteResumido>? retorno = await bradatroAPI.ListarClientesResumidosAsync();
                if (bradatroAPI.TemErros)
                {
                    AdicionaNotificacoes(bradatroAPI.Notificacoes);
                }

                if (retorno == null) retorno = new List<ClienteResumido>();

                return retorno;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<ClienteResumido>();
            }
        }

        /// <summary>
        /// Saves one payment condition locally. In API mode nothing is written and true is
        /// returned, the same pattern used by the single-item writes of credit rules, credit
        /// categories, contacts and addresses.
        /// </summary>
        public async Task<bool> GravarCondicaoPagamentoAsync(CondicaoPagamento condicaoPagamento)
        {
            string idErro = "GravarCondicaoPagamentoAsync";

            if (ObjetoInvalido(condicaoPagamento, nomeParametro: "condicaoPagamento", idErro)) return false;

            try
            {
                if (ModoAPI())
                {
                    return true;
                }

                bool grava = await persistencia.GravarCondicaoPagamentoAsync(condicaoPagamento);

                // Only error-state notifications are forwarded, unlike the client write methods,
                // which copy them unconditionally.
                if (persistencia.TemErros)
                {
                    AdicionaNotificacoes(persistencia.Notificacoes);
                }

                return grava;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return false;
            }
        }

        /// <summary>
        /// Unlike the client and credit-rule list overloads, an empty list is not rejected here. It
        /// goes to persistence in local mode, and in API mode true is returned.
        /// </summary>
        public async Task<bool> GravarCondicaoPagamentoAsync(List<CondicaoPagamento> lista)
        {
            string idErro = "GravarCondicaoPagamentoAsync";

            if (ObjetoInvalido(lista, nomeParametro: "lista", idErro)) return false;

            try
            {
                if (ModoAPI())
                {
                    return true;
                }

                bool grava = await persistencia.GravarCondicaoPagamentoAsync(lista);

                if (persistencia.TemErros)
                {
                    AdicionaNotificacoes(persistencia.Notificacoes);
                }

                return grava;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return false;
            }
        }

        /// <summary>
        /// Stores credit-rule to payment-condition links locally. An empty list returns false
        /// before the mode is checked; in API mode true is returned without writing.
        /// </summary>
        public async Task<bool> GravarCondicoesPagamentoRegraCreditoAsync(List<RegraCreditoCondicaoPagamento> listaCondicoesRegra)
        {
            string idErro = "GravarCondicoesPagamentoRegraCreditoAsync";

            if (ObjetoInvalido(listaCondicoesRegra, nomeParametro: "listaCondicoesRegra", idErro) || listaCondicoesRegra.Count == 0)
            {
                return false;
            }

            try
            {
                if (ModoAPI())
                {
                    return true;
                }

                bool grava = await persistencia.GravarCondicoesPagamentoRegraCreditoAsync(listaCondicoesRegra);

                if (persistencia.TemErros)
                {
                    AdicionaNotificacoes(persistencia.Notificacoes);
                }

                return grava;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return false;
            }
        }

        /// <summary>
        /// Reads one payment condition from persistence only; there is no API branch.
        /// </summary>
        public async Task<CondicaoPagamento?> LerCondicaoPagamentoAsync(string codigoCondicao)
        {
            string idErro = "LerCondicaoPagamentoAsync";

            if (StringInvalida(codigoCondicao, nomeParametro: "codigoCondicao", idErro)) return null;

            try
            {
                CondicaoPagamento? retorno = new CondicaoPagamento();

                retorno = await persistencia.LerCondicaoPagamentoAsync(codigoCondicao);

                if (persistencia.TemErros)
                {
                    AdicionaNotificacoes(persistencia.Notificacoes);
                }

                // A returned object whose Codigo is null, empty or blank counts as not loaded. For
                // codigoCondicao "30" the recorded error reads "Condição de pagamento código 30
                // não foi carregada." and the method returns null.
                if (retorno == null || Util.StringVaziaNulaEmBranco(retorno.Codigo))
                {
                    this.AdicionaErro($"Condição de pagamento código {codigoCondicao} não foi carregada.", idErro);
                    return null;
                }

                return retorno;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return null;
            }
        }

        /// <summary>
        /// Reads the default payment condition from persistence only, with the same blank-Codigo
        /// rule as LerCondicaoPagamentoAsync but a fixed error message.
        /// </summary>
        public async Task<CondicaoPagamento?> LerCondicaoPagamentoPadraoAsync()
        {
            string idErro = "LerCondicaoPagamentoPadraoAsync";

            try
            {
                CondicaoPagamento? retorno = new CondicaoPagamento();

                retorno = await persistencia.LerCondicaoPagamentoPadraoAsync();

                if (persistencia.TemErros)
                {
                    AdicionaNotificacoes(persistencia.Notificacoes);
                }

                if (retorno == null || Util.StringVaziaNulaEmBranco(retorno.Codigo))
                {
                    this.AdicionaErro($"Condição de pagamento padrao (inicial) não foi carregada.", idErro);
                    return null;
                }

                return retorno;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return null;
            }
        }

        /// <summary>
        /// Lists every payment condition, from the conditions embedded in API credit rules or from
        /// local persistence.
        /// </summary>
        public async Task<List<CondicaoPagamento>> ListarCondicoesPagamentoAsync()
        {
            string idErro = "ListarCondicoesPagamentoAsync";

            try
            {
                List<CondicaoPagamento> retorno = new List<CondicaoPagamento>();

                if (ModoAPI())
                {
                    retorno = await ListarCondicoesPagamentoAPIAsync();
                }
                else
                {
                    retorno = await persistencia.ListarCondicoesPagamentoAsync();

                    if (persistencia.TemErros)
                    {
                        AdicionaNotificacoes(persistencia.Notificacoes);
                    }
                }

                // Null and empty are normalized to a fresh empty list, so callers always get a
                // list.
                retorno = (retorno == null || retorno.Count == 0)
                    ? new List<CondicaoPagamento>()
                    : retorno;

                return retorno;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<CondicaoPagamento>();
            }
        }

        /// <summary>
        /// Builds the full condition list from the API by merging the conditions attached to every
        /// credit rule; the API has no separate condition listing in this code.
        /// </summary>
        public async Task<List<CondicaoPagamento>> ListarCondicoesPagamentoAPIAsync()
        {
            string idErro = "GravarAsync";

            try
            {
                List<CondicaoPagamento> condicoes = new List<CondicaoPagamento>();

                (List<RegraCredito>? regras, long numeroLog) resposta = await bradatroAPI.ListarRegrasCreditoAsync();

                // On any API error, whatever was received is discarded and an empty list is
                // returned, so the result is all or nothing.
                if (bradatroAPI.TemErros)
                {
                    AdicionaNotificacoes(bradatroAPI.Notificacoes);
                    return new List<CondicaoPagamento>();
                }

                // If regras is null while TemErros is false, reading Count throws, and the catch
                // below records the error and returns an empty list. A rule with null Condicoes
                // ends the same way.
                for (int i = 0; i < resposta.regras.Count; i++)
                {
                    List<CondicaoPagamento> cond = resposta.regras[i].Condicoes;

                    // Union appends each rule's conditions and drops duplicates using
                    // CondicaoPagamento's equality, which is reference equality unless the type
                    // overrides Equals. Example: rules holding [A, B] and [B, C] give [A, B, C]
                    // only when the two B entries compare equal.
                    condicoes = condicoes.Union(cond).ToList();
                }

                condicoes = (condicoes == null || condicoes.Count == 0)
                    ? new List<CondicaoPagamento>()
                    : condicoes;

                return condicoes;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<CondicaoPagamento>();
            }
        }

        /// <summary>
        /// Lists the conditions of one credit rule, from the API or from local persistence.
        /// </summary>
        public async Task<List<CondicaoPagamento>> ListarCondicoesPagamentoAsync(string codigoRegra)
        {
            // The tag carries the rule code; for "R1" it is "ListarCondicoesPagamentoAsync-R1".
            string idErro = $"ListarCondicoesPagamentoAsync-{codigoRegra}";

            if (StringInvalida(codigoRegra, nomeParametro: "codigoRegra", idErro)) return new List<CondicaoPagamento>();

            try
            {
                // Se estiver em API. 
                if (ModoAPI())
                {
                    return await ListarCondicoesPagamentoAPIAsync(codigoRegra);
                }

                // Se estiver off-line
                List<CondicaoPagamento> retorno = await persistencia.ListarCondicoesPagamentoRegraCreditoAsync(codigoRegra);

                // Local notifications are copied unconditionally on this path.
                AdicionaNotificacoes(persistencia.Notificacoes);

                retorno = (retorno == null || retorno.Count == 0)
                    ? new List<CondicaoPagamento>()
                    : retorno;

                return retorno;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<CondicaoPagamento>();
            }
        }

        /// <summary>
        /// Finds one credit rule in the full API rule list and returns its conditions.
        /// </summary>
        public async Task<List<CondicaoPagamento>> ListarCondicoesPagamentoAPIAsync(string codigoRegra)
        {
            string idErro = $"ListarCondicoesPagamentoAPIAsync-{codigoRegra}";

            if (StringInvalida(codigoRegra, nomeParametro: "codigoRegra", idErro)) return new List<CondicaoPagamento>();

            try
            {
                (List<RegraCredito>? regras, long numeroLog) resposta = await bradatroAPI.ListarRegrasCreditoAsync();

                // Notifications are copied unconditionally, and processing continues even when the
                // API reported errors, unlike the parameterless ListarCondicoesPagamentoAPIAsync,
                // which stops.
                AdicionaNotificacoes(bradatroAPI.Notificacoes);

                if (resposta.regras == null || resposta.regras.Count == 0)
                {
                    return new List<CondicaoPagamento>();
                }

                // Only the first rule whose Codigo equals codigoRegra is used. The comparison is
                // C# string ==, which is ordinal and case-sensitive, so "r1" does not match "R1".
                RegraCredito regraCredito = resposta.regras.FirstOrDefault(x => x.Codigo == codigoRegra);
                // A missing rule or a null or empty Condicoes gives a new empty list. Otherwise
                // the rule's own Condicoes list object is returned without copying.
                List<CondicaoPagamento> condicoes = regraCredito == null || regraCredito.Condicoes == null || regraCredito.Condicoes.Count == 0
                    ? new List<CondicaoPagamento>()
                    : regraCredito.Condicoes;

                return condicoes;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<CondicaoPagamento>();
            }
        }

        /// <summary>
        /// Lists the conditions allowed for a client and an order value. This always uses
        /// persistence; there is no API branch.
        /// </summary>
        public async Task<List<CondicaoPagamento>> ListarCondicoesPagamentoAsync(Cliente cliente, decimal valorPedido)
        {
            // cliente?.Codigo keeps the tag buildable before validation. A null client with value
            // 150 gives "ListarCondicoesPagamentoAsync--150".
            string idErro = $"{nameof(ListarCondicoesPagamentoAsync)}-{cliente?.Codigo}-{valorPedido}";

            // The client is checked first; the value is rejected when ValorNegativo flags it, and
            // both failures return an empty list.
            if (ObjetoInvalido(cliente, nomeParametro: "Cliente", idErro) || ValorNegativo(valorPedido, nomeParametro: "valorPedido", idErro)) return new List<CondicaoPagamento>();

            try
            {
                List<CondicaoPagamento> retorno = await persistencia.ListarCondicoesPagamentoRegraCreditoAsync(cliente, valorPedido);

                AdicionaNotificacoes(persistencia.Notificacoes);

                retorno = (retorno == null || retorno.Count == 0)
                    ? new List<CondicaoPagamento>()
                    : retorno;

                return retorno;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<CondicaoPagamento>();
            }
        }

        /// <summary>
        /// Lists rule-condition link records for one credit rule, from the API or from local
        /// persistence, and always returns a non-null list.
        /// </summary>
        public async Task<List<RegraCreditoCondicaoPagamento>> ListarCondicoesPagamentoRegraCreditoAsync(string codigoRegra)
        {
            string idErro = "GravarAsync";

            if (StringInvalida(codigoRegra, nomeParametro: "codigoRegra", idErro)) return new List<RegraCreditoCondicaoPagamento>();

            try
            {
                List<RegraCreditoCondicaoPagamento> retorno = new List<RegraCreditoCondicaoPagamento>();

                if (ModoAPI())
                {
                    retorno = await ListarCondicoesPagamentoRegraCreditoAPIAsync(codigoRegra);
                }
                else
                {
                    retorno = await persistencia.ListarRegrasCreditoCondicoesPagamentoAsync(codigoRegra);

                    if (persistencia.TemErros)
                    {
                        AdicionaNotificacoes(persistencia.Notificacoes);
                    }
                }

                return retorno ?? new List<RegraCreditoCondicaoPagamento>();
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<RegraCreditoCondicaoPagamento>();
            }
        }

        /// <summary>
        /// Builds link records from API data, because the API returns whole rules with conditions
        /// embedded instead of link rows.
        /// </summary>
        public async Task<List<RegraCreditoCondicaoPagamento>> ListarCondicoesPagamentoRegraCreditoAPIAsync(string codigoRegra)
        {
            string idErro = "GravarAsync";

            if (StringInvalida(codigoRegra, nomeParametro: "codigoRegra", idErro)) return new List<RegraCreditoCondicaoPagamento>();

            try
            {
                List<RegraCreditoCondicaoPagamento> regrasCondicoes = new List<RegraCreditoCondicaoPagamento>();

                (List<RegraCredito>? regras, long numeroLog) regras = await bradatroAPI.ListarRegrasCreditoAsync();

                // As in the parameterless listing, an API error ends the method with an empty
                // list.
                if (bradatroAPI.TemErros)
                {
                    AdicionaNotificacoes(bradatroAPI.Notificacoes);
                    return new List<RegraCreditoCondicaoPagamento>();
                }

                // Every rule with a matching code contributes, not only the first. Example: one
                // rule "R1" whose conditions have codes "30" and "60" yields two records,
                // ("R1","30") and ("R1","60"). A second "R1" rule would add its conditions as
                // well.
                for (int i = 0; i < regras.regras.Count; i++)
                {
                    if (regras.regras[i].Codigo != codigoRegra) continue;

                    List<CondicaoPagamento> condicoes = regras.regras[i].Condicoes;

                    for (int j = 0; j < condicoes.Count; j++)
                    {
                        // Each record holds only the two codes; other condition data is not
                        // carried over.
                        regrasCondicoes.Add(new RegraCreditoCondicaoPagamento(codigoRegra, condicoes[j].Codigo));
                    }
                }

                return regrasCondicoes ?? new List<RegraCreditoCondicaoPagamento>();
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<RegraCreditoCondicaoPagamento>();
            }
        }

        /// <summary>
        /// Saves one credit rule locally; in API mode it returns true without writing.
        /// </summary>
        public async Task<bool> GravarRegraCreditoAsync(RegraCredito regra)
        {
            string idErro = "GravarRegraCreditoAsync";

            if (ObjetoInvalido(regra, nomeParametro: "regra", idErro)) return false;

            try
            {
                if (ModoAPI())
                {
                    return true;
                }

                bool grava = await persistencia.GravarRegraCreditoAsync(regra);

                if (persistencia.TemErros)
                {
                    AdicionaNotificacoes(persistencia.Notificacoes);
                }

                return grava;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return false;
            }
        }

        /// <summary>
        /// This list overload never checks ModoAPI, so rules always go to persistence. An empty
        /// list returns false.
        /// </summary>
        public async Task<bool> GravarRegraCreditoAsync(List<RegraCredito> lista)
        {
            string idErro = "GravarRegraCreditoAsync";

            if (ObjetoInvalido(lista, nomeParametro: "lista", idErro) || lista.Count == 0)
            {
                return false;
            }

            try
            {
                bool grava = await persistencia.GravarRegraCreditoAsync(lista);

                AdicionaNotificacoes(persistencia.Notificacoes);

                return grava;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return false;
            }
        }

        /// <summary>
        /// Lists credit rules from the API or from persistence; null is replaced by an empty list.
        /// </summary>
        public async Task<List<RegraCredito>> ListarRegrasCreditoAsync()
        {
            string idErro = "ListarRegrasCreditoAsync";

            try
            {
                List<RegraCredito> retorno = new List<RegraCredito>();

                if (ModoAPI())
                {
                    retorno = await ListarRegrasCreditoAPIAsync();
                }
                else
                {
                    retorno = await persistencia.ListarRegrasCreditoAsync();

                    if (persistencia.TemErros)
                    {
                        AdicionaNotificacoes(persistencia.Notificacoes);
                    }
                }

                return retorno ?? new List<RegraCredito>();
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<RegraCredito>();
            }
        }

        /// <summary>
        /// Takes only the rule list (Item1) from the API pair and drops the log number.
        /// Notifications are copied whether or not errors were flagged.
        /// </summary>
        public async Task<List<RegraCredito>> ListarRegrasCreditoAPIAsync()
        {
            string idErro = "ListarRegrasCreditoAPIAsync";

            try
            {
                var resposta = await bradatroAPI.ListarRegrasCreditoAsync();

                AdicionaNotificacoes(bradatroAPI.Notificacoes);

                return resposta.Item1 ?? new List<RegraCredito>();
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<RegraCredito>();
            }
        }

        /// <summary>
        /// Saves one credit category locally; in API mode it returns true without writing.
        /// </summary>
        public async Task<bool> GravarCategoriaCreditoAsync(CategoriaCredito categoria)
        {
            string idErro = "GravarCategoriaCreditoAsync";

            if (ObjetoInvalido(categoria, nomeParametro: "categoria", idErro)) return false;

            try
            {
                if (ModoAPI())
                {
                    return true;
                }

                bool grava = await persistencia.GravarCategoriaCreditoAsync(categoria);

                if (persistencia.TemErros)
                {
                    AdicionaNotificacoes(persistencia.Notificacoes);
                }

                return grava;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return false;
            }
        }

        /// <summary>
        /// Unlike GravarRegraCreditoAsync(List), this list overload rejects an empty list and also
        /// honors API mode by returning true without writing.
        /// </summary>
        public async Task<bool> GravarCategoriaCreditoAsync(List<CategoriaCredito> lista)
        {
            string idErro = "GravarCategoriaCreditoAsync";

            if (ObjetoInvalido(lista, nomeParametro: "lista", idErro) || lista.Count == 0)
            {
                return false;
            }

            try
            {
                if (ModoAPI())
                {
                    return true;
                }

                bool grava = await persistencia.GravarCategoriaCreditoAsync(lista);

                if (persistencia.TemErros)
                {
                    AdicionaNotificacoes(persistencia.Notificacoes);
                }

                return grava;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return false;
            }
        }

        /// <summary>
        /// Reads one credit category from persistence only. A null result or a blank Codigo records
        /// an error naming the requested code and returns null.
        /// </summary>
        public async Task<CategoriaCredito?> LerCategoriaCreditoAsync(string codigo)
        {
            string idErro = "LerCategoriaCreditoAsync";

            if (StringInvalida(codigo, nomeParametro: "codigo", idErro)) return null;

            try
            {
                CategoriaCredito? retorno = new CategoriaCredito();

                retorno = await persistencia.LerCategoriaCreditoAsync(codigo);

                if (persistencia.TemErros)
                {
                    AdicionaNotificacoes(persistencia.Notificacoes);
                }

                if (retorno == null || Util.StringVaziaNulaEmBranco(retorno.Codigo))
                {
                    this.AdicionaErro($"Categoria de credito código {codigo} não foi carregada.", idErro);
                    return null;
                }

                return retorno;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return null;
            }
        }

        /// <summary>
        /// Lists credit categories from the API or from persistence, and never returns null.
        /// </summary>
        public async Task<List<CategoriaCredito>> ListarCategoriasCreditoAsync()
        {
            string idErro = "ListarCategoriasCreditoAsync";

            try
            {
                List<CategoriaCredito> retorno = new List<CategoriaCredito>();

                if (ModoAPI())
                {
                    retorno = await ListarCategoriasCreditoAPIAsync();
                }
                else
                {
                    retorno = await persistencia.ListarCategoriasCreditoAsync();

                    if (persistencia.TemErros)
                    {
                        AdicionaNotificacoes(persistencia.Notificacoes);
                    }
                }

                return retorno ?? new List<CategoriaCredito>();
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<CategoriaCredito>();
            }
        }

        /// <summary>
        /// As with the credit rules, only Item1 is kept, and API notifications are always copied.
        /// </summary>
        public async Task<List<CategoriaCredito>> ListarCategoriasCreditoAPIAsync()
        {
            string idErro = "ListarCategoriasCreditoAPIAsync";

            try
            {
                var resposta = await bradatroAPI.ListarCategoriasCreditoAsync();

                AdicionaNotificacoes(bradatroAPI.Notificacoes);

                return resposta.Item1 ?? new List<CategoriaCredito>();
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<CategoriaCredito>();
            }
        }

        /// <summary>
        /// Saves one contact locally; in API mode it returns true without writing.
        /// </summary>
        public async Task<bool> GravarContatoAsync(Contato contato)
        {
            string idErro = "GravarContatoAsync";

            if (ObjetoInvalido(contato, nomeParametro: "contato", idErro)) return false;

            try
            {
                if (ModoAPI())
                {
                    return true;
                }

                bool grava = await persistencia.GravarContatoAsync(contato);

                if (persistencia.TemErros)
                {
                    AdicionaNotificacoes(persistencia.Notificacoes);
                }

                return grava;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return false;
            }
        }

        /// <summary>
        /// Saves one address locally; in API mode it returns true without writing.
        /// </summary>
        public async Task<bool> GravarEnderecoAsync(Endereco endereco)
        {
            string idErro = "GravarEnderecoAsync";

            if (ObjetoInvalido(endereco, nomeParametro: "endereco", idErro)) return false;

            try
            {
                if (ModoAPI())
                {
                    return true;
                }

                bool grava = await persistencia.GravarEnderecoAsync(endereco);

                if (persistencia.TemErros)
                {
                    AdicionaNotificacoes(persistencia.Notificacoes);
                }

                return grava;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return false;
            }
        }

        /// <summary>
        /// Lists contacts. The optional cnpj, null by default, is passed unchanged to either
        /// backend, which decides what a null value selects.
        /// </summary>
        public async Task<List<Contato>> ListarContatosAsync(string cnpj = null)
        {
            string idErro = "GravarAsync";

            try
            {
                List<Contato> retorno = new List<Contato>();

                if (ModoAPI())
                {
                    retorno = await ListarContatosAPIAsync(cnpj);
                }
                else
                {
                    retorno = await persistencia.ListarContatosAsync(cnpj);

                    if (persistencia.TemErros)
                    {
                        AdicionaNotificacoes(persistencia.Notificacoes);
                    }
                }

                return retorno ?? new List<Contato>();
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<Contato>();
            }
        }

        /// <summary>
        /// Lists contacts from the API, whatever the mode. Notifications are copied only on errors,
        /// and a null result becomes an empty list.
        /// </summary>
        public async Task<List<Contato>> ListarContatosAPIAsync(string cnpj = null)
        {
            string idErro = "GravarAsync";

            try
            {
                List<Contato>? retorno = await bradatroAPI.ListarContatosClienteAsync(cnpj);
                if (bradatroAPI.TemErros)
                {
                    AdicionaNotificacoes(bradatroAPI.Notificacoes);
                }

                if (retorno == null) retorno = new List<Contato>();

                return retorno;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<Contato>();
            }
        }

        /// <summary>
        /// Lists addresses, following the same routing and null handling as ListarContatosAsync.
        /// </summary>
        public async Task<List<Endereco>> ListarEnderecosAsync(string cnpj = null)
        {
            string idErro = "GravarAsync";

            try
            {
                List<Endereco> retorno = new List<Endereco>();

                if (ModoAPI())
                {
                    retorno = await ListarEnderecosAPIAsync(cnpj);
                }
                else
                {
                    retorno = await persistencia.ListarEnderecosAsync(cnpj);

                    if (persistencia.TemErros)
                    {
                        AdicionaNotificacoes(persistencia.Notificacoes);
                    }
                }

                return retorno ?? new List<Endereco>();
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<Endereco>();
            }
        }

        /// <summary>
        /// Lists addresses from the API, whatever the mode. Notifications are copied only on
        /// errors, and a null result becomes an empty list.
        /// </summary>
        public async Task<List<Endereco>> ListarEnderecosAPIAsync(string cnpj = null)
        {
            string idErro = "GravarAsync";

            try
            {
                List<Endereco>? retorno = await bradatroAPI.ListarEnderecosClienteAsync(cnpj);

                if (bradatroAPI.TemErros)
                {
                    AdicionaNotificacoes(bradatroAPI.Notificacoes);
                }

                if (retorno == null) retorno = new List<Endereco>();

                return retorno;
            }
            catch (Exception e)
            {
                AdicionaErro(e, idErro);
                return new List<Endereco>();
            }
        }
        #endregion ============================================================================ FIM Públicos (I/O) =========================================================== 
    }
}
