// Extensões de marcação do XAML no stand-in do MAUI: {Binding}, {StaticResource}, {DynamicResource},
// {AppThemeBinding}, {x:Reference}, {x:Static} e {DataTemplate}, avaliadas quando a tela mostra a página.
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Maui.Controls;

namespace TelaTexto;

internal sealed class Marcacao
{
    public string Nome;
    public string Posicional;
    public readonly Dictionary<string, string> Argumentos = new();

    public string this[string chave] => Argumentos.GetValueOrDefault(chave);

    /// <summary>Lê "{Nome arg, Chave=Valor, ...}"; null quando o texto é literal.</summary>
    public static Marcacao Analisa(string texto)
    {
        texto = texto?.Trim();
        if (string.IsNullOrEmpty(texto) || texto[0] != '{' || texto.StartsWith("{}"))
            return null;
        var corpo = texto[1..^1].Trim();
        var fim = corpo.IndexOfAny(new[] { ' ', ',' });
        var marcacao = new Marcacao { Nome = fim < 0 ? corpo : corpo[..fim] };
        if (fim < 0)
            return marcacao;
        foreach (var parte in Divide(corpo[fim..]))
        {
            var igual = IndiceIgual(parte);
            if (igual < 0)
                marcacao.Posicional = SemAspas(parte);
            else
                marcacao.Argumentos[parte[..igual].Trim()] = SemAspas(parte[(igual + 1)..]);
        }
        return marcacao;
    }

    private static IEnumerable<string> Divide(string texto)
    {
        int profundidade = 0, inicio = 0;
        var aspas = false;
        for (var i = 0; i < texto.Length; i++)
        {
            var c = texto[i];
            if (c == '\'')
                aspas = !aspas;
            else if (!aspas && c == '{')
                profundidade++;
            else if (!aspas && c == '}')
                profundidade--;
            else if (!aspas && profundidade == 0 && c == ',')
            {
                if (texto[inicio..i].Trim().Length > 0)
                    yield return texto[inicio..i].Trim();
                inicio = i + 1;
            }
        }
        if (texto[inicio..].Trim().Length > 0)
            yield return texto[inicio..].Trim();
    }

    private static int IndiceIgual(string parte)
    {
        var chave = parte.IndexOf('{');
        var igual = parte.IndexOf('=');
        return chave >= 0 && chave < igual ? -1 : igual;
    }

    private static string SemAspas(string valor)
    {
        valor = valor.Trim();
        return valor.Length > 1 && valor[0] == '\'' && valor[^1] == '\'' ? valor[1..^1] : valor;
    }
}

internal static class Ligacao
{
    public static object Avalia(string texto, object contexto, XElement elemento, PaginaXaml xaml)
    {
        var marcacao = Marcacao.Analisa(texto);
        // Text escaped with "{}" comes back whole, still carrying its "{}" prefix, while XAML
        // drops that escape prefix.
        if (marcacao == null)
            return texto;
        switch (marcacao.Nome)
        {
            case "Binding":
                var origem = marcacao["Source"] != null ? Avalia(marcacao["Source"], contexto, elemento, xaml) : contexto;
                var valor = LeCaminho(origem, marcacao.Posicional ?? marcacao["Path"]);
                // The converter receives typeof(object) as its target type, where MAUI passes the
                // type of the target property; Mode, FallbackValue and TargetNullValue are not
                // read here at all.
                if (marcacao["Converter"] != null && Avalia(marcacao["Converter"], contexto, elemento, xaml) is IValueConverter conversor)
                    valor = conversor.Convert(valor, typeof(object), marcacao["ConverterParameter"], CultureInfo.CurrentCulture);
                return marcacao["StringFormat"] is string formato && valor != null
                    ? string.Format(CultureInfo.CurrentCulture, formato, valor)
                    : valor;
            case "StaticResource":
            // DynamicResource is read the same way as StaticResource, once, so a later change to
            // the resource does not reach the element, unlike MAUI, which updates it.
            case "DynamicResource":
                return xaml.Recurso(marcacao.Posicional);
            case "AppThemeBinding":
                // Only UserAppTheme is checked, so an unset user theme gives Light even on a dark
                // system, while MAUI then follows the system theme.
                var escuro = Application.Current?.UserAppTheme == Microsoft.Maui.ApplicationModel.AppTheme.Dark;
                return Avalia(marcacao[escuro ? "Dark" : "Light"] ?? marcacao["Default"], contexto, elemento, xaml);
            case "x:Reference":
                return xaml.Nomes.GetValueOrDefault(marcacao.Posicional ?? marcacao["Name"]);
            case "x:Static":
                var partes = marcacao.Posicional.Split(':');
                var tipoMembro = TipoDoPrefixo(elemento, partes[0], partes[1][..partes[1].LastIndexOf('.')], xaml);
                var membro = partes[1][(partes[1].LastIndexOf('.') + 1)..];
                return (object)tipoMembro.GetProperty(membro)?.GetValue(null) ?? tipoMembro.GetField(membro)?.GetValue(null);
            case "DataTemplate":
                var tipo = marcacao.Posicional.Split(':');
                // {DataTemplate} gives the resolved Type here, not a DataTemplate object as MAUI
                // does.
                return TipoDoPrefixo(elemento, tipo[0], tipo[1], xaml);
            default:
                return texto;
        }
    }

