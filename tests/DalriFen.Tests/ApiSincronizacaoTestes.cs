/*
 * Exercises API configuration, synchronization and the ERP session end to end: each test starts an
 * in-process ERP with ErpEmTeste and drives the app's text screen through AppEmTeste, one typed
 * command at a time. Results are checked two ways, in the text the screen printed and by SQL read
 * straight from the app's database. Comando keeps confirming while the output ends with "? ", so
 * an output that ends with "> " means the screen is back to waiting for a command. The token test
 * reopens the app on the same data folder and restarts the ERP on the same port to act out an app
 * restart and a server that has forgotten its sessions.
 */
using System.Text.Json.Nodes;
using DalriFen.Tests.Apoio;

namespace DalriFen.Tests;

/// <summary>Configuração da API (J1, J2), sincronização (J3) e sessão com o ERP (B3).</summary>
public class ApiSincronizacaoTestes
{
    [Fact]
    public void ConfiguraAApiDigitandoOsDadosESincroniza()
    {
        using var erp = new ErpEmTeste();
        using var app = new AppEmTeste();

        // With a wrong password the login message shows, there is no navigation, and the trailing
        // "> " shows the screen is waiting for a command on the same page.
        var errada = app.ConfiguraApi(erp, "senha-errada");
        Assert.Contains("Usuário ou senha inválidos.", errada);
        Assert.DoesNotContain("-> SincronizacaoPage", errada);
        Assert.EndsWith("> ", errada);

        // Only the password is retyped; the other fields typed by ConfiguraApi are still on the
        // page, so saving logs in, moves to SincronizacaoPage and syncs the 7 products the test
        // ERP serves.
        var certa = app.Comando("digite CmSenhaLogin " + erp.Dados.Senha) + app.Comando("toque CmGravar");
        Assert.Contains("-> SincronizacaoPage", certa);
        Assert.Equal("vendedor", app.Consulta("select UsuarioLogin from ConfiguracoesAPI where Codigo = 'PROFOXAPI'"));
        Assert.NotEqual("", app.Consulta("select Token from ConfiguracoesAPI"));
        Assert.Equal("7", app.Consulta("select count(*) from Produtos"));
    }

    [Fact]
    public void ConfiguraAApiPeloTokenDoQRCode()
    {
        using var erp = new ErpEmTeste();
        using var app = new AppEmTeste();
        // An empty line answers whatever the screen asked at start, as ConfiguraApi does when
        // Inicio ends with "? ".
        app.Comando("");

        Assert.Contains("Scanear configuração", app.Comando("toque CmLerQRCode"));
        // "leia" followed only by blanks hands the reader a blank text, which must give its own
        // message and not the unknown-error alert.
        Assert.Contains("texto em branco", app.Comando("leia  "));
        Assert.Contains("Erro desconhecido.", app.Comando("leia nao-e-um-token"));

        // A valid token fills in the base address and user on the edit page without anything being
        // typed.
        var lida = app.Comando("leia " + erp.TokenConfiguracao);
        Assert.Contains("[ConfiguracaoAPIEdicaoPage]", lida);
        Assert.Contains("«Endereço base»: " + erp.Endereco, lida);
        Assert.Contains("«Usuário»: vendedor", lida);

        app.Comando("toque CmLerQRCode");
        // Digitado à mão: o token ainda incompleto não abre alerta a cada tecla.
        Assert.DoesNotContain("Erro desconhecido", app.Comando("digite CmToken " + erp.TokenConfiguracao[..10]));
        Assert.DoesNotContain("Erro desconhecido", app.Comando("digite CmToken " + erp.TokenConfiguracao[..^1]));
        // Only the complete token fills the form, so the API URL field now shows the test ERP's
        // value and saving works as with typed data.
        Assert.Contains("«URL da API»: api", app.Comando("digite CmToken " + erp.TokenConfiguracao));
        Assert.Contains("-> SincronizacaoPage", app.Comando("toque CmGravar"));
    }

    [Fact]
    public void SincronizacaoTrazTodosOsDadosDoErp()
    {
        using var erp = new ErpEmTeste();
        using var app = new AppEmTeste();
        app.ConfiguraApi(erp);

        // Going to the sync page runs a full sync; each query below checks that one ERP entity
        // reached its own table.
        Assert.Contains("Sincronização finalizada com sucesso.", app.Comando("vai Sincronização"));
        Assert.Equal("12345678000199", app.Consulta("select CPFCNPJ from Empresas"));
        Assert.Equal("V01", app.Consulta("select Codigo from Vendedor"));
        Assert.Equal("S", app.Consulta("select ProdutoPelaTabelaCliente from Configuracoes where EmpresaCNPJ = '12345678000199'"));
        Assert.Equal("2", app.Consulta("select count(*) from CategoriasCredito"));
        Assert.Equal("2", app.Consulta("select count(*) from RegrasCredito"));
        Assert.Equal("3", app.Consulta("select count(*) from CondicoesPagamento"));
        Assert.Equal("2", app.Consulta("select count(*) from Categorias"));
        Assert.Equal("2", app.Consulta("select count(*) from Marcas"));
        Assert.Equal("8", app.Consulta("select count(*) from Clientes"));
        Assert.Equal("Caxias do Sul", app.Consulta("select Cidade from Enderecos where ClienteCodigo = 'C002' and Tipo = 'PRINCIPAL'"));
        Assert.Equal("Ana Lima", app.Consulta("select Nome from Contatos where ClienteCodigo = 'C002'"));
        Assert.Equal("12.0", app.Consulta("select Estoque from Produtos where Codigo = 'P004'"));
        Assert.Equal("14", app.Consulta("select count(*) from TabelasPrecos"));
        Assert.True(File.Exists(app.Consulta("select Caminho from Imagens where CodigoProduto = 'P001'")));
        // After a sync the marks kept in RegistrosSincronizacoes are nonzero; the next test
        // compares them across two syncs.
        Assert.NotEqual("0", app.Consulta("select Cliente from RegistrosSincronizacoes"));
        Assert.NotEqual("0", app.Consulta("select Imagens from RegistrosSincronizacoes"));
    }

