using DalriFen.Modelos;
using DalriFen.Modelos.Notificacao;
using DalriFen.Persistencia.Pesquisas;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DalriFen.Servicos
{
    public interface IProdutoServico : INotificacao
    {
        /// <summary>
        /// Gravar um produto.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        Task<bool> GravarAsync(Produto item);
        /// <summary>
        /// Gravar uma lista de produtos.
        /// </summary>
        /// <param name="lista"></param>
        /// <returns></returns>
        Task<bool> GravarAsync(List<Produto> lista);
        /// <summary>
        /// Ler um produto pelo código.
        /// </summary>
        /// <param name="codigoProduto"></param>
        /// <returns></returns>
        Task<Produto> LerAsync(string codigoProduto);
        /// <summary>
        /// Ler um produto com base os parâmetros.
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        Task<Produto> LerAsync(ParametrosPesquisaProduto filtros);
        /// <summary>
        /// Ler um produto na API pelo código.
        /// </summary>
        /// <param name="codigoProduto"></param>
        /// <returns></returns>
        Task<Produto> LerAPIAsync(string codigoProduto);
        /// <summary>
        /// Listar todos os produtos.
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        Task<List<Produto>> ListarAsync(ParametrosPesquisaProduto filtros = null);
        /// <summary>
        /// Listar todos os produtos na API.
        /// </summary>
        /// <returns></returns>
        Task<List<Produto>> ListarAPIAsync();
        /// <summary>
        /// Remover todos os produtos.
        /// </summary>
        /// <returns></returns>
        Task<bool> RemoverProdutosAsync();
        /// <summary>
        /// Listar produtos resumidos.
        /// </summary>
        /// <returns></returns>
        Task<List<ProdutoResumido>> ListarResumidosAsync(ParametrosPesquisaProduto filtros = null);
        /// <summary>
        /// Lista uma lista resumida (mas pesada) de produtos com cálculo dos preços e filtros.
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        Task<List<ProdutoResumido>> ListarResumidosTabelaPrecosAsync(ParametrosPesquisaProduto filtros = null);
        /// <summary>
        /// Listar produtos resumidos na API.
        /// </summary>
        /// <returns></returns>
        Task<List<ProdutoResumido>> ListarResumidosAPIAsync();
        /// <summary>
        /// Gravar lista produtos com estoques.
        /// </summary>
        /// <param name="lista"></param>
        /// <returns></returns>
        Task<bool> GravarEstoquesAsync(List<ProdutoEstoque> lista);
        /// <summary>
        /// Grava lista com as categorias dos produtos.
        /// </summary>
        /// <param name="lista"></param>
        /// <returns></returns>
        Task<bool> GravarCategoriasAsync(List<Categoria> lista);
        /// <summary>
        /// Ler uma categoria de produtos.
        /// </summary>
        /// <param name="codigo"></param>
        /// <returns></returns>
        Task<Categoria> LerCategoriaAsync(string codigo);
        /// <summary>
        /// Lista as categorias de produtos.
        /// </summary>
        /// <returns></returns>
        Task<List<Categoria>> ListarCategoriasAsync();
        /// <summary>
        /// Lista as categorias de produtos na API.
        /// </summary>
        /// <returns></returns>
        Task<List<Categoria>> ListarCategoriasAPIAsync();
        /// <summary>
        /// Listar todos os endereços de imagens do produto.
        /// </summary>
        /// <param name="codigoProduto"></param>
        /// <returns></returns>
        Task<List<Imagem>> ListarImagensProdutoAsync(string codigoProduto);
        /// <summary>
        /// Listar endereco de todas as imagens de produtos.
        /// </summary>
        /// <returns></returns>
        Task<List<Imagem>> ListarImagensAsync();
        /// <summary>
        /// Grava lista com as imagens dos produtos.
        /// </summary>
        /// <param name="lista"></param>
        /// <returns></returns>
        Task<bool> GravarImagensAPIAsync(List<ImagemAPI> lista);
        /// <summary>
        /// Listar todos os endereços de imagens do produto na API.
        /// </summary>
        /// <param name="codigoProduto"></param>
        /// <returns></returns>
        Task<List<ImagemAPI>> ListarImagensProdutoAPIAsync(string codigoProduto);
        /// <summary>
        /// Listar endereco de todas as imagens de produtos na API.
        /// </summary>
        /// <returns></returns>
        Task<List<ImagemAPI>> ListarImagensAPIAsync();
        /// <summary>
        /// Grava lista com marcas dos produtos.
        /// </summary>
        /// <param name="lista"></param>
        /// <returns></returns>
        Task<bool> GravarMarcasAsync(List<Marca> lista);
        /// <summary>
        /// Ler uma marca de produtos.
        /// </summary>
        /// <param name="codigo"></param>
        /// <returns></returns>
        Task<Marca> LerMarcaAsync(string codigo);
        /// <summary>
        /// Lista as marcas de produtos.
        /// </summary>
        /// <returns></returns>
        Task<List<Marca>> ListarMarcasAsync();
        /// <summary>
        /// Lista as marcas de produtos na API.
        /// </summary>
        /// <returns></returns>
        Task<List<Marca>> ListarMarcasAPIAsync();
        /// <summary>
        /// Grava lista produtos com os preços em suas respectivas tabelas de preços.
        /// </summary>
        /// <param name="listaTabelasPrecos"></param>
        /// <returns></returns>
        Task<bool> GravarPrecosProdutosAsync(List<TabelaPrecoProduto> listaTabelasPrecos);
        /// <summary>
        /// Ler preço de um produto em uma tabela de prepo.
        /// </summary>
        /// <param name="codigoProduto"></param>
        /// <param name="codigoTabela"></param>
        /// <returns></returns>
        Task<TabelaPrecoProduto> LerTabelaPrecoProdutoAsync(string codigoProduto, string codigoTabela);
        /// <summary>
        /// Listar preços dos produtos nas tabelas de preços do produto.
        /// </summary>
        /// <param name="codigoProduto"></param>
        /// <returns></returns>
        Task<List<TabelaPrecoProduto>> ListarTabelasPrecosProdutoAsync(string codigoProduto = null);
        /// <summary>
        /// Ler tabela com o preço de um produto nela.
        /// </summary>
        /// <param name="codigoProduto"></param>
        /// <param name="codigoTabela"></param>
        /// <returns></returns>
        Task<List<TabelaPrecoProduto>> ListarTabelasPrecosProdutoAsync(string codigoProduto, string codigoTabela);
        /// <summary>
        /// Ler tabelas de preços dos produtos do aplicativo.
        /// </summary>
        /// <returns></returns>
        Task<List<TabelaPrecoProduto>> ListarTabelasPrecosProdutosAsync();
        /// <summary>
        /// Listar preços dos produtos nas tabelas de preços do produto na API.
        /// </summary>
        /// <returns></returns>
        Task<List<TabelaPrecoProduto>> ListarTabelasPrecosAPIAsync();
    }
}
