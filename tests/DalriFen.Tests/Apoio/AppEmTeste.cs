using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using CommunityToolkit.Mvvm.Messaging;
using TelaTexto;

namespace DalriFen.Tests.Apoio;

/// <summary>
/// Roda o app como o stubs/Host faz (MauiProgram.CreateMauiApp() na tela de texto), numa pasta de dados própria,
/// e conversa com a tela pelos comandos de um usuário.
/// </summary>
public sealed class AppEmTeste : IDisposable
{
    private readonly Entrada entrada = new();
    private readonly StringWriter saida = new();
    private readonly Thread thread;
    private int lido;

    private static readonly List<string> pastasCriadas = new();

    static AppEmTeste()
    {
        // Folders are removed only at process exit, because a later app may reopen a folder after
        // the first app is disposed.
        AppDomain.CurrentDomain.ProcessExit += (_, _) => pastasCriadas.ForEach(p => Directory.Delete(p, true));
    }

    public AppEmTeste(string pasta = null, Dictionary<string, string> ambiente = null)
    {
        // A given folder belongs to an earlier app and is not registered twice for deletion.
        if (pasta == null)
            pastasCriadas.Add(pasta = Directory.CreateTempSubdirectory("dalrifen-").FullName);
        Pasta = pasta;
        // These variables are process-wide and must be set before the app is built on its thread;
        // this is one reason tests run one at a time.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Pasta);
        Environment.SetEnvironmentVariable("ANDROID_ARMAZENAMENTO", Path.Combine(Pasta, "android"));
        // Variables missing from ambiente are set to null, which clears what a previous app in the
        // process set.
        foreach (var variavel in new[] { "MAUI_PLATAFORMA", "MAUI_LOCALIZACAO", "MAUI_REDE" })
            Environment.SetEnvironmentVariable(variavel, ambiente?.GetValueOrDefault(variavel));

        // Estado estático de um app anterior no mesmo processo (no telefone o processo só tem um App).
        WeakReferenceMessenger.Default.Reset();

        // Números e datas da tela sem depender do idioma da máquina.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // The test thread reads saida while the app thread writes to it, hence the synchronized
        // writer.
        thread = new Thread(() => new Tela(entrada, TextWriter.Synchronized(saida)).Roda(MauiProgram.CreateMauiApp()));
        thread.Start();
        // Blocks until the screen asks for its first line, so App.ConfiguracaoServico is set
        // before the private static field below is filled.
        entrada.AguardaLeitura();
        typeof(ViewModels.@base.VMBradatroBase).GetField("Configuracoes", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, App.ConfiguracaoServico);
        Inicio = Novo();
    }

    public string Pasta { get; }

    /// <summary>O que a tela mostrou até pedir a primeira linha.</summary>
    public string Inicio { get; }

    public string BancoDados => Path.Combine(Pasta, "dalrifen.db3");

    /// <summary>Envia uma linha (comando ou resposta de diálogo) e devolve o que a tela mostrou até pedir outra.</summary>
    public string Envia(string linha)
    {
        entrada.Envia(linha);
        entrada.AguardaLeitura();
        return Novo();
    }

    /// <summary>Envia um comando e confirma os alertas que aparecerem, até a tela pedir outro comando.</summary>
    public string Comando(string linha)
    {
        var texto = Envia(linha);
        var tudo = texto;
        // A line ending in "? " is an alert; an empty line confirms it, and the loop repeats until
        // a command is asked for.
        while (texto.EndsWith("? "))
            tudo += texto = Envia("");
        return tudo;
    }

    /// <summary>Responde o alerta do banco novo, digita o endereço, a URL, o usuário e a senha do ERP e toca "Gravar".</summary>
    public string ConfiguraApi(ErpEmTeste erp, string senha = null)
    {
        // On a new database the start ends with an alert that must be confirmed first.
        if (Inicio.EndsWith("? "))
            Comando("");
        Comando($"digite CmEnderecoBase {erp.Endereco}");
        Comando($"digite CmUrlAPI {erp.Dados.UrlAPI}");
        Comando($"digite CmUsuarioLogin {erp.Dados.Usuario}");
        Comando($"digite CmSenhaLogin {senha ?? erp.Dados.Senha}");
        return Comando("toque CmGravar");
    }

    /// <summary>App novo, com a API configurada para o ERP e os dados sincronizados.</summary>
    public static AppEmTeste Sincronizado(ErpEmTeste erp, Dictionary<string, string> ambiente = null)
    {
        var app = new AppEmTeste(ambiente: ambiente);
        app.ConfiguraApi(erp);
        return app;
    }

    /// <summary>Primeiro valor de uma consulta ao dalrifen.db3 do app.</summary>
    public string Consulta(string sql)
    {
        using var conexao = new SQLite.SQLiteConnection(BancoDados);
        return conexao.ExecuteScalar<string>(sql);
    }

    private string Novo()
    {
        var texto = saida.ToString();
        // lido marks how much output earlier calls already returned, so each call returns only new
        // text.
        var novo = texto[lido..];
        lido = texto.Length;
        return novo;
    }

    public void Dispose()
    {
        entrada.Fecha();
        // The join is bounded so an app that ignores the closed input cannot hang the test run.
        thread.Join(TimeSpan.FromSeconds(60));
    }

    private sealed class Entrada : TextReader
    {
        private readonly BlockingCollection<string> linhas = new();
        private readonly SemaphoreSlim leituras = new(0);

        public override string ReadLine()
        {
            // Release comes before the blocking take: it signals that the screen is asking, which
            // is what AguardaLeitura waits on. Once Fecha is called, TryTake returns false and
            // null ends the screen's input.
            leituras.Release();
            return linhas.TryTake(out var linha, Timeout.Infinite) ? linha : null;
        }

        public void Envia(string linha) => linhas.Add(linha);

        public void Fecha() => linhas.CompleteAdding();

        public void AguardaLeitura()
        {
            // No request for a line within 120 s fails the test instead of hanging it.
            if (!leituras.Wait(TimeSpan.FromSeconds(120)))
                throw new TimeoutException("a tela não pediu outra linha");
        }
    }
}
