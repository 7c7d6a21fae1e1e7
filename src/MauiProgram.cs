/*
 * Builds the MAUI application: it sets App as the application class, enables the community
 * toolkit, Syncfusion core and barcode reader, and fills the dependency injection container.
 * Persistence classes and services are singletons, so one instance of each, with any state it
 * holds, serves the whole app. View models and pages are transient, so every resolution creates a
 * new one with fresh state. Constructor parameters, such as the client, product and order services
 * that LimpezaRestauracaoPage asks for, are filled from these registrations, so any type a page or
 * service requests must be registered here.
 */
using CommunityToolkit.Maui;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.Maui.Core.Hosting;
using ZXing.Net.Maui.Controls;
using DalriFen.Paginas;
using DalriFen.Persistencia;
using DalriFen.Persistencia.@base;
using DalriFen.Servicos;
using DalriFen.Servicos.BradatroAPI;
using DalriFen.Servicos.Configuracoes;
using DalriFen.Servicos.Geolocalizacao;
using DalriFen.Utilitarios;
using DalriFen.ViewModels;

namespace DalriFen;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        // The chained calls register the handlers for the toolkit, Syncfusion and barcode
        // controls, and XAML that uses those controls depends on them.
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .ConfigureSyncfusionCore()
            .UseBarcodeReader();

        #region Persistência
        // Singletons: o App copia os serviços em estáticos que o código lê ao lado dos injetados.
        builder.Services.AddSingleton<IDBConexao, DBConexao>();
        builder.Services.AddSingleton<IDBConfiguraBancos, DBConfiguraBancos>();
        builder.Services.AddSingleton<IConfiguracaoPersistencia, ConfiguracaoPersistencia>();
        builder.Services.AddSingleton<IConfiguracaoAPIPersistencia, ConfiguracaoAPIPersistencia>();
        builder.Services.AddSingleton<IClientePersistencia, ClientePersistencia>();
        builder.Services.AddSingleton<IProdutoPersistencia, ProdutoPersistencia>();
        builder.Services.AddSingleton<IPedidoPersistencia, PedidoPersistencia>();
        #endregion

        #region Serviços
        builder.Services.AddSingleton<IExibeMensagensServico, ExibeMensagensServico>();
        // ConfiguracaoServico and BradatroAPIServico keep the errors of their last call, and pages
        // read those errors back with ExibeErros through App; because they are singletons, the
        // instance a page reads is the same one that ran the call.
        builder.Services.AddSingleton<IConfiguracaoServico, ConfiguracaoServico>();
        builder.Services.AddSingleton<IBradatroAPIServico, BradatroAPIServico>();
        builder.Services.AddSingleton<ISincronizacaoBradatroAPIServico, SincronizacaoBradatroAPIServico>();
        builder.Services.AddSingleton<IClienteServico, ClienteServico>();
        builder.Services.AddSingleton<IProdutoServico, ProdutoServico>();
        builder.Services.AddSingleton<IPedidoServico, PedidoServico>();
        builder.Services.AddSingleton<IGeolocalizacaoServico, GeolocalizacaoServico>();
        #endregion

        #region ViewModels
        // Transient view models start fresh on each resolution, so edits are not carried over from
        // an earlier visit.
        builder.Services.AddTransient<ClientesListaViewModel>();
        builder.Services.AddTransient<ClienteEdicaoViewModel>();
        builder.Services.AddTransient<ProdutosListaViewModel>();
        builder.Services.AddTransient<ProdutoEdicaoViewmodel>();
        builder.Services.AddTransient<PedidoListaViewModel>();
        builder.Services.AddTransient<PedidoEdicaoViewModel>();
        builder.Services.AddTransient<PedidoItemEdicaoViewModel>();
        #endregion

        #region Páginas
        builder.Services.AddTransient<MainPage>();
        builder.Services.AddTransient<SincronizacaoPage>();
        builder.Services.AddTransient<ClientesListaPage>();
        builder.Services.AddTransient<ClienteEdicaoPage>();
        builder.Services.AddTransient<ProdutosListaPage>();
        builder.Services.AddTransient<ProdutoEdicaoPage>();
        builder.Services.AddTransient<PedidosListaPage>();
        builder.Services.AddTransient<PedidoEdicaoPage>();
        builder.Services.AddTransient<PedidoEdicaoPageWindows>();
        builder.Services.AddTransient<PedidoItemEdicaoPage>();
        builder.Services.AddTransient<ConfiguracaoEdicaoPage>();
        builder.Services.AddTransient<ConfiguracaoAPIEdicaoPage>();
        builder.Services.AddTransient<ConfiguracaoRegistrosSincronizacoesPage>();
        builder.Services.AddTransient<ScannerCodigoBarrasQRCodePage>();
        builder.Services.AddTransient<VendedorEdicaoPage>();
        builder.Services.AddTransient<EmpresaEdicaoPage>();
        builder.Services.AddTransient<LimpezaRestauracaoPage>();
        #endregion

        // Build makes the service collection read-only, so every registration must come before
        // this call.
        return builder.Build();
    }
}
