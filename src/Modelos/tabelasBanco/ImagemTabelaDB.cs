/*
 * Maps product images to the "Imagens" table, keyed by the image name, and builds the select
 * statements that read them. Both queries share the column list from Campos();
 * QuerySelectImagensProduto adds a where clause for one product by putting the escaped code
 * straight into the SQL text. The conversion from ImagemAPI always stores an empty Caminho.
 */
using DalriFen.Modelos.@base;

namespace DalriFen.Modelos.tabelasBanco;

using SQLite;
[Table("Imagens")]
public class ImagemTabelaDB : TabelaDBBase
{
    /// <summary>
    /// Starts as an empty string so a new row never holds null in this NotNull column.
    /// </summary>
    [NotNull]
    public string CodigoProduto { get; set; } = "";

    [PrimaryKey, Unique]
    public string Nome { get; set; }

    [NotNull]
    public bool FlagPrincipal { get; set; }
    
    [NotNull]
    public string Descricao { get; set; }

    [NotNull]
    public string Caminho { get; set; }

    [NotNull]
    public int Ordem { get; set; }

    public static string TabelaNome()
    {
        return "Imagens";
    }

    /// <summary>
    /// This order, not the declaration order, is the column order of every select built from
    /// Campos().
    /// </summary>
    public static List<string> ListaCampos()
    {
        return new List<string>
        {
            "CodigoProduto",
            "FlagPrincipal",
            "Nome",
            "Descricao",
            "Caminho",
            "Ordem", 
        };
    }

    public static string Campos()
    {
        return string.Join("," + System.Environment.NewLine, ListaCampos());
    }

    public static string QuerySelectTodos()
    {
        return "select " + System.Environment.NewLine +
               "    " + Campos() + System.Environment.NewLine +
               "from" + System.Environment.NewLine +
               "    " + TabelaNome();
    }

    /// <summary>
    /// Single quotes are doubled before the code is placed between quotes, so "D'A" becomes 'D''A';
    /// a null code concatenates as empty and the filter becomes = ''.
    /// </summary>
    public static string QuerySelectImagensProduto(string codigoProduto)
    {
        return "select " + System.Environment.NewLine +
               "    " + Campos() + System.Environment.NewLine +
               "from" + System.Environment.NewLine +
               "    " + TabelaNome() + System.Environment.NewLine +
               "where " + System.Environment.NewLine +
               "    " + TabelaNome() + "." + nameof(CodigoProduto) + " = '" + codigoProduto?.Replace("'", "''") + "'";
    }

    /// <summary>
    /// There is no null check, so a null source throws; Caminho is set to "" on every converted
    /// image whatever the source holds.
    /// </summary>
    public static explicit operator ImagemTabelaDB(ImagemAPI v)
    {
        return new ImagemTabelaDB
        {
            CodigoProduto = v.CodigoProduto,
            FlagPrincipal = v.FlagPrincipal,
            Nome = v.Nome,
            Descricao = v.Descricao,
            Caminho = "",
            Ordem = v.Ordem,
        };
    }
}
