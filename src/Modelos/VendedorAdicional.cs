/*
 * Extra salesperson contact; Pedido.AdicionaVendedor copies its Codigo and Nome.
 */
namespace DalriFen.Modelos;

public class VendedorAdicional
{
    public string Codigo { get; set; } = "";
    public string Nome { get; set; } = "";
    public string Celular { get; set; } = "";
    public string EMail { get; set; } = "";

    public VendedorAdicional()
    {
    }
    
    /// <summary>
    /// Trims each argument and turns null into an empty string, e.g. " 12 " becomes "12".
    /// </summary>
    public VendedorAdicional(string codigo, string nome, string celular, string eMail)
    {
        Codigo = codigo?.Trim() ?? "";
        Nome = nome?.Trim() ?? "";
        Celular = celular?.Trim() ?? "";
        EMail = eMail?.Trim() ?? "";
    }
}
