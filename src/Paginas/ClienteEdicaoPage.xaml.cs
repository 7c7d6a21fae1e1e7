/*
 * Loads and shows one client's full record on a MAUI page and lets the user act on the selected
 * address. The page receives a summarized client through the Shell QueryProperty attribute and
 * binds to itself. When the Loaded event fires, it fetches the full client by CPFCNPJ. It then
 * exposes that client's addresses and contacts, with the first of each preselected. Two XAML event
 * handlers open a map route to the selected address in the browser or copy its text to the
 * clipboard, and any failure is reported in an alert.
 */
using Microsoft.Maui.ApplicationModel;
using System.Web;
using DalriFen.Modelos;
using DalriFen.Servicos;
using DalriFen.Servicos.Geolocalizacao;
using Utilitarios;

namespace DalriFen.Paginas;

[QueryProperty(nameof(ClienteResumido), nameof(ClienteResumido))]
public partial class ClienteEdicaoPage : ContentPage {
    private ClienteResumido? clienteResumido;
    /// <summary>
    /// Assigned by Shell navigation from the query parameter of the same name; PageLoaded reads its
    /// CPFCNPJ and loads nothing while it is null.
    /// </summary>
    public ClienteResumido? ClienteResumido {
        get => clienteResumido;
        set { clienteResumido = value; OnPropertyChanged(nameof(ClienteResumido)); }
    }

    private Cliente? cliente;
    public Cliente? Cliente {
        get => cliente;
        set { cliente = value; OnPropertyChanged(nameof(Cliente)); }
    }

    private List<Endereco>? listaEnderecos;
    public List<Endereco>? ListaEnderecos {
        get => listaEnderecos;
        set { listaEnderecos = value; OnPropertyChanged(nameof(ListaEnderecos)); }
    }

    private Endereco? enderecoSelecionado;
    public Endereco? EnderecoSelecionado {
        get => enderecoSelecionado;
        set { enderecoSelecionado = value; OnPropertyChanged(nameof(EnderecoSelecionado)); }
    }

    private List<Contato>? listaContatos;
    public List<Contato>? ListaContatos {
        get => listaContatos;
        set { listaContatos = value; OnPropertyChanged(nameof(ListaContatos)); }
    }

    private Contato? contatoSelecionado;
    public Contato? ContatoSelecionado {
        get => contatoSelecionado;
        set { contatoSelecionado = value; OnPropertyChanged(nameof(ContatoSelecionado)); }
    }

    private readonly IClienteServico servico;
    private readonly IGeolocalizacaoServico geoServico;

    public ClienteEdicaoPage(IClienteServico servico, IGeolocalizacaoServico geo) {
        InitializeComponent();
        // The page is its own binding source, so each property setter raises OnPropertyChanged to
        // refresh the XAML bindings.
        BindingContext = this;
        // Loading waits for the Loaded event because the query property can only be assigned after
        // the constructor has built the page.
        Loaded += PageLoaded;
        this.servico = servico;
        this.geoServico = geo;
    }

    protected async void PageLoaded(object sender, EventArgs e) {
        if (ClienteResumido == null) {
            return;
        }

        // If LerAsync yields null, the null-conditional chains below set both lists and both
        // selections to null.
        Cliente = await servico.LerAsync(ClienteResumido.CPFCNPJ!);

        // The bound lists are the client's own collection instances, not copies, so changes made
        // through them reach Cliente.
        ListaEnderecos = Cliente?.Enderecos;
        EnderecoSelecionado = Cliente?.Enderecos?.FirstOrDefault();

        ListaContatos = Cliente?.Contatos;
        ContatoSelecionado = Cliente?.Contatos?.FirstOrDefault();
    }

    bool ocupado;
    public async Task AbreGoogleMaps() {
        const string idErro = "AbreGoogleMaps";
        try {
            ocupado = true;
            // A null location leaves posicaoCentral empty, so the URL ends with an empty trailing
            // segment and carries only the address.
            var location = await geoServico.GetCurrentLocationAsync();
            string posicaoCentral = "";
            if (location != null) {
                // The invariant culture keeps a dot as the decimal separator whatever the device
                // locale, e.g. "@-23.5,-46.6" rather than "@-23,5,-46,6", which would break the
                // coordinate pair.
                posicaoCentral = FormattableString.Invariant($"@{location.Latitude},{location.Longitude}");
            }
            // A null EnderecoSelecionado throws here, and the catch below turns that into an
            // alert. The text reads "Logradouro, Numero - Bairro, Cidade - Estado, CEP".
            string endereco = $"{EnderecoSelecionado!.Logradouro}, {EnderecoSelecionado.Numero} - {EnderecoSelecionado.Bairro}, " +
                $"{EnderecoSelecionado.Cidade} - {EnderecoSelecionado.Estado}, {EnderecoSelecionado.CEP}";
            // UrlEncode turns spaces into '+' and escapes commas, so the address stays a single
            // path segment ahead of the position segment.
            var uri = new Uri("https://www.google.com.br/maps/dir/" + HttpUtility.UrlEncode(endereco) + "/" + posicaoCentral);
            ocupado = false;
            await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        } catch (Exception erro) {
            await App.TagUtil.ShowAlertAsync("Erro desconhecido", $"Erro desconhecido ao executar {idErro}." +
                $"{Environment.NewLine}{erro.Message}", "OK");
        }
    }

    public async Task CopiaParaAreaTransferencia() {
        try {
            // Builds the same address text as AbreGoogleMaps. A null selection or a clipboard
            // failure ends in the alert in the catch.
            await Util.CopiaParaAreaTransferencia($"{EnderecoSelecionado!.Logradouro}, {EnderecoSelecionado.Numero} - " +
                $"{EnderecoSelecionado.Bairro}, {EnderecoSelecionado.Cidade} - " +
                $"{EnderecoSelecionado.Estado}, {EnderecoSelecionado.CEP}");
        } catch (Exception erro) {
            await App.TagUtil.ShowAlertAsync("Erro desconhecido", $"Erro desconhecido ao executar {nameof(CopiaParaAreaTransferencia)}." +
                $"{Environment.NewLine}{erro.Message}", "OK");
            return;
        }
    }

    /// <summary>
    /// The async void wrappers are safe to await here because both called methods catch their own
    /// exceptions.
    /// </summary>
    private async void EvAbrirMapa(object sender, EventArgs e) {
        await AbreGoogleMaps();
    }

    private async void EvCopiarAreaTransferencia(object sender, EventArgs e) {
        await CopiaParaAreaTransferencia();
    }
}
