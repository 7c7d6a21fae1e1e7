using BradatroApi;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace DalriFen.Tests.Apoio;

/// <summary>O ERP de substituição (stubs/BradatroApi) rodando neste processo, em 127.0.0.1.</summary>
public sealed class ErpEmTeste : IDisposable
{
    private readonly WebApplication app;

    public ErpEmTeste(int porta = 0, double minutosToken = 30)
    {
        // Port 0 lets the system pick a free port, which is read back from Urls; the invariant
        // culture keeps "0.02" from becoming "0,02" on a Portuguese machine.
        app = Servidor.Cria(new[] { "--urls", $"http://127.0.0.1:{porta}", $"--Bradatro:MinutosToken={minutosToken.ToString(System.Globalization.CultureInfo.InvariantCulture)}" });
        app.StartAsync().GetAwaiter().GetResult();
        Endereco = app.Urls.First();
        Porta = new Uri(Endereco).Port;
    }

    public string Endereco { get; }
    public int Porta { get; }
    /// <summary>
    /// Resolved from the running app's services on every access, so edits the tests make here
    /// change what the ERP serves.
    /// </summary>
    public BaseBradatro Dados => app.Services.GetRequiredService<BaseBradatro>();
    public string TokenConfiguracao => Servidor.TokenConfiguracao(app, Endereco);

    public void Dispose() => app.StopAsync().GetAwaiter().GetResult();
}
