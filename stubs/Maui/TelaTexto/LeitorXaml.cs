// Leitor de XAML do stand-in do MAUI: lê o XAML embutido de uma classe (x:Class) com System.Xml.Linq,
// confere as {StaticResource}, cria os elementos com x:Name cujo tipo existe e liga os eventos da raiz.
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TelaTexto;

/// <summary>XAML carregado de um elemento: árvore, objetos criados e recursos.</summary>
public sealed class PaginaXaml
{
    internal XElement Raiz { get; init; }
    internal Element Dono { get; init; }
    internal Dictionary<string, object> Nomes { get; } = new();
    internal Dictionary<XElement, object> Objetos { get; } = new();
    internal Dictionary<string, object> Recursos { get; } = new();

    internal object Recurso(string chave)
    {
        if (Recursos.TryGetValue(chave, out var valor))
            return valor;
        var app = Application.Current?.Xaml;
        return app != null && app != this && app.Recursos.TryGetValue(chave, out valor) ? valor : null;
    }

    internal bool TemRecurso(string chave) => Recursos.ContainsKey(chave) ||
        (Application.Current?.Xaml?.Recursos.ContainsKey(chave) ?? false);

    /// <summary>Valor de um atributo (literal ou extensão de marcação) no contexto dado.</summary>
    internal object Avalia(string texto, object contexto, XElement elemento) => Ligacao.Avalia(texto, contexto, elemento, this);
}

internal static class LeitorXaml
{
    internal const string NsMaui = "http://schemas.microsoft.com/dotnet/2021/maui";
    internal const string NsX = "http://schemas.microsoft.com/winfx/2009/xaml";
    private const string NsToolkit = "http://schemas.microsoft.com/dotnet/2022/maui/toolkit";

    private static readonly Dictionary<Assembly, Dictionary<string, (string Caminho, XDocument Doc)>> documentos = new();

    public static PaginaXaml Carrega(Element dono)
    {
        var tipo = dono.GetType();
        var todos = Documentos(tipo.Assembly);
        var (caminho, doc) = todos.Values.FirstOrDefault(d => d.Doc.Root.Attribute(XName.Get("Class", NsX))?.Value == tipo.FullName);
        if (doc == null)
            throw new XamlParseException($"XAML de {tipo.FullName} não encontrado.");

        var xaml = new PaginaXaml { Raiz = doc.Root, Dono = dono };
        // Only Resources sections directly under the root are loaded, so a key defined in a nested
        // element's Resources fails the check below, although MAUI would find it.
        foreach (var recursos in xaml.Raiz.Elements().Where(e => e.Name.LocalName.EndsWith(".Resources")))
            CarregaRecursos(xaml, recursos, caminho, tipo.Assembly);
        ConfereRecursosEstaticos(xaml, caminho);
        CriaObjetos(xaml, xaml.Raiz);
        LigaEventos(dono, xaml.Raiz, dono);
        return xaml;
    }

