using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Syncfusion.Maui.ListView;
using DalriFen.Modelos;
using DalriFen.Persistencia.Pesquisas;
using DalriFen.Servicos;
using DalriFen.ViewModels.@base;
using Utilitarios;

namespace DalriFen.ViewModels;

/// <summary>
/// View model para lista de produtos.
/// </summary>
[QueryProperty("ModoPedido", "ModoPedido")]
[QueryProperty("TabelaPreco", "TabelaPreco")]
public partial class ProdutosListaViewModel : VMBradatroBase
{
    #region Propriedades

    /// <summary>
    /// Lista de produtos exibida na lista.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<ProdutoResumido> listaProdutos = new();

    /// <summary>
    /// Produto selecionado na lista.
    /// </summary>
    [ObservableProperty]
    private ProdutoResumido produtoSelecionado;

    /// <summary>
    /// Lista de produtos retornada da pesquisa.
    /// </summary>
    private List<ProdutoResumido> listaConsulta = new();

    /// <summary>
    /// Modo acesso (edição ou pedido).
    /// </summary>
    [ObservableProperty]
    public string modoPedido;

    /// <summary>
    /// Tabela de preço usada na pesquisa e no pedido.
    /// </summary>
    [ObservableProperty]
    public string tabelaPreco;

    /// <summary>
    /// Controla se será exibido os preços.
    /// </summary>
    [ObservableProperty]
    public bool exibePreco;

    /// <summary>
    /// Controla se será exibido os níveis de estoque.
    /// </summary>
    [ObservableProperty]
    public bool exibeEstoque;

    /// <summary>
    /// Parâmetros de filtros.
    /// </summary>
    [ObservableProperty]
    private ParametrosPesquisaProduto filtros;

    /// <summary>
    /// Pesquisa livre.
    /// </summary>
    [ObservableProperty]
    public string termoPesquisaGeral;

    /// <summary>
    /// True quando a aplicação está em uma operação potencialmente demorada.
    /// Use esta propriedade para desabilitar componentes como botões de submissão
    /// e evitar cliques duplicados enquanto a tarefa está executando em segundo plano.
    /// </summary>
    [ObservableProperty]
    private bool ocupado;

    /// <summary>
    /// Controla se a paginção ficará oculta.
    /// </summary>
    [ObservableProperty]
    private bool exibirPaginacao = App.Configuracao.AgruparListaProduto == "N";

    /// <summary>
    /// Pesquisa produtos da tabela cfgTabelaPreco (metodo antigo).
    /// </summary>
    [ObservableProperty]
    private bool produtosPorTabelaPreco;

    #endregion propriedades

    #region campos

    private readonly IProdutoServico servico;

    private bool recarregarLista;

    #endregion campos

    #region Métodos Construtores

    /// <summary>
    /// CONSTRUTOR
    /// Método que inicializa a página.
    /// Instancia automaticamente o ProdutoServico por Injeção de Dependencias.
    /// Carrega a primeira página da lista de produtos.
    /// </summary>
    public ProdutosListaViewModel(IProdutoServico servico)
    {
        this.servico = servico;
        // Only the exact value "S" turns the price-table filter on; "N", null or any other text
        // leaves it off.
        ProdutosPorTabelaPreco = App.Configuracao.ProdutoPelaTabelaCliente == "S"? true:false;
        // Not awaited, because a constructor cannot await; errors are caught inside. This first
        // load runs before navigation sets TabelaPreco, so with the filter on it searches with
        // "*".
        CarregaListaAsync();
    }

    /// <summary>
    /// A tabela de preço chega pela navegação depois do construtor: a lista passa a usá-la
    /// (assim que terminar a carga em andamento).
    /// </summary>
    partial void OnTabelaPrecoChanged(string value)
    {
        // ConsisteFiltrosListagem writes "*" back while Ocupado is true. Without this return, that
        // write would set recarregarLista and start a second, identical load.
        if (value == "*")
            return;

        // A running load already built its Filtros with the old table. The new table is applied by
        // a reload after that load ends, instead of being dropped by the Ocupado guard.
        if (Ocupado)
            recarregarLista = true;
        else
            CarregaListaAsync();
    }

