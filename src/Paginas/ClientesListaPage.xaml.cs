/*
 * Builds the page's XAML layout, then uses the view model passed to the constructor both as the
 * binding source and as a stored field.
 */
using Syncfusion.Maui.ListView;
using DalriFen.Modelos;
using DalriFen.ViewModels;
namespace DalriFen.Paginas;

public partial class ClientesListaPage : ContentPage
{
   ClientesListaViewModel viewModel;
    public ClientesListaPage(ClientesListaViewModel vm)
	{
        InitializeComponent();
        // The field and the bindings share one view model instance.
        BindingContext = viewModel = vm;
	}
    protected async void PageLoaded(object sender, EventArgs e)
    {
       
    }

    private void CmListaClientes_Loaded(object sender, ListViewLoadedEventArgs e)
    {

    }
}