    private static Type TipoDoPrefixo(XElement elemento, string prefixo, string nome, PaginaXaml xaml)
    {
        var ns = elemento.GetNamespaceOfPrefix(prefixo)?.NamespaceName;
        if (ns == "clr-namespace:System;assembly=netstandard")
            return typeof(object).Assembly.GetType("System." + nome);
        return LeitorXaml.ResolveTipo(XName.Get(nome, ns), xaml.Dono.GetType().Assembly);
    }

    public static object LeCaminho(object objeto, string caminho)
    {
        if (string.IsNullOrEmpty(caminho) || caminho == ".")
            return objeto;
        foreach (var parte in caminho.Split('.'))
        {
            if (objeto == null)
                return null;
            // Each dot-separated part is looked up only as a public property name, so indexer
            // paths such as Items[0], which MAUI bindings accept, give null here.
            objeto = objeto.GetType().GetProperty(parte.Trim())?.GetValue(objeto);
        }
        return objeto;
    }

    /// <summary>Escreve no alvo de um {Binding} (ligação de duas vias), convertendo o valor para o tipo da propriedade.</summary>
    public static bool Escreve(string texto, object contexto, XElement elemento, PaginaXaml xaml, object valor)
    {
        var marcacao = Marcacao.Analisa(texto);
        if (marcacao?.Nome != "Binding")
            return false;
        var objeto = marcacao["Source"] != null ? Avalia(marcacao["Source"], contexto, elemento, xaml) : contexto;
        var caminho = (marcacao.Posicional ?? marcacao["Path"]).Split('.');
        objeto = LeCaminho(objeto, string.Join('.', caminho[..^1]));
        var propriedade = objeto?.GetType().GetProperty(caminho[^1]);
        if (propriedade?.CanWrite != true)
            return false;
        propriedade.SetValue(objeto, Converte(valor, propriedade.PropertyType));
        return true;
    }

    public static object Converte(object valor, Type tipo)
    {
        if (valor == null || tipo.IsInstanceOfType(valor))
            return valor;
        var basico = Nullable.GetUnderlyingType(tipo) ?? tipo;
        if (valor is string texto)
        {
            if (texto.Length == 0 && basico != typeof(string))
                return tipo.IsValueType && Nullable.GetUnderlyingType(tipo) == null ? Activator.CreateInstance(tipo) : null;
            if (basico.IsEnum)
                return Enum.Parse(basico, texto, true);
            return TypeDescriptor.GetConverter(basico).ConvertFromString(null, CultureInfo.CurrentCulture, texto);
        }
        return System.Convert.ChangeType(valor, basico, CultureInfo.CurrentCulture);
    }

    /// <summary>Texto de um valor como a tela o mostra.</summary>
    public static string Texto(object valor) => valor switch
    {
        null => "",
        string s => s,
        bool b => b ? "sim" : "não",
        IFormattable f => f.ToString(null, CultureInfo.CurrentCulture),
        IEnumerable e and not string => string.Join(", ", e.Cast<object>()),
        _ => valor.ToString()
    };
}
