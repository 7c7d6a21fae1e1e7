/*
 * Drives the page that edits one order line. An item is loaded from a summarized product or from
 * an existing order item, its values are copied into bindable fields, and totals are recomputed
 * through the order service when quantity, discount or price change. Navigation values set
 * ItemPedido or ProdutoResumido, and their change handlers start the load unless one is already
 * running. The carregado flag keeps the recalculation commands idle until a load has filled the
 * fields, and two blocking flags stop the discount and price recalculations from triggering each
 * other. Confirming sends an include or alter message, resets the state and navigates back.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Threading.Tasks;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Messaging;
using Utilitarios;
using DalriFen.CentraisMensagens;
using DalriFen.Modelos;
using DalriFen.Persistencia.Base.Utilitarios;
using DalriFen.Persistencia.Pesquisas;
using DalriFen.Servicos;
using DalriFen.ViewModels.@base;

namespace DalriFen.ViewModels
{
    [QueryProperty(nameof(ProdutoResumido), nameof(ProdutoResumido))]
    [QueryProperty(nameof(TabelaPreco), nameof(TabelaPreco))]
    [QueryProperty(nameof(ItemPedido), nameof(ItemPedido))]
    [QueryProperty(nameof(ModoAlterandoItem), nameof(ModoAlterandoItem))]

    public partial class PedidoItemEdicaoViewModel : VMBradatroBase
    {
        #region Variáveis e Construtor

        /// <summary>
        /// Images of the loaded product, rebuilt as a new collection on each load.
        /// </summary>
        [ObservableProperty] private ObservableCollection<Imagem> _listaImagensProduto;
        [ObservableProperty] private decimal _descontoPorcentagem;
        [ObservableProperty] private decimal _descontoTotal;
        [ObservableProperty] private PedidoItem _itemPedido = new PedidoItem();
        /// <summary>
        /// Shows the table price when the item has a percentage discount, otherwise the unit price
        /// (see AtribuiValoresItemAsync).
        /// </summary>
        [ObservableProperty] private decimal _precoAlterado;
        [ObservableProperty] private decimal _quantidadePedida;
      
        [ObservableProperty] private decimal _valorTotalItem;
        [ObservableProperty] private ProdutoResumido _produtoResumido = new ProdutoResumido();
        /// <summary>
        /// Filled from the summarized product on load and used as a search filter when products are
        /// read per price table.
        /// </summary>
        [ObservableProperty] private string _tabelaPreco = "";
        /// <summary>
        /// "S" means an existing item is being altered; any other value means a new item is being
        /// included. Inicializa sets "N".
        /// </summary>
        [ObservableProperty] private string _modoAlterandoItem;
        /// <summary>
        /// Receives the quantity at the moment the quantity field gains focus.
        /// </summary>
        [ObservableProperty] private decimal _valorCampoFocus;
        
        
        /// <summary>
        /// True while a load runs, so the ItemPedido and ProdutoResumido change handlers return
        /// early instead of starting a second load when these properties are assigned during
        /// loading.
        /// </summary>
        private bool ocupado;
        /// <summary>
        /// Gates the Ev commands: events raised before a load has filled the fields are ignored.
        /// </summary>
        private bool carregado;
        /// <summary>
        /// While true, the discount recalculation returns at once; set during the price
        /// recalculation, which writes DescontoPorcentagem.
        /// </summary>
        private bool bloqueiaEventoDescontoPorcentagem;
        /// <summary>
        /// While true, the price recalculation returns at once; set during the discount
        /// recalculation, which writes PrecoAlterado.
        /// </summary>
        private bool bloqueiaEventoPrecoAlterado; 
        /// <summary>
        /// When true, the product search is also filtered by the item's price table.
        /// </summary>
        private bool produtosPorTabelaPreco;
        
        private readonly IProdutoServico servicoProduto;
        private readonly IPedidoServico servicoPedido;

        public PedidoItemEdicaoViewModel(IProdutoServico servicoProduto, IPedidoServico servicoPedido) : base()
        {
            this.servicoProduto = servicoProduto;
            this.servicoPedido = servicoPedido;
            // The configuration is read once, so a later change in it affects only view models
            // built afterwards.
            produtosPorTabelaPreco = App.ConfiguracaoServico.Configuracao.ProdutoPelaTabelaCliente == "S";
        }

        #endregion

        #region Inicialização

        /// <summary>
        /// Returns every field to a blank item. carregado is cleared first so the recalculation
        /// commands stay idle until the next load.
        /// </summary>
        public void Inicializa()
        {
            carregado = false;
            ItemPedido = new PedidoItem();
            ProdutoResumido = new ProdutoResumido();
            TabelaPreco = "";
            DescontoPorcentagem = decimal.Zero;
            DescontoTotal = decimal.Zero;
            PrecoAlterado = decimal.Zero;
            QuantidadePedida = decimal.Zero;
            ValorTotalItem = decimal.Zero;
            ModoAlterandoItem = "N";
            bloqueiaEventoDescontoPorcentagem = false;
            bloqueiaEventoPrecoAlterado = false;
        }

        /// <summary>Carrega item a partir de Produto Resumido.</summary>
        public async Task CarregaItemPedidoAsync(ProdutoResumido pResumido)
        {
            string idErro = "CarregaItemPedidoAsync";

            // When an existing item is being altered, a summarized product never replaces it. An
            // empty code is ignored as well.
            if (ModoAlterandoItem == "S" || pResumido is null || Util.StringVaziaNulaEmBranco(pResumido.Codigo)) return;
            try
            {
                // Set before any assignment to ItemPedido below, so OnItemPedidoChanged skips
                // these assignments.
                ocupado = true;
                TabelaPreco = pResumido.TabelaPreco;

                ParametrosPesquisaProduto parametros = new ParametrosPesquisaProduto(true);
                parametros.Codigo.AdicionaValor(pResumido.Codigo, EnumSQLClausulaOperador.Equals);

                if (produtosPorTabelaPreco) parametros.TabelaPreco.AdicionaValor(TabelaPreco, EnumSQLClausulaOperador.Equals);

                Produto prod = await servicoProduto.LerAsync(parametros);

                // On a read error the item is cleared to null, which the ItemPedido change handler
                // ignores, and carregado is left unchanged.
                if (servicoProduto.TemErros)
                {
                    await ExibeErroAsync(servicoProduto.ExibeErros(false, false), "Erro leitura");
                    ItemPedido = null;
                    ocupado = false;
                    return;
                }

                ListaImagensProduto = new ObservableCollection<Imagem>(prod.Imagens);
                // The product is converted into an order item, whose quantity starts at 1.
                PedidoItem item = (PedidoItem)prod;
                item.QPedida = 1;

                // Fields are filled before ItemPedido is assigned. The assignment happens while
                // ocupado is still true, so it does not trigger another load.
                await AtribuiValoresItemAsync(item);
                ItemPedido = item;
                carregado = true;
                ocupado = false;
            }
            catch (Exception ex)
            {
                // Cleared here too, so later property changes can load again after a failure.
                ocupado = false;
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro");
            }
        }

        /// <summary>Carrega o item a partir do pedido em lançamento.</summary>
        public async Task CarregaItemPedidoAsync(PedidoItem item)
        {
            string idErro = "CarregaItemPedidoAsync";

            try
            {
                ocupado = true;
                List<Imagem> lstImagens = await servicoProduto.ListarImagensProdutoAsync(item.Codigo);
                ListaImagensProduto = new ObservableCollection<Imagem>(lstImagens);

                await AtribuiValoresItemAsync(item);
                ocupado = false;
            }
            catch (Exception ex)
            {
                ocupado = false;
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro");
            }
        }

        /// <summary>Carrega os valores da classe PedidoItem para o ViewModel.</summary>
        public async Task AtribuiValoresItemAsync(PedidoItem item)
        {
            string idErro = "AtribuiValoresItemAsync";
            // A null or invalid item, as judged by the base check, leaves the fields untouched.
            if (ObjetoInvalido(item)) return;
            try
            {
                // With a discount the field shows the list price and the percentage stays
                // separate. For example, VrUnitTabela 10 with DescontoPerc 5 shows 10 rather than
                // the discounted unit price.
                PrecoAlterado = item.DescontoPerc > 0 ? item.VrUnitTabela : item.VrUnit;
                QuantidadePedida = item.QPedida;
                DescontoTotal = item.Desconto;
                ValorTotalItem = item.Valor;
                DescontoPorcentagem = item.DescontoPerc;
                carregado = true;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro");
            }
        }

        #endregion

        #region Cálculos

        /// <summary>
        /// Checks that quantity and price are valid and the discount is not negative, then
        /// recalculates from the current fields. Returns false on a validation failure, a service
        /// error or an exception. The fields are refreshed even when the service reports errors.
        /// </summary>
        public async Task<bool> CalculaTotaisItemAsync()
        {
            string idErro = "CalculaTotaisItemAsync";
            if (ValorInvalido(QuantidadePedida, nameof(QuantidadePedida), idErro) || ValorInvalido(PrecoAlterado, nameof(PrecoAlterado), idErro) || ValorNegativo(DescontoPorcentagem, nameof(DescontoPorcentagem), idErro))
            {
                await ExibeErroAsync(ExibeErros(), "Erro");
                return false;
            }
            try
            {
                // If the service returns a different instance, OnItemPedidoChanged runs (ocupado
                // is false here) and reloads the images and fields for it.
                ItemPedido = servicoPedido.RecalculaTotaisItem(ItemPedido, QuantidadePedida, PrecoAlterado, DescontoPorcentagem);
                bool calculado = !servicoPedido.TemErros;
                if (servicoPedido.TemErros)
                {
                    await ExibeErroAsync(servicoPedido.ExibeErros(), "Erro");
                }
                await AtribuiValoresItemAsync(ItemPedido);
                return calculado;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro");
                return false;
            }
        }

        /// <summary>
        /// Recalculates from the table price and the typed percentage, ignoring any manually typed
        /// price.
        /// </summary>
        public async Task CalculaTotaisItemDescontoAsync()
        {
            string idErro = "CalculaTotaisItemDescontoAsync";
            if (bloqueiaEventoDescontoPorcentagem)
                return;
            if (ValorNegativo(DescontoPorcentagem, nameof(DescontoPorcentagem), idErro))
            {
                await ExibeErroAsync(ExibeErros(), "Erro");
                return;
            }
            try
            {
                // AtribuiValoresItemAsync rewrites PrecoAlterado below, and this flag keeps that
                // write from starting the price recalculation.
                bloqueiaEventoPrecoAlterado = true;
                decimal preco = ItemPedido.VrUnitTabela;

                ItemPedido = servicoPedido.RecalculaTotaisItem(ItemPedido, QuantidadePedida, preco, DescontoPorcentagem);
                if (servicoPedido.TemErros)
                {
                    await ExibeErroAsync(servicoPedido.ExibeErros(), "Erro");
                }
                await AtribuiValoresItemAsync(ItemPedido);

                bloqueiaEventoPrecoAlterado = false;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro");
            }
        }

        /// <summary>
        /// A typed price replaces the percentage discount. The discount is zeroed and totals are
        /// recomputed from the typed price.
        /// </summary>
        public async Task CalculaTotaisItemAlterandoPrecoAsync()
        {
            string idErro = "CalculaTotaisItemAlterandoPrecoAsync";
            if (bloqueiaEventoPrecoAlterado)
                return;
            if (ValorNegativo(PrecoAlterado, nameof(PrecoAlterado), idErro))
            {
                await ExibeErroAsync(ExibeErros(), "Erro");
                return;
            }
            try
            {
                // Blocks the discount command while DescontoPorcentagem is zeroed here and
                // rewritten by AtribuiValoresItemAsync.
                bloqueiaEventoDescontoPorcentagem = true;

                DescontoPorcentagem = decimal.Zero;
                ItemPedido = servicoPedido.RecalculaTotaisItem(ItemPedido, QuantidadePedida, PrecoAlterado, decimal.Zero);
                if (servicoPedido.TemErros)
                {
                    await ExibeErroAsync(servicoPedido.ExibeErros(), "Erro");
                }
                await AtribuiValoresItemAsync(ItemPedido);

                bloqueiaEventoDescontoPorcentagem = false;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro");
            }
        }

        #endregion

        #region Comandos

        /// <summary>
        /// Each field command does nothing until an item has been loaded.
        /// </summary>
        [RelayCommand]
        private async Task EvDescontoAlterado()
        {
            string idErro = "EvDescontoAlterado";
            if (!carregado) return;
            try
            {
                await CalculaTotaisItemDescontoAsync();
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro");
            }
        }
        
        [RelayCommand]
        private async Task EvPrecoAlterado()
        {
            string idErro = "EvPrecoAlterado";
            if (!carregado) return;
            try
            {
                await CalculaTotaisItemAlterandoPrecoAsync();
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro");
            }
        }

        [RelayCommand]
        private async Task EvQuantidadeAlterada()
        {
            string idErro = "EvQuantidadeAlterada";
            if (!carregado) return;
            try
            {
                await CalculaTotaisItemAsync();
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro");
            }
        }

        /// <summary>
        /// Records the quantity held when the field gains focus. The parameter is not read.
        /// </summary>
        [RelayCommand]
        private async Task EvQuantidadeFocus(object obj)
        {
            string idErro = "EvQuantidadeFocus";
            if (!carregado) return;
            try
            {
                ValorCampoFocus = QuantidadePedida;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro");
            }
        }

        /// <summary>
        /// Requires positive quantity, price and total, then recalculates again, so the stored item
        /// matches the fields before it is checked and sent.
        /// </summary>
        [RelayCommand]
        private async Task EvInserirAlterarItem()
        {
            string idErro = "EvInserirAlterarItem";
            if (ValorInvalido(QuantidadePedida, nameof(QuantidadePedida), idErro) || 
                ValorInvalido(PrecoAlterado, nameof(PrecoAlterado), idErro) || 
                ValorInvalido(ValorTotalItem, nameof(ValorTotalItem), idErro))
            {
                await ExibeErroAsync(ExibeErros(), "Erro");
                return;
            }
            try
            {
                if (!await CalculaTotaisItemAsync())
                    return;

                // A stock shortfall is shown as a warning and keeps the page open, so the quantity
                // can be changed.
                if (!await servicoPedido.ConsisteEstoqueAsync(ItemPedido))
                {
                    await ExibeAlertaAsync(servicoPedido.ExibeErros(), "Atenção");
                    return;
                }

                // The order page receives the item through the weak messenger, either as an
                // alteration of an existing line or as a new line.
                if (ModoAlterandoItem == "S")
                {
                    WeakReferenceMessenger.Default.Send(new AlterarItemPedidoMessage(ItemPedido));
                }
                else
                {
                    WeakReferenceMessenger.Default.Send(new IncluirItemPedidoMessage(ItemPedido));
                }

                // The state is reset before leaving, so the next navigation starts from a blank
                // item.
                Inicializa();
                await AcessaPagina("..");
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro");
            }
        }

        /// <summary>
        /// Sends the removal message only when the user confirms. The page navigates back either
        /// way.
        /// </summary>
        [RelayCommand]
        private async Task EvExcluirItem()
        {
            string idErro = "EvExcluirItem";
            try
            {
                var result = await ExibeConfirmacaoAsync($"Remover o produto {ItemPedido.Nome} do pedido?", "Remover produto", "Sim", "Não");
                if (result)
                {
                    WeakReferenceMessenger.Default.Send(new RemoverItemPedidoMessage(ItemPedido));
                }

                await AcessaPagina("..");
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro");
            }
        }

        [RelayCommand]
        private async Task EvVoltar()
        {
            string idErro = "EvVoltar";
            try
            {
                await AcessaPagina("..");
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro");
            }
        }

        #endregion

        #region Eventos    

        /// <summary>
        /// Runs when navigation or code assigns a new item. It is skipped during a load, and for
        /// null or codeless items such as the blank one set by Inicializa.
        /// </summary>
        async partial void OnItemPedidoChanged(PedidoItem value)
        {
            if (ocupado || value is null || Util.StringVaziaNulaEmBranco(value.Codigo)) return;
            await CarregaItemPedidoAsync(value);
        }

        /// <summary>
        /// Loading from a summarized product is also skipped inside CarregaItemPedidoAsync while an
        /// existing item is being altered.
        /// </summary>
        async partial void OnProdutoResumidoChanged(ProdutoResumido value)
        {
            if (ocupado || value is null || Util.StringVaziaNulaEmBranco(value.Codigo)) return;
            await CarregaItemPedidoAsync(value);
        }

        #endregion

    }
}
