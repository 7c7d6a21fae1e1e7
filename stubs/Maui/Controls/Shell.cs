// Stand-in do Shell do .NET MAUI: rotas, pilha de páginas, parâmetros de navegação ([QueryProperty]).
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Extensions.DependencyInjection;
using TelaTexto;

namespace Microsoft.Maui.Controls;

public class ShellNavigationState
{
    public ShellNavigationState(string location)
    {
        Rota = location;
    }

    internal string Rota { get; }

    public static implicit operator ShellNavigationState(string location) => new(location);
}

public class Shell : Page
{
    private readonly Dictionary<XElement, Page> paginasConteudo = new();
    private readonly List<(Page Pagina, string Rota)> pilha = new();

    public static Shell Current => Application.Current?.MainPage as Shell;

    internal Page PaginaAtual => pilha.Count == 0 ? null : pilha[^1].Pagina;

    internal string RotaAtual => pilha.Count == 0 ? null : pilha[^1].Rota;

    /// <summary>ShellContent e MenuItem do XAML, na ordem do flyout.</summary>
    internal IEnumerable<XElement> ItensMenu => Xaml.Raiz.Descendants()
        .Where(x => x.Name.LocalName is "ShellContent" or "MenuItem");

    /// <summary>
    /// Navigation runs synchronously here, with no animation, and the returned task is already
    /// complete; in MAUI the task completes only when navigation finishes.
    /// </summary>
    public Task GoToAsync(ShellNavigationState state) => GoToAsync(state, null);

    public Task GoToAsync(ShellNavigationState state, IDictionary<string, object> parameters)
    {
        Navega(state.Rota, parameters);
        return Task.CompletedTask;
    }

    /// <summary>Mostra o primeiro ShellContent, como o Shell faz ao abrir.</summary>
    internal void Inicia() => VaiParaConteudo(ItensMenu.First(x => x.Name.LocalName == "ShellContent"), null);

    internal void VaiParaConteudo(XElement conteudo, IDictionary<string, object> parametros)
    {
        var anterior = PaginaAtual;
        if (!paginasConteudo.TryGetValue(conteudo, out var pagina))
        {
            pagina = CriaPagina((Type)Xaml.Avalia(conteudo.Attribute("ContentTemplate")?.Value, this, conteudo));
            pagina.Title ??= conteudo.Attribute("Title")?.Value;
            paginasConteudo[conteudo] = pagina;
        }
        pilha.Clear();
        pilha.Add((pagina, conteudo.Attribute("Route")?.Value ?? pagina.GetType().Name));
        Mostra(anterior, parametros);
    }

    /// <summary>Procura um ShellContent pela rota, pelo título ou pelo nome do tipo da página (ou o primeiro de um Tab).</summary>
    internal XElement ProcuraConteudo(string nome) => ItensMenu.FirstOrDefault(x => x.Name.LocalName == "ShellContent" &&
        (x.Attribute("Route")?.Value == nome || x.Attribute("Title")?.Value == nome ||
         x.Attribute("ContentTemplate")?.Value.Split(':', ' ', '}').Contains(nome) == true ||
         x.Parent.Attribute("Route")?.Value == nome));

    private void Navega(string rota, IDictionary<string, object> parametros)
    {
        var partes = rota.Split('?', 2);
        var caminho = partes[0];
        var valores = new Dictionary<string, object>();
        if (partes.Length > 1)
        {
            foreach (var par in partes[1].Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = par.Split('=', 2);
                valores[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv.Length > 1 ? kv[1] : "");
            }
        }
        foreach (var par in parametros ?? new Dictionary<string, object>())
            valores[par.Key] = par.Value;

        var anterior = PaginaAtual;
        if (caminho.StartsWith("//"))
        {
            var segmentos = caminho[2..].Split('/', StringSplitOptions.RemoveEmptyEntries);
            var conteudo = ProcuraConteudo(segmentos[0])
                ?? throw new ArgumentException($"Rota desconhecida: {segmentos[0]}");
            if (segmentos.Length == 1)
            {
                VaiParaConteudo(conteudo, valores);
                return;
            }
            VaiParaConteudo(conteudo, null);
            anterior = PaginaAtual;
            Empilha(segmentos.Skip(1));
        }
        else
        {
            while (caminho == ".." || caminho.StartsWith("../"))
            {
                if (pilha.Count > 1)
                    pilha.RemoveAt(pilha.Count - 1);
                caminho = caminho.Length > 2 ? caminho[3..] : "";
            }
            var segmentos = caminho.Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
            if (segmentos.Count > 1 && segmentos[0] == RotaAtual)
                segmentos.RemoveAt(0);
            // A single segment is also matched by Title or by the page type name here, while MAUI
            // Shell navigates by route only.
            if (segmentos.Count == 1 && !Routing.Rotas.ContainsKey(segmentos[0]) && ProcuraConteudo(segmentos[0]) is XElement conteudo)
            {
                VaiParaConteudo(conteudo, valores);
                return;
            }
            Empilha(segmentos);
        }
        Mostra(anterior, valores);
    }

    private void Empilha(IEnumerable<string> segmentos)
    {
        foreach (var segmento in segmentos)
        {
            if (!Routing.Rotas.TryGetValue(segmento, out var tipo))
                throw new ArgumentException($"Rota desconhecida: {segmento}");
            pilha.Add((CriaPagina(tipo), segmento));
        }
    }

    private static Page CriaPagina(Type tipo) =>
        (Page)ActivatorUtilities.GetServiceOrCreateInstance(Application.Servicos, tipo);

    /// <summary>Aplica os parâmetros à página nova (e ao seu BindingContext) e dispara Appearing/Loaded.</summary>
    private void Mostra(Page anterior, IDictionary<string, object> valores)
    {
        var pagina = PaginaAtual;
        if (valores?.Count > 0)
        {
            AplicaParametros(pagina, valores);
            if (pagina.BindingContext != null && pagina.BindingContext != pagina)
                AplicaParametros(pagina.BindingContext, valores);
        }
        if (anterior == pagina)
            return;
        Tela.Escreve($"-> {RotaAtual}");
        pagina.Aparece();
        pagina.DisparaLoaded();
        foreach (var objeto in pagina.Xaml?.Objetos.Values ?? Enumerable.Empty<object>())
            (objeto as VisualElement)?.DisparaLoaded();
    }

    /// <summary>
    /// Only [QueryProperty] attributes are applied here; MAUI also calls ApplyQueryAttributes on a
    /// page or BindingContext that implements IQueryAttributable.
    /// </summary>
    private static void AplicaParametros(object alvo, IDictionary<string, object> valores)
    {
        foreach (var atributo in alvo.GetType().GetCustomAttributes<QueryPropertyAttribute>(true))
        {
            if (!valores.TryGetValue(atributo.QueryId, out var valor))
                continue;
            var propriedade = alvo.GetType().GetProperty(atributo.Name);
            propriedade.SetValue(alvo, Ligacao.Converte(valor, propriedade.PropertyType));
        }
    }
}
