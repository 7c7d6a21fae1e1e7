// A tela de texto: faz o papel do telefone para o stand-in do MAUI. Mostra a página atual (os elementos
// do XAML com os valores ligados) e lê comandos: menu, vai, volta, toque, digite, escolha, leia, tela, sair.
using System.Collections;
using System.Collections.Concurrent;
using System.Windows.Input;
using System.Xml.Linq;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using ZXing.Net.Maui.Controls;

namespace TelaTexto;

public sealed class Tela
{
    private static Tela atual;

    private readonly TextReader entrada;
    private readonly TextWriter saida;
    private readonly ContextoUI contexto = new();
    private readonly ConcurrentQueue<Dialogo> dialogos = new();
    private readonly List<Alvo> alvos = new();
    private readonly Dictionary<XElement, string> textosDigitados = new();
    private Application app;
    private bool fimEntrada;

    public Tela(TextReader entrada, TextWriter saida)
    {
        this.entrada = entrada;
        this.saida = saida;
    }

    private sealed record Alvo(XElement Elemento, PaginaXaml Xaml, object Contexto, IList Itens);

    private sealed record Grupo(object Key, int Count, IList Items);

    /// <summary>Thread de UI da tela que está rodando.</summary>
    internal static SynchronizationContext ContextoAtual => atual?.contexto;

    /// <summary>Escreve uma linha na tela (ou no console quando nenhuma tela está rodando).</summary>
    public static void Escreve(string texto)
    {
        var tela = atual;
        var saida = tela?.saida ?? Console.Out;
        lock (saida)
            saida.WriteLine(texto);
    }

    internal static Task<string> PerguntaAsync(Dialogo dialogo)
    {
        var tela = atual;
        if (tela == null || tela.fimEntrada)
        {
            Escreve(dialogo.Texto());
            dialogo.Responde(null);
        }
        else
            tela.dialogos.Enqueue(dialogo);
        return dialogo.Resposta.Task;
    }

    /// <summary>Cria o App pelo MauiApp, mostra o Shell, chama OnStart e lê comandos até "sair" ou o fim da entrada.</summary>
    public void Roda(MauiApp mauiApp)
    {
        atual = this;
        var anterior = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(contexto);
        try
        {
            Executa(() =>
            {
                Application.Servicos = mauiApp.Services;
                app = (Application)mauiApp.Services.GetRequiredService<IApplication>();
                (app.MainPage as Shell)?.Inicia();
            });
            if (app == null)
                return;
            Imprime();
            Executa(() => app.Inicia());
            Imprime();
            while (!fimEntrada)
            {
                var linha = Le("> ");
                if (linha == null || linha.Trim() == "sair")
                    break;
                var imprime = true;
                Executa(() =>
                {
                    try { imprime = Comando(linha.Trim()); }
                    catch (Exception erro) { Escreve($"erro: {erro.Message}"); }
                });
                if (imprime)
                    Imprime();
            }
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(anterior);
            Interlocked.CompareExchange(ref atual, null, this);
        }
    }

    private string Le(string marca)
    {
        lock (saida)
        {
            saida.Write(marca);
            saida.Flush();
        }
        var linha = entrada.ReadLine();
        fimEntrada |= linha == null;
        return linha;
    }

    /// <summary>Executa uma ação na thread de UI e espera até que nada mais esteja pendente.</summary>
    private void Executa(Action acao)
    {
        contexto.Post(_ => acao(), null);
        AguardaOcioso();
    }

    private void AguardaOcioso()
    {
        ThreadPool.GetMaxThreads(out var maximo, out _);
        ThreadPool.GetAvailableThreads(out var livres, out _);
        var ocupadasAntes = maximo - livres;
        var limite = DateTime.UtcNow.AddSeconds(120);
        var semAtividade = 0;
        while (DateTime.UtcNow < limite)
        {
            if (dialogos.TryDequeue(out var dialogo))
            {
                Escreve(dialogo.Texto());
                dialogo.Responde(fimEntrada ? null : Le("? "));
                semAtividade = 0;
                continue;
            }
            if (contexto.ExecutaUm(20, ErroNaoTratado))
            {
                semAtividade = 0;
                continue;
            }
            ThreadPool.GetAvailableThreads(out livres, out _);
            if (contexto.Pendentes > 0 || ThreadPool.PendingWorkItemCount > 0 || maximo - livres > ocupadasAntes)
                semAtividade = 0;
            else if (++semAtividade >= 5)
                return;
        }
        Escreve("(tempo esgotado esperando a tela)");
    }

