/*
 * Edits the API connection settings, working either on a ConfiguracaoAPI received as a navigation
 * parameter or on a copy of the current one. Saving forces the fixed API code, clears both tokens,
 * stores the settings, reinitializes the API service and runs its tests. The synchronization page
 * opens only when all of that succeeds.
 */
using DalriFen.Modelos.Configuracoes;
using Utilitarios;

namespace DalriFen.Paginas;

[QueryProperty(nameof(ConfiguracaoAPI), nameof(ConfiguracaoAPI))]
public partial class ConfiguracaoAPIEdicaoPage : ContentPage
{
    private ConfiguracaoAPI configuracaoAPI;

    /// <summary>
    /// Shell assigns this through the QueryProperty, and PropertyChanged refreshes the bindings,
    /// which target the page itself.
    /// </summary>
    public ConfiguracaoAPI ConfiguracaoAPI { get => configuracaoAPI; set { configuracaoAPI = value; OnPropertyChanged(); } }

    public ConfiguracaoAPIEdicaoPage()
    {
        InitializeComponent();

        BindingContext = this;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Sem configuração recebida (QR Code), edita uma cópia da configuração atual.
        ConfiguracaoAPI ??= App.ConfiguracaoAPI?.DuplicaObjeto() ?? new ConfiguracaoAPI(App._CODIGOAPIPROFOX);
    }

    /// <summary>
    /// Grava a configuração, testa a conexão com a API e segue para a sincronização.
    /// </summary>
    private async void EvGravar(object sender, EventArgs e)
    {
        const string idErro = "EvGravar";
        try
        {
            ConfiguracaoAPI.Codigo = App._CODIGOAPIPROFOX;
            // Any token from the earlier settings is discarded before the save.
            ConfiguracaoAPI.Token = "";
            ConfiguracaoAPI.RefreshToken = "";

            if (!await App.ConfiguracaoServico.GravarConfiguracaoAPIAPPAsync(ConfiguracaoAPI))
            {
                await Util.ExibeErroAsync(App.ConfiguracaoServico.ExibeErros(false, false), "Erro");
                return;
            }

            App.BradatroAPIServico.Inicializa();
            if (!await App.BradatroAPIServico.IniciaTestesAsync())
            {
                await Util.ExibeErroAsync(App.BradatroAPIServico.ExibeErros(false, false), "Erro");
                return;
            }

            await Util.AcessaPagina("SincronizacaoPage", "VoltarPagina", true);
        }
        catch (Exception ex)
        {
            // The handler is async void, so an exception escaping it would crash the app; this
            // catch turns the exception into a message instead.
            await Util.ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}", "Erro desconhecido");
        }
    }

    private async void EvLerQRCode(object sender, EventArgs e)
    {
        await Util.AcessaPagina("ScannerCodigoBarrasQRCodePage");
    }
}