    partial void OnOcupadoChanged(bool value)
    {
        // Acts only when Ocupado changes to false and a reload is pending.
        if (value || !recarregarLista)
            return;

        // Cleared before the call so that the new load's own return to false does not start yet
        // another one.
        recarregarLista = false;
        CarregaListaAsync();
    }

    #endregion constutores

    #region Métodos de Interação com interface

    /// <summary>
    /// Métodos para paginação da lista.
    /// Responsável por carregar a lista de produtos the acordo com parâmetros de pesquisa/paginacão.
    /// </summary>
    public async Task CarregaListaAsync()
    {
        string idErro = "CarregaListaAsync";
        try
        {
            // Calls made while busy are dropped, not queued; only a TabelaPreco change is
            // remembered, through recarregarLista.
            if (Ocupado)
            {
                return;
            }

            Ocupado = true;

            // Verifica primeiro se o controle de produto será por tabela de preco do cliente.
            // Se for por tabela de preço, precisa saber se o parâmetro é S ou N
            // Configurado em cfConfiguracao.
            Filtros = ConsisteFiltrosListagem();

            // Filtros was just rebuilt, so this always fetches the first page. A term given to
            // PesquisarTermoGeralAsync is not added to these new filters.
            listaConsulta = await this.servico.ListarResumidosAsync(Filtros);
            ListaProdutos = new ObservableCollection<ProdutoResumido>(listaConsulta);

            // No return follows the error, so an empty result after an error also shows the
            // "Nenhum produto localizado." alert.
            if (this.servico.TemErros || ListaProdutos == null)
            {
                await ExibeErroAsync(this.servico.ExibeErros(),
                    "Erro ao listar produtos.");
            }

            if (listaConsulta.Count == 0)
            {
                await ExibeAlertaAsync("Nenhum produto localizado.", "Atenção");
            }

            // Cleared only after the alerts are closed; this may start a deferred reload through
            // OnOcupadoChanged.
            Ocupado = false;
        }
        catch (Exception e)
        {
            // Cleared before the error is shown, so a deferred reload can start while the alert is
            // open.
            Ocupado = false;
            await ExibeErroAsync(e, idErro, "Erro");
        }
    }

    /// <summary>
    /// Métodos para paginação da lista.
    /// Responsável carregar a lista de produtos the acordo com parâmetros de pesquisa/paginacão.
    /// Adiciona os itens na lista "listaPesquisaProdutos".
    /// (LongList = Carrega mais itens.)
    /// </summary>
    public async Task CarregaNovosItensListaProdutosAsync()
    {
        string idErro = "CarregaNovosItensListaProdutosAsync";
        try
        {
            if (Ocupado)
            {
                return;
            }

            Ocupado = true;

            // Advances the paging state inside the shared Filtros. CarregaListaAsync replaces that
            // object and so starts again from the first page.
            Filtros.AvancarPaginacao();
            var listaNova = await this.servico.ListarResumidosAsync(Filtros);

            // Appends to the bound collection, so items already shown stay in place; an empty page
            // adds nothing.
            for (int i = 0; i < listaNova.Count; i++)
            {
                ListaProdutos.Add(listaNova[i]);
            }

            Ocupado = false;
        }
        catch (Exception e)
        {
            Ocupado = false;
            await ExibeErroAsync(e, idErro, "Erro");
        }
    }

    /// <summary>
    /// Método para gerar os filtros da listagem.
    /// </summary>
    public ParametrosPesquisaProduto ConsisteFiltrosListagem()
    {
        // Cria o objeto de filtros.
        var novaPesquisa = new ParametrosPesquisaProduto(false);

        novaPesquisa.UsarPaginacao(itensPorPagina: Configuracoes.Configuracao.ItensListaProdutos);

        // Verifica se irá pesquisar por tabela de preço.
        if (ProdutosPorTabelaPreco)
        {
            // An empty or blank table becomes "*". This assignment re-enters OnTabelaPrecoChanged,
            // which ignores "*".
            TabelaPreco = Util.StringVaziaNulaEmBranco(TabelaPreco) ? "*" : TabelaPreco;

            // Adiciona a cláusula da tabela de preco do cliente.
            novaPesquisa.TabelaPreco.AdicionaValor(TabelaPreco);
        }

        return novaPesquisa;
    }

