/*
 * Shows the synchronization records, reading App.RegistrosSincronizacoes again on each appearance;
 * the page binds to itself, so assigning Registros refreshes the view.
 */
using DalriFen.Modelos.Configuracoes;

namespace DalriFen.Paginas;

public partial class ConfiguracaoRegistrosSincronizacoesPage : ContentPage
{
    private RegistrosSincronizacoes registros;

    public RegistrosSincronizacoes Registros { get => registros; set { registros = value; OnPropertyChanged(); } }

    public ConfiguracaoRegistrosSincronizacoesPage()
    {
        InitializeComponent();

        BindingContext = this;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        Registros = App.RegistrosSincronizacoes;
    }
}
