/*
 * Flattened view of an order without items, keeping customer identity, status, payment code,
 * dates, value, discounts and send state.
 */
using SQLite;

namespace DalriFen.Modelos;

public class PedidoResumido
{
    public int      Id                      { get; set; }

    public string?  Responsavel             { get; set; } // Para multi-usuários.
    public string?  DestinatarioCNPJCPF     { get; set; }
    public string? DestinatarioNome { get; set; }
    public string? DestinatarioNomeReduzido { get; set; }
    public string?  StatusCodigo            { get; set; }
    public string? PagamentoCodigo          { get; set; }

    public DateTime Data                    { get; set; } // Data do pedido
    public DateTime LiberacaoData           { get; set; }

    public decimal  Valor                   { get; set; } = 0.00m;
    public decimal  DescontosProdutos       { get; set; } = 0.00m; // Passível de alteração
    public decimal  DescontoValorTotal      { get; set; } = 0.00m; // Desconto total em valor do pedido, utilizado para zerar as diferenças de arredondamento

    #region ENVIO
    /// <summary>
    /// Stored as "S" or "N", starting at "N".
    /// </summary>
    public string? Enviado { get; set; } = "N";
    
    /// <summary>
    /// Same mapping as Pedido.EnviadoBool: only "S" reads as true, and setting it writes "S" or
    /// "N".
    /// </summary>
    public bool EnviadoBool { get {return this.Enviado == "S"? true: false;} set{ this.Enviado = value? "S":"N";} }
    public DateTime EnviadoData { get; set; } = DateTime.MinValue;
    #endregion
}
