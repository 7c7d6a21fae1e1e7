/*
 * MAUI product list page that takes its view model in the constructor and uses it as the binding
 * source for the XAML controls.
 */
using Microsoft.Maui.Controls;
using Syncfusion.Maui.DataSource;
using System;
using System.Runtime.CompilerServices;
using DalriFen.ViewModels;
using static Microsoft.Maui.Controls.Button;

namespace DalriFen.Paginas;

public partial class ProdutosListaPage : ContentPage
{
    private ProdutosListaViewModel viewModel;
    private Int32 cc = 0;

    public ProdutosListaPage(ProdutosListaViewModel vm)
    {
        InitializeComponent();

        // Runs after InitializeComponent, so the controls exist before they receive the view
        // model.
        BindingContext = viewModel = vm;        
    }
}
