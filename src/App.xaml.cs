/*
 * Boots the app: the constructor receives services through dependency injection, copies them into
 * static fields so other code can reach them through App, and picks a shell for the platform.
 * OnStart then prepares the databases, loads the configuration, and initializes and tests the API
 * service. It opens the API configuration page when the tests fail, or the synchronization page
 * when they pass.
 */
using DalriFen.Modelos.Configuracoes;
using DalriFen.Persistencia.@base;
using DalriFen.Servicos;
using DalriFen.Servicos.Configuracoes;
using DalriFen.Servicos.BradatroAPI;
using DalriFen.Utilitarios;
using Syncfusion.Licensing;

using Utilitarios;

namespace DalriFen;

public partial class App : Application
{
    #region Serviços
    /// <summary>
    /// These static holders are filled once by the constructor and stay null until App is built, so
    /// any code that reads them must run after that.
    /// </summary>
    public static IServiceProvider Services;
    public static IExibeMensagensServico TagUtil;
    public static IConfiguracaoServico ConfiguracaoServico;
    public static IDBConfiguraBancos VerificaBancos;
    public static IBradatroAPIServico BradatroAPIServico;
    public static IClienteServico ClienteServico;
    public static IProdutoServico ProdutoServico;
    public static ISincronizacaoBradatroAPIServico SincronizacaoServico;
    #endregion

    #region Instâncias
    /// <summary>
    /// No code in this class assigns these shared instances, so each stays null until other code
    /// sets it.
    /// </summary>
    public static Empresa Empresa;
    public static Vendedor Vendedor;
    public static Configuracao Configuracao;
    public static RegistrosSincronizacoes RegistrosSincronizacoes;
    public static ConfiguracaoAPI ConfiguracaoAPI;
    #endregion

    #region Constantes
    public const string _CODIGOAPIPROFOX = "PROFOXAPI";
    #endregion

    public App(IServiceProvider provider, IExibeMensagensServico util, IDBConfiguraBancos verificaBancos, 
        IConfiguracaoServico configuracaoServico, IBradatroAPIServico bradatroAPIServico, 
        ISincronizacaoBradatroAPIServico sincronizacaoServico, IProdutoServico produtoServico, IClienteServico clienteServico)
    {
        InitializeComponent();

        SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
        Microsoft.Maui.Handlers.WindowHandler.Mapper.AppendToMapping("IWindow", (handler, view) =>
        {
            return;
        });

        Services = provider;
        TagUtil = util;
        VerificaBancos = verificaBancos;
        ConfiguracaoServico = configuracaoServico;
        ClienteServico = clienteServico;
        ProdutoServico = produtoServico;
        BradatroAPIServico = bradatroAPIServico;
        SincronizacaoServico = sincronizacaoServico;

        // Windows gets AppShellWindows, and every other platform gets AppShell.
        MainPage = DeviceInfo.Platform == DevicePlatform.WinUI ? new AppShellWindows() : new AppShell();
    }

    protected override async void OnStart()
    {
        base.OnStart();

        // Each step is awaited in order, so the databases and the configuration are ready before
        // the API service is initialized and tested.
        await VerificaBancos.IniciaAsync();
        await ConfiguracaoServico.Inicializa();
        BradatroAPIServico.Inicializa();
        // A failed test sends the user to edit the API settings and skips synchronization. When
        // the tests pass, the synchronization page opens with VoltarPagina set to true.
        if (!await BradatroAPIServico.IniciaTestesAsync())
        {
            await Util.AcessaPagina("ConfiguracaoAPIEdicaoPage");
            return;
        }
        await Util.AcessaPagina("SincronizacaoPage", "VoltarPagina", true);
    }
}
