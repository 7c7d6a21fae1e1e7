// Diálogos do stand-in do MAUI (DisplayAlert, DisplayActionSheet, DisplayPromptAsync): a tela mostra
// título e mensagem e lê a resposta; no fim da entrada a resposta é cancelar.
namespace TelaTexto;

internal sealed class Dialogo
{
    internal enum Tipos { Alerta, Confirmacao, Opcoes, Questao }

    public Dialogo(Tipos tipo, string titulo, string mensagem, string cancelar, params string[] botoes)
    {
        Tipo = tipo;
        Titulo = titulo;
        Mensagem = mensagem;
        Cancelar = cancelar;
        Botoes = botoes ?? Array.Empty<string>();
    }

    public Tipos Tipo { get; }
    public string Titulo { get; }
    public string Mensagem { get; }
    public string Cancelar { get; }
    public string[] Botoes { get; }
    public string ValorInicial { get; init; }
    public TaskCompletionSource<string> Resposta { get; } = new();

    public string Texto()
    {
        var linhas = new List<string> { $"[{Tipo}] {Titulo}" };
        if (!string.IsNullOrEmpty(Mensagem))
            linhas.Add(Mensagem);
        switch (Tipo)
        {
            case Tipos.Alerta:
                linhas.Add($"({Cancelar})");
                break;
            case Tipos.Questao:
                linhas.Add($"(valor: {ValorInicial}; linha vazia mantém o valor)");
                break;
            default:
                linhas.AddRange(Botoes.Select((b, i) => $"  {i + 1}) {b}"));
                linhas.Add($"  0) {Cancelar}");
                break;
        }
        return string.Join(Environment.NewLine, linhas);
    }

    /// <summary>Interpreta a linha digitada (null = fim da entrada = cancelar).</summary>
    public void Responde(string linha)
    {
        linha = linha?.Trim();
        string resposta = Cancelar;
        // A typed line stands for a tap: questions take the text, or the initial value if empty;
        // lists take a number from 1 or a button text, any case; else the cancel text.
        if (Tipo == Tipos.Questao)
            resposta = linha == null ? null : linha.Length == 0 ? ValorInicial : linha;
        else if (Tipo != Tipos.Alerta && linha != null)
            resposta = int.TryParse(linha, out var n) && n >= 1 && n <= Botoes.Length
                ? Botoes[n - 1]
                : Botoes.FirstOrDefault(b => string.Equals(b, linha, StringComparison.OrdinalIgnoreCase)) ?? Cancelar;
        Resposta.TrySetResult(resposta);
    }
}
