/*
 * Loads the full customer record for a summary passed in through Shell navigation and exposes its
 * addresses for display and selection. Assigning ClienteResumido runs the generated change hook,
 * which starts the load. After each successful read, the address list and the first selection are
 * rebuilt. A command opens the selected address in Google Maps.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DalriFen.Modelos;
using DalriFen.Modelos.Notificacao;
using DalriFen.ViewModels.@base;
using Utilitarios;

namespace DalriFen.ViewModels
{
    [QueryProperty(nameof(ClienteResumido), nameof(ClienteResumido))]
    public partial class ClienteEdicaoViewModel : VMBradatroBase
    {
        #region "Variáveis locais"
        /// <summary>
        /// Taken from the application-wide instance when the view model is created, not injected
        /// through the constructor.
        /// </summary>
        private Servicos.IClienteServico servico = App.ClienteServico;
        #endregion

        #region "Variáveis de propriedades"
        [ObservableProperty] private Modelos.ClienteResumido clienteResumido;
        [ObservableProperty] private Modelos.Cliente cliente;
        [ObservableProperty] private ObservableCollection<Endereco> listaEnderecos;
        [ObservableProperty] private Endereco enderecoSelecionado;
        [ObservableProperty] int indiceEnderecoSelecionado;
        #endregion

        #region "Construtor"
        public ClienteEdicaoViewModel()
        {

        }
        #endregion

        #region "Eventos das propriedades"
        /// <summary>
        /// The toolkit-generated setter calls this, so a value set by navigation starts the load
        /// straight away.
        /// </summary>
        partial void OnClienteResumidoChanged(ClienteResumido value)
        {
            CarregaCliente(value);
        }
        #endregion


        #region "Metodos"




        /// <summary>
        /// Runs as async void so the synchronous change hook can start it without awaiting; a null
        /// summary leaves the current data untouched.
        /// </summary>
        private async void CarregaCliente(ClienteResumido clienteResumido)
        {
            if (ClienteResumido == null)
            {
                return;
            }

            Cliente = await servico.LerAsync(ClienteResumido.CPFCNPJ);
            // On a service error the address list and selection keep their previous values.
            if (servico.TemErros)
            {
                await ExibeErroAsync(servico.ExibeErros(false,false),"Erro");
                return;
            }
            // A null customer or null address collection gives an empty list, and FirstOrDefault
            // then selects null.
            ListaEnderecos = new ObservableCollection<Endereco>(Cliente?.Enderecos ?? new List<Endereco>());
            EnderecoSelecionado = ListaEnderecos.FirstOrDefault();

        }
        #endregion
        #region "Rotinas de eventos"
        [RelayCommand]
        public async Task EvAbreGoogleMaps()
        {
            try
            {
                // Builds a one-line "street, number - district, city - state, CEP" query; with no
                // selected address this throws and ends in the catch below.
                var textoEndereco = $"{EnderecoSelecionado.Logradouro}, {EnderecoSelecionado.Numero} - {EnderecoSelecionado.Bairro}, {EnderecoSelecionado.Cidade} - {EnderecoSelecionado.Estado}, {EnderecoSelecionado.CEP}";
                // EscapeDataString encodes the commas, spaces and dashes, so the whole text
                // becomes one query parameter value.
                var uri = new Uri($"https://www.google.com/maps/search/?api=1&query={Uri.EscapeDataString(textoEndereco)}");
                await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception erro)
            {
                await ExibeErroAsync(erro, nameof(EvAbreGoogleMaps), "Erro");
            }
        }




        #endregion

        #region "Tratativas de mensagens"


        #endregion
    }
}
