/*
 * Stores and reads products and their related catalog data (categories, brands, images,
 * price-table rows and stock balances) in a local SQLite database through the sqlite-net library.
 * Most public methods first call InicializaMetodos and stop with null or false when it fails, then
 * run their work inside a try block. Exceptions are recorded with AdicionaErro under a per-call
 * key and turned into a null or false result rather than thrown, so callers must check the return
 * value. Reads build SQL text with the ProdutoTabelaDB and ImagemTabelaDB helpers, take parameter
 * values from ParametrosPesquisaProduto and map the rows to model types; single-product reads then
 * attach images through ListarImagensProdutoAsync. Writes convert models to table types and call
 * InsertOrReplace, mostly inside RunInTransactionAsync, and several loops catch per-item errors
 * inside the transaction so one bad item does not roll back the rest.
 */
using SQLite;

using DalriFen.Modelos;
using DalriFen.Modelos.Notificacao;
using DalriFen.Modelos.tabelasBanco;
using DalriFen.Persistencia.Base.Utilitarios;
using DalriFen.Persistencia.@base;
using DalriFen.Persistencia.Pesquisas;
using DalriFen.Servicos.Arquivos;

using Utilitarios;

namespace DalriFen.Persistencia;

/// <summary>
/// The Db connection and the InicializaMetodos, AdicionaErro and ObjetoInvalido helpers used
/// throughout come from PersistenciaBase&lt;Produto&gt;.
/// </summary>
public class ProdutoPersistencia : PersistenciaBase<Produto>, IProdutoPersistencia, INotificacao
{
    public ProdutoPersistencia(IDBConexao configuracao) : base(configuracao)
    {
    }

