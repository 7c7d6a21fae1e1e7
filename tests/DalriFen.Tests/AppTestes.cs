/*
 * Drives the app through AppEmTeste on a data folder, reading each screen as text and querying its
 * SQLite database with Consulta. The first test reuses one folder across three instances, so each
 * later start finds the database the previous one left and reruns the upgrade only when the stored
 * version is behind. The second test opens every menu entry by its number.
 */
using DalriFen.Tests.Apoio;

namespace DalriFen.Tests;

/// <summary>Início do app (B1, B2), atualização do banco e as páginas do menu.</summary>
public class AppTestes
{
    [Fact]
    public void PrimeiroInicioCriaOBancoEAbreAPaginaDaAPI()
    {
        // Kept outside the using blocks so that the later instances reopen the same folder and
        // database.
        string pasta;
        using (var app = new AppEmTeste())
        {
            pasta = app.Pasta;
            Assert.Contains("=== Inicio [MainPage] ===", app.Inicio);
            Assert.Contains("Banco de dados atualizado com sucesso!", app.Inicio);

            // An empty input leaves the start screen, and on a fresh database the next page is the
            // API settings.
            var tela = app.Envia("");
            Assert.Contains("=== API (Conectividade) [ConfiguracaoAPIEdicaoPage] ===", tela);
            Assert.Equal(4, tela.Split('\n').Count(l => l.Contains("Entry Cm")));
            Assert.Contains("[Gravar]", tela);
            Assert.Contains("[Ler QR Code]", tela);
        }

        using (var segundo = new AppEmTeste(pasta))
        {
            Assert.DoesNotContain("Banco de dados atualizado", segundo.Inicio);
            Assert.Contains("[ConfiguracaoAPIEdicaoPage]", segundo.Inicio);
            Assert.Equal("18", segundo.Consulta("select Versao from Configuracoes"));
            Assert.Equal("1", segundo.Consulta("select count(*) from RegistrosSincronizacoes"));
            // The count leaves out sqlite_sequence, the table SQLite keeps for AUTOINCREMENT
            // counters.
            Assert.Equal("22", segundo.Consulta("select count(*) from sqlite_master where type = 'table' and name <> 'sqlite_sequence'"));
            // Pushing the stored version back to 17 makes the next start run the 17 to 18 step
            // again.
            segundo.Consulta("update Configuracoes set Versao = 17");
        }

        // Banco na versão 17: a conversão das datas roda inteira (todas as tabelas) e o banco vai para a 18.
        using var atualizado = new AppEmTeste(pasta);
        Assert.Contains("Banco de dados atualizado com sucesso!", atualizado.Inicio);
        Assert.Equal("18", atualizado.Consulta("select Versao from Configuracoes"));
        Assert.Equal("0", atualizado.Consulta("select count(*) from sqlite_master t, pragma_table_info(t.name) c where t.type = 'table' and c.name like 'DataData%'"));
        Assert.Equal("1", atualizado.Consulta("select count(*) from pragma_table_info('Vendedor') where name = 'DataNascimento'"));
    }

    [Fact]
    public void CadaPaginaDoMenuAbreSemErro()
    {
        using var app = new AppEmTeste();
        app.Comando("");
        var menu = app.Comando("menu");
        var itens = menu.Split('\n').Where(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^\s*\d+\. ")).ToList();
        Assert.Equal(15, itens.Count);

        // Items are opened by number from 1 up to one below the count. The last number opens an
        // external help link rather than a page, so it is checked on its own below.
        for (var i = 1; i < itens.Count; i++)
        {
            var tela = app.Comando($"vai {i}");
            Assert.Contains("=== ", tela);
            Assert.DoesNotContain("exceção", tela);
            Assert.DoesNotContain("erro:", tela);
        }
        Assert.Contains("abrir: https://ajuda.example", app.Comando($"vai {itens.Count}"));
        Assert.Contains("[ConfiguracaoAPIEdicaoPage]", app.Comando("vai ConfiguracaoAPIEdicaoPage"));
    }
}
