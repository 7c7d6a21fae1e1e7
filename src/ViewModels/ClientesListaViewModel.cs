/*
 * Drives a paged, searchable list of active customer summaries. The constructor starts the first
 * load through the injected service. More pages are appended on demand, and a general search term
 * replaces the list using the same filter object. The Ocupado flag keeps the first load and page
 * appends from overlapping, and carregado holds back the list-loaded search until a load has
 * finished. Selecting a customer either sends it to an order and goes back, or opens the edit page
 * with a duplicate.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DalriFen.Paginas;
using DalriFen.Persistencia.Base.Utilitarios;
using DalriFen.Persistencia.Pesquisas;
using DalriFen.ViewModels.@base;
using Utilitarios;
using static DalriFen.AppShell;

namespace DalriFen.ViewModels
{
    [QueryProperty(nameof(ModoPedido), nameof(ModoPedido))]
    public partial class ClientesListaViewModel : VMBradatroBase
    {
        #region "Variáveis locais"

        #endregion

        #region "Variáveis de propriedades"
        [ObservableProperty] private ObservableCollection<Modelos.ClienteResumido> listaClientes;
        [ObservableProperty] private Modelos.ClienteResumido clienteSelecionado;
        [ObservableProperty] private ParametrosPesquisaCliente filtros;
        [ObservableProperty] public string termoPesquisaGeral;
        [ObservableProperty] public string modoPedido;
        [ObservableProperty] private bool ocupado;
        /// <summary>
        /// Paging is shown only when the AgruparListaCliente setting equals "N"; any other value,
        /// including null, hides it.
        /// </summary>
        [ObservableProperty] private bool exibirPaginacao = App.Configuracao.AgruparListaCliente == "N";
        /// <summary>
        /// Set once a load finishes without an exception; stays false if that load throws.
        /// </summary>
        private bool carregado = false;
        #endregion

        #region "Construtor"

        private readonly Servicos.IClienteServico servico;

        public ClientesListaViewModel(Servicos.IClienteServico servico)
        {
            this.servico = servico;
            // Not awaited, so the constructor returns while the first page is still loading;
            // errors are handled inside the method.
            CarregaListaAsync();
        }
        #endregion


        #region "Metodos"

        public async Task CarregaListaAsync()
        {
            var idErro = nameof(CarregaListaAsync);
            try
            {
                // A call made while a load or append is running returns at once instead of
                // waiting.
                if (Ocupado)
                {
                    return;
                }
                Ocupado = true;
                 
                // Filters are rebuilt from scratch, which resets paging to offset 0 and drops any
                // earlier search term.
                Filtros = ConsisteFiltrosListagem();
                var clientes = await servico.ListarResumidosAsync(Filtros);
              
               
                ListaClientes = new ObservableCollection<Modelos.ClienteResumido>(clientes);

                // On a service error the message is shown first, then the list is replaced with an
                // empty one.
                if (App.ClienteServico.TemErros)
                {
                    await ExibeErroAsync(App.ClienteServico.ExibeErros(false, false), "Erro ao carregar lista de Clientes");
                        ListaClientes = new ObservableCollection<Modelos.ClienteResumido>();
                }
                Ocupado = false;
                carregado = true;
            }
            catch (Exception erro)
            {
                // Cleared here too, so one failed load does not block every later load and append.
                Ocupado = false;
                await ExibeErroAsync(erro, idErro, "Erro");
            }
        }

        public async Task CarregaNovosItensListaAsync()
        {
            var idErro = nameof(CarregaNovosItensListaAsync);
            try
            {
                if (Ocupado)
                {
                    return;
                }
                Ocupado = true;
                // Moves to the next page on the same filter object, so the current criteria,
                // including a search term, carry over.
                Filtros.AvancarPaginacao();
                var clientes = await servico.ListarResumidosAsync(Filtros);
                // Items are added one at a time to the existing collection, so the bound list
                // keeps what it shows and grows.
                for (int i = 0; i < clientes.Count; i++)
                {
                    ListaClientes.Add(clientes[i]);
                }
                Ocupado = false;
            }
            catch (Exception erro)
            {
                Ocupado = false;
                await ExibeErroAsync(erro, idErro, "Erro");
            }
        }

        public ParametrosPesquisaCliente ConsisteFiltrosListagem()
        {
            // UsarPaginacao gets the configured page size and 0, and the equality filter keeps
            // only customers whose Ativo is "S".
            var parametros = new ParametrosPesquisaCliente(false);
            parametros.UsarPaginacao(Configuracoes.Configuracao.ItensListaClientes, 0);
            parametros.Ativo.AdicionaValor("S", EnumSQLClausulaOperador.Equals);
            return parametros;
        }
        #endregion

        #region "Rotinas de eventos"
        [RelayCommand]
        private async Task EvClienteSelecionado(object obj)
        {
            await ClienteSelecionadoAsync(obj);
        }


        [RelayCommand]
        private async Task EvCarregaNovosItensLista()
        {
            await CarregaNovosItensListaAsync();
        }

        [RelayCommand]
        private async Task EvPesquisaTermoGeral()
        {
            await PesquisarTermoGeral(TermoPesquisaGeral);
        }

        [RelayCommand]
        private async Task EvPesquisaTermoGeralListaCarregada()
        {
            // Search triggers are ignored until a load has completed.
            if(!carregado)
            {
                return;
            }
            await PesquisarTermoGeral(TermoPesquisaGeral);
        }

        public async Task ClienteSelecionadoAsync(object obj)
        {
            var idErro = nameof(ClienteSelecionadoAsync);
            try
            {

                if (ClienteSelecionado == null)
                {
                    return;
                }
                // The duplicate from DuplicaObjeto, not the list item itself, is what gets sent or
                // passed to the next page.
                var clienteDup = ClienteSelecionado.DuplicaObjeto();
                // The literal comes first, so a null ModoPedido compares false and falls through
                // to the edit page.
                if ("S"==ModoPedido)
                {
                    // The message is sent before navigating back.
                    WeakReferenceMessenger.Default.Send(new DalriFen.CentraisMensagens.IncluirClientePedidoMessage(clienteDup));
                    await VoltaPagina();
                }
                else {
                    await AcessaPagina<Modelos.ClienteResumido>(nameof(ClienteEdicaoPage), nameof(ClienteEdicaoViewModel.ClienteResumido), clienteDup);
                }
                
                ((Syncfusion.Maui.ListView.SfListView )obj).SelectedItem = null;
            }
            catch (Exception erro)
            {
                await ExibeErroAsync(erro, idErro, "Erro");
            }
        }

        /// <summary>
        /// Does not check or set Ocupado; it changes the search term on the current filters and
        /// replaces the whole list with the result.
        /// </summary>
        public async Task PesquisarTermoGeral(string termo)
        {
            var idErro = nameof(PesquisarTermoGeral);
            try
            {
                Filtros.PesquisarTermoGeral(termo);
                var clientes = await servico.ListarResumidosAsync(Filtros);
                ListaClientes = new ObservableCollection<Modelos.ClienteResumido>(clientes);
            }
            catch (Exception erro)
            {
                await ExibeErroAsync(erro, idErro, "Erro");
            }
        }


        [RelayCommand]
        private async Task EvAbreTelaConfiguracaoPesquisa()
        {
            await ExibeErroAsync("Nâo implementado", "Erro");
        }

        [RelayCommand]
        private void CarregaConfiguraLista()
        {

        }

        #endregion

        #region "Tratativas de mensagens"


        #endregion
    }
}
