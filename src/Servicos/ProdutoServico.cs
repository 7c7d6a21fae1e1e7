/*
 * Serves product data from one of two sources: a local store (persistencia) or a remote API
 * service (bradatroAPI). Several read and list methods check ModoAPI() first and hand off to their
 * API counterparts, while every write (products, stock, categories, images, brands, price tables)
 * and every removal goes to the local store. Each public method follows the same path: validate
 * the argument with the base-class helpers, await one source, pass that source's Notificacoes to
 * AdicionaNotificacoes, and turn any exception into a call to AdicionaErro plus a neutral result
 * (null, false or an empty list). The listing methods also read App.Configuracao to pick sort
 * order, paging and the price-table query, and they change the caller's filtros object in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalriFen.Modelos;
using DalriFen.Modelos.@base.Enums;
using DalriFen.Persistencia;
using DalriFen.Persistencia.Pesquisas;
using DalriFen.Servicos.BradatroAPI;
using DalriFen.Servicos.@base;

namespace DalriFen.Servicos
{
    /// <summary>
    /// Failures reach callers through the notifications and errors gathered by ServicoBase, not as
    /// exceptions, because every public method here catches Exception and returns a neutral value.
    /// </summary>
    public class ProdutoServico : ServicoBase, IProdutoServico
    {
        /// <summary>
        /// Remote source. The *API methods call it directly, and the routing methods reach it
        /// whenever ModoAPI() is true.
        /// </summary>
        public readonly IBradatroAPIServico bradatroAPI;
        /// <summary>
        /// Local store. It receives every write and removal, and every read made while ModoAPI() is
        /// false or made by a method that does not check ModoAPI().
        /// </summary>
        public readonly IProdutoPersistencia persistencia;

        private bool produtosPorTabelaPreco = false;

        #region Construtor

        /// <summary>
        /// Both collaborators are stored exactly as given. A null argument only shows up when a
        /// method first uses it, and that method's catch then reports the exception.
        /// </summary>
        public ProdutoServico(IBradatroAPIServico bradatroAPI, IProdutoPersistencia persistencia)
        {
            this.bradatroAPI = bradatroAPI;
            this.persistencia = persistencia;
        }
        #endregion

        #region Ler
        /// <summary>
        /// Reads one product by code. An invalid code returns null before either source is touched;
        /// otherwise ModoAPI() chooses between LerAPIAsync and the local store. Null is therefore
        /// returned for invalid input, for a caught exception, and for whatever the source gives
        /// when nothing matches.
        /// </summary>
        public async Task<Produto> LerAsync(string codigoProduto)
        {
            var idErro = "LerAsync";

            if (StringInvalida(codigoProduto, nameof(codigoProduto), idErro))
                return null;

            try
            {
                if (ModoAPI())
                    return await LerAPIAsync(codigoProduto);

                var resultado = await persistencia.LerAsync(codigoProduto);
                // Notifications are read right after the await, so messages from this persistence
                // call are passed up together with its result.
                AdicionaNotificacoes(persistencia.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                // The exception is reported under idErro so the failing method can be identified;
                // the caller itself sees only the null result.
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Looks up one product by a filter object and always uses the local store, even when
        /// ModoAPI() is true. The error id includes the interpolated text of filtros, so failures
        /// of different searches can be told apart.
        /// </summary>
        public async Task<Produto> LerAsync(ParametrosPesquisaProduto filtros)
        {
            var idErro = $"{nameof(LerAsync)}-{filtros}";

            if (ObjetoInvalido(filtros, nameof(filtros), idErro))
                return null;

            try
            {
                var resultado = await persistencia.LerAsync(filtros);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Asks the remote API for one product. It ignores ModoAPI(), so it fetches remote data
        /// even when the service runs in local mode.
        /// </summary>
        public async Task<Produto> LerAPIAsync(string codigoProduto)
        {
            var idErro = nameof(LerAPIAsync);

            if (StringInvalida(codigoProduto, nameof(codigoProduto), idErro))
                return null;

            try
            {
                var resultado = await bradatroAPI.LerProdutoAsync(codigoProduto);
                AdicionaNotificacoes(bradatroAPI.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }
        #endregion

        #region Listar
        /// <summary>
        /// Lists full products. In API mode the filters are ignored completely and ListarAPIAsync
        /// returns the remote list. In local mode a null result from the store is replaced by an
        /// empty list.
        /// </summary>
        public async Task<List<Produto>> ListarAsync(ParametrosPesquisaProduto filtros = null)
        {
            var idErro = nameof(ListarAsync);

            try
            {
                if (ModoAPI())
                    return await ListarAPIAsync();

                var lista = new List<Produto>();

                // A null filtros becomes new ParametrosPesquisaProduto(false). Otherwise the
                // caller's own object is used, so a caller that reuses it sees the changes made
                // below.
                filtros = filtros == null ? new ParametrosPesquisaProduto(false) : filtros;

                // When products follow the client's price table, the TabelaPreco value is cleared
                // before the price-table query runs. Otherwise the plain query receives filtros
                // unchanged.
                if (App.Configuracao.ProdutoPelaTabelaClienteBool)
                {
                    filtros.TabelaPreco.RemoveValor();
                    lista = await persistencia.ListarProdutosTabelaPrecosAsync(filtros);
                }
                else
                    lista = await persistencia.ListarAsync(filtros);

                AdicionaNotificacoes(persistencia.Notificacoes);
                return lista ?? new List<Produto>();
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<Produto>();
            }
        }

        /// <summary>
        /// Returns the lista member of the API response as it is. An exception during the call or
        /// while reading the result becomes an empty list.
        /// </summary>
        public async Task<List<Produto>> ListarAPIAsync()
        {
            var idErro = nameof(ListarAPIAsync);

            try
            {
                var resultado = await bradatroAPI.ListarProdutosAsync();
                AdicionaNotificacoes(bradatroAPI.Notificacoes);
                return resultado.lista;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<Produto>();
            }
        }

        /// <summary>
        /// Lists summary rows. AgruparListaProduto "M" sorts by brand and "C" sorts by category,
        /// ascending, with paging turned off, so each group's rows sit next to each other in one
        /// complete list. "N" or any other value leaves the ordering and paging of filtros alone.
        /// </summary>
        public async Task<List<ProdutoResumido>> ListarResumidosAsync(ParametrosPesquisaProduto filtros = null)
        {
            var idErro = nameof(ListarResumidosAsync);

            try
            {
                if (ModoAPI())
                    return await ListarResumidosAPIAsync();

                var lista = new List<ProdutoResumido>();

                if (filtros == null)
                    filtros = new ParametrosPesquisaProduto(false);

                // Example: with AgruparListaProduto = "C", ordering becomes CategoriaNome ASC and
                // DesabilitaPaginacao is called, so every product of one category comes out in a
                // single run within one unpaged list.
                switch (App.Configuracao.AgruparListaProduto)
                {
                    case "M":
                        filtros.DefinirCampoOrdenacao("MarcaNome", EnumSQLOrdenacaoASCDESC.ASC);
                        filtros.DesabilitaPaginacao();
                        break;
                    case "C":
                        filtros.DefinirCampoOrdenacao("CategoriaNome", EnumSQLOrdenacaoASCDESC.ASC);
                        filtros.DesabilitaPaginacao();
                        break;
                    case "N":
                    default:
                        break;
                }


                // The flag acts the other way round from ListarAsync here: the price-table query
                // gets filtros with TabelaPreco kept, and only the plain query has it cleared.
                if (App.Configuracao.ProdutoPelaTabelaClienteBool)
                    lista = await persistencia.ListarResumidosTabelaPrecosAsync(filtros);
                else
                {
                    filtros.TabelaPreco.RemoveValor();
                    lista = await persistencia.ListarResumidosAsync(filtros);
                }


                AdicionaNotificacoes(persistencia.Notificacoes);
                return lista ?? new List<ProdutoResumido>();
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<ProdutoResumido>();
            }
        }

        /// <summary>
        /// Works like ListarResumidosAsync, but always uses the price-table query whatever
        /// ProdutoPelaTabelaClienteBool says, and always clears the TabelaPreco value first. In API
        /// mode it falls back to ListarResumidosAPIAsync, which takes no filters.
        /// </summary>
        public async Task<List<ProdutoResumido>> ListarResumidosTabelaPrecosAsync(ParametrosPesquisaProduto filtros = null)
        {
            var idErro = nameof(ListarAsync);

            try
            {
                if (ModoAPI())
                    return await ListarResumidosAPIAsync();

                filtros = filtros == null ? new ParametrosPesquisaProduto(false) : filtros;

                filtros.TabelaPreco.RemoveValor();


                switch (App.Configuracao.AgruparListaProduto)
                {
                    case "M":
                        filtros.DefinirCampoOrdenacao("MarcaNome", EnumSQLOrdenacaoASCDESC.ASC);
                        filtros.DesabilitaPaginacao();
                        break;
                    case "C":
                        filtros.DefinirCampoOrdenacao("CategoriaNome", EnumSQLOrdenacaoASCDESC.ASC);
                        filtros.DesabilitaPaginacao();
                        break;
                    case "N":
                    default:
                        break;
                }


                var lista = await persistencia.ListarResumidosTabelaPrecosAsync(filtros);

                AdicionaNotificacoes(persistencia.Notificacoes);

                if (lista == null)
                    lista = new List<ProdutoResumido>();

                return lista;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<ProdutoResumido>();
            }
        }

        /// <summary>
        /// The summary API call returns the list itself rather than an object with a lista member.
        /// A null response is replaced by an empty list.
        /// </summary>
        public async Task<List<ProdutoResumido>> ListarResumidosAPIAsync()
        {
            var idErro = nameof(ListarResumidosAPIAsync);

            try
            {
                var resultado = await bradatroAPI.ListarProdutosResumidosAsync();
                AdicionaNotificacoes(bradatroAPI.Notificacoes);

                if (resultado == null)
                    resultado = new List<ProdutoResumido>();

                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<ProdutoResumido>();
            }
        }
        #endregion

        #region Gravar
        /// <summary>
        /// Saves one product to the local store. It returns false when ObjetoInvalido rejects item
        /// or an exception is caught; otherwise it returns the store's own result.
        /// </summary>
        public async Task<bool> GravarAsync(Produto item)
        {
            var idErro = nameof(GravarAsync);

            if (ObjetoInvalido(item, nameof(item), idErro))
                return false;

            try
            {
                var resultado = await persistencia.GravarAsync(item);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// An empty list is treated like an invalid one: false is returned and nothing is sent to
        /// the store. The || short-circuits, so Count is read only after ObjetoInvalido has
        /// returned false.
        /// </summary>
        public async Task<bool> GravarAsync(List<Produto> lista)
        {
            var idErro = nameof(GravarAsync);

            if (ObjetoInvalido(lista, nameof(lista), idErro) || lista.Count == 0)
                return false;

            try
            {
                var resultado = await persistencia.GravarAsync(lista);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }
        #endregion
        #region Remover
        /// <summary>
        /// Takes no argument; what gets removed is decided entirely by
        /// persistencia.RemoverProdutosAsync. The store's boolean result is passed back unchanged.
        /// </summary>
        public async Task<bool> RemoverProdutosAsync()
        {
            var idErro = nameof(RemoverProdutosAsync);

            try
            {
                var resultado = await persistencia.RemoverProdutosAsync();
                AdicionaNotificacoes(persistencia.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }
        #endregion

        #region Estoque
        /// <summary>
        /// Unlike the product, category, brand and price writers, this method does not reject an
        /// empty stock list; it passes the list on to the store.
        /// </summary>
        public async Task<bool> GravarEstoquesAsync(List<ProdutoEstoque> lista)
        {
            var idErro = nameof(GravarEstoquesAsync);

            if (ObjetoInvalido(lista, nameof(lista), idErro))
                return false;

            try
            {
                var resultado = await persistencia.GravarEstoquesAsync(lista);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }
        #endregion

        #region Categoria
        /// <summary>
        /// Saves categories locally. Both a list rejected by ObjetoInvalido and an empty list
        /// return false without calling the store.
        /// </summary>
        public async Task<bool> GravarCategoriasAsync(List<Categoria> lista)
        {
            var idErro = nameof(GravarCategoriasAsync);

            if (ObjetoInvalido(lista, nameof(lista), idErro) || lista.Count == 0)
                return false;

            try
            {
                var resultado = await persistencia.GravarCategoriasAsync(lista);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Reads one category from the local store only, even in API mode. An invalid code returns
        /// null.
        /// </summary>
        public async Task<Categoria> LerCategoriaAsync(string codigo)
        {
            var idErro = nameof(LerCategoriaAsync);

            if (StringInvalida(codigo, nameof(codigo), idErro))
                return null;

            try
            {
                var resultado = await persistencia.LerCategoriaAsync(codigo);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Always reads categories locally, even in API mode. ListarCategoriasAPIAsync is the
        /// remote counterpart and is never chosen automatically.
        /// </summary>
        public async Task<List<Categoria>> ListarCategoriasAsync()
        {
            var idErro = nameof(ListarCategoriasAsync);

            try
            {
                var lista = await persistencia.ListarCategoriasAsync();

                AdicionaNotificacoes(persistencia.Notificacoes);

                if (lista == null)
                    lista = new List<Categoria>();

                return lista;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<Categoria>();
            }
        }

        /// <summary>
        /// Fetches the categories the API reports as in use and returns the response's lista
        /// member.
        /// </summary>
        public async Task<List<Categoria>> ListarCategoriasAPIAsync()
        {
            var idErro = nameof(ListarCategoriasAPIAsync);

            try
            {
                var resultado = await bradatroAPI.ListarCategoriasProdutosEmUsoAsync();
                AdicionaNotificacoes(bradatroAPI.Notificacoes);
                return resultado.lista;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<Categoria>();
            }
        }
        #endregion

        #region Imagem
        /// <summary>
        /// Returns the images of one product. In API mode each ImagemAPI item is turned into an
        /// Imagem with an explicit cast, so the conversion rules live in that cast operator. An
        /// invalid code gives an empty list instead of null, as the other list methods do.
        /// </summary>
        public async Task<List<Imagem>> ListarImagensProdutoAsync(string codigoProduto)
        {
            var idErro = nameof(ListarImagensProdutoAsync);

            if (StringInvalida(codigoProduto, nameof(codigoProduto), idErro))
                return new List<Imagem>();

            try
            {
                if (ModoAPI())
                    return (await ListarImagensProdutoAPIAsync(codigoProduto)).Select(x => (Imagem)x).ToList() ?? new List<Imagem>();

                var resultado = await persistencia.ListarImagensProdutoAsync(codigoProduto);
                AdicionaNotificacoes(persistencia.Notificacoes);

                if (resultado == null)
                    resultado = new List<Imagem>();

                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<Imagem>();
            }
        }

        /// <summary>
        /// Lists images through the parameterless overload of the store's
        /// ListarImagensProdutoAsync. It does not check ModoAPI() and returns the store's result
        /// unchanged.
        /// </summary>
        public async Task<List<Imagem>> ListarImagensAsync()
        {
            var idErro = nameof(ListarImagensAsync);

            try
            {
                var resultado = await persistencia.ListarImagensProdutoAsync();

                AdicionaNotificacoes(persistencia.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<Imagem>();
            }
        }

        /// <summary>
        /// Stores ImagemAPI items in the local store. Only ObjetoInvalido is checked, so an empty
        /// list still reaches the store.
        /// </summary>
        public async Task<bool> GravarImagensAPIAsync(List<ImagemAPI> lista)
        {
            var idErro = nameof(GravarImagensAPIAsync);

            if (ObjetoInvalido(lista, nameof(lista), idErro))
                return false;

            try
            {
                var resultado = await persistencia.GravarImagensAPIAsync(lista);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Fetches the remote image list for one product. It ignores ModoAPI() and replaces a null
        /// response with an empty list.
        /// </summary>
        public async Task<List<ImagemAPI>> ListarImagensProdutoAPIAsync(string codigoProduto)
        {
            var idErro = nameof(ListarImagensProdutoAPIAsync);

            if (StringInvalida(codigoProduto, nameof(codigoProduto), idErro))
                return new List<ImagemAPI>();

            try
            {
                var resultado = await bradatroAPI.ListarImagensProdutoAsync(codigoProduto);
                AdicionaNotificacoes(bradatroAPI.Notificacoes);

                if (resultado == null)
                    resultado = new List<ImagemAPI>();

                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<ImagemAPI>();
            }
        }

        /// <summary>
        /// Fetches every remote image and returns the lista member of the response.
        /// </summary>
        public async Task<List<ImagemAPI>> ListarImagensAPIAsync()
        {
            var idErro = nameof(ListarImagensAPIAsync);

            try
            {
                var resultado = await bradatroAPI.ListarImagensAsync();
                AdicionaNotificacoes(bradatroAPI.Notificacoes);
                return resultado.lista;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<ImagemAPI>();
            }
        }
        #endregion

        #region Marca
        /// <summary>
        /// Saves brands locally. A list rejected by ObjetoInvalido and an empty list both return
        /// false.
        /// </summary>
        public async Task<bool> GravarMarcasAsync(List<Marca> lista)
        {
            var idErro = nameof(GravarMarcasAsync);

            if (ObjetoInvalido(lista, nameof(lista), idErro) || lista.Count == 0)
                return false;

            try
            {
                var resultado = await persistencia.GravarMarcasAsync(lista);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Reads one brand from the local store only, even in API mode.
        /// </summary>
        public async Task<Marca> LerMarcaAsync(string codigo)
        {
            var idErro = nameof(LerMarcaAsync);

            if (StringInvalida(codigo, nameof(codigo), idErro))
                return null;

            try
            {
                var resultado = await persistencia.LerMarcaAsync(codigo);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Unlike ListarCategoriasAsync, brand listing checks ModoAPI() and hands off to
        /// ListarMarcasAPIAsync when it is true.
        /// </summary>
        public async Task<List<Marca>> ListarMarcasAsync()
        {
            var idErro = nameof(ListarMarcasAsync);

            try
            {
                if (ModoAPI())
                    return await ListarMarcasAPIAsync();

                var lista = await persistencia.ListarMarcasAsync();

                AdicionaNotificacoes(persistencia.Notificacoes);

                if (lista == null)
                    lista = new List<Marca>();

                return lista;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<Marca>();
            }
        }

        /// <summary>
        /// Fetches the brands the API reports as in use and returns the response's lista member.
        /// </summary>
        public async Task<List<Marca>> ListarMarcasAPIAsync()
        {
            var idErro = nameof(ListarMarcasAPIAsync);

            try
            {
                var resultado = await bradatroAPI.ListarMarcasEmUsoAsync();
                AdicionaNotificacoes(bradatroAPI.Notificacoes);
                return resultado.lista;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<Marca>();
            }
        }
        #endregion

        #region TabelaPreco
        /// <summary>
        /// Saves product price-table rows locally. A null or empty list returns false before the
        /// store is called.
        /// </summary>
        public async Task<bool> GravarPrecosProdutosAsync(List<TabelaPrecoProduto> listaTabelasPrecos)
        {
            var idErro = nameof(GravarPrecosProdutosAsync);

            if (ObjetoInvalido(listaTabelasPrecos, nameof(listaTabelasPrecos), idErro) ||
                listaTabelasPrecos.Count == 0)
                return false;

            try
            {
                var resultado = await persistencia.GravarPrecosProdutosAsync(listaTabelasPrecos);
                AdicionaNotificacoes(persistencia.Notificacoes);
                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Reuses the store's list query for one product and one table and keeps only the first
        /// row. Example: three matching rows give the caller the first and drop the other two; zero
        /// rows or a null result give null. Both codes must pass StringInvalida.
        /// </summary>
        public async Task<TabelaPrecoProduto> LerTabelaPrecoProdutoAsync(string codigoProduto, string codigoTabela)
        {
            var idErro = nameof(LerTabelaPrecoProdutoAsync);

            if (StringInvalida(codigoProduto, nameof(codigoProduto), idErro) || StringInvalida(codigoTabela, nameof(codigoTabela), idErro))
                return null;

            try
            {
                var resultado = await persistencia.ListarTabelasPrecosProdutoAsync(codigoProduto, codigoTabela);
                AdicionaNotificacoes(persistencia.Notificacoes);

                if (resultado == null || resultado.Count == 0)
                    return null;

                return resultado[0];
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// codigoProduto is optional. A null value skips validation and goes to the store
        /// unchanged, which is the same store call ListarTabelasPrecosProdutosAsync makes. A
        /// non-null code must pass StringInvalida, or an empty list is returned.
        /// </summary>
        public async Task<List<TabelaPrecoProduto>> ListarTabelasPrecosProdutoAsync(string codigoProduto = null)
        {
            var idErro = nameof(ListarTabelasPrecosProdutosAsync);

            if (codigoProduto != null && StringInvalida(codigoProduto, nameof(codigoProduto), idErro))
                return new List<TabelaPrecoProduto>();

            try
            {

                var resultado = await persistencia.ListarTabelasPrecosProdutoAsync(codigoProduto);
                AdicionaNotificacoes(persistencia.Notificacoes);

                if (resultado == null)
                    resultado = new List<TabelaPrecoProduto>();

                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<TabelaPrecoProduto>();
            }
        }

        /// <summary>
        /// Both codes are required. Unlike LerTabelaPrecoProdutoAsync, every matching row is
        /// returned, and a null result from the store becomes an empty list.
        /// </summary>
        public async Task<List<TabelaPrecoProduto>> ListarTabelasPrecosProdutoAsync(string codigoProduto, string codigoTabela)
        {
            var idErro = nameof(ListarTabelasPrecosProdutoAsync);

            if (StringInvalida(codigoProduto, nameof(codigoProduto), idErro) || StringInvalida(codigoTabela, nameof(codigoTabela), idErro))
                return new List<TabelaPrecoProduto>();

            try
            {
                var resultado = await persistencia.ListarTabelasPrecosProdutoAsync(codigoProduto, codigoTabela);
                AdicionaNotificacoes(persistencia.Notificacoes);

                if (resultado == null)
                    resultado = new List<TabelaPrecoProduto>();

                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<TabelaPrecoProduto>();
            }
        }

        /// <summary>
        /// Passes null as the product code, so it makes the same store call as the optional
        /// overload called with no argument.
        /// </summary>
        public async Task<List<TabelaPrecoProduto>> ListarTabelasPrecosProdutosAsync()
        {
            var idErro = nameof(ListarTabelasPrecosProdutosAsync);

            try
            {

                var resultado = await persistencia.ListarTabelasPrecosProdutoAsync(null);
                AdicionaNotificacoes(persistencia.Notificacoes);

                if (resultado == null)
                    resultado = new List<TabelaPrecoProduto>();

                return resultado;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<TabelaPrecoProduto>();
            }
        }

        /// <summary>
        /// Fetches the remote price tables. A null lista member in the response becomes an empty
        /// list, whereas the other API list methods return lista as it is.
        /// </summary>
        public async Task<List<TabelaPrecoProduto>> ListarTabelasPrecosAPIAsync()
        {
            var idErro = nameof(ListarTabelasPrecosAPIAsync);

            try
            {
                var resultado = await bradatroAPI.ListarTabelasPrecosAsync();
                AdicionaNotificacoes(bradatroAPI.Notificacoes);

                return resultado.lista ?? new List<TabelaPrecoProduto>();
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return new List<TabelaPrecoProduto>();
            }
        }
        #endregion
    }
}
