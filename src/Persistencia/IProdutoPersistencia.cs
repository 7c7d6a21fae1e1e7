/*
 * Asynchronous storage contract for the product catalogue: products, stock, categories, brands,
 * price tables and images. Product lists come in full and summarised forms, each with a
 * price-table variant, and all take optional filters. Errors are reachable through the inherited
 * notification members.
 */
using DalriFen.Modelos;
using DalriFen.Modelos.Notificacao;
using DalriFen.Persistencia.Pesquisas;

namespace DalriFen.Persistencia
{
    public interface IProdutoPersistencia : INotificacao
    {
        /// <summary>
        /// One product is read either by code or by a filter object. Unlike the list methods, the
        /// filter object is not optional here.
        /// </summary>
        Task<Produto> LerAsync(string codigoProduto);
        
        Task<Produto> LerAsync(ParametrosPesquisaProduto filtros);
        
        Task<List<Produto>> ListarAsync(ParametrosPesquisaProduto? filtros = null);

        Task<List<Produto>> ListarProdutosTabelaPrecosAsync(ParametrosPesquisaProduto? filtros = null);
        
        Task<List<ProdutoResumido>> ListarResumidosAsync(ParametrosPesquisaProduto? filtros = null);

        Task<List<ProdutoResumido>> ListarResumidosTabelaPrecosAsync(ParametrosPesquisaProduto? filtros = null);

        Task<bool> GravarAsync(Produto item);

        Task<bool> GravarAsync(List<Produto> lista);

        Task<bool> GravarEstoquesAsync(List<ProdutoEstoque> lista);

        Task<bool> RemoverProdutosAsync();

        Task<Categoria> LerCategoriaAsync(string codigo);

        Task<List<Categoria>> ListarCategoriasAsync();

        Task<bool> GravarCategoriasAsync(List<Categoria> listaCategorias);
        
        Task<Marca> LerMarcaAsync(string codigo);

        Task<List<Marca>> ListarMarcasAsync();

        Task<bool> GravarMarcasAsync(List<Marca> listaMarcas);
        
        /// <summary>
        /// Price tables are listed for an optional product code, or for a product code and a table
        /// code together.
        /// </summary>
        Task<List<TabelaPrecoProduto>> ListarTabelasPrecosProdutoAsync(string? codigoProduto = null);
        
        Task<List<TabelaPrecoProduto>> ListarTabelasPrecosProdutoAsync(string codigoProduto, string codigoTabela);

        Task<bool> GravarPrecosProdutosAsync(List<TabelaPrecoProduto> listaTabelasPrecos);

        Task<bool> GravarImagensAPIAsync(List<ImagemAPI> lista);
        
        /// <summary>
        /// Images are listed either for all products or for one product code. ImagemAPI lists are
        /// written through a separate method.
        /// </summary>
        Task<List<Imagem>> ListarImagensProdutoAsync();
        
        Task<List<Imagem>> ListarImagensProdutoAsync(string codigoProduto);
    }
}
