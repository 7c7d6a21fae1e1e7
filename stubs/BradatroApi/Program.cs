// Substituto do ERP: dotnet run --project stubs/BradatroApi -- --urls http://127.0.0.1:5080
using BradatroApi;

// Once listening, prints login details and the QR token.
var app = Servidor.Cria(args);
app.Lifetime.ApplicationStarted.Register(() =>
{
    var endereco = app.Urls.First();
    var dados = app.Services.GetRequiredService<BaseBradatro>();
    Console.WriteLine($"Bradatro API (substituto) em {endereco}, URL da API \"{dados.UrlAPI}\", usuário \"{dados.Usuario}\", senha \"{dados.Senha}\".");
    Console.WriteLine("Token de configuração (texto do QR Code):");
    Console.WriteLine(Servidor.TokenConfiguracao(app, endereco));
});
app.Run();
