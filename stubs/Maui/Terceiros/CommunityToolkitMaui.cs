// Stand-in do CommunityToolkit.Maui (o NuGet daqui não o serve): o EventToCommandBehavior que as páginas usam
// (a tela o executa quando o evento acontece) e o UseMauiCommunityToolkit do MauiProgram.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Behaviors
{
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    internal static class Marcador
    {
    }
}

namespace CommunityToolkit.Maui.Core
{
    internal static class Marcador
    {
    }
}

namespace CommunityToolkit.Maui.Views
{
    internal static class Marcador
    {
    }
}
