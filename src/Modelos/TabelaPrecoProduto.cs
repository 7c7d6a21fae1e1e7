/*
 * Row of the TabelasPrecos table giving one product's price, minimum and maximum under a price
 * table code, with a validity date.
 */
using SQLite;

namespace DalriFen.Modelos;

[Table("TabelasPrecos")]
public class TabelaPrecoProduto
{
    public string?   CodProduto      { get; set; }
    public string?   TabelaPreco     { get; set; }
    public decimal   Preco           { get; set; }
    public decimal   PrecoMinimo     { get; set; }
    public decimal   PrecoMaximo     { get; set; }
    public DateTime  DataValidadeTabela { get; set; }
}
