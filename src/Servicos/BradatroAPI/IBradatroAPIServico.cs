using DalriFen.Modelos;
using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.Notificacao;
using DalriFen.Modelos.@base;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DalriFen.Servicos.BradatroAPI
{
    /// <summary>
    /// Most listing calls return a pair (lista, atualizacao), where atualizacao is the highest log
    /// number found in that search.
    /// </summary>
    public interface IBradatroAPIServico : INotificacao
    {
        /// <summary>
        /// Consistir item na API.
        /// </summary>
        /// <param name="codigoProduto"></param>
        /// <returns></returns>
        Task<Produto> ConsistirItemAsync(string codigoProduto);
        /// <summary>
        /// Grava um cliente na API.
        /// </summary>
        /// <param name="cliente"></param>
        /// <returns></returns>
        Task<Cliente> GravarClienteAsync(Cliente cliente);
        /// <summary>
        /// Grava um pedido na API.
        /// </summary>
        /// <param name="pedido"></param>
        /// <returns></returns>
        Task<string> GravarPedidoAsync(Pedido pedido);
        /// <summary>
        /// Inicialização de paramentros internos.
        /// </summary>
        void Inicializa();
        /// <summary>
        /// Inicia os testes da API.
        /// </summary>
        /// <returns></returns>
        Task<bool> IniciaTestesAsync();
        /// <summary>
        /// Ler um cliente na API pelo CNPJ.
        /// </summary>
        /// <param name="cnpj"></param>
        Task<Cliente> LerClienteAsync(string cnpj);
        /// <summary>
        /// Ler configurações do sistema.
        /// </summary>
        /// <returns></returns>
        Task<Configuracao> LerConfiguracoesAsync();
        /// <summary>
        /// Ler a empresa do aplicativo.
        /// </summary>
        /// <returns></returns>
        Task<Empresa> LerEmpresaAsync();
        /// <summary>
        /// Ler vendedor.
        /// </summary>
        /// <returns></returns>
        Task<Vendedor> LerVendedorAsync();
        /// <summary>
        /// Ler estoque de um produto.
        /// </summary>
        /// <param name="codigoProduto"></param>
        /// <returns></returns>
        Task<ProdutoEstoque> LerEstoqueAsync(string codigoProduto);
        /// <summary>
        /// Ler um produto na API pelo código.
        /// </summary>
        /// <param name="codigoProduto"></param>
        Task<Produto> LerProdutoAsync(string codigoProduto);
        /// <summary>
        /// Lista das categorias dos produtos que estão em uso na API.
        /// </summary>
        /// <returns></returns>
        Task<(List<Categoria> lista, long atualizacao)> ListarCategoriasProdutosEmUsoAsync();
        /// <summary>
        /// Lista das categorias dos produtos que estão em uso  na API a partir de um número de log específico.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<(List<Categoria> lista, long atualizacao)> ListarCategoriasProdutosEmUsoAPartirAsync(long numeroLog);
        /// <summary>
        /// Listar todos os clientes disponíveis na API na API a partir de um log específico,
        /// informando o maior log encontrado na pesquisa, pode ser utilizado para a próxima pesquisa, partindo do ultimo resultado.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<(List<Cliente> lista, long atualizacao)> ListarClientesAPartirAsync(long numeroLog);
        /// <summary>
        /// Listar todos os clientes disponíveis na API, informando o maior log encontrado na pesquisa,
        /// pode ser utilizado para a próxima pesquisa, partindo do ultimo resultado.
        /// </summary>    
        /// <returns></returns>
        Task<(List<Cliente> lista, long atualizacao)> ListarClientesAsync();
        /// <summary>
        /// Listar os códigos de todos os clientes ativos na API.
        /// </summary>
        /// <returns></returns>
        Task<List<string>> ListarClientesCodigosAtivosAsync();
        /// <summary>
        /// Listar todos os clientes resumidos da API.
        /// </summary>
        /// <returns></returns>
        Task<List<ClienteResumido>> ListarClientesResumidosAsync();
        /// <summary>
        /// Listar todos os códigos e os nomes das regras de créditos da API.
        /// </summary>
        /// <returns></returns>
        Task<List<CodigoNome>> ListarCodigoNomeRegrasCreditoAsync();
        /// <summary>
        /// Listar os contatos do cliente pelo CNPJ.
        /// </summary>
        /// <param name="cnpj"></param>
        /// <returns></returns>
        Task<List<Contato>> ListarContatosClienteAsync(string cnpj);
        /// <summary>
        /// Listar os endereços do cliente pelo CNPJ.
        /// </summary>
        /// <param name="cnpj"></param>
        /// <returns></returns>
        Task<List<Endereco>> ListarEnderecosClienteAsync(string cnpj);
        /// <summary>
        /// Listar todos os estoques dos produtos disponíveis na API a partir de um log específico,
        /// informando o maior log encontrado na pesquisa, pode ser utilizado para a próxima pesquisa,
        /// partindo do ultimo resultado.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<(List<ProdutoEstoque> lista, long atualizacao)> ListarEstoquesAPartirAsync(long numeroLog);
        /// <summary>
        /// Listar lista dos grupos de preços dos produtos que estão em uso na API.
        /// </summary>
        /// <returns></returns>
        Task<List<string>> ListarGruposPrecosEmUsoAsync();
        /// <summary>
        /// Lista das marcas dos produtos que estão em uso na API.
        /// </summary>
        /// <returns></returns>
        Task<(List<Marca> lista, long atualizacao)> ListarMarcasEmUsoAsync();
        /// <summary>
        /// Lista das marcas dos produtos que estão em uso na API a partir de um número de log específico.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<(List<Marca> lista, long atualizacao)> ListarMarcasEmUsoAPartirAsync(long numeroLog);
        /// <summary>
        /// Lista de pedidos do cliente na API, informando o maior log encontrado na pesquisa,
        /// pode ser utilizado para a próxima pesquisa, partindo do ultimo resultado.
        /// </summary>   
        /// <returns></returns>
        Task<(List<Pedido> lista, long atualizacao)> ListarPedidosAsync();
        /// <summary>
        /// Listar todos os produtos disponíveis na API a partir de um log específico,
        /// informando o maior log encontrado na pesquisa, pode ser utilizado para a próxima pesquisa,
        /// partindo do ultimo resultado.
        /// </summary>
        /// <param name="numeroLog"></param>
        Task<(List<Produto> lista, long atualizacao)> ListarProdutosAPartirAsync(long numeroLog);
        /// <summary>
        /// Listar todos os produtos disponíveis na API, informando o maior log encontrado na pesquisa,
        /// pode ser utilizado para a próxima pesquisa, partindo do ultimo resultado.
        /// </summary>
        /// <returns></returns>
        Task<(List<Produto> lista, long atualizacao)> ListarProdutosAsync();
        /// <summary>
        /// Listar os códigos de todos os produtos ativos na API.
        /// </summary>
        /// <returns></returns>
        Task<List<string>> ListarProdutosCodigosAtivosAsync();
        /// <summary>
        /// Listar todos os produtos reduzidos da API.
        /// </summary>
        /// <returns></returns>
        Task<List<ProdutoResumido>> ListarProdutosResumidosAsync();
        /// <summary>
        /// Lista das regras de crédito na API.
        /// </summary>
        /// <returns></returns>
        Task<(List<RegraCredito> lista, long atualizacao)> ListarRegrasCreditoAsync();
        /// <summary>
        /// Lista das regras de crédito na API a partir de um número de log específico.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<(List<RegraCredito> lista, long atualizacao)> ListarRegrasCreditoAPartirAsync(long numeroLog);
        /// <summary>
        /// Listar as categorias de crédito da API.
        /// </summary>
        /// <returns></returns>
        Task<(List<CategoriaCredito> lista, long atualizacao)> ListarCategoriasCreditoAsync();
        /// <summary>
        /// Lista de categorias de crédito da API a partir de um número de log específico.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<(List<CategoriaCredito> lista, long atualizacao)> ListarCategoriasCreditoAPartirAsync(long numeroLog);
        /// <summary>
        /// Listar as condições de pagamento da API.
        /// </summary>
        /// <returns></returns>
        Task<(List<CondicaoPagamento> lista, long atualizacao)> ListarCondicoesPagamentoAsync();
        /// <summary>
        /// Listar as condições de pagamento da API a partir de um número de log específico.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<(List<CondicaoPagamento> lista, long atualizacao)> ListarCondicoesPagamentoAPartirAsync(long numeroLog);
        /// <summary>
        /// Listar todas os codigos de rotas de todos os clientes.
        /// </summary>
        /// <returns></returns>
        Task<List<CodigoNome>> ListarRotasAsync();
        /// <summary>
        /// Listar preços de produtos nas tabelas de preços disponíveis na API a partir de um log específico,
        /// informando o maior log encontrado na pesquisa, pode ser utilizado para a próxima pesquisa,
        /// partindo do ultimo resultado.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<(List<TabelaPrecoProduto> lista, long atualizacao)> ListarTabelasPrecosAPartirAsync(long numeroLog);
        /// <summary>
        /// Listar preços de produtos nas tabelas de preços disponíveis na API, informando o maior log encontrado na pesquisa,
        /// pode ser utilizado para a próxima pesquisa, partindo do ultimo resultado.
        /// </summary>
        /// <returns></returns>
        Task<(List<TabelaPrecoProduto> lista, long atualizacao)> ListarTabelasPrecosAsync();
        /// <summary>
        /// Lista todos os endereços de imagens dos produtos disponíveis na API,
        /// informando o maior log encontrado na pesquisa, pode ser utilizado para a próxima pesquisa,
        /// partindo do ultimo resultado.
        /// </summary>
        /// <returns></returns>
        Task<(List<ImagemAPI> lista, long atualizacao)> ListarImagensAsync();
        /// <summary>
        /// Lista todos os endereços de imagens do produto disponíveis na API,
        /// informando o maior log encontrado na pesquisa, pode ser utilizado para a próxima pesquisa,
        /// partindo do ultimo resultado.
        /// </summary>
        /// <param name="codigoProduto"></param>
        /// <returns></returns>
        Task<List<ImagemAPI>> ListarImagensProdutoAsync(string codigoProduto);
        /// <summary>
        /// Lista todos os endereços de imagens dos produtos disponíveis na API a partir de um log específico,
        /// informando o maior log encontrado na pesquisa, pode ser utilizado para a próxima pesquisa,
        /// partindo do ultimo resultado.
        /// </summary>
        /// <param name="numeroLog"></param>
        /// <returns></returns>
        Task<(List<ImagemAPI> lista, long atualizacao)> ListarImagensAPartirAsync(long numeroLog);
        /// <summary>
        /// Testa se a API está no ar com CORS configurado para este APP.
        /// </summary>
        /// <returns></returns>
        Task<bool> TestaConexaoAPIAsync();
        /// <summary>
        /// Testa se este dispositivo está conectado a Internet.
        /// </summary>
        /// <returns></returns>
        bool TestaConexaoInternet();
    }
}
