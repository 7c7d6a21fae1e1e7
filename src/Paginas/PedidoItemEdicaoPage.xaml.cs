/*
 * Shows the item edit screen, with the injected view model kept in a field and used as the binding
 * source.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using DalriFen.ViewModels;

namespace DalriFen.Paginas;

public partial class PedidoItemEdicaoPage : ContentPage
{
    PedidoItemEdicaoViewModel vm;

    public PedidoItemEdicaoPage(PedidoItemEdicaoViewModel vm)
    {
        InitializeComponent();
        BindingContext = this.vm = vm;
    }
}
