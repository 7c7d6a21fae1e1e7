/*
 * Shows the order list, which the injected view model loads again each time the page appears and
 * when the load handler fires.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui;
using System;
using DalriFen.ViewModels;
using DalriFen.Modelos;
using DalriFen.Persistencia;

namespace DalriFen.Paginas;

public partial class PedidosListaPage : ContentPage
{
  private PedidoListaViewModel vm;

  public PedidosListaPage(PedidoListaViewModel vm)
  {
    InitializeComponent();
    BindingContext = this.vm = vm;
  }

  /// <summary>
  /// This runs on every appearance, so the list reloads after returning from another page.
  /// </summary>
  protected async override void OnAppearing()
  {
    base.OnAppearing();
    await vm.CarregaListaAsync();
  }

  /// <summary>
  /// Because this is async void, callers cannot await it.
  /// </summary>
  protected async void PageLoaded(object sender, EventArgs e)
  {
    await vm.CarregaListaAsync();
  }

}