    [Fact]
    public void NovaSincronizacaoTrazSoOQueMudouNoErp()
    {
        using var erp = new ErpEmTeste();
        using var app = new AppEmTeste();
        app.ConfiguraApi(erp);
        // The client mark is read before the ERP data change so the second sync can be shown to
        // store a larger one.
        var registro = long.Parse(app.Consulta("select Cliente from RegistrosSincronizacoes"));

        var cliente = erp.Dados.Procura("clientes", "codigo", "C003");
        cliente["nome"] = "Construmais Materiais de Construção Ltda";
        erp.Dados.Grava("clientes", "codigo", cliente);
        var estoque = erp.Dados.Procura("estoques", "codigoProduto", "P003");
        estoque["saldo"] = 7;
        erp.Dados.Grava("estoques", "codigoProduto", estoque);
        // C001 is unchanged in the ERP and deleted only on the phone, so if it is still missing
        // after the sync, the sync fetched changes and did not reload everything.
        app.Consulta("delete from Clientes where Codigo = 'C001'");

        Assert.Contains("Sincronização finalizada com sucesso.", app.Comando("vai Sincronização"));
        Assert.Equal("Construmais Materiais de Construção Ltda", app.Consulta("select Nome from Clientes where Codigo = 'C003'"));
        Assert.Equal("7.0", app.Consulta("select Estoque from Produtos where Codigo = 'P003'"));
        Assert.Equal("0", app.Consulta("select count(*) from Clientes where Codigo = 'C001'"));
        Assert.True(long.Parse(app.Consulta("select Cliente from RegistrosSincronizacoes")) > registro);
    }

    [Fact]
    public void TokenVencidoERenovadoETokenDesconhecidoLevaANovoLogin()
    {
        string pasta;
        int porta;
        // 0.02 minutes is 1.2 seconds, so the 1500 ms sleep below leaves the saved token already
        // expired when the app is reopened.
        using (var erp = new ErpEmTeste(minutosToken: 0.02))
        {
            porta = erp.Porta;
            using (var app = new AppEmTeste())
            {
                pasta = app.Pasta;
                app.ConfiguraApi(erp);
                // Com a senha errada um novo login falharia: só a renovação pelo refresh token mantém a sessão.
                app.Consulta("update ConfiguracoesAPI set SenhaLogin = 'outra'");
            }
            Thread.Sleep(1500);
            using (var reaberto = new AppEmTeste(pasta))
            {
                // The reopened app must reach SincronizacaoPage through token renewal alone, since
                // the stored password was made wrong.
                Assert.Contains("-> SincronizacaoPage", reaberto.Inicio);
                Assert.DoesNotContain("[ConfiguracaoAPIEdicaoPage]", reaberto.Inicio);
                // Restoring the right password lets the third app log in again once the new ERP
                // refuses the stored refresh token.
                reaberto.Consulta($"update ConfiguracoesAPI set SenhaLogin = '{erp.Dados.Senha}'");
            }
        }

        // Um ERP novo não conhece o token guardado: o refresh é recusado e o app entra de novo.
        using var novoErp = new ErpEmTeste(porta);
        // Same data folder and same port, so the saved base address points to the new ERP, which
        // knows none of the old tokens.
        using var terceiro = new AppEmTeste(pasta);
        Assert.Contains("-> SincronizacaoPage", terceiro.Inicio);
        Assert.Contains("Sincronização finalizada com sucesso.", terceiro.Comando("vai Sincronização"));

        // Um ERP que recusa todo token novo: a renovação não se repete sem fim, o app fica na página da API.
        using var erpSemSessao = new ErpEmTeste(minutosToken: 0);
        using var recusado = new AppEmTeste();
        // If renewal looped, the screen would never ask for another line and AguardaLeitura would
        // time out; a trailing "> " without navigation shows it stopped.
        var tela = recusado.ConfiguraApi(erpSemSessao);
        Assert.DoesNotContain("-> SincronizacaoPage", tela);
        Assert.EndsWith("> ", tela);
    }
}
