// Substituto do ERP (Bradatro API): os endpoints que o BradatroAPIServico do app chama, com os códigos de status,
// o cabeçalho UltimaNumeracaoLogg e os formatos JSON que ele espera. Login emite tokens, refreshtoken os renova,
// conectado/{token} responde 200 ou 401; todo endpoint de negócio exige um token vivo (Bearer).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Diagnostics;

namespace BradatroApi;

public static class Servidor
{
    public record Credenciais(string Username, string Password);

    public record Renovacao(string Token, string RefreshToken);

    /// <summary>Cria o servidor com os dados da semente (dados.json ao lado do programa).</summary>
    public static WebApplication Cria(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var minutos = builder.Configuration.GetValue("Bradatro:MinutosToken", 30.0);
        var dados = new BaseBradatro(Path.Combine(AppContext.BaseDirectory, "dados.json"), TimeSpan.FromMinutes(minutos));
        builder.Services.AddSingleton(dados);

        var app = builder.Build();
        app.UseExceptionHandler(erro => erro.Run(async contexto =>
        {
            contexto.Response.StatusCode = 500;
            await contexto.Response.WriteAsJsonAsync(new { status = 500, title = "Erro no ERP", detail = contexto.Features.Get<IExceptionHandlerFeature>()?.Error.Message });
        }));

        app.MapPost("/login", (Credenciais c) => dados.Entra(c.Username, c.Password) is object sessao
            ? Results.Ok(sessao)
            : Results.Text("Usuário ou senha inválidos.", statusCode: 401));
        app.MapPost("/login/refreshtoken", (Renovacao r) => dados.Renova(r.Token, r.RefreshToken) is object sessao
            ? Results.Ok(sessao)
            : Results.Unauthorized());
        app.MapGet("/login/conectado/{token}", (string token) => dados.TokenValido(token) ? Results.Ok() : Results.Unauthorized());

        var api = app.MapGroup("/" + dados.UrlAPI).AddEndpointFilter(async (contexto, proximo) =>
        {
            var autorizacao = contexto.HttpContext.Request.Headers.Authorization.ToString();
            return autorizacao.StartsWith("Bearer ") && dados.TokenValido(autorizacao[7..])
                ? await proximo(contexto)
                : Results.Unauthorized();
        });
        MapeiaClientes(api, dados);
        MapeiaProdutos(api, dados);
        MapeiaCreditoPrecos(api, dados);
        MapeiaPedidosConfiguracoes(api, dados);
        return app;
    }

    /// <summary>Lista JSON (array) com o último log no cabeçalho UltimaNumeracaoLogg.</summary>
    private static IResult Lista(HttpContext contexto, (List<JsonObject> Itens, long Log) lista)
    {
        contexto.Response.Headers["UltimaNumeracaoLogg"] = lista.Log.ToString();
        return Results.Json(lista.Itens);
    }

    private static IResult UmOuNaoEncontrado(JsonObject item, string mensagem) =>
        item != null ? Results.Json(item) : Results.Text(mensagem, statusCode: 404);