    private static void ErroNaoTratado(Exception erro) => Escreve($"[exceção não tratada] {erro.GetType().Name}: {erro.Message}");

    #region Comandos

    private bool Comando(string linha)
    {
        var partes = linha.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        var argumento = partes.Length > 1 ? partes[1].Trim() : "";
        var shell = app.MainPage as Shell;
        switch (partes.FirstOrDefault())
        {
            case "menu":
                ImprimeMenu(shell);
                return false;
            case "vai":
                Vai(shell, argumento);
                break;
            case "volta":
                shell.GoToAsync("..");
                break;
            case "toque":
                Toca(ProcuraAlvo(argumento, "Button"));
                break;
            case "digite":
                var digite = argumento.Split(' ', 2);
                Digita(ProcuraAlvo(digite[0], "Entry", "Editor", "SearchBar"), digite.Length > 1 ? digite[1] : "");
                break;
            case "escolha":
                var escolha = argumento.Split(' ');
                Escolhe(ProcuraAlvo(string.Join(' ', escolha[..^1]), "Picker", "CollectionView", "SfListView"), int.Parse(escolha[^1]));
                break;
            case "leia":
                var leitor = PaginaAtual()?.Xaml?.Objetos.Values.OfType<CameraBarcodeReaderView>().FirstOrDefault();
                if (leitor == null)
                    Escreve("(esta página não lê códigos)");
                leitor?.Detecta(argumento);
                break;
            case "tela":
                break;
            case null:
                return false;
            default:
                Escreve("comandos: menu, vai <rota|n>, volta, toque <nome|n>, digite <nome|n> <texto>, escolha <nome|n> <i>, leia <texto>, tela, sair");
                return false;
        }
        return true;
    }

    private void ImprimeMenu(Shell shell)
    {
        Escreve("--- menu ---");
        foreach (var objeto in shell.Xaml.Objetos.Values.OfType<ContentView>().Where(v => v.Xaml != null))
            ImprimeArvore(objeto.Xaml.Raiz, objeto.Xaml, objeto.BindingContext ?? shell.BindingContext, false);
        var n = 0;
        foreach (var item in shell.ItensMenu)
        {
            var tab = item.Parent?.Name.LocalName == "Tab" ? item.Parent.Attribute("Title")?.Value + " › " : "";
            var rota = item.Attribute("Route")?.Value;
            Escreve($"{++n,3}. {tab}{item.Attribute("Title")?.Value ?? item.Attribute("Text")?.Value}{(rota == null ? "" : $" [{rota}]")}");
        }
    }

    private void Vai(Shell shell, string nome)
    {
        var itens = shell.ItensMenu.ToList();
        var item = int.TryParse(nome, out var n) && n >= 1 && n <= itens.Count ? itens[n - 1]
            : shell.ProcuraConteudo(nome) ?? itens.FirstOrDefault(x => x.Attribute("Text")?.Value == nome);
        if (item?.Name.LocalName == "MenuItem")
            ExecutaComando(item, shell.Xaml, shell.BindingContext, "Command", "CommandParameter");
        else if (item != null)
            shell.VaiParaConteudo(item, null);
        else
            shell.GoToAsync(nome);
    }

    private Alvo ProcuraAlvo(string nome, params string[] tipos)
    {
        var candidatos = alvos.Where(a => tipos.Contains(a.Elemento.Name.LocalName)).ToList();
        var alvo = int.TryParse(nome, out var n) && n >= 1 && n <= alvos.Count ? alvos[n - 1]
            : candidatos.FirstOrDefault(a => a.Elemento.Attribute(XName.Get("Name", LeitorXaml.NsX))?.Value == nome)
              ?? candidatos.FirstOrDefault(a => Ligacao.Texto(Valor(a, "Text")) == nome || Ligacao.Texto(Valor(a, "Title")) == nome);
        if (alvo == null || !tipos.Contains(alvo.Elemento.Name.LocalName))
            throw new ArgumentException($"{string.Join("/", tipos)} não encontrado: {nome}");
        return alvo;
    }

    private void Toca(Alvo alvo)
    {
        // IsEnabled is not checked, so a disabled button still runs its command and its Clicked
        // handler, which MAUI does not do for a disabled button.
        ExecutaComando(alvo.Elemento, alvo.Xaml, alvo.Contexto, "Command", "CommandParameter");
        DisparaEvento(alvo, "Clicked", EventArgs.Empty);
    }

