/*
 * Maps a stock balance per company and product to the "Estoques" table, with static helpers for
 * the table name and column list. It declares no primary key, so nothing here stops the same
 * company and product pair from being stored twice.
 */
using DalriFen.Modelos.@base;

namespace DalriFen.Modelos.tabelasBanco;
using SQLite;

[Table("Estoques")]
public class ProdutoEstoqueTabelaDB : TabelaDBBase
{
    [NotNull]
    public string Empresa { get; set; }

    [NotNull]
    public string CodigoProduto { get; set; }

    [NotNull]
    public decimal Saldo { get; set; }

    public static string TabelaNome()
    {
        return "Estoques";
    }

    public static List<string> ListaCampos()
    {
        return new List<string>
        {
            "Empresa",
            "CodigoProduto",
            "Saldo",
        };
    }

    public static string Campos()
    {
        return string.Join("," + System.Environment.NewLine, ListaCampos());
    }
}
