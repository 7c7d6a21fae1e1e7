/*
 * Binds the page to itself and reloads App.Empresa on every appearance, showing the shared object
 * rather than a copy.
 */
using DalriFen.Modelos.Configuracoes;

namespace DalriFen.Paginas;

public partial class EmpresaEdicaoPage : ContentPage
{
    private Empresa empresa;

    public Empresa Empresa { get => empresa; set { empresa = value; OnPropertyChanged(); } }

    public EmpresaEdicaoPage()
    {
        InitializeComponent();

        BindingContext = this;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        Empresa = App.Empresa;
    }
}
