// Stand-in de Syncfusion.Maui.Core/ListView/DataSource: a lista com agrupamento (GroupDescriptors com KeySelector);
// a tela de texto mostra os grupos e os itens pelos modelos do XAML.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace Syncfusion.Maui.Core.Hosting
{
    public static class ServiceCollectionExtensions
    {
        public static MauiAppBuilder ConfigureSyncfusionCore(this MauiAppBuilder builder) => builder;
    }
}

namespace Syncfusion.Maui.Core
{
    internal static class Marcador
    {
    }
}

namespace Syncfusion.Maui.Core.Carousel
{
    internal static class Marcador
    {
    }
}

namespace Syncfusion.Maui.DataSource
{
    public enum LiveDataUpdateMode
    {
        Default,
        AllowDataShaping
    }

    public class GroupDescriptor
    {
        public string PropertyName { get; set; }
        public Func<object, object> KeySelector { get; set; }
    }

    public class DataSource
    {
        public LiveDataUpdateMode LiveDataUpdateMode { get; set; }
        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new();
    }
}

namespace Syncfusion.Maui.ListView
{
    public class ListViewLoadedEventArgs : EventArgs
    {
    }

    public class SfListView : View
    {
        public object SelectedItem { get; set; }
        public DataSource.DataSource DataSource { get; } = new();

        /// <summary>Não há grupos para recolher na tela de texto: ela mostra cada grupo com os seus itens.</summary>
        public void CollapseAll()
        {
        }
    }
}
