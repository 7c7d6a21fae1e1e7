/*
 * Link row pairing a credit rule code with a payment condition code.
 */
using SQLite;

namespace DalriFen.Modelos;

[Table("RegrasCreditoCondicoesPagamento")]
public class RegraCreditoCondicaoPagamento
{
    public string CodigoRegra { get; set; }
    public string CodigoCondicaoPagamento { get; set; }
    /// <summary>
    /// The parameterless constructor lets SQLite create instances when reading rows.
    /// </summary>
    public RegraCreditoCondicaoPagamento()
    {
        
    }
    public RegraCreditoCondicaoPagamento(string codigoRegra, string codigoCondicaoPagamento)
    {
        CodigoRegra = codigoRegra;
        CodigoCondicaoPagamento = codigoCondicaoPagamento;
    }
}
