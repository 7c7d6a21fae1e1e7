// Stand-in de Microsoft.Maui.Controls (.NET MAUI): a máquina não tem o workload MAUI e o NuGet não serve o pacote.
// Só os membros que o app usa; nada de layout nem desenho: a tela de texto (TelaTexto) mostra as páginas.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using TelaTexto;

namespace Microsoft.Maui.Controls;

public class BindableObject : INotifyPropertyChanged
{
    private object bindingContext;

    public event PropertyChangedEventHandler PropertyChanged;

    public object BindingContext
    {
        get => bindingContext;
        set { bindingContext = value; OnPropertyChanged(); }
    }

    public Dispatching.IDispatcher Dispatcher => Dispatching.Dispatcher.Principal;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

public class Element : BindableObject
{
    /// <summary>XAML lido por InitializeComponent (árvore, nomes e recursos).</summary>
    internal PaginaXaml Xaml { get; set; }

    /// <summary>Lê o XAML embutido da classe, como o código gerado do MAUI faria.</summary>
    protected void InitializeComponent()
    {
        Xaml = LeitorXaml.Carrega(this);
    }
}

public class VisualElement : Element
{
    private bool carregado;

    public event EventHandler Loaded;

    /// <summary>Dispara Loaded na primeira vez que o elemento aparece.</summary>
    internal void DisparaLoaded()
    {
        // Fires at most once per element here; MAUI raises Loaded again whenever the element
        // rejoins the visual tree.
        if (carregado)
            return;
        carregado = true;
        Loaded?.Invoke(this, EventArgs.Empty);
    }
}

public class View : VisualElement
{
}

public class ContentView : View
{
}

public class Button : View
{
}

public class CollectionView : View
{
    public object SelectedItem { get; set; }
}

public class Page : VisualElement
{
    public string Title { get; set; }

    public Task DisplayAlert(string title, string message, string cancel) =>
        Tela.PerguntaAsync(new Dialogo(Dialogo.Tipos.Alerta, title, message, cancel));

    public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel) =>
        await Tela.PerguntaAsync(new Dialogo(Dialogo.Tipos.Confirmacao, title, message, cancel, accept)) == accept;

    /// <summary>
    /// The destruction button is never offered here, unlike MAUI, which shows it among the choices.
    /// </summary>
    public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons) =>
        Tela.PerguntaAsync(new Dialogo(Dialogo.Tipos.Opcoes, title, null, cancel, buttons));

    /// <summary>
    /// Placeholder, maximum length and keyboard are ignored here; MAUI applies them to the prompt's
    /// entry.
    /// </summary>
    public Task<string> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel",
        string placeholder = null, int maxLength = -1, Keyboard keyboard = null, string initialValue = "") =>
        Tela.PerguntaAsync(new Dialogo(Dialogo.Tipos.Questao, title, message, cancel, accept) { ValorInicial = initialValue });

    protected virtual void OnAppearing()
    {
    }

    internal void Aparece() => OnAppearing();
}

public class ContentPage : Page
{
}

public class Application : Element, IApplication
{
    private Page mainPage;

    public Application()
    {
        Current = this;
    }

    public static Application Current { get; private set; }

    /// <summary>Serviços do MauiApp, usados para criar as páginas (injeção pelo construtor).</summary>
    internal static IServiceProvider Servicos { get; set; }

    public Page MainPage
    {
        get => mainPage;
        set { mainPage = value; OnPropertyChanged(); }
    }

    public ApplicationModel.AppTheme UserAppTheme { get; set; }

    /// <summary>Tema em uso: o escolhido no app ou, sem escolha, o do aparelho (aqui, claro).</summary>
    public ApplicationModel.AppTheme RequestedTheme =>
        UserAppTheme == ApplicationModel.AppTheme.Unspecified ? ApplicationModel.AppTheme.Light : UserAppTheme;

    protected virtual void OnStart()
    {
    }

    internal void Inicia() => OnStart();
}

public abstract class Behavior : BindableObject
{
    internal abstract void Anexa(BindableObject bindable);
}

public abstract class Behavior<T> : Behavior where T : BindableObject
{
    protected virtual void OnAttachedTo(T bindable)
    {
    }

    protected virtual void OnDetachingFrom(T bindable)
    {
    }

    internal override void Anexa(BindableObject bindable) => OnAttachedTo((T)bindable);
}

public interface IValueConverter
{
    object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
    object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
}

public class TextChangedEventArgs : EventArgs
{
    public TextChangedEventArgs(string oldTextValue, string newTextValue)
    {
        OldTextValue = oldTextValue;
        NewTextValue = newTextValue;
    }

    public string OldTextValue { get; }
    public string NewTextValue { get; }
}

public class Command : ICommand
{
    private readonly Action<object> execute;

    public Command(Action<object> execute)
    {
        this.execute = execute;
    }

    /// <summary>O comando sempre pode executar: não há mudança a avisar.</summary>
    public event EventHandler CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter) => execute(parameter);
}

public sealed class Command<T> : Command
{
    /// <summary>
    /// A parameter of another type throws an InvalidCastException here; MAUI's Command&lt;T&gt;
    /// skips the call.
    /// </summary>
    public Command(Action<T> execute) : base(o => execute((T)o))
    {
    }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class QueryPropertyAttribute : Attribute
{
    public QueryPropertyAttribute(string name, string queryId)
    {
        Name = name;
        QueryId = queryId;
    }

    public string Name { get; }
    public string QueryId { get; }
}

public static class Routing
{
    internal static readonly Dictionary<string, Type> Rotas = new();

    public static void RegisterRoute(string route, Type type) => Rotas[route] = type;
}
