/*
 * Lets the user edit list preferences on a copy of App.Configuracao and saves the copy through
 * ConfiguracaoServico, showing the service's errors or a success alert.
 */
using DalriFen.Modelos.Configuracoes;
using Utilitarios;

namespace DalriFen.Paginas;

public partial class ConfiguracaoEdicaoPage : ContentPage
{
    private Configuracao configuracao;

    /// <summary>
    /// Replaced by a new copy on every appearance, so unsaved changes are lost when the page is
    /// reopened.
    /// </summary>
    public Configuracao Configuracao { get => configuracao; set { configuracao = value; OnPropertyChanged(); } }
    public List<string> OpcoesAgruparCliente { get; } = new() { "N", "C", "B" };
    public List<string> OpcoesAgruparProduto { get; } = new() { "N", "C", "M" };

    public ConfiguracaoEdicaoPage()
    {
        InitializeComponent();

        // The XAML binds to this page's own properties, including the two option lists.
        BindingContext = this;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // As regras vêm da API; aqui só se alteram as preferências das listas, numa cópia até gravar.
        Configuracao = App.Configuracao.DuplicaObjeto();
    }

    private async void EvGravar(object sender, EventArgs e)
    {
        if (!await App.ConfiguracaoServico.GravarConfiguracaoAPPAsync(Configuracao))
        {
            await Util.ExibeErroAsync(App.ConfiguracaoServico.ExibeErros(false, false), "Erro");
            return;
        }

        await App.TagUtil.ShowAlertAsync("Sucesso", "Configurações gravadas.");
    }
}
