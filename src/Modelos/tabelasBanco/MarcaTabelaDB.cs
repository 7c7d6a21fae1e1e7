/*
 * Maps brands to the "Marcas" table keyed by Codigo, with static helpers for the table name and
 * column list. ProdutoTabelaDB joins this table to show a brand's Nome as MarcaNome, and the
 * explicit conversion copies code and name from a Marca.
 */
using DalriFen.Modelos.@base;

namespace DalriFen.Modelos.tabelasBanco;

using SQLite;
[Table("Marcas")]
public class MarcaTabelaDB : TabelaDBBase
{
    [PrimaryKey, Unique]
    public string Codigo { get; set; }

    [NotNull]
    public string Nome { get; set; }

    public static string TabelaNome()
    {
        return "Marcas";
    }

    public static List<string> ListaCampos()
    {
        return new List<string>
        {
            "Codigo",
            "Nome",
        };
    }

    public static string Campos()
    {
        return string.Join("," + System.Environment.NewLine, ListaCampos());
    }

    public static explicit operator MarcaTabelaDB(Marca v)
    {
        return new MarcaTabelaDB
        {
            Codigo = v.Codigo,
            Nome = v.Nome,
        };
    }
}
