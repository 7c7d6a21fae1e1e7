/*
 * Page whose constructor keeps the given view model and binds the page to it.
 */
using DalriFen.ViewModels;

namespace DalriFen.Paginas;

public partial class PedidoEdicaoPage : ContentPage
{
    private PedidoEdicaoViewModel vm;

    public PedidoEdicaoPage(PedidoEdicaoViewModel vm)
	{
		InitializeComponent();

		// Keeps the same instance in the field and as the binding context.
		BindingContext = this.vm = vm;
	}
}
