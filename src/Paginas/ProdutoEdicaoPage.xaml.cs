/*
 * Binds the page to its view model and has it load the full product once the page has loaded.
 */
using System;
using Microsoft.Maui.Controls;
using DalriFen.ViewModels;

namespace DalriFen.Paginas;

public partial class ProdutoEdicaoPage : ContentPage
{
    ProdutoEdicaoViewmodel viewModel;
    public ProdutoEdicaoPage(ProdutoEdicaoViewmodel vm)
    {
        InitializeComponent();
        BindingContext = viewModel = vm;

        // The load waits for the Loaded event because a constructor cannot await it.
        this.Loaded += PageLoaded;
    }

    private async void PageLoaded(object sender, EventArgs e)
    {
        await viewModel.CarregaProdutoCompletoAsync();
    }
}
