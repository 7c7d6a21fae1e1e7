/*
 * Describes the "ImagensProdutos" table that pairs an image id with a product code, with static
 * helpers for the table name and its comma-newline column list; it declares no primary key.
 */
using SQLite;

namespace DalriFen.Modelos.tabelasBanco;

[Table("ImagensProdutos")]
public class ImagemProdutoTabelaDB
{
    [NotNull]
    public int ImagemID { get; set; }

    [NotNull]
    public string ProdutoCodigo { get; set; }

    public static string TabelaNome()
    {
        return "ImagensProdutos";
    }

    public static List<string> ListaCampos()
    {
        return new List<string>
        {
            "ImagemID", 
            "ProdutoCodigo",
        };
    }

    public static string Campos()
    {
        return string.Join("," + System.Environment.NewLine, ListaCampos());
    }
}
