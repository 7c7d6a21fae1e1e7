/*
 * Backs the order list screen. It loads summarized orders from the order service in pages, appends
 * further pages on demand, searches by a general term and opens the edit page for a chosen order.
 * CarregaListaAsync builds fresh filters and replaces the list. CarregaNovosItensListaAsync
 * advances those same filters and appends to the list, so it expects a first load to have set
 * Filtros and ListaPedidos. Both loaders share Ocupado as a busy flag, and each catch block resets
 * it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using DalriFen.Modelos;
using DalriFen.Modelos.@base.Enums;
using DalriFen.Persistencia.Pesquisas;
using DalriFen.Servicos;
using DalriFen.ViewModels.@base;
using Utilitarios;

namespace DalriFen.ViewModels
{
    public partial class PedidoListaViewModel : VMBradatroBase
    {
        #region proiedades

        [ObservableProperty]
        private ObservableCollection<PedidoResumido> listaPedidos;

        [ObservableProperty]
        private PedidoResumido pedidoSelecionado;

        [ObservableProperty]
        private ParametrosPesquisaPedido filtros;

        [ObservableProperty]
        public string termoPesquisaGeral;

        [ObservableProperty]
        bool ocupado;

        private bool carregado;

        protected readonly IPedidoServico servico;
        #endregion

        #region "construtor"
        public PedidoListaViewModel(IPedidoServico servico)
        {
            this.servico = servico;
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Goes back to the first page through ConsisteFiltrosListagem, so each call starts over
        /// and replaces the whole list. Service errors are shown, but the returned list is still
        /// applied.
        /// </summary>
        public async Task CarregaListaAsync()
        {
            string idErro = "CarregaListaAsync";

            try
            {
                // Returning while busy stops overlapping loads, such as repeated triggers, from
                // running together.
                if (Ocupado) return;

                Ocupado = true;

                Filtros = ConsisteFiltrosListagem();
                var lista = await servico.ListarResumidosAsync(Filtros);

                if (servico.TemErros)
                    await ExibeErroAsync(servico.ExibeErros(false, false), "Erro");

                //Converto para observableCollection
                ListaPedidos = new ObservableCollection<PedidoResumido>(lista);

                Ocupado = false;
                carregado = true;
            }
            catch (Exception ex)
            {
                Ocupado = false;
                await ExibeErroAsync(ex, idErro, "Erro");
            }
        }


        /// <summary>
        /// Carrega a lista com a nova página, enquanto a lista não voltar, segue o usuario no trecho existente
        /// </summary>
        /// <returns></returns>
        public async Task CarregaNovosItensListaAsync()
        {
            string idErro = "CarregaNovosItensListaAsync";

            try
            {
                // This is the same busy guard as the full load. Without it, two requests in flight
                // could advance the page twice.
                if (Ocupado) return;

                Ocupado = true;

                // Reuses the filters from the last full load and moves them to the next page. The
                // resulting items are added after the ones already shown.
                Filtros.AvancarPaginacao();
                var lista = await servico.ListarResumidosAsync(Filtros);

                if (servico.TemErros)
                    await ExibeErroAsync(servico.ExibeErros(false, false), "Erro");

                for (int i = 0; i < lista.Count; i++) 
                    ListaPedidos.Add(lista[i]);

                Ocupado = false;
                carregado = true;
            }
            catch (Exception ex)
            {
                Ocupado = false;
                await ExibeErroAsync(ex, idErro, "Erro");
            }
        }


        /// <summary>
        /// Builds first-page filters with the page size taken from the app configuration and a
        /// single Id descending order. With this order, Ids 7, 12 and 3 arrive as 12, 7 and 3.
        /// </summary>
        public ParametrosPesquisaPedido ConsisteFiltrosListagem()
        {
            var par = new ParametrosPesquisaPedido(false);

            par.UsarPaginacao(Configuracoes.Configuracao.ItensListaPedidos, 0);
            par.DefinirCampoOrdenacaoUnico("Id", EnumSQLOrdenacaoASCDESC.DESC);

            return par;
        }

        #endregion

        #region eventos

        public async Task ItemSelecionadoAsync(object obj)
        {
            string idErro = "ItemSelecionadoAsync";

            try
            {
                if (PedidoSelecionado == null)
                    return;

                // Passes a copy, so the edit page does not work on the instance held in the list.
                var par = Util.DuplicaObjeto(PedidoSelecionado);

                await AcessaPagina("PedidoEdicaoPage", nameof(PedidoResumido), par);

                ((CollectionView)obj).SelectedItem = null;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync(ex, idErro, "Erro");
            }
        }

        public async Task PesquisarTermoGeralAsync(string termo)
        {
            string idErro = "PesquisarTermoGeralAsync";

            try
            {
                // Applies the term to the current filters, keeping their paging and ordering, and
                // then replaces the list with the result.
                Filtros.PesquisarTermoGeral(termo);

                var lista = await servico.ListarResumidosAsync(Filtros);

                ListaPedidos = new ObservableCollection<PedidoResumido>(lista);
            }
            catch (Exception ex)
            {
                await ExibeErroAsync(ex, idErro, "Erro");
            }
        }

        #endregion

        #region Comandos

        /// <summary>
        /// Each [RelayCommand] method generates a bindable command for the view, named after the
        /// method with a "Command" suffix.
        /// </summary>
        [RelayCommand]
        private async Task EvItemSelecionado(object obj)
        {
            await ItemSelecionadoAsync(obj);
        }
   
        [RelayCommand]
        private async Task EvCarregaNovosItensLista() 
        {
            await CarregaNovosItensListaAsync();
        }

        [RelayCommand]
        private async Task EvPesquisaTermoGeral()
        {
            await PesquisarTermoGeralAsync(TermoPesquisaGeral);
        }

        [RelayCommand]
        private async Task EvAbreTelaConfiguracaoPesquisa()
        {
            await ExibeErroAsync("Nâo implementado", "Erro");
        }
        #endregion
    }
}
