/*
 * Defines the product record stored in the Produtos table, a lighter ProdutoResumido with price,
 * stock and a stock-dependent colour, and ProdutoResumidoAgrupado, a named list of
 * ProdutoResumido. Produto is built from a ProdutoTabelaDB row by an explicit conversion, and
 * PedidoItem's conversion in turn reads Produto's prices, weights and stock.
 */
using SQLite;
using Microsoft.Maui.Graphics;
using DalriFen.Modelos.tabelasBanco;
using DalriFen.Modelos.@base;

namespace DalriFen.Modelos;

[Table("Produtos")]
public class Produto
{
    /// <summary>
    /// Starts as null despite its non-nullable type, so it must be assigned before use.
    /// </summary>
    public string               Codigo                  { get; set; } = null!; // Chave
    public string?              Nome                    { get; set; }

    public string?              NomeExtra               { get; set; }
    public string?              Unidade                 { get; set; }
    public string?              MarcaCodigo             { get; set; }
    
    /// <summary>
    /// Copied into VrUnit, VrUnitTabela and Valor of a PedidoItem made from this product.
    /// </summary>
    public decimal              Preco                   { get; set; } = 0;

    public decimal              PrecoMinimo             { get; set; } = 0;
    public decimal              PrecoMaximo             { get; set; } = 0;

    public string?              TabelaPreco             { get; set; }
    public string?              CategoriaCodigo         { get; set; }
    public string?              CategoriaNome           { get; set; }

    public string?              NCMCodigo               { get; set; }

    public string?              StatusCodigo            { get; set; }

    public string?              StatusNome              { get; set; }
    public string?              Texto                   { get; set; }
    public string?              Ficha                   { get; set; }

    public decimal              Multiplo                { get; set; } = 0;
    public string?              GTIN                    { get; set; }
    public int                  DiasValidade            { get; set; } = 0;
    public decimal              QuantidadeEmbalagem     { get; set; } = 0;
    public string?              CestCodigo              { get; set; }

    public List<Imagem>?        Imagens                 { get; set; } // AdicionalProduto.txt, deve ser preenchido após a consulta do produto, ou em alguma parte do código.
    public string?              GradeCodigo             { get; set; }
    public decimal              Altura                  { get; set; } = 0;
    public decimal              Largura                 { get; set; } = 0;
    public decimal              Profundidade            { get; set; } = 0;
    /// <summary>
    /// Peso feeds an order line's PesoLiquido fields and PesoBruto its PesoBruto fields.
    /// </summary>
    public decimal              Peso                    { get; set; } = 0;
    public decimal              Volume                  { get; set; } = 0;
    public decimal              PesoBruto               { get; set; } = 0;

    // Estoque
    
    public decimal              Estoque                 { get; set; } = 0;
    /// <summary>
    /// Copies only the listed columns. PrecoMinimo, PrecoMaximo, TabelaPreco, CategoriaNome,
    /// StatusNome, Ficha and Imagens keep their defaults, so a PedidoItem made from such a Produto
    /// gets zero minimum and maximum prices unless they are set later.
    /// </summary>
    public static explicit operator Produto(ProdutoTabelaDB v)
    {
        return new Produto()
        {
            Codigo = v.Codigo,
            Nome = v.Nome,
            NomeExtra = v.NomeExtra,
            Unidade = v.Unidade,
            MarcaCodigo = v.MarcaCodigo,
            Preco = v.Preco,
            CategoriaCodigo = v.CategoriaCodigo,
            NCMCodigo = v.NCMCodigo,
            StatusCodigo = v.StatusCodigo,
            Texto = v.Texto,
            Multiplo = v.Multiplo,
            GTIN = v.GTIN,
            DiasValidade = v.DiasValidade,
            QuantidadeEmbalagem = v.QuantidadeEmbalagem,
            CestCodigo = v.CestCodigo,
            GradeCodigo = v.GradeCodigo,
            Altura = v.Altura,
            Largura = v.Largura,
            Profundidade = v.Profundidade,
            Peso = v.Peso,
            Volume = v.Volume,
            PesoBruto = v.PesoBruto,
            Estoque = v.Estoque
        };
    }
}

#region Produto Resumido

public class ProdutoResumido
{
    public string       Codigo                  { get; set; } = "";
    public string?      Nome                    { get; set; } = "";
    public string       Unidade                 { get; set; } = "";
    
    public string?      MarcaCodigo             { get; set; } = "";
    public string?      MarcaNome               { get; set; }
    public string       CategoriaCodigo         { get; set; } = "";
    public string?      CategoriaNome           { get; set; }

    public decimal      Preco                   { get; set; } = 0;
    public decimal      Estoque                 { get; set; } = 0;

    public string?      TabelaPreco             { get; set; }

    public string       ImagemPrincipal         { get; set; } = "";

    /// <summary>
    /// Reads Application.Current, so it needs a running application. Positive stock gives black in
    /// the light theme and white otherwise; zero or negative stock gives the fixed DC143C colour in
    /// both themes.
    /// </summary>
    public Color EstoqueCor {

        get
        {
            var      cor     = Application.Current!.RequestedTheme == AppTheme.Light? Color.FromHex("000000") : Color.FromHex("FFFFFF");
            var      cor2    = Application.Current!.RequestedTheme == AppTheme.Light? Color.FromHex("DC143C") : Color.FromHex("DC143C");

            if(Estoque > 0)
            {
                return cor;
            }
            else
            {
                return cor2;
            }
        }
    }
}
#endregion

#region Produto resumido agrupado

public class ProdutoResumidoAgrupado : List<ProdutoResumido>
  {
    /// <summary>
    /// Set only through the constructor.
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Starts as null and is left for callers to fill.
    /// </summary>
    public string StatusExibicao {get;set;} = null!;
    /// <summary>
    /// Copies the given items into this list, so later changes to lista do not affect the group; a
    /// null lista throws.
    /// </summary>
    public ProdutoResumidoAgrupado(string name, List<ProdutoResumido> lista) : base(lista)
    {
      this.Name = name;
    }
  }
#endregion
