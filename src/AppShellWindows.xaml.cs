/*
 * Sets up the app's Shell on Windows: it maps route names to page types and exposes a command that
 * opens a URL. The constructor loads the XAML, fills the `Routes` dictionary and registers every
 * entry with Shell routing. It then sets the shell as its own binding context, so XAML bindings
 * resolve against these members.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;

namespace DalriFen
{
    public partial class AppShellWindows : Shell
    {
        // comando do menu de ajuda (abre o link)
        public ICommand HelpCommand =>
            new Command<string>(async (url) => await Launcher.OpenAsync(url));

        /// <summary>
        /// Name-to-page map, filled once in the constructor and kept readable afterwards. Keys must
        /// be unique, because `Dictionary.Add` throws `ArgumentException` on a repeated key, which
        /// would abort the shell's construction.
        /// </summary>
        public Dictionary<string, Type> Routes { get; private set; } = new();

        public AppShellWindows()
        {
            InitializeComponent();
            // Routes are registered during construction, so they are available for navigation as
            // soon as the shell exists.
            RegisterRoutes();
            // DataContext do próprio shell p/ {Binding HelpCommand}
            BindingContext = this;
        }

        private void RegisterRoutes()
        {
            Routes.Add("MainPage", typeof(MainPage));
            Routes.Add("SincronizacaoPage", typeof(DalriFen.Paginas.SincronizacaoPage));
            Routes.Add("LimpezaRestauracaoPage", typeof(DalriFen.Paginas.LimpezaRestauracaoPage));
            Routes.Add("ConfiguracaoEdicaoPage", typeof(DalriFen.Paginas.ConfiguracaoEdicaoPage));
            Routes.Add("ConfiguracaoAPIEdicaoPage", typeof(DalriFen.Paginas.ConfiguracaoAPIEdicaoPage));
            Routes.Add("ConfiguracaoRegistrosSincronizacoesPage", typeof(DalriFen.Paginas.ConfiguracaoRegistrosSincronizacoesPage));
            Routes.Add("ScannerCodigoBarrasQRCodePage", typeof(DalriFen.Paginas.ScannerCodigoBarrasQRCodePage));
            Routes.Add("ClienteEdicaoPage", typeof(DalriFen.Paginas.ClienteEdicaoPage));
            Routes.Add("ClientesListaPage", typeof(DalriFen.Paginas.ClientesListaPage));

            // Three names point to `PedidoEdicaoPageWindows`, so navigating with any of them opens
            // the same Windows order edit page.
            Routes.Add("PedidoEdicaoPageWindows", typeof(DalriFen.Paginas.PedidoEdicaoPageWindows));
            Routes.Add("Pedidos/Edicao", typeof(DalriFen.Paginas.PedidoEdicaoPageWindows));
            Routes.Add("PedidoEdicaoPage", typeof(DalriFen.Paginas.PedidoEdicaoPageWindows));

            Routes.Add("PedidosListaPage", typeof(DalriFen.Paginas.PedidosListaPage));
            Routes.Add("PedidoItemEdicaoPage", typeof(DalriFen.Paginas.PedidoItemEdicaoPage));
            Routes.Add("ProdutoEdicaoPage", typeof(DalriFen.Paginas.ProdutoEdicaoPage));
            Routes.Add("ProdutosListaPage", typeof(DalriFen.Paginas.ProdutosListaPage));
            Routes.Add("VendedorEdicaoPage", typeof(DalriFen.Paginas.VendedorEdicaoPage));
            Routes.Add("EmpresaEdicaoPage", typeof(DalriFen.Paginas.EmpresaEdicaoPage));

            // Each entry becomes a Shell route, and a navigation string must match a key exactly.
            foreach (var r in Routes)
            {
                Routing.RegisterRoute(r.Key, r.Value);
            }
        }
    }
}
