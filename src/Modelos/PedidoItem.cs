/*
 * One order line stored in the PedidosItens table, holding quantities by stage, unit and table
 * prices, line value, discount, weights and volumes. Pedido sums Valor, Desconto, QPedida,
 * PesoBrutoTotal, PesoLiquidoTotal and Volumes into its totals, and rejects a line whose QPedida,
 * VrUnit or VrUnitTabela is zero. The explicit conversion from Produto builds a one-unit line
 * priced at the product's Preco.
 */
using SQLite;
using DalriFen.Modelos.tabelasBanco;
using DalriFen.Modelos.Notificacao;
using DalriFen.Utilitarios;
using Syncfusion.Maui.Core;
using Color = Microsoft.Maui.Graphics.Color;

namespace DalriFen.Modelos;

[Table("PedidosItens")]
public class PedidoItem
{
    public int      Id                      { get; set; }
    public int      PedidoID                { get; set; } // Armazenamento de controle local
    /// <summary>
    /// Pedido.RecalculaTotais overwrites this with the line's 1-based position in the list.
    /// </summary>
    public int      Ordem                   { get; set; } // Importante se a tabela do pedido não possuir CHAVE

    /// <summary>
    /// Pedido.RemoveItem matches lines by this code and removes the first match.
    /// </summary>
    public string?  Codigo                  { get; set; }
    public string?  Nome                    { get; set; }
    public string?  NomeExtra               { get; set; }
    public string?  Categoria               { get; set; }
    public string?  Unidade                 { get; set; }

    public decimal  QPedida                 { get; set; } = 0.00m;
    public decimal  QExpedida               { get; set; } = 0.00m;
    public decimal  QFaturada               { get; set; } = 0.00m;
    public decimal  QCancelada              { get; set; } = 0.00m;

    public decimal  QDisponivel             { get; set; } = 0.00m; // Referente ao estoque disponível.

    public decimal  VrUnit                  { get; set; } = 0.00m;
    public decimal  VrUnitTabela            { get; set; } = 0.00m; // Preço da tabela no momento do pedido.
    
    public decimal  DescontoPerc            { get; set; } = 0.00m;
    /// <summary>
    /// Added to both Pedido.Valor and Pedido.ValorMercadoria.
    /// </summary>
    public decimal  Valor                   { get; set; } = 0.00m;
    public decimal  Desconto                { get; set; } = 0.00m; // Da tabela Valor

    public decimal  PesoBrutoUnitario       { get; set; } = 0.00m;
    public decimal  PesoBrutoTotal          { get; set; } = 0.00m;
    public decimal  PesoLiquidoUnitario     { get; set; } = 0.00m;
    public decimal  PesoLiquidoTotal        { get; set; } = 0.00m;

    public decimal  Volumes                 { get; set; } = 0.00m;
    public string?  DadosAdicionais         { get; set; }

    #region Controle local

    public string?  TabelaPrecos            { get; set; } // Armazenamento de controle local. Referente a ultima tabela de preços do produto quando inserido no pedido.
    public decimal  PrecoMinimo             { get; set; } // Armazenamento de controle local.
    public decimal  PrecoMaximo             { get; set; } // Armazenamento de controle local
    public decimal  Estoque                 { get; set; } // Armazenamento de controle local.
    #endregion
    
    /// <summary>
    /// QPedida is 1, so each total equals its unit value, and VrUnit, VrUnitTabela and Valor all
    /// take Preco; e.g. Preco 12.50 and PesoBruto 2 give Valor 12.50 and PesoBrutoTotal 2. Volumes
    /// takes the product's Volume unchanged. A product with Preco 0 gives a line that
    /// Pedido.ValidaItem rejects. QDisponivel and Estoque both copy the product's Estoque.
    /// </summary>
    public static explicit operator PedidoItem(Produto v)
    {
        return new PedidoItem
        {
            Id                  = 0,
            PedidoID            = 0,
            Ordem               = 0,
            Codigo              = v.Codigo,
            Nome                = v.Nome,
            NomeExtra           = v.NomeExtra,
            Categoria           = v.CategoriaCodigo,
            Unidade             = v.Unidade,

            QPedida             = 1.00m,
            QExpedida           = 0.00m,
            QFaturada           = 0.00m,
            QCancelada          = 0.00m,

            QDisponivel         = v.Estoque,

            VrUnit              = v.Preco,
            VrUnitTabela        = v.Preco,
            
            DescontoPerc        = 0.00m,
            Valor               = v.Preco,
            Desconto            = 0.00m,

            PesoBrutoUnitario   = v.PesoBruto,
            PesoBrutoTotal      = v.PesoBruto,
            PesoLiquidoUnitario = v.Peso,
            PesoLiquidoTotal    = v.Peso,
            
            Volumes             = v.Volume,
            DadosAdicionais     = v.Texto,

            TabelaPrecos        = v.TabelaPreco,
            PrecoMinimo         = v.PrecoMinimo,
            PrecoMaximo         = v.PrecoMaximo,
            
            Estoque             = v.Estoque
        };
    }
}