    private static void MapeiaClientes(RouteGroupBuilder api, BaseBradatro dados)
    {
        api.MapGet("cliente/listar", (HttpContext c) => Lista(c, dados.Lista("clientes")));
        api.MapGet("cliente/listarAPartir/{numeroLog:long}", (HttpContext c, long numeroLog) => Lista(c, dados.Lista("clientes", numeroLog)));
        api.MapGet("cliente/listarResumidos", () => dados.Lista("clientes").Itens.Select(cliente =>
        {
            var principal = cliente["enderecos"]?.AsArray().FirstOrDefault(e => (string)e["tipo"] == "PRINCIPAL");
            return new
            {
                codigo = (string)cliente["codigo"], nome = (string)cliente["nome"], nomeReduzido = (string)cliente["nomeReduzido"],
                cpfcnpj = (string)cliente["cpfcnpj"], rgie = (string)cliente["rgie"], territorio = (string)cliente["territorio"],
                bairro = (string)principal?["bairro"], cidade = (string)principal?["cidade"], estado = (string)principal?["estado"]
            };
        }));
        api.MapGet("cliente/ler/{cnpj}", (string cnpj) => UmOuNaoEncontrado(dados.Procura("clientes", "cpfcnpj", cnpj), "Cliente não encontrado."));
        api.MapGet("cliente/listarEnderecos/{cnpj}", (string cnpj) => dados.Procura("clientes", "cpfcnpj", cnpj)?["enderecos"] ?? new JsonArray());
        api.MapGet("cliente/listarContatos/{cnpj}", (string cnpj) => dados.Procura("clientes", "cpfcnpj", cnpj)?["contatos"] ?? new JsonArray());
        api.MapPost("cliente/gravar", (JsonObject cliente) => dados.Grava("clientes", "codigo", cliente));
    }

    /// <summary>Produto com o saldo atual do estoque (o app grava o estoque junto com o produto).</summary>
    private static JsonObject ComEstoque(BaseBradatro dados, JsonObject produto)
    {
        if (produto != null)
            produto["estoque"] = dados.Procura("estoques", "codigoProduto", (string)produto["codigo"])?["saldo"]?.DeepClone() ?? 0;
        return produto;
    }

    private static void MapeiaProdutos(RouteGroupBuilder api, BaseBradatro dados)
    {
        (List<JsonObject>, long) Produtos(long aPartir)
        {
            var (itens, log) = dados.Lista("produtos", aPartir);
            return (itens.Select(p => ComEstoque(dados, p)).ToList(), log);
        }
        (List<JsonObject>, long) EmUso(string nome, string campo, long aPartir)
        {
            var usados = dados.Lista("produtos").Itens.Select(p => (string)p[campo]).ToHashSet();
            var (itens, log) = dados.Lista(nome, aPartir);
            return (itens.Where(i => usados.Contains((string)i["codigo"])).ToList(), log);
        }
        string Nome(string lista, JsonNode codigo) => (string)dados.Procura(lista, "codigo", (string)codigo)?["nome"] ?? "";

        api.MapGet("produto/ler/{codigo}", (string codigo) => UmOuNaoEncontrado(ComEstoque(dados, dados.Procura("produtos", "codigo", codigo)), "Produto não encontrado."));
        api.MapGet("produto/listar", (HttpContext c) => Lista(c, Produtos(-1)));
        api.MapGet("produto/listarAPartir/{numeroLog:long}", (HttpContext c, long numeroLog) => Lista(c, Produtos(numeroLog)));
        api.MapGet("produto/listarResumidos", () => Produtos(-1).Item1.Select(p => new
        {
            codigo = (string)p["codigo"], nome = (string)p["nome"], unidade = (string)p["unidade"],
            marcaCodigo = (string)p["marcaCodigo"], marcaNome = Nome("marcas", p["marcaCodigo"]),
            categoriaCodigo = (string)p["categoriaCodigo"], categoriaNome = Nome("categorias", p["categoriaCodigo"]),
            preco = (decimal)p["preco"], estoque = (decimal)p["estoque"]
        }));
        api.MapGet("produto/listarCategoriasEmUso", (HttpContext c) => Lista(c, EmUso("categorias", "categoriaCodigo", -1)));
        api.MapGet("produto/listarCategoriasEmUsoAPartir/{numeroLog:long}", (HttpContext c, long numeroLog) => Lista(c, EmUso("categorias", "categoriaCodigo", numeroLog)));
        api.MapGet("produto/listarMarcasEmUso", (HttpContext c) => Lista(c, EmUso("marcas", "marcaCodigo", -1)));
        api.MapGet("produto/listarMarcasEmUsoAPartir/{numeroLog:long}", (HttpContext c, long numeroLog) => Lista(c, EmUso("marcas", "marcaCodigo", numeroLog)));
        api.MapGet("produto/listarImagensProdutos", (HttpContext c) => Lista(c, dados.Lista("imagens")));
        api.MapGet("produto/listarImagensProdutosAPartir/{numeroLog:long}", (HttpContext c, long numeroLog) => Lista(c, dados.Lista("imagens", numeroLog)));
        api.MapGet("produto/listarImagensProdutos/{codigo}", (string codigo) => dados.Lista("imagens").Itens.Where(i => (string)i["codigoProduto"] == codigo));
        api.MapGet("produto/estoque/{codigo}", (string codigo) => UmOuNaoEncontrado(dados.Procura("estoques", "codigoProduto", codigo), "Estoque não encontrado."));
        api.MapGet("produto/estoqueApartir/{numeroLog:long}", (HttpContext c, long numeroLog) => Lista(c, dados.Lista("estoques", numeroLog)));
    }

