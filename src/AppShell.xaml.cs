/*
 * Sets up the app's Shell: it maps route names to page types and registers each with Shell routing
 * so pages can be reached by name, and it offers a command that opens a URL with the platform
 * launcher. The shell is its own binding context, so its XAML can bind to these members.
 */
using System.Collections.Generic;
using DalriFen.Paginas;

namespace DalriFen;

public partial class AppShell : Shell
{
    /// <summary>
    /// Each read builds a new Command whose string parameter is passed as the URL to
    /// Launcher.OpenAsync.
    /// </summary>
    public System.Windows.Input.ICommand HelpCommand
    {
        get
        {
            return new Command<string>(async (url) =>
            {
                await Launcher.OpenAsync(url);
            });
        }
    }

    /// <summary>
    /// Filled once in the constructor; keys are the route names used for navigation.
    /// </summary>
    public Dictionary<string, Type> Routes { get; private set; } = new Dictionary<string, Type>();
    public AppShell()
    {
        InitializeComponent();
        RegisterRoutes();

        // Set after routes exist so bindings to HelpCommand and Routes resolve against this shell.
        BindingContext = this;
    }

    private void RegisterRoutes()
    {
        // Dictionary.Add throws on a repeated key, so every route name added here must be unique.
        Routes.Add("MainPage", typeof(MainPage));
        Routes.Add("SincronizacaoPage", typeof(SincronizacaoPage));
        Routes.Add("LimpezaRestauracaoPage", typeof(LimpezaRestauracaoPage));
        Routes.Add("ConfiguracaoEdicaoPage", typeof(ConfiguracaoEdicaoPage));
        Routes.Add("ConfiguracaoAPIEdicaoPage", typeof(ConfiguracaoAPIEdicaoPage));
        Routes.Add("ConfiguracaoRegistrosSincronizacoesPage", typeof(ConfiguracaoRegistrosSincronizacoesPage));
        Routes.Add("ScannerCodigoBarrasQRCodePage", typeof(ScannerCodigoBarrasQRCodePage));
        Routes.Add("ClienteEdicaoPage", typeof(ClienteEdicaoPage));
        Routes.Add("ClientesListaPage", typeof(ClientesListaPage));
        Routes.Add("PedidoEdicaoPageWindows", typeof(PedidoEdicaoPageWindows));
        Routes.Add("PedidoEdicaoPage", typeof(PedidoEdicaoPage));
        Routes.Add("PedidosListaPage", typeof(PedidosListaPage));
        Routes.Add("PedidoItemEdicaoPage", typeof(PedidoItemEdicaoPage));
        Routes.Add("ProdutoEdicaoPage", typeof(ProdutoEdicaoPage));
        Routes.Add("ProdutosListaPage", typeof(ProdutosListaPage));
        Routes.Add("VendedorEdicaoPage", typeof(VendedorEdicaoPage));
        Routes.Add("EmpresaEdicaoPage", typeof(EmpresaEdicaoPage));
        foreach (var item in Routes)
        {
            Routing.RegisterRoute(item.Key, item.Value);
        }
    }
}
