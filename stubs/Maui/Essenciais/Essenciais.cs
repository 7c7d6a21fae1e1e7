// Stand-ins dos serviços do aparelho no .NET MAUI (Microsoft.Maui.Essentials não roda fora do telefone):
// respondem pelas configurações do README (MAUI_PLATAFORMA, MAUI_LOCALIZACAO, MAUI_REDE) e mostram na tela
// o que o telefone abriria (navegador, área de transferência).
using System.Globalization;
using TelaTexto;

namespace Microsoft.Maui
{
    public interface IApplication
    {
    }

    public class Keyboard
    {
        public static Keyboard Numeric { get; } = new();
    }

    public interface IWindow
    {
    }

    public interface IWindowHandler
    {
    }

    public interface IPropertyMapper<TVirtualView, TViewHandler>
    {
        void Add(string key, Action<TViewHandler, TVirtualView> action);
    }

    public class PropertyMapper<TVirtualView, TViewHandler> : IPropertyMapper<TVirtualView, TViewHandler>
    {
        private readonly Dictionary<string, Action<TViewHandler, TVirtualView>> acoes = new();

        public void Add(string key, Action<TViewHandler, TVirtualView> action) => acoes[key] = action;
    }

    public static class PropertyMapperExtensions
    {
        public static void AppendToMapping<TVirtualView, TViewHandler>(this IPropertyMapper<TVirtualView, TViewHandler> propertyMapper,
            string key, Action<TViewHandler, TVirtualView> method) => propertyMapper.Add(key, method);
    }
}

namespace Microsoft.Maui.Handlers
{
    /// <summary>Não há handlers aqui: o mapeamento só é guardado.</summary>
    public class WindowHandler
    {
        /// <summary>
        /// Mappings added here are only stored and never run, while MAUI runs them when the window
        /// handler maps the property.
        /// </summary>
        public static IPropertyMapper<IWindow, IWindowHandler> Mapper { get; } = new PropertyMapper<IWindow, IWindowHandler>();
    }
}

namespace Microsoft.Maui.Dispatching
{
    public interface IDispatcher
    {
        bool Dispatch(Action action);
    }

    /// <summary>Manda a ação para a thread de UI da tela.</summary>
    public class Dispatcher : IDispatcher
    {
        internal static Dispatcher Principal { get; } = new();

        /// <summary>
        /// With no context the action runs inline, before Dispatch returns; MAUI queues it on the
        /// UI thread.
        /// </summary>
        public bool Dispatch(Action action)
        {
            if ((Tela.ContextoAtual ?? SynchronizationContext.Current) is SynchronizationContext contexto)
                contexto.Post(_ => action(), null);
            else
                action();
            return true;
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public enum AppTheme
    {
        Unspecified,
        Light,
        Dark
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred
    }

    public static class Permissions
    {
    }

    public static class Launcher
    {
        /// <summary>
        /// Writes the URI to the screen and reports success without opening anything, while MAUI
        /// hands the URI to the app registered for it.
        /// </summary>
        public static Task<bool> OpenAsync(string uri)
        {
            Tela.Escreve($"abrir: {uri}");
            return Task.FromResult(true);
        }
    }

    public interface IBrowser
    {
        Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode);
    }

    public static class Browser
    {
        public static IBrowser Default { get; } = new Navegador();

        private sealed class Navegador : IBrowser
        {
            public Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode) => Launcher.OpenAsync(uri.AbsoluteUri);
        }
    }
}

namespace Microsoft.Maui.ApplicationModel.DataTransfer
{
    public interface IClipboard
    {
        Task SetTextAsync(string text);
    }

    public static class Clipboard
    {
        public static IClipboard Default { get; } = new AreaTransferencia();

        private sealed class AreaTransferencia : IClipboard
        {
            /// <summary>
            /// The text is only written to the screen and is not stored, while MAUI places it on
            /// the system clipboard.
            /// </summary>
            public Task SetTextAsync(string text)
            {
                Tela.Escreve($"área de transferência: {text}");
                return Task.CompletedTask;
            }
        }
    }
}

namespace Microsoft.Maui.Devices
{
    public readonly record struct DevicePlatform(string Nome)
    {
        public static DevicePlatform WinUI { get; } = new("WinUI");

        public override string ToString() => Nome;
    }

    public static class DeviceInfo
    {
        /// <summary>MAUI_PLATAFORMA (Android por padrão; WinUI).</summary>
        public static DevicePlatform Platform =>
            new(Environment.GetEnvironmentVariable("MAUI_PLATAFORMA") is { Length: > 0 } p ? p : "Android");
    }
}

namespace Microsoft.Maui.Devices.Sensors
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public enum GeolocationAccuracy
    {
        High
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
        }
    }

    public interface IGeolocation
    {
        Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken);
    }

    public static class Geolocation
    {
        public static IGeolocation Default { get; } = new Localizacao();

        /// <summary>MAUI_LOCALIZACAO="lat,lon"; sem ela o aparelho não tem localização (null).</summary>
        private sealed class Localizacao : IGeolocation
        {
            /// <summary>
            /// Ignores the accuracy, timeout and cancellation token, which MAUI applies to the
            /// device request.
            /// </summary>
            public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
            {
                var partes = Environment.GetEnvironmentVariable("MAUI_LOCALIZACAO")?.Split(',');
                return Task.FromResult(partes?.Length == 2
                    ? new Location(double.Parse(partes[0], CultureInfo.InvariantCulture), double.Parse(partes[1], CultureInfo.InvariantCulture))
                    : null);
            }
        }
    }
}

namespace Microsoft.Maui.Networking
{
    public enum NetworkAccess
    {
        None,
        Internet
    }

    public interface IConnectivity
    {
        NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static IConnectivity Current { get; } = new Rede();

        /// <summary>MAUI_REDE=nenhuma tira a internet do aparelho.</summary>
        private sealed class Rede : IConnectivity
        {
            /// <summary>
            /// MAUI reports the device's actual network state instead.
            /// </summary>
            public NetworkAccess NetworkAccess =>
                Environment.GetEnvironmentVariable("MAUI_REDE") == "nenhuma" ? NetworkAccess.None : NetworkAccess.Internet;
        }
    }
}

namespace Microsoft.Maui.Storage
{
    internal static class Marcador
    {
    }
}

namespace Microsoft.Maui.Layouts
{
    internal static class Marcador
    {
    }
}

namespace Microsoft.Maui.Controls.Xaml
{
    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message)
        {
        }
    }
}