    private static void MapeiaCreditoPrecos(RouteGroupBuilder api, BaseBradatro dados)
    {
        api.MapGet("regraCredito/listar", (HttpContext c) => Lista(c, dados.Lista("regrasCredito")));
        api.MapGet("regraCredito/listarAPartir/{numeroLog:long}", (HttpContext c, long numeroLog) => Lista(c, dados.Lista("regrasCredito", numeroLog)));
        api.MapGet("regraCredito/listarCategorias", (HttpContext c) => Lista(c, dados.Lista("categoriasCredito")));
        api.MapGet("regraCredito/listarCategoriasAPartir/{numeroLog:long}", (HttpContext c, long numeroLog) => Lista(c, dados.Lista("categoriasCredito", numeroLog)));
        api.MapGet("regraCredito/listarCondicoesPagamento", (HttpContext c) => Lista(c, dados.Lista("condicoesPagamento")));
        api.MapGet("regraCredito/listarCondicoesPagamentoAPartir/{numeroLog:long}", (HttpContext c, long numeroLog) => Lista(c, dados.Lista("condicoesPagamento", numeroLog)));
        api.MapGet("tabelaprecos/listar", (HttpContext c) => Lista(c, dados.Lista("tabelasPrecos")));
        api.MapGet("tabelaprecos/listarAPartir/{numeroLog:long}", (HttpContext c, long numeroLog) => Lista(c, dados.Lista("tabelasPrecos", numeroLog)));
    }

    private static void MapeiaPedidosConfiguracoes(RouteGroupBuilder api, BaseBradatro dados)
    {
        api.MapPost("pedido/gravar", (JsonObject pedido) => Results.Json(new { idInterna = dados.GravaPedido(pedido) }));
        api.MapGet("pedido/listar", (HttpContext c) => Lista(c, dados.Lista("pedidos")));
        api.MapGet("configuracoes/lerConfiguracoes", () => dados.Um("configuracoes"));
        api.MapGet("configuracoes/lerEmpresa", () => dados.Um("empresa"));
        api.MapGet("configuracoes/lerVendedor", () => dados.Um("vendedor"));
    }

    /// <summary>
    /// Token de configuração (o texto do QR Code que o app lê): o JSON de uma ConfiguracaoAPI deste servidor,
    /// cifrado com AES e em base64, como o Util.ProtegeString do app o decifra.
    /// </summary>
    public static string TokenConfiguracao(WebApplication app, string enderecoBase)
    {
        var dados = app.Services.GetRequiredService<BaseBradatro>();
        var json = JsonSerializer.Serialize(new
        {
            Codigo = "PROFOXAPI", EnderecoBase = enderecoBase, UrlAPI = dados.UrlAPI,
            UsuarioLogin = dados.Usuario, SenhaLogin = dados.Senha
        });
        using var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes("DalriFen-TagMobile-ProtegeString");
        return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(json), Encoding.UTF8.GetBytes("TagMobile-QRCode")));
    }
}
