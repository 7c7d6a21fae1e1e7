using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using DalriFen;

namespace Utilitarios;

/// <summary>
/// Métodos utilitários do aplicativo: textos, valores, datas, navegação e mensagens.
/// </summary>
public static class Util
{
    #region Textos

    /// <summary>
    /// Verdadeiro quando a string é nula, vazia ou só tem espaços em branco.
    /// </summary>
    public static bool StringVaziaNulaEmBranco(this string texto)
    {
        return string.IsNullOrWhiteSpace(texto);
    }

    /// <summary>
    /// Formata um telefone: (99) 9999-9999 ou (99) 99999-9999; outros valores voltam sem alteração.
    /// </summary>
    public static string FormataNumeroTelefone(string numero)
    {
        var digitos = new string((numero ?? "").Where(char.IsDigit).ToArray());
        return digitos.Length switch
        {
            10 => $"({digitos[..2]}) {digitos[2..6]}-{digitos[6..]}",
            11 => $"({digitos[..2]}) {digitos[2..7]}-{digitos[7..]}",
            _ => numero
        };
    }

    /// <summary>
    /// Gera um slug (minúsculas, sem acentos, palavras separadas por hífen) com no máximo o tamanho informado.
    /// </summary>
    public static string GeraSlug(string texto, int tamanhoMaximo)
    {
        var semAcentos = new string((texto ?? "").Normalize(NormalizationForm.FormD)
            .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
        var slug = Regex.Replace(semAcentos.ToLowerInvariant(), "[^a-z0-9.]+", "-").Trim('-');
        return slug.Length > tamanhoMaximo ? slug[..tamanhoMaximo].TrimEnd('-') : slug;
    }

    /// <summary>
    /// Extensões de arquivos de imagem aceitas.
    /// </summary>
    public static List<string> ListaExtensoesImagensAceitas()
    {
        return new List<string>() { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };
    }

    #endregion

    #region Objetos

    /// <summary>
    /// Cria uma cópia do objeto (cópia profunda, por JSON); retorna o padrão do tipo quando não consegue copiar.
    /// </summary>
    public static T DuplicaObjeto<T>(this T objeto)
    {
        try
        {
            return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(objeto));
        }
        catch (Exception)
        {
            return default;
        }
    }

    #endregion

    #region Valores

    /// <summary>
    /// Trunca o valor em 2 casas decimais (sem arredondar).
    /// </summary>
    public static decimal Trunca(decimal valor)
    {
        return Math.Truncate(valor * 100) / 100;
    }

    /// <summary>
    /// Arredonda o valor no número de casas informado.
    /// </summary>
    public static decimal Arredonda(decimal valor, int casas)
    {
        return Math.Round(valor, casas, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Valor do desconto (valor x percentual / 100), truncado em 2 casas.
    /// </summary>
    public static decimal CalculaDescontoRemovendoZeros(decimal valor, decimal percentual)
    {
        return Trunca(valor * percentual / 100);
    }

    /// <summary>
    /// Percentual de desconto que transforma o valor original no valor alterado.
    /// </summary>
    public static decimal CalculaPorcentagemInversa(decimal valorAlterado, decimal valorOriginal)
    {
        if (valorOriginal == 0)
            return 0;

        return (1 - valorAlterado / valorOriginal) * 100;
    }

    /// <summary>
    /// Converte o texto digitado em decimal (aceita vírgula ou ponto); retorna o padrão quando não é um número.
    /// </summary>
    public static decimal ConverteParaDecimal(string texto, decimal padrao)
    {
        return decimal.TryParse(texto?.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var valor) ? valor : padrao;
    }

    /// <summary>
    /// Converte o texto em inteiro; retorna 0 quando não é um número.
    /// </summary>
    public static int ConverteParaInteiro(string texto)
    {
        return int.TryParse(texto, out var valor) ? valor : 0;
    }

    #endregion

    #region Datas

    public static string FormatoCurtoDataInternacional()
    {
        return "yyyy-MM-dd";
    }

    /// <summary>
    /// Data que representa o limite inferior de um período em branco.
    /// </summary>
    public static DateTime PadraoDataEmBrancoInf()
    {
        return DateTime.MinValue;
    }

    /// <summary>
    /// Data que representa o limite superior de um período em branco.
    /// </summary>
    public static DateTime PadraoDataEmBrancoSup()
    {
        return DateTime.MaxValue;
    }

    #endregion

    #region Tela

    public static async Task CopiaParaAreaTransferencia(string texto)
    {
        await Clipboard.Default.SetTextAsync(texto);
    }

    public static async Task ExibeErroAsync(string mensagem, string titulo)
    {
        await App.TagUtil.ShowAlertAsync(titulo, mensagem);
    }

    public static async Task AcessaPagina(string caminho)
    {
        await Shell.Current.GoToAsync(caminho);
    }

    public static async Task AcessaPagina(string caminho, string nomePropriedade, object objetoEnviar)
    {
        await Shell.Current.GoToAsync(caminho, new Dictionary<string, object>()
        {
            {nomePropriedade, objetoEnviar }
        });
    }

    public static async Task AcessaPaginaSemVoltar(string caminho, string nomePropriedade, object objetoEnviar)
    {
        await Shell.Current.GoToAsync("//" + caminho, new Dictionary<string, object>()
        {
            {nomePropriedade, objetoEnviar }
        });
    }

    public static async Task VoltaPagina()
    {
        await Shell.Current.GoToAsync("..");
    }

    #endregion

    /// <summary>
    /// Proteção do token de configuração (QR Code): AES com chave e vetor fixos, texto em base64.
    /// </summary>
    public static class ProtegeString
    {
        private static readonly byte[] chave = Encoding.UTF8.GetBytes("DalriFen-TagMobile-ProtegeString");
        private static readonly byte[] vetor = Encoding.UTF8.GetBytes("TagMobile-QRCode");

        public static string Decrypt(string textoCriptografado)
        {
            using var aes = Aes.Create();
            aes.Key = chave;
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(textoCriptografado.Trim()), vetor));
        }
    }
}