    private void Digita(Alvo alvo, string texto)
    {
        var antigo = Ligacao.Texto(Valor(alvo, "Text"));
        if (!Ligacao.Escreve(alvo.Elemento.Attribute("Text")?.Value, alvo.Contexto, alvo.Elemento, alvo.Xaml, texto))
            textosDigitados[alvo.Elemento] = texto;
        // TextChanged is raised even when the text is the same, and Completed and SearchCommand
        // both follow every typing, while MAUI raises TextChanged only on a real change, Completed
        // on the return key and SearchCommand on the search button.
        var evento = new TextChangedEventArgs(antigo, texto);
        DisparaEvento(alvo, "TextChanged", evento);
        DisparaEvento(alvo, "Completed", EventArgs.Empty);
        ExecutaComando(alvo.Elemento, alvo.Xaml, alvo.Contexto, "SearchCommand", "SearchCommandParameter");
    }

    private void Escolhe(Alvo alvo, int indice)
    {
        var item = alvo.Itens[indice];
        var el = alvo.Elemento;
        if (el.Name.LocalName == "Picker")
        {
            EscreveLigacao(el, alvo, "SelectedIndex", indice);
            EscreveLigacao(el, alvo, "SelectedItem", item);
            DisparaEvento(alvo, "SelectedIndexChanged", EventArgs.Empty);
            return;
        }
        var modo = el.Attribute("SelectionMode")?.Value ?? (el.Name.LocalName == "CollectionView" ? "None" : "Single");
        if (modo == "None")
        {
            Escreve("(a seleção está desativada nesta lista: SelectionMode=None)");
            return;
        }
        if (alvo.Xaml.Objetos.TryGetValue(el, out var lista))
            lista.GetType().GetProperty("SelectedItem")?.SetValue(lista, item);
        EscreveLigacao(el, alvo, "SelectedItem", item);
        // Only SelectionChangedCommand runs for a list; a SelectionChanged handler in the
        // code-behind is not called, unlike MAUI, which raises that event on every selection.
        ExecutaComando(el, alvo.Xaml, alvo.Contexto, "SelectionChangedCommand", "SelectionChangedCommandParameter");
    }

    private static void EscreveLigacao(XElement el, Alvo alvo, string atributo, object valor) =>
        Ligacao.Escreve(el.Attribute(atributo)?.Value, alvo.Contexto, el, alvo.Xaml, valor);

    private static void ExecutaComando(XElement el, PaginaXaml xaml, object contexto, string atributo, string atributoParametro)
    {
        if (el.Attribute(atributo) == null || xaml.Avalia(el.Attribute(atributo).Value, contexto, el) is not ICommand comando)
            return;
        var parametro = el.Attribute(atributoParametro) == null ? null : xaml.Avalia(el.Attribute(atributoParametro).Value, contexto, el);
        if (comando.CanExecute(parametro))
            comando.Execute(parametro);
    }

    /// <summary>Dispara um evento do elemento: o método do code-behind e os EventToCommandBehavior com esse EventName.</summary>
    private static void DisparaEvento(Alvo alvo, string evento, EventArgs args)
    {
        var el = alvo.Elemento;
        var nomeMetodo = el.Attribute(evento)?.Value;
        if (nomeMetodo != null)
            LeitorXaml.MetodoDoCodigo(alvo.Xaml.Dono, nomeMetodo)?.Invoke(alvo.Xaml.Dono,
                new object[] { alvo.Xaml.Objetos.GetValueOrDefault(el) ?? alvo.Xaml.Dono, args });
        var comportamentos = el.Elements().Where(e => e.Name.LocalName.EndsWith(".Behaviors")).SelectMany(e => e.Elements())
            .Where(e => e.Name.LocalName == nameof(EventToCommandBehavior) && e.Attribute("EventName")?.Value == evento);
        foreach (var comportamento in comportamentos)
        {
            if (alvo.Xaml.Avalia(comportamento.Attribute("Command")?.Value, alvo.Contexto, comportamento) is not ICommand comando)
                continue;
            // An EventArgsConverter on the behavior is not read, so without a CommandParameter the
            // raw event args go to the command unconverted.
            var parametro = comportamento.Attribute("CommandParameter") is XAttribute p ? alvo.Xaml.Avalia(p.Value, alvo.Contexto, comportamento) : args;
            if (comando.CanExecute(parametro))
                comando.Execute(parametro);
        }
    }

    #endregion

    #region Impressão da página

    private Page PaginaAtual() => (app?.MainPage as Shell)?.PaginaAtual ?? app?.MainPage;