    private static Dictionary<string, (string Caminho, XDocument Doc)> Documentos(Assembly assembly)
    {
        lock (documentos)
        {
            if (!documentos.TryGetValue(assembly, out var lista))
            {
                lista = new();
                foreach (var nome in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml")))
                {
                    using var stream = assembly.GetManifestResourceStream(nome);
                    lista[nome.Replace('\\', '/')] = (nome.Replace('\\', '/'), XDocument.Load(stream, LoadOptions.SetLineInfo));
                }
                documentos[assembly] = lista;
            }
            return lista;
        }
    }

    private static void CarregaRecursos(PaginaXaml xaml, XElement recursos, string caminho, Assembly assembly)
    {
        foreach (var item in recursos.Elements())
        {
            if (item.Name.LocalName == "ResourceDictionary" && item.Attribute("Source") == null)
            {
                CarregaRecursos(xaml, item, caminho, assembly);
                continue;
            }
            if (item.Name.LocalName == "ResourceDictionary.MergedDictionaries")
            {
                foreach (var dicionario in item.Elements())
                {
                    var origem = Path.GetFullPath(Path.Combine("/" + Path.GetDirectoryName(caminho), dicionario.Attribute("Source").Value))[1..];
                    if (!Documentos(assembly).TryGetValue(origem, out var mesclado))
                        throw new XamlParseException($"ResourceDictionary {origem} não encontrado.");
                    CarregaRecursos(xaml, mesclado.Doc.Root, origem, assembly);
                }
                continue;
            }
            var chave = item.Attribute(XName.Get("Key", NsX))?.Value;
            // Items without x:Key, such as implicit styles, are dropped here, while MAUI applies
            // implicit styles to every matching control.
            if (chave == null)
                continue;
            var tipo = ResolveTipo(item.Name, assembly);
            // Resources of Element types, or of types without a parameterless constructor, stay as
            // XML or text here instead of becoming objects.
            xaml.Recursos[chave] = tipo != null && tipo.GetConstructor(Type.EmptyTypes) != null && !typeof(Element).IsAssignableFrom(tipo)
                ? Activator.CreateInstance(tipo)
                : item.Elements().Any() ? item : item.Value;
        }
    }

    /// <summary>Como o MAUI, falha quando uma {StaticResource} nomeia uma chave que não existe.</summary>
    private static void ConfereRecursosEstaticos(PaginaXaml xaml, string caminho)
    {
        foreach (var atributo in xaml.Raiz.DescendantsAndSelf().Attributes())
        {
            var inicio = atributo.Value.IndexOf("{StaticResource ", StringComparison.Ordinal);
            while (inicio >= 0)
            {
                var chave = atributo.Value[(inicio + 16)..].Split('}', ',')[0].Trim();
                if (!xaml.TemRecurso(chave))
                {
                    var linha = (IXmlLineInfo)atributo.Parent;
                    throw new XamlParseException($"{caminho} {linha.LineNumber}:{linha.LinePosition}: StaticResource não encontrado para a chave {chave}");
                }
                inicio = atributo.Value.IndexOf("{StaticResource ", inicio + 1, StringComparison.Ordinal);
            }
        }
    }

    private static void CriaObjetos(PaginaXaml xaml, XElement elemento)
    {
        foreach (var filho in elemento.Elements())
        {
            var local = filho.Name.LocalName;
            if (local == "DataTemplate" || local.EndsWith(".Resources") || local.EndsWith("Template"))
                continue;
            if (local.EndsWith(".Behaviors"))
            {
                // Behaviors attach only when the object of the parent element was created, unlike
                // MAUI, which attaches every declared behavior.
                if (xaml.Objetos.TryGetValue(elemento, out var dono) && dono is BindableObject anexado)
                    foreach (var comportamento in filho.Elements())
                    {
                        var tipoComportamento = ResolveTipo(comportamento.Name, xaml.Dono.GetType().Assembly);
                        if (tipoComportamento == null)
                            continue;
                        var objeto = (Behavior)Activator.CreateInstance(tipoComportamento);
                        xaml.Objetos[comportamento] = objeto;
                        objeto.Anexa(anexado);
                    }
                continue;
            }
            var nome = filho.Attribute(XName.Get("Name", NsX))?.Value;
            var tipo = local.Contains('.') ? null : ResolveTipo(filho.Name, xaml.Dono.GetType().Assembly);
            var personalizado = tipo != null && typeof(ContentView).IsAssignableFrom(tipo) && tipo.Assembly != typeof(Element).Assembly;
            // Only elements with x:Name, and custom ContentView types outside the controls
            // assembly, are created, and events are hooked only on those and on the root; MAUI
            // builds and wires the whole tree, so an event on an unnamed element is never
            // connected here.
            if (tipo != null && (nome != null || personalizado) && tipo.GetConstructor(Type.EmptyTypes) != null)
            {
                var objeto = Activator.CreateInstance(tipo);
                // Attributes holding markup extensions, such as bindings, are not applied to the
                // created objects.
                foreach (var atributo in filho.Attributes().Where(a => !a.IsNamespaceDeclaration && !a.Value.StartsWith('{')))
                {
                    var propriedade = tipo.GetProperty(atributo.Name.LocalName);
                    if (propriedade?.CanWrite == true)
                        propriedade.SetValue(objeto, Ligacao.Converte(atributo.Value, propriedade.PropertyType));
                }
                LigaEventos(objeto, filho, xaml.Dono);
                xaml.Objetos[filho] = objeto;
                if (nome != null)
                    xaml.Nomes[nome] = objeto;
            }
            CriaObjetos(xaml, filho);
        }
    }

    /// <summary>Liga os atributos de evento (ex.: Loaded="PageLoaded") ao método do code-behind.</summary>
    private static void LigaEventos(object objeto, XElement elemento, object codigo)
    {
        foreach (var atributo in elemento.Attributes())
        {
            var evento = objeto.GetType().GetEvent(atributo.Name.LocalName);
            var metodo = evento == null ? null : MetodoDoCodigo(codigo, atributo.Value);
            if (metodo != null)
                evento.AddEventHandler(objeto, Delegate.CreateDelegate(evento.EventHandlerType, codigo, metodo));
        }
    }

    internal static MethodInfo MetodoDoCodigo(object codigo, string nome) =>
        codigo.GetType().GetMethod(nome, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    /// <summary>Tipo .NET de um elemento XAML (xmlns do MAUI, do toolkit ou clr-namespace).</summary>
    internal static Type ResolveTipo(XName nome, Assembly assemblyXaml)
    {
        var ns = nome.NamespaceName;
        string nomeCompleto;
        // Of the toolkit xmlns, only the Behaviors namespace is mapped here, so its converters or
        // views do not resolve.
        if (ns == NsMaui)
            nomeCompleto = "Microsoft.Maui.Controls." + nome.LocalName;
        else if (ns == NsToolkit)
            nomeCompleto = "CommunityToolkit.Maui.Behaviors." + nome.LocalName;
        else if (ns.StartsWith("clr-namespace:"))
            nomeCompleto = ns[14..].Split(';')[0] + "." + nome.LocalName;
        else
            return null;
        return Assemblies(assemblyXaml).Select(a => a.GetType(nomeCompleto)).FirstOrDefault(t => t != null);
    }

    private static IEnumerable<Assembly> Assemblies(Assembly assemblyXaml)
    {
        yield return assemblyXaml;
        yield return typeof(Element).Assembly;
        foreach (var referencia in assemblyXaml.GetReferencedAssemblies())
            yield return Assembly.Load(referencia);
    }
}
