/*
 * Page whose XAML bindings resolve against the view model passed into its constructor.
 */
namespace DalriFen.Paginas;

public partial class PedidoEdicaoPageWindows : ContentPage
{
	public PedidoEdicaoPageWindows(ViewModels.PedidoEdicaoViewModel vm)
    {
		InitializeComponent();

        BindingContext = vm;
	}
}
