/*
 * Runs a fixed sequence of synchronization steps on the shared App.SincronizacaoServico when the
 * page loads and again on each button press. After every step the page reads the service's error
 * text and keeps the non-blank messages in listaErros. The bindable properties show the current
 * step, the busy state and whether the button is offered. A failed connection check stops the run
 * early. Otherwise the page ends with a success message, and goes back if the VoltarPagina query
 * value is true, or with the collected errors.
 */
using System.Threading.Tasks;
using Utilitarios;

namespace DalriFen.Paginas;

[QueryProperty
(
  name: nameof(VoltarPagina),
  queryId: nameof(VoltarPagina)
)]
public partial class SincronizacaoPage : ContentPage
{
    /// <summary>
    /// These back the bound properties, and each setter raises OnPropertyChanged so the view
    /// refreshes.
    /// </summary>
    private string textoEvento, textoErros;
    private bool ocupado, exibeBotao, voltarPagina;

    public string TextoEvento { get => textoEvento; set { textoEvento = value; OnPropertyChanged(); } }
    public string TextoErros { get => textoErros; set { textoErros = value; OnPropertyChanged(); } }
    public bool Ocupado { get => ocupado; set { ocupado = value; OnPropertyChanged(); } }
    public bool ExibeBotao { get => exibeBotao; set { exibeBotao = value; OnPropertyChanged(); } }
    /// <summary>
    /// This is filled from the navigation query by the QueryProperty attribute. Only a successful
    /// run reads it.
    /// </summary>
    public bool VoltarPagina { get => voltarPagina; set { voltarPagina = value; OnPropertyChanged(); } }

    /// <summary>
    /// Errors from the current run. Only AdicionaErros adds to it, so every entry is non-blank.
    /// </summary>
    List<string> listaErros = new List<string>();


    public SincronizacaoPage()
	{
		InitializeComponent();

        // The XAML bindings resolve against this page's own properties.
        BindingContext = this;

        // Roda depois de carregar a página.
        Loaded += PageLoaded;
    }
    /// <summary>
    /// This is an async void event handler. Each load starts a full synchronization.
    /// </summary>
    protected async void PageLoaded(object sender, EventArgs e)
    {
        await SincronizaAsync();
    }

    /// <summary>
    /// Executa a sincronização dos dados
    /// </summary>
    public async Task SincronizaAsync()
    {
        // The page is busy and the button hidden until one of the exits below resets both flags.
        Ocupado = true;
        ExibeBotao = false;

        TextoEvento = "";
        try
        {

            // Faz a limpeza da memória do servico
            App.SincronizacaoServico.LimpaErros();
            LimpaErros();

            TextoEvento = "Verificando status da conexão.";

            // Verifica as configurações de conexão
            if (!await App.SincronizacaoServico.Conectado())
            {
                // The service's error text replaces the status line.
                TextoEvento = App.SincronizacaoServico.ExibeErros(false, false);

                Ocupado = false;
                // On this exit the button stays hidden, unlike at the normal end or after an
                // exception.
                ExibeBotao = false;

                return;
            }

            //
            // Entidades de baixo volume de informação
            //
            TextoEvento = "Sincronizando configurações";
            // Steps run one by one in a fixed order, smaller data sets before larger ones. A
            // failing step adds its messages and the sequence goes on.
            await App.SincronizacaoServico.ConfiguracoesAsync(false);

            AdicionaErros(App.SincronizacaoServico.ExibeErros(false, false));

            TextoEvento = "Sincronizando Categorias Credito";
            await App.SincronizacaoServico.CategoriasCreditoAsync(false);

            AdicionaErros(App.SincronizacaoServico.ExibeErros(false, false));

            TextoEvento = "Sincronizando Regras Credito";
            await App.SincronizacaoServico.RegrasCreditoAsync(false);

            AdicionaErros(App.SincronizacaoServico.ExibeErros(false, false));

            TextoEvento = "Sincronizando Condiçoes Pagamento";
            await App.SincronizacaoServico.CondicoesPagamentoAsync(false);

            AdicionaErros(App.SincronizacaoServico.ExibeErros(false, false));

            TextoEvento = "Sincronizando Categorias";
            await App.SincronizacaoServico.CategoriasAsync(false);

            AdicionaErros(App.SincronizacaoServico.ExibeErros(false, false));

            TextoEvento = "Sincronizando Marcas";
            await App.SincronizacaoServico.MarcasAsync(false);

            AdicionaErros(App.SincronizacaoServico.ExibeErros(false, false));

            //
            // Entidades de médio volume de informação
            //
            TextoEvento = "Sincronizando Clientes";
            await App.SincronizacaoServico.ClientesAsync(false);

            AdicionaErros(App.SincronizacaoServico.ExibeErros(false, false));

            //
            // Entidades de alto volume de informação
            //
            TextoEvento = "Sincronizando Produtos";
            await App.SincronizacaoServico.ProdutosAsync(false);

            AdicionaErros(App.SincronizacaoServico.ExibeErros(false, false));

            TextoEvento = "Sincronizando Estoques";
            await App.SincronizacaoServico.EstoquesAsync(false);

            AdicionaErros(App.SincronizacaoServico.ExibeErros(false, false));

            TextoEvento = "Sincronizando Precos";
            await App.SincronizacaoServico.TabelasPrecosAsync(false);

            AdicionaErros(App.SincronizacaoServico.ExibeErros(false, false));

            //
            // Entidades de alto volume de informação
            //
            TextoEvento = "Sincronizando Imagens de produtos";
            await App.SincronizacaoServico.ProdutosImagensAsync(false);

            AdicionaErros(App.SincronizacaoServico.ExibeErros(false, false));

            // Success means that no step reported a non-blank error message.
            bool completouSemErros = listaErros.Count == 0;

            Ocupado = false;
            ExibeBotao = true;
            TextoEvento = "Sincronização finalizada";

            if (completouSemErros)
            {
                TextoEvento += " com sucesso.";

                // Going back happens only on success and only when the caller asked for it.
                if (VoltarPagina)
                    await Util.VoltaPagina();
            }
            else
            {
                TextoEvento += " com erros. Por favor, tente novamente.";
                TextoEvento += Environment.NewLine;
                TextoEvento += Environment.NewLine;
                // With errors "A" and "B" the text ends with the two NewLines and then "A", a
                // NewLine and "B", one message per line.
                TextoEvento += string.Join(Environment.NewLine, listaErros);
            }



        }
        catch (Exception ex)
        {
            // An exception in any step skips the remaining steps and shows a generic error with
            // the exception message.
            Ocupado = false;
            ExibeBotao = true;
            await Util.ExibeErroAsync("Erro desconhecido ao executar a sincronização." + Environment.NewLine + ex.Message, "Erro");
        }
    }
    /// <summary>
    /// Blank or null messages are ignored, so a step without errors leaves the count unchanged.
    /// </summary>
    public void AdicionaErros(string mensagem)
    {
        // Adiciona aos erros totalizados somente se não for vazio
        if (Util.StringVaziaNulaEmBranco(mensagem))
            return;

        listaErros.Add(mensagem);
    }
    public void LimpaErros()
    {
        // The list is replaced with a new empty one rather than cleared in place.
        listaErros = new List<string>();
    }

    /// <summary>
    /// Executa a sincronização dos dados
    /// </summary>
    private async void Sincronizar_Clicked(object sender, EventArgs e)
    {
        // Each press runs the whole sequence again from the connection check.
        await SincronizaAsync();
    }


}
