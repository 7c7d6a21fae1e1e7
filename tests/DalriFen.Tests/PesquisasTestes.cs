/*
 * Unit tests for the SQL builders of the searches, run without the app. They cover clause values
 * and the ORDER BY text, and they run the items query against an in-memory SQLite database through
 * sqlite-net.
 */
using DalriFen.Modelos.@base.Enums;
using DalriFen.Modelos.tabelasBanco;
using DalriFen.Persistencia.Base.Utilitarios;
using DalriFen.Persistencia.Pesquisas;

namespace DalriFen.Tests;

/// <summary>Filtros das pesquisas: cláusulas com um valor só, ordenação por vários campos e a consulta dos itens do pedido.</summary>
public class PesquisasTestes
{
    [Fact]
    public void ListaComUmValorSoMantemOOperadorDaClausula()
    {
        // With a single value the operator is kept and the value is quoted. In and NotIn with one
        // value become = and <>.
        Assert.Contains("like '%Martelo%'", new ValorClausulaSQL(new List<string> { "Martelo" }, EnumSQLClausulaOperador.Like).GeraQueryCampo());
        Assert.Contains("> '5'", new ValorClausulaSQL(new List<int> { 5 }, EnumSQLClausulaOperador.GreaterThan).GeraQueryCampo());
        // The format string sets how the date is written into the clause.
        Assert.Contains(">= '2026-12-01'",
            new ValorClausulaSQL(new List<DateTime> { new(2026, 12, 1) }, EnumSQLClausulaOperador.GreaterThanOrEqual, "yyyy-MM-dd").GeraQueryCampo());
        Assert.Contains("= '7'", new ValorClausulaSQL(new List<int> { 7 }, EnumSQLClausulaOperador.In).GeraQueryCampo());
        Assert.Contains("<> '7'", new ValorClausulaSQL(new List<int> { 7 }, EnumSQLClausulaOperador.NotIn).GeraQueryCampo());
    }

    [Fact]
    public void OrdenacaoGuardaADirecaoDeCadaCampo()
    {
        var filtros = new ParametrosPesquisaCliente(true);
        filtros.DefinirCampoOrdenacao("Cidade", EnumSQLOrdenacaoASCDESC.DESC);
        filtros.DefinirCampoOrdenacao("Nome", EnumSQLOrdenacaoASCDESC.ASC);

        // Fields keep the order in which they were added, each with its own direction.
        Assert.Equal("order by Cidade DESC, Nome ASC", filtros.GerarOrdenacao());
    }

    [Fact]
    public void ConsultaDosItensDoPedidoFuncionaComAJuncaoDosPedidos()
    {
        using var conexao = new SQLite.SQLiteConnection(":memory:");
        conexao.Execute("create table Pedidos (Id integer primary key, Valor)");
        // The items table takes its column names from ListaCampos without types, which SQLite
        // accepts.
        conexao.Execute($"create table PedidosItens ({string.Join(", ", PedidoItemTabelaDB.ListaCampos())})");
        conexao.Execute("insert into Pedidos (Id) values (1)");
        conexao.Execute("insert into PedidosItens (Id, PedidoID, Codigo) values (5, 1, 'P001')");
        var filtros = new ParametrosPesquisaPedido(true);
        filtros.Id.AdicionaValor("1");

        // ListarValores supplies the values for the query built from the same filters. The single
        // row returned shows that the join to Pedidos with Id 1 works.
        var item = Assert.Single(conexao.Query<PedidoItemTabelaDB>(PedidoItemTabelaDB.QuerySelectTodos(filtros), filtros.ListarValores()));
        Assert.Equal(5, item.Id);
    }
}
