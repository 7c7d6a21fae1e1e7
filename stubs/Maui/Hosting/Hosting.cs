// Stand-in do MauiApp/MauiAppBuilder do .NET MAUI: o builder é uma ServiceCollection real
// (Microsoft.Extensions.DependencyInjection); UseMauiApp registra o App como IApplication.
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui.Hosting
{
    public class MauiAppBuilder
    {
        public IServiceCollection Services { get; } = new ServiceCollection();

        /// <summary>
        /// Build only builds a provider from Services; MAUI's builder also adds configuration,
        /// logging and platform defaults.
        /// </summary>
        public MauiApp Build() => new(Services.BuildServiceProvider());
    }

    public class MauiApp
    {
        internal MauiApp(IServiceProvider services)
        {
            Services = services;
        }

        public IServiceProvider Services { get; }

        public static MauiAppBuilder CreateBuilder() => new();
    }
}

namespace Microsoft.Maui.Controls.Hosting
{
    using Microsoft.Maui.Hosting;

    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder) where TApp : class, IApplication
        {
            builder.Services.AddSingleton<IApplication, TApp>();
            return builder;
        }
    }
}