    private void Imprime()
    {
        alvos.Clear();
        var shell = app?.MainPage as Shell;
        var pagina = PaginaAtual();
        if (pagina?.Xaml == null)
            return;
        var contexto = pagina.BindingContext ?? shell?.BindingContext;
        var titulo = pagina.Xaml.Raiz.Attribute("Title") is XAttribute t
            ? Ligacao.Texto(pagina.Xaml.Avalia(t.Value, contexto, pagina.Xaml.Raiz))
            : pagina.Title;
        var rota = shell?.RotaAtual ?? pagina.GetType().Name;
        Escreve($"=== {titulo} [{rota}{(rota == pagina.GetType().Name ? "" : " → " + pagina.GetType().Name)}] ===");
        ImprimeArvore(pagina.Xaml.Raiz, pagina.Xaml, contexto, true);
    }

    private object Valor(Alvo alvo, string atributo) => Valor(alvo.Elemento, alvo.Xaml, alvo.Contexto, atributo);

    private object Valor(XElement el, PaginaXaml xaml, object contexto, string atributo)
    {
        if (atributo == "Text" && textosDigitados.TryGetValue(el, out var digitado))
            return digitado;
        var valor = el.Attribute(atributo);
        return valor == null ? null : xaml.Avalia(valor.Value, contexto, el);
    }

    private bool Visivel(XElement el, PaginaXaml xaml, object contexto) =>
        Valor(el, xaml, contexto, "IsVisible") is not (false or "False" or "false");

    private void ImprimeArvore(XElement raiz, PaginaXaml xaml, object contexto, bool numera)
    {
        foreach (var el in raiz.Elements())
        {
            var local = el.Name.LocalName;
            if (local.Contains('.'))
            {
                if (local.EndsWith(".Content") || local.EndsWith(".Footer") || local.EndsWith(".Header"))
                    ImprimeArvore(el, xaml, contexto, numera);
                continue;
            }
            if (local == "DataTemplate" || !Visivel(el, xaml, contexto))
                continue;
            if (xaml.Objetos.GetValueOrDefault(el) is ContentView { Xaml: not null } vista)
            {
                ImprimeArvore(vista.Xaml.Raiz, vista.Xaml, vista.BindingContext ?? contexto, numera);
                continue;
            }
            var texto = TextoElemento(el, xaml, contexto);
            if (texto == null)
            {
                ImprimeArvore(el, xaml, contexto, numera);
                continue;
            }
            if (texto.Length == 0)
                continue;
            var itens = local is "Picker" or "CollectionView" or "SfListView" ? Itens(el, xaml, contexto) : null;
            if (numera)
            {
                alvos.Add(new Alvo(el, xaml, contexto, itens));
                Escreve($"{alvos.Count,3}. {texto}");
            }
            else
                Escreve($"     {texto}");
            if (itens != null)
            {
                ImprimeItens(el, xaml, contexto, itens);
                ImprimeArvore(el, xaml, contexto, numera);
            }
        }
    }

    /// <summary>Linha de um elemento que a tela mostra; null para os elementos de layout.</summary>
    private string TextoElemento(XElement el, PaginaXaml xaml, object contexto)
    {
        string V(string atributo) => Ligacao.Texto(Valor(el, xaml, contexto, atributo));
        var nome = el.Attribute(XName.Get("Name", LeitorXaml.NsX))?.Value;
        var rotulo = nome == null ? "" : $" {nome}";
        switch (el.Name.LocalName)
        {
            case "Label":
                var spans = el.Descendants().Where(s => s.Name.LocalName == "Span").Select(s => V2(s, "Text"));
                return el.Attribute("Text") != null ? V("Text") : string.Concat(spans);
            case "Button":
                return $"[{V("Text")}]{rotulo}";
            case "Entry":
            case "Editor":
            case "SearchBar":
                var valor = Valor(el, xaml, contexto, "IsPassword") is "True" ? new string('*', V("Text").Length) : V("Text");
                return $"{el.Name.LocalName}{rotulo} «{V("Placeholder")}»: {valor}";
            case "Picker":
                var opcoes = Itens(el, xaml, contexto);
                var escolhido = Valor(el, xaml, contexto, "SelectedItem");
                if (!opcoes.Contains(escolhido) && Valor(el, xaml, contexto, "SelectedIndex") is int indice && indice >= 0 && indice < opcoes.Count)
                    escolhido = opcoes[indice];
                return $"Picker{rotulo} «{V("Title")}»: {TextoItem(el, xaml, escolhido)}";
            case "DatePicker":
                return $"data: {V("Date")}";
            case "CheckBox":
                return $"[{(Valor(el, xaml, contexto, "IsChecked") is true ? "x" : " ")}]";
            case "ActivityIndicator":
                return Valor(el, xaml, contexto, "IsRunning") is true ? "(ocupado...)" : "";
            case "Image":
                return $"[imagem: {V("Source")}]";
            case "CollectionView":
            case "SfListView":
                return $"lista{rotulo}";
            case "CameraBarcodeReaderView":
                return "[câmera: leitor de código (comando leia)]";
            default:
                return null;
        }

        string V2(XElement s, string atributo) => Ligacao.Texto(Valor(s, xaml, contexto, atributo));
    }