    /// <summary>
    /// Valida se o produto para o pedido possui estoque.
    /// </summary>
    public bool ConsisteEstoqueProduto(ProdutoResumido selecionado)
    {
        // Verifica se tem estoque só se estiver em pedido
        if ("S" != ModoPedido)
        {
            // Outside order mode, stock is never checked.
            return true;
        }

        // Blocks only when VendeSemEstoque is exactly "N". Then Estoque 0 or below fails: Estoque
        // 0 gives false, Estoque 1 gives true.
        if (App.Configuracao.VendeSemEstoque == "N" && selecionado.Estoque <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Método propriedade utilizado na realização da seleção de um item na lista de produtos.
    /// </summary>
    /// <param name="obj">Objeto/lista de produtos.</param>
    /// <returns></returns>
    [RelayCommand]
    private async Task EvProdutoSelecionado(object obj)
    {
        await ProdutoSelecionadoAsync(obj);
    }

    public async Task ProdutoSelecionadoAsync(object obj)
    {
        string idErro = "ProdutoSelecionadoAsync";
        // With nothing selected, no page opens and the list selection is left as it is.
        if (ProdutoSelecionado == null)
        {
            return;
        }

        try
        {
            // Realiza a cópia do product selecionado na listagem.
            var selecionado = Util.DuplicaObjeto(ProdutoSelecionado);

            // Envia a tabela de preco caso seja pedido
            selecionado.TabelaPreco = TabelaPreco;

            if ("S" == ModoPedido)
            {

                // Consiste o estoque do produto.
                if (ConsisteEstoqueProduto(selecionado) == false)
                {
                    // Caso não tenha, informa o usuário.
                    await ExibeAlertaAsync("Produto sem estoque.", "Atenção");
                    // Returns before the selection is cleared, so the item stays selected.
                    return;
                }

                // Se for pedido.
                await this.AcessaPagina<ProdutoResumido>("PedidoItemEdicaoPage?TabelaPreco="+TabelaPreco,
                "ProdutoResumido", selecionado);
            }
            else
            {
                // The order route also carries TabelaPreco in the query string; this edit route
                // passes only the product object.
                await this.AcessaPagina<ProdutoResumido>("ProdutosListaPage/ProdutoEdicaoPage",
                "ProdutoResumido", selecionado);
            }

            (obj as SfListView).SelectedItem = null;
        }
        catch (Exception e)
        {
            await ExibeErroAsync(e, idErro, "Erro");
        }
    }

    [RelayCommand]
    private async Task EvCarregaNovosItensLista()
    {
        await CarregaNovosItensListaProdutosAsync();
    }

    /// <summary>
    /// Evento chamado quando o usuário realiza um pesquisa livre na página.
    /// Método responsável por realizar a pesquisa livre na lista.
    /// </summary>
    /// <returns></returns>
    [RelayCommand]
    private async Task EvPesquisaTermoGeral()
    {
        await PesquisarTermoGeralAsync(TermoPesquisaGeral);
    }

    /// <summary>
    /// Método chamado para pesquisar termo geral.
    /// </summary>
    /// <param name="termo">Termo a ser pesquisado.</param>
    /// <returns></returns>
    public async Task PesquisarTermoGeralAsync(string termo)
    {
        string idErro = "PesquisarTermoGeralAsync";
        try
        {
            // Pesquisa com termo na paginacao.
            Filtros.PesquisarTermoGeral(termo);

            // Uses the shared Filtros without checking or setting Ocupado, and replaces the whole
            // list. Later "load more" calls page on from these same filters.
            var resultado = await this.servico.ListarResumidosAsync(Filtros);
            ListaProdutos = new ObservableCollection<ProdutoResumido>(resultado);
        }
        catch (Exception e)
        {
            await ExibeErroAsync(e, idErro, "Erro");
        }
    }

    /// <summary>
    /// Método para o usuário solicitar a definição dos campos
    /// usados na pesquisa livre.
    /// </summary>
    /// <returns></returns>
    [RelayCommand]
    private async Task EvAbreTelaConfiguracaoPesquisa()
    {
        await ExibeErroAsync("Nâo implementado", "Erro");
    }

    #endregion métodos de interação
}
