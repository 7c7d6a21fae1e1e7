// Estado do ERP de substituição: os registros da semente, um número de log por alteração (para as
// sincronizações "...APartir/{n}"), os pedidos recebidos e os tokens de acesso.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace BradatroApi;

public sealed class BaseBradatro
{
    private readonly object trava = new();
    private readonly Dictionary<string, List<Registro>> listas = new();
    private readonly Dictionary<string, Sessao> sessoes = new();
    private readonly TimeSpan duracaoToken;
    private long ultimoLog;
    private int ultimoPedido = 1000;

    private sealed record Registro(long Log, JsonObject Dados);

    private sealed record Sessao(string Token, string RefreshToken, DateTime ExpiraToken, DateTime ExpiraRefreshToken);

    public BaseBradatro(string arquivoDados, TimeSpan duracaoToken)
    {
        this.duracaoToken = duracaoToken;
        var semente = JsonNode.Parse(File.ReadAllText(arquivoDados)).AsObject();
        Usuario = (string)semente["login"]["usuario"];
        Senha = (string)semente["login"]["senha"];
        UrlAPI = (string)semente["urlAPI"];
        foreach (var (nome, valor) in semente)
        {
            if (valor is JsonArray itens)
                listas[nome] = itens.Select(i => new Registro(++ultimoLog, i.DeepClone().AsObject())).ToList();
            else if (nome is "configuracoes" or "empresa" or "vendedor")
                listas[nome] = new List<Registro> { new(++ultimoLog, valor.DeepClone().AsObject()) };
        }
        listas["pedidos"] = new List<Registro>();
    }

    public string Usuario { get; }
    public string Senha { get; }
    public string UrlAPI { get; }

    #region Registros

    /// <summary>Registros alterados depois do log informado (todos quando aPartir &lt; 0) e o último log deles.</summary>
    public (List<JsonObject> Itens, long Log) Lista(string nome, long aPartir = -1)
    {
        lock (trava)
        {
            var registros = listas[nome].Where(r => r.Log > aPartir).ToList();
            var log = registros.Count > 0 ? registros.Max(r => r.Log) : Math.Max(aPartir, 0);
            return (registros.Select(r => r.Dados.DeepClone().AsObject()).ToList(), log);
        }
    }

    public JsonObject Um(string nome) => Lista(nome).Itens.FirstOrDefault();

    public JsonObject Procura(string nome, string campo, string valor) =>
        Lista(nome).Itens.FirstOrDefault(i => (string)i[campo] == valor);

    /// <summary>Grava (ou substitui, pela chave) um registro com um novo número de log.</summary>
    public JsonObject Grava(string nome, string chave, JsonObject dados)
    {
        lock (trava)
        {
            var lista = listas[nome];
            lista.RemoveAll(r => chave != null && (string)r.Dados[chave] == (string)dados[chave]);
            lista.Add(new Registro(++ultimoLog, dados.DeepClone().AsObject()));
            return dados;
        }
    }

    /// <summary>Guarda um pedido recebido com o número interno que o ERP dá a ele.</summary>
    public string GravaPedido(JsonObject pedido)
    {
        lock (trava)
        {
            var numero = (++ultimoPedido).ToString();
            pedido["numeroInterno"] = numero;
            Grava("pedidos", null, pedido);
            return numero;
        }
    }

    #endregion

    #region Tokens

    public object Entra(string usuario, string senha) =>
        usuario == Usuario && senha == Senha ? NovaSessao() : null;

    /// <summary>Troca um par token/refresh token ainda válido por um novo; null se o servidor não o conhece.</summary>
    public object Renova(string token, string refreshToken)
    {
        lock (trava)
        {
            if (!sessoes.TryGetValue(token ?? "", out var sessao) || sessao.RefreshToken != refreshToken || sessao.ExpiraRefreshToken < DateTime.Now)
                return null;
            sessoes.Remove(token);
        }
        return NovaSessao();
    }

    public bool TokenValido(string token)
    {
        lock (trava)
            return sessoes.TryGetValue(token ?? "", out var sessao) && sessao.ExpiraToken > DateTime.Now;
    }

    private object NovaSessao()
    {
        var sessao = new Sessao(Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N"), DateTime.Now + duracaoToken, DateTime.Now.AddDays(7));
        lock (trava)
            sessoes[sessao.Token] = sessao;
        return new { token = sessao.Token, refreshToken = sessao.RefreshToken, dataExpiracaoRefreshToken = sessao.ExpiraRefreshToken };
    }

    #endregion
}