    private static IList Itens(XElement el, PaginaXaml xaml, object contexto)
    {
        var origem = el.Attribute("ItemsSource") == null ? null : xaml.Avalia(el.Attribute("ItemsSource").Value, contexto, el) as IEnumerable;
        return origem?.Cast<object>().ToList() ?? new List<object>();
    }

    private void ImprimeItens(XElement el, PaginaXaml xaml, object contexto, IList itens)
    {
        if (itens.Count == 0)
        {
            var vazio = Ligacao.Texto(Valor(el, xaml, contexto, "EmptyView"));
            Escreve($"       ({(vazio.Length > 0 ? vazio : "nenhum item")})");
        }
        var grupos = Agrupa(xaml.Objetos.GetValueOrDefault(el), itens);
        var indice = 0;
        var ordenados = new List<object>();
        foreach (var grupo in grupos)
        {
            if (grupo.Key != null)
            {
                var cabecalho = TextoModelo(el, "GroupHeaderTemplate", xaml, grupo);
                Escreve($"       ▸ {(cabecalho.Length > 0 ? cabecalho : Ligacao.Texto(grupo.Key))} ({grupo.Count})");
            }
            foreach (var item in grupo.Items)
            {
                ordenados.Add(item);
                Escreve($"       {indice++}) {TextoItem(el, xaml, item)}");
            }
        }
        if (itens.Count == ordenados.Count)
            for (var i = 0; i < ordenados.Count; i++)
                itens[i] = ordenados[i];
    }

    /// <summary>Grupos do SfListView (DataSource.GroupDescriptors), ou um grupo só.</summary>
    private static List<Grupo> Agrupa(object lista, IList itens)
    {
        var fonte = lista?.GetType().GetProperty("DataSource")?.GetValue(lista);
        var descritor = (fonte?.GetType().GetProperty("GroupDescriptors")?.GetValue(fonte) as IEnumerable)?.Cast<object>().FirstOrDefault();
        if (descritor == null)
            return new List<Grupo> { new(null, itens.Count, itens) };
        var seletor = descritor.GetType().GetProperty("KeySelector")?.GetValue(descritor) as Func<object, object>;
        var propriedade = descritor.GetType().GetProperty("PropertyName")?.GetValue(descritor) as string;
        return itens.Cast<object>()
            .GroupBy(i => seletor != null ? seletor(i) : Ligacao.LeCaminho(i, propriedade))
            .Select(g => new Grupo(g.Key, g.Count(), g.ToList()))
            .ToList();
    }

    private string TextoItem(XElement el, PaginaXaml xaml, object item)
    {
        if (item == null)
            return "";
        if (el.Name.LocalName == "Picker")
            return el.Attribute("ItemDisplayBinding") is XAttribute exibicao
                ? Ligacao.Texto(xaml.Avalia(exibicao.Value, item, el))
                : Ligacao.Texto(item);
        var texto = TextoModelo(el, "ItemTemplate", xaml, item);
        return texto.Length > 0 ? texto : "(modelo vazio)";
    }

    /// <summary>Textos dos elementos de um DataTemplate (ItemTemplate, GroupHeaderTemplate) ligados ao item.</summary>
    private string TextoModelo(XElement el, string modelo, PaginaXaml xaml, object item)
    {
        var template = el.Elements().FirstOrDefault(e => e.Name.LocalName.EndsWith("." + modelo))?.Elements().FirstOrDefault();
        var textos = new List<string>();
        void Coleta(XElement e)
        {
            if (e.Name.LocalName.Contains('.') || !Visivel(e, xaml, item))
                return;
            var texto = TextoElemento(e, xaml, item);
            if (texto == null)
                foreach (var filho in e.Elements())
                    Coleta(filho);
            else if (texto.Length > 0)
                textos.Add(texto);
        }
        if (template != null)
            Coleta(template);
        return string.Join(" | ", textos);
    }

    #endregion
}
