/*
 * Code-behind for a flyout footer view; its constructor only loads the layout defined in the
 * matching XAML.
 */
using System.Text.Json;
using Microsoft.Maui.Layouts;
using DalriFen.Modelos.tabelasBanco.Configuracoes;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace DalriFen.Controls;

public partial class FlyoutFooter : ContentView
{
    public FlyoutFooter()
    {
        InitializeComponent();
    }
}
