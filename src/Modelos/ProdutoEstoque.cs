/*
 * Pairs a product code with its stock balance as a decimal.
 */
namespace DalriFen.Modelos;

public class ProdutoEstoque
{
    public string? CodigoProduto { get; set; }
    public decimal Saldo { get; set; }
}
