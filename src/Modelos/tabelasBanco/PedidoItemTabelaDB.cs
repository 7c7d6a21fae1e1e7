/*
 * Maps order lines to the "PedidosItens" table, with a generated Id and a PedidoID that points at
 * a row of Pedidos. QuerySelectTodos prefixes every column with the table name and inner-joins
 * Pedidos, so the where, ordering and paging text produced by ParametrosPesquisaPedido can refer
 * to order columns as well as item columns. The conversion from PedidoItem never links the line to
 * an order: PedidoID stays 0 until the caller sets it.
 */
using DalriFen.Modelos.@base;
using DalriFen.Persistencia.Pesquisas;

namespace DalriFen.Modelos.tabelasBanco;

using SQLite;
[Table("PedidosItens")]
public class PedidoItemTabelaDB : TabelaDBBase
{
    /// <summary>
    /// SQLite generates this value on insert; QuerySelectTodos and the order listing join on
    /// PedidoID, not on this Id.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }

    [NotNull]
    public int PedidoID { get; set; }

    [NotNull]
    public int Ordem { get; set; }

    [NotNull]
    public string Codigo { get; set; }

    [NotNull]
    public string Nome { get; set; }

    [NotNull]
    public string NomeExtra { get; set; }

    [NotNull]
    public string Categoria { get; set; }

    [NotNull]
    public string Unidade { get; set; }

    [NotNull]
    public decimal QPedida { get; set; }

    /// <summary>
    /// These four quantities have no NotNull, so the columns allow NULL, though a C# decimal always
    /// writes a number.
    /// </summary>
    public decimal QExpedida { get; set; }

    public decimal QFaturada { get; set; }

    public decimal QCancelada { get; set; }

    public decimal QDisponivel { get; set; }

    [NotNull]
    public decimal VrUnit { get; set; }

    [NotNull]
    public decimal VrUnitTabela { get; set; }

    [NotNull]
    public decimal DescontoPerc { get; set; }

    [NotNull]
    public decimal Valor { get; set; }

    [NotNull]
    public decimal Desconto { get; set; }

    [NotNull]
    public decimal PesoBrutoTotal { get; set; }

    [NotNull]
    public decimal PesoLiquidoTotal { get; set; }

    [NotNull]
    public decimal Volumes { get; set; }

    /// <summary>
    /// The only nullable string on the line; it is the last entry of ListaCampos.
    /// </summary>
    public string? DadosAdicionais { get; set; }

    public static string TabelaNome()
    {
        return "PedidosItens";
    }

    public static List<string> ListaCampos()
    {
        return new List<string>
        {
            "Id",
            "PedidoID",
            "Ordem",
            "Codigo",
            "Nome",
            "NomeExtra",
            "Categoria",
            "Unidade",
            "QPedida",
            "QExpedida",
            "QFaturada",
            "QCancelada",
            "QDisponivel",
            "VrUnit",
            "VrUnitTabela",
            "DescontoPerc",
            "Valor",
            "Desconto",
            "PesoBrutoTotal",
            "PesoLiquidoTotal",
            "Volumes",
            "DadosAdicionais",
        };
    }

    public static string Campos()
    {
        return string.Join("," + System.Environment.NewLine, ListaCampos());
    }

    /// <summary>
    /// A null filter is replaced by a new ParametrosPesquisaPedido(false), so
    /// GerarWhereOrdenacaPaginacao is always called on an object.
    /// </summary>
    public static string QuerySelectTodos(ParametrosPesquisaPedido? filtros = null)
    {
        filtros =
            filtros is null
            ? new ParametrosPesquisaPedido(false)
            : filtros;

        string tabela = PedidoItemTabelaDB.TabelaNome();
        string tabelaPedidos = PedidoTabelaDB.TabelaNome();

        // The prefix before the join and the separator ",\n    PedidosItens." qualify every
        // column, giving "PedidosItens.Id,\n    PedidosItens.PedidoID,..."; without it, names
        // present in both tables, such as Id and Valor, would be ambiguous once Pedidos is joined.
        return "select " + System.Environment.NewLine +
          "    " + tabela + "." + string.Join("," + System.Environment.NewLine + "    " + tabela + ".", ListaCampos()) + System.Environment.NewLine +
          "from" + System.Environment.NewLine +
          "    " + tabela + System.Environment.NewLine +
          "inner join " + tabelaPedidos +
          " on " + tabelaPedidos + "." + nameof(PedidoTabelaDB.Id) + " = " + tabela + "." + nameof(PedidoID) +
          System.Environment.NewLine +
        filtros.GerarWhereOrdenacaPaginacao(true);
    }

    /// <summary>
    /// There is no null check on the source; Id is copied, so an existing line keeps its key, while
    /// PedidoID is set to 0 and must be filled in afterwards.
    /// </summary>
    public static explicit operator PedidoItemTabelaDB(PedidoItem v)
    {
        return new PedidoItemTabelaDB
        {
            Id = v.Id,
            PedidoID = 0,
            Ordem = v.Ordem,
            Codigo = v.Codigo,
            Nome = v.Nome,
            NomeExtra = v.NomeExtra,
            Categoria = v.Categoria,
            Unidade = v.Unidade,
            QPedida = v.QPedida,
            QExpedida = v.QExpedida,
            QFaturada = v.QFaturada,
            QCancelada = v.QCancelada,
            QDisponivel = v.QDisponivel,
            VrUnit = v.VrUnit,
            VrUnitTabela = v.VrUnitTabela,
            DescontoPerc = v.DescontoPerc,
            Valor = v.Valor,
            Desconto = v.Desconto,
            PesoBrutoTotal = v.PesoBrutoTotal,
            PesoLiquidoTotal = v.PesoLiquidoTotal,
            Volumes = v.Volumes,
            DadosAdicionais = v.DadosAdicionais,
        };
    }
}