    #region Leitura
    /// <summary>
    /// Looks up one product by exact code. It builds an Equals filter on Codigo with pagination
    /// disabled and hands it to the filter overload, so a missing product or a first row with a
    /// blank code gives null. Images are then loaded again using the code that was passed in.
    /// </summary>
    public async Task<Produto?> LerAsync(string codigoProduto)
    {
        string idErro = nameof(LerAsync);

        if (!InicializaMetodos(idErro))
        {
            return null;
        }

        try
        {
            ParametrosPesquisaProduto filtro = new(desabilitaPaginacao: true);
            filtro.Codigo.AdicionaValor(codigoProduto, EnumSQLClausulaOperador.Equals);
            Produto? result = await LerAsync(filtros: filtro);

            if (result == null)
            {
                return null;
            }

            result.Imagens = await ListarImagensProdutoAsync(codigoProduto);

            return result;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }

    public async Task<Produto?> LerAsync(ParametrosPesquisaProduto filtros)
    {
        // The error key joins the method name and the filter's string form, so a recorded error
        // can be traced to the search that caused it.
        string idErro = $"{nameof(LerAsync)}-{filtros}";

        if (!InicializaMetodos(idErro) || ObjetoInvalido(filtros, nameof(filtros), idErro))
        {
            return null;
        }

        try
        {
            // The query is chosen by the filter. When the filter holds at least one TabelaPreco
            // value the price-table query is used; otherwise the plain listing runs. For example,
            // a filter with one price-table code goes through ListarProdutosTabelaPrecosAsync.
            var result = filtros.TabelaPreco.Valores.Count > 0 ? await ListarProdutosTabelaPrecosAsync(filtros) : await ListarAsync(filtros);

            // A null result, an empty list, or a first row whose Codigo is null, empty or blank
            // all count as not found. Only the first row is ever returned.
            if (result == null || result.Count == 0 || result[0].Codigo.StringVaziaNulaEmBranco())
            {
                return null;
            }

            Produto? produto = result.Count > 0 ? result[0] : null;

            // Images are read in a second query by the product's code. If that read fails, Imagens
            // is null but the product is still returned.
            produto!.Imagens = await ListarImagensProdutoAsync(produto.Codigo);

            return produto;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }

    /// <summary>
    /// Lists full products without their images. A null filter is replaced by a default
    /// ParametrosPesquisaProduto.
    /// </summary>
    public async Task<List<Produto>?> ListarAsync(ParametrosPesquisaProduto? filtros = null)
    {
        string idErro = $"{nameof(ListarAsync)}-{filtros}";

        if (!InicializaMetodos(idErro))
        {
            return null;
        }

        try
        {
            if (filtros == null)
            {
                filtros = new ParametrosPesquisaProduto();
            }

            // The SQL text and its parameter values both come from the same filter object, which
            // keeps the placeholders and the values in step. Rows are read as ProdutoTabelaDB and
            // converted to Produto through the explicit conversion.
            string query = ProdutoTabelaDB.QuerySelectTodos(filtros);
            var resultDb = await Db.QueryAsync<ProdutoTabelaDB>(query,
                                                                filtros.ListarValores());
            return resultDb.Select(x => (Produto)x).ToList();
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }

    /// <summary>
    /// Follows the same flow as ListarAsync but runs the price-table query. Rows are mapped
    /// straight onto Produto by column name instead of passing through ProdutoTabelaDB.
    /// </summary>
    public async Task<List<Produto>?> ListarProdutosTabelaPrecosAsync(ParametrosPesquisaProduto? filtros = null)
    {
        string idErro = $"{nameof(ListarAsync)}-{filtros}";

        if (!InicializaMetodos(idErro))
        {
            return null;
        }

        try
        {
            if (filtros == null)
            {
                filtros = new ParametrosPesquisaProduto();
            }

            string query = ProdutoTabelaDB.QuerySelectTodosPrecoTabelaPreco(filtros);
            return await Db.QueryAsync<Produto>(query,
                                                                filtros.ListarValores());
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }
    #endregion


    #region Gravação de produtos

    /// <summary>
    /// Saves one product with its images through ExecutaGravacaoAsync. It returns false when
    /// initialization fails or when the write reports no change.
    /// </summary>
    public override async Task<bool> GravarAsync(Produto item)
    {
        string idErro = $"{nameof(GravarAsync)}-{item}";

        if (!InicializaMetodos(idErro))
        {
            return false;
        }

        try
        {
            return await ExecutaGravacaoAsync(item);
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    /// <summary>
    /// Saves the items one at a time, each in its own transaction, so items written before a
    /// failing one stay committed. It returns true only when every item reported a change: three
    /// items with one failure give 2 != 3, which is false. An empty list gives 0 == 0, which is
    /// true.
    /// </summary>
    public async Task<bool> GravarAsync(List<Produto> lista)
    {
        string idErro = $"{nameof(GravarAsync)}-ListaItens";

        if (!InicializaMetodos(idErro))
        {
            return false;
        }

        try
        {
            int alteracoes = 0;

            for (int i = 0; i < lista.Count; i++)
            {
                alteracoes += await ExecutaGravacaoAsync(lista[i]) ? 1 : 0;
            }

            return alteracoes == lista.Count;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    /// <summary>
    /// Does not call InicializaMetodos itself; both GravarAsync overloads do that before calling
    /// it.
    /// </summary>
    private async Task<bool> ExecutaGravacaoAsync(Produto item)
    {
        string idErro = $"{nameof(ExecutaGravacaoAsync)}";

        try
        {
            int alteracoes = 0;

            // The product row and its images go into one transaction. If any InsertOrReplace
            // throws, RunInTransactionAsync rolls back and rethrows, the catch below returns
            // false, and nothing of this item is kept. For example, a product with two images adds
            // 1 + 1 + 1 = 3 to the count.
            await Db.RunInTransactionAsync(tran =>
            {
                ProdutoTabelaDB itemTranDB = (ProdutoTabelaDB)item;
                alteracoes += tran.InsertOrReplace(itemTranDB);

                if (item.Imagens != null && item.Imagens.Count > 0)
                {
                    for (int i = 0; i < item.Imagens.Count; i++)
                    {
                        // Each image is written against the ImagemTabelaDB table mapping, which is
                        // passed in as the type argument.
                        alteracoes += tran.InsertOrReplace(item.Imagens[i], typeof(ImagemTabelaDB));
                    }
                }
            });

            return alteracoes > 0;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }
    #endregion

    #region Deleção registros

    /// <summary>
    /// Clears products and their related data in one transaction, in this order: price rows,
    /// images, categories, brands, then products.
    /// </summary>
    public async Task<bool> RemoverProdutosAsync()
    {
        string idErro = $"{nameof(RemoverProdutosAsync)}";

        if (!InicializaMetodos(idErro))
        {
            return false;
        }

        try
        {
            string queryProduto = $"delete from {ProdutoTabelaDB.TabelaNome()}";
            string queryMarca = $"delete from {MarcaTabelaDB.TabelaNome()}";
            string queryCategoria = $"delete from {CategoriaTabelaDB.TabelaNome()}";
            string queryImagem = $"delete from {ImagemTabelaDB.TabelaNome()}";
            string queryPreco = $"delete from {TabelaPrecoProdutoTabelaDB.TabelaNome()}";

            bool sucesso = false;

            int alteracoes = 0;
            await Db.RunInTransactionAsync(tran =>
            {
                alteracoes += tran.Execute(queryPreco);
                alteracoes += tran.Execute(queryImagem);
                alteracoes += tran.Execute(queryCategoria);
                alteracoes += tran.Execute(queryMarca);
                alteracoes += tran.Execute(queryProduto);
                // sucesso is set only after all five deletes have run. An exception rolls all of
                // them back and the method returns false. Empty tables still give true.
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
    #endregion

    #region Listagem de Produtos resumidos
    /// <summary>
    /// Lightweight listing whose rows are mapped straight onto ProdutoResumido. The default filter
    /// is created before the try block, so a null argument never reaches the query builder.
    /// </summary>
    public async Task<List<ProdutoResumido>?> ListarResumidosAsync(ParametrosPesquisaProduto? filtros = null)
    {
        string idErro = $"{nameof(ListarResumidosAsync)}-{filtros}";

        if (!InicializaMetodos(idErro))
        {
            return null;
        }

        if (filtros == null)
        {
            filtros = new ParametrosPesquisaProduto();
        }

        try
        {
            string query = ProdutoTabelaDB.QuerySelectListagem(filtros);
            return await Db.QueryAsync<ProdutoResumido>(query,
                                                                filtros.ListarValores());
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }

    /// <summary>
    /// Price-table version of ListarResumidosAsync. It uses the same default filter and the same
    /// mapping onto ProdutoResumido.
    /// </summary>
    public async Task<List<ProdutoResumido>?> ListarResumidosTabelaPrecosAsync(ParametrosPesquisaProduto? filtros = null)
    {
        string idErro = $"{nameof(ListarResumidosAsync)}-{filtros}";

        if (!InicializaMetodos(idErro))
        {
            return null;
        }

        if (filtros == null)
        {
            filtros = new ParametrosPesquisaProduto();
        }

        try
        {
            string query = ProdutoTabelaDB.QuerySelectListagemPrecoTabPreco(filtros);
            return await Db.QueryAsync<ProdutoResumido>(query,
                                                                filtros.ListarValores());
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }

    #endregion

    #region Gravacao Imagens
    /// <summary>
    /// For each image the file is saved first, and a row is written only when ArquivoServico
    /// returns a non-blank path. Rows are written one by one outside any transaction, so earlier
    /// rows remain if a later call throws out of the loop. The method returns true when at least
    /// one row was written; an empty list, or a list where every save failed, gives false.
    /// </summary>
    public async Task<bool> GravarImagensAPIAsync(List<ImagemAPI> lista)
    {
        string idErro = $"{nameof(GravarImagensAPIAsync)}-ImagemAPI";

        if (!InicializaMetodos(idErro))
        {
            return false;
        }

        try
        {
            int alteracoes = 0;

            ArquivoServico saveService = new();
            for (int i = 0; i < lista.Count; i++)
            {
                var imagem = lista[i];

                var caminhoArquivo = await saveService.SalvarImagemAsync(imagem);

                if (caminhoArquivo.StringVaziaNulaEmBranco() == false)
                {
                    ImagemTabelaDB imagemDB = (ImagemTabelaDB)imagem;

                    // Before the path is stored, each backslash is doubled and each forward slash
                    // becomes two, so a\b/c is stored as a\\b//c.
                    imagemDB.Caminho = caminhoArquivo.Replace("\\", "\\\\").Replace("/", "//");

                    alteracoes += await Db.InsertOrReplaceAsync(imagemDB);
                }
            }

            return alteracoes > 0;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    /// <summary>
    /// Saves an image file without writing any database row and returns the file's path. Unlike
    /// most methods here, it does not call InicializaMetodos. A blank path counts as failure: the
    /// file service's own errors are copied under this method's key and null is returned.
    /// </summary>
    public async Task<string?> GravarImagemBase64EmArquivo(ImagemAPI imagem)
    {
        string idErro = $"{nameof(GravarImagemBase64EmArquivo)}";

        try
        {
            ArquivoServico saveService = new();

            var caminhoArquivo = await saveService.SalvarImagemAsync(imagem);

            if (caminhoArquivo.StringVaziaNulaEmBranco())
            {
                AdicionaErro(saveService.ExibeErros(), idErro);
                return null;
            }

            return caminhoArquivo;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }


    #endregion

    #region Gravar estoques

    /// <summary>
    /// Updates stock balances in one transaction with the ProdutoTabelaDB update query. Saldo and
    /// CodigoProduto are bound to its placeholders in that order.
    /// </summary>
    public async Task<bool> GravarEstoquesAsync(List<ProdutoEstoque> lista)
    {
        string idErro = $"{nameof(GravarAsync)}-ListaItens";

        if (!InicializaMetodos(idErro))
        {
            return false;
        }

        try
        {
            int alteracoes = 0;
            await Db.RunInTransactionAsync(tran =>
            {
                for (int i = 0; i < lista.Count; i++)
                {
                    // Catching errors inside the transaction lambda keeps one bad item from
                    // rolling back the others. The error is recorded with the product code, the
                    // loop goes on, and the transaction commits what succeeded.
                    try
                    {
                        alteracoes += tran.Execute(ProdutoTabelaDB.QueryUpdateEstoque(),
                                                    lista[i].Saldo,
                                                    lista[i].CodigoProduto);

                    }
                    catch (Exception ex)
                    {
                        AdicionaErro($"Erro ao gravar estoque do produto {lista[i].CodigoProduto}." +
                                     $"{Environment.NewLine}{ex.Message}", idErro);
                    }
                }
            });
            // Returns true when at least one row changed. A code that matches no product row
            // updates nothing and adds 0.
            return alteracoes > 0;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }


    #endregion

    #region Leitura de imagens
    /// <summary>
    /// A null result means the read failed, while an empty list means the product has no images, so
    /// callers can tell the two apart.
    /// </summary>
    public async Task<List<Imagem>?> ListarImagensProdutoAsync(string codigoProduto)
    {
        string idErro = $"{nameof(ListarImagensProdutoAsync)}-{codigoProduto}";

        if (!InicializaMetodos(idErro))
        {
            return null;
        }

        try
        {
            var listaDB = await Db.QueryAsync<ImagemTabelaDB>(ImagemTabelaDB.QuerySelectImagensProduto(codigoProduto));

            return listaDB != null && listaDB.Count > 0 ? listaDB.Select(x => (Imagem)x).ToList() : [];
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }

    /// <summary>
    /// Reads every image row, whatever product it belongs to, and converts each one to Imagem.
    /// </summary>
    public async Task<List<Imagem>?> ListarImagensProdutoAsync()
    {
        string idErro = $"{nameof(ListarImagensProdutoAsync)}";

        if (!InicializaMetodos(idErro))
        {
            return null;
        }

        try
        {
            var allImages = await Db.QueryAsync<ImagemTabelaDB>(ImagemTabelaDB.QuerySelectTodos());

            return allImages.Select(x => (Imagem)x).ToList();
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }

    #endregion

    #region Categorias

    /// <summary>
    /// Upserts categories in one transaction. A per-item catch records the category name and index
    /// and moves on, so a failed item does not undo the others.
    /// </summary>
    public async Task<bool> GravarCategoriasAsync(List<Categoria> listaCategorias)
    {
        string idErro = $"{nameof(GravarCategoriasAsync)}";

        if (!InicializaMetodos(idErro))
        {
            return false;
        }

        try
        {
            int categoriasAlteradas = 0;

            await Db.RunInTransactionAsync(tran =>
            {
                for (int i = 0; i < listaCategorias.Count; i++)
                {
                    try
                    {
                        CategoriaTabelaDB catDb = (CategoriaTabelaDB)listaCategorias[i];

                        categoriasAlteradas += tran.InsertOrReplace(catDb);
                    }
                    catch (Exception)
                    {
                        AdicionaErro($"Erro ao gravar categoria {listaCategorias[i].Nome} - indice {i}.", idErro);
                        continue;
                    }
                }
            });

            // Returns true only when the number of changed rows equals the list size. One failed
            // category out of four gives 3 != 4, which is false; an empty list gives true.
            return categoriasAlteradas == listaCategorias.Count;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    /// <summary>
    /// Reads through the Categoria type's own table mapping, not through CategoriaTabelaDB.
    /// FirstOrDefaultAsync gives null when no code matches.
    /// </summary>
    public async Task<Categoria?> LerCategoriaAsync(string codigo)
    {
        string idErro = $"{nameof(LerCategoriaAsync)}";

        if (!InicializaMetodos(idErro))
        {
            return null;
        }

        try
        {
            return await Db.Table<Categoria>().Where(x => x.Codigo == codigo).FirstOrDefaultAsync();
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }

    /// <summary>
    /// Returns every category row with no filter or ordering.
    /// </summary>
    public async Task<List<Categoria>?> ListarCategoriasAsync()
    {
        string idErro = $"{nameof(ListarCategoriasAsync)}";

        if (!InicializaMetodos(idErro))
        {
            return null;
        }

        try
        {
            return await Db.Table<Categoria>().ToListAsync();
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }
    #endregion

    #region Marca

    /// <summary>
    /// Upserts brands the same way categories are upserted. It returns true only when every brand
    /// in the list produced a change, so an empty list gives true.
    /// </summary>
    public async Task<bool> GravarMarcasAsync(List<Marca> listaMarcas)
    {
        string idErro = $"{nameof(GravarMarcasAsync)}";

        if (!InicializaMetodos(idErro))
        {
            return false;
        }

        try
        {
            int marcasAlteradas = 0;

            await Db.RunInTransactionAsync(tran =>
            {
                for (int i = 0; i < listaMarcas.Count; i++)
                {
                    try
                    {
                        MarcaTabelaDB marcaDb = (MarcaTabelaDB)listaMarcas[i];

                        marcasAlteradas += tran.InsertOrReplace(marcaDb);
                    }
                    catch (Exception)
                    {
                        AdicionaErro($"Erro ao gravar marca {listaMarcas[i].Nome} - indice {i}.", idErro);
                        continue;
                    }
                }
            });

            return marcasAlteradas == listaMarcas.Count;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    /// <summary>
    /// Matches the code exactly and gives null when no brand matches.
    /// </summary>
    public async Task<Marca?> LerMarcaAsync(string codigo)
    {
        string idErro = $"{nameof(LerMarcaAsync)}";

        if (!InicializaMetodos(idErro))
        {
            return null;
        }

        try
        {
            return await Db.Table<Marca>().Where(x => x.Codigo == codigo).FirstOrDefaultAsync();
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }

    /// <summary>
    /// Returns every brand row with no filter or ordering.
    /// </summary>
    public async Task<List<Marca>?> ListarMarcasAsync()
    {
        string idErro = $"{nameof(ListarMarcasAsync)}";

        if (!InicializaMetodos(idErro))
        {
            return null;
        }

        try
        {
            return await Db.Table<Marca>().ToListAsync();
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }
    #endregion

    #region Preco

    /// <summary>
    /// Upserts price-table rows in one transaction, and per-item errors also record the exception
    /// message. Unlike categories and brands, this returns true as soon as any row changed, so a
    /// partial success still reports true.
    /// </summary>
    public async Task<bool> GravarPrecosProdutosAsync(List<TabelaPrecoProduto> listaTabelasPrecos)
    {
        string idErro = $"{nameof(GravarPrecosProdutosAsync)}";

        if (!InicializaMetodos(idErro))
        {
            return false;
        }

        try
        {
            int alteracoes = 0;

            await Db.RunInTransactionAsync(tran =>
            {
                for (int i = 0; i < listaTabelasPrecos.Count; i++)
                {
                    try
                    {
                        TabelaPrecoProdutoTabelaDB precoDb = (TabelaPrecoProdutoTabelaDB)listaTabelasPrecos[i];

                        alteracoes += tran.InsertOrReplace(precoDb);
                    }
                    catch (Exception ex)
                    {
                        AdicionaErro($"Erro ao gravar preco {listaTabelasPrecos[i].CodProduto} - indice {i}." +
                                     $"{Environment.NewLine}{ex.Message}", idErro);
                        continue;
                    }
                }
            });

            return alteracoes > 0;
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    /// <summary>
    /// A null code returns every price row. Any non-null value, including an empty string, filters
    /// on an exact CodProduto match.
    /// </summary>
    public async Task<List<TabelaPrecoProduto>?> ListarTabelasPrecosProdutoAsync(string? codigoProduto = default)
    {
        string idErro = $"{nameof(ListarTabelasPrecosProdutoAsync)}-{codigoProduto}";

        if (!InicializaMetodos(idErro))
        {
            return null;
        }

        try
        {
            if (codigoProduto == null)
            {
                return await Db.Table<TabelaPrecoProduto>().ToListAsync();
            }

            return await Db.Table<TabelaPrecoProduto>().Where(x => x.CodProduto == codigoProduto).ToListAsync();
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }

    /// <summary>
    /// Both the product code and the price-table code must match exactly. If no row matches, the
    /// result is an empty list, not null.
    /// </summary>
    public async Task<List<TabelaPrecoProduto>?> ListarTabelasPrecosProdutoAsync(string codigoProduto, string codigoTabela)
    {
        string idErro = $"{nameof(ListarTabelasPrecosProdutoAsync)}-{codigoProduto}-{codigoTabela}";

        if (!InicializaMetodos(idErro))
        {
            return null;
        }

        try
        {
            return await Db.Table<TabelaPrecoProduto>().Where(x => x.CodProduto == codigoProduto && x.TabelaPreco == codigoTabela).ToListAsync();
        }
        catch (Exception ex)
        {
            AdicionaErro(ex, idErro);
            return null;
        }
    }

    #endregion
}
