/*
 * Maps products to the "Produtos" table keyed by Codigo and builds four selects on it. They return
 * either full rows or a short listing row with brand name, category name and main image path, and
 * each comes in a form that takes Preco from the product row and a form that takes prices from the
 * TabelaPrecoProduto table through an inner join. Column lists are prefixed with "Produtos."
 * because the joined tables share names such as Codigo, Nome and Preco. Each query ends with the
 * where, ordering and paging text from ParametrosPesquisaProduto, using a default object when none
 * is given. QueryUpdateEstoque gives a two-parameter update of the stock column, and the explicit
 * conversion copies every field from a Produto.
 */
using DalriFen.Modelos.@base;
using DalriFen.Persistencia.Pesquisas;

namespace DalriFen.Modelos.tabelasBanco;

using SQLite;
[Table("Produtos")]
public class ProdutoTabelaDB : TabelaDBBase
{
    /// <summary>
    /// The product code is the key; images, stock, price-table rows and the listing joins refer to
    /// products by this value.
    /// </summary>
    [PrimaryKey, Unique]
    public string Codigo { get; set; }

    [NotNull]
    public string Nome { get; set; }

    public string? NomeExtra { get; set; }

    [NotNull]
    public string Unidade { get; set; }

    [NotNull]
    public string MarcaCodigo { get; set; }

    [NotNull]
    public decimal Preco { get; set; }

    [NotNull]
    public string CategoriaCodigo { get; set; }

    [NotNull]
    public string NCMCodigo { get; set; }

    [NotNull]
    public string StatusCodigo { get; set; }

    public string? Texto { get; set; }

    [NotNull]
    public decimal Multiplo { get; set; }

    [NotNull]
    public string GTIN { get; set; }

    /// <summary>
    /// From here on most numeric fields have no NotNull, so their columns allow NULL even though
    /// the C# values are never null.
    /// </summary>
    public int DiasValidade { get; set; }

    public decimal QuantidadeEmbalagem { get; set; }

    [NotNull]
    public string CestCodigo { get; set; }

    public string? GradeCodigo { get; set; }

    public decimal Altura { get; set; }

    public decimal Largura { get; set; }

    public decimal Profundidade { get; set; }

    public decimal Peso { get; set; }

    public decimal Volume { get; set; }

    public decimal PesoBruto { get; set; }

    /// <summary>
    /// Besides normal writes, QueryUpdateEstoque changes this column on its own.
    /// </summary>
    public decimal Estoque { get; set; }
    #region Metodos

    public static string TabelaNome()
    {
        return "Produtos";
    }

    /// <summary>
    /// Every entry reads like "Produtos.Codigo", so the list stays valid when other tables are
    /// joined.
    /// </summary>
    public static List<string> ListaCampos()
    {
        return new List<string>
        {
            TabelaNome() + "." + nameof(Codigo),
            TabelaNome() + "." + nameof(Nome),
            TabelaNome() + "." + nameof(NomeExtra),
            TabelaNome() + "." + nameof(Unidade),
            TabelaNome() + "." + nameof(MarcaCodigo),
            TabelaNome() + "." + nameof(Preco),
            TabelaNome() + "." + nameof(CategoriaCodigo),
            TabelaNome() + "." + nameof(NCMCodigo),
            TabelaNome() + "." + nameof(StatusCodigo),
            TabelaNome() + "." + nameof(Texto),
            TabelaNome() + "." + nameof(Multiplo),
            TabelaNome() + "." + nameof(GTIN),
            TabelaNome() + "." + nameof(DiasValidade),
            TabelaNome() + "." + nameof(QuantidadeEmbalagem),
            TabelaNome() + "." + nameof(CestCodigo),
            TabelaNome() + "." + nameof(GradeCodigo),
            TabelaNome() + "." + nameof(Altura),
            TabelaNome() + "." + nameof(Largura),
            TabelaNome() + "." + nameof(Profundidade),
            TabelaNome() + "." + nameof(Peso),
            TabelaNome() + "." + nameof(Volume),
            TabelaNome() + "." + nameof(PesoBruto),
            TabelaNome() + "." + nameof(Estoque),
        };
    }

    /// <summary>
    /// Same columns as ListaCampos, except that the product's own Preco is replaced by Preco,
    /// PrecoMaximo, PrecoMinimo and TabelaPreco from the price table. The result column holding the
    /// price is still named Preco, but it now comes from the price table.
    /// </summary>
    public static List<string> ListaCamposPrecoTabelaPreco()
    {
        string tabelaComplementar = TabelaPrecoProdutoTabelaDB.TabelaNome();

        return new List<string>
        {
            TabelaNome() + "." + nameof(Codigo),
            TabelaNome() + "." + nameof(Nome),
            TabelaNome() + "." + nameof(NomeExtra),
            TabelaNome() + "." + nameof(Unidade),
            TabelaNome() + "." + nameof(MarcaCodigo),
            tabelaComplementar + "." + nameof(TabelaPrecoProdutoTabelaDB.Preco),
            tabelaComplementar + "." + nameof(TabelaPrecoProdutoTabelaDB.PrecoMaximo),
            tabelaComplementar + "." + nameof(TabelaPrecoProdutoTabelaDB.PrecoMinimo),
            tabelaComplementar + "." + nameof(TabelaPrecoProdutoTabelaDB.TabelaPreco),
            TabelaNome() + "." + nameof(CategoriaCodigo),
            TabelaNome() + "." + nameof(NCMCodigo),
            TabelaNome() + "." + nameof(StatusCodigo),
            TabelaNome() + "." + nameof(Texto),
            TabelaNome() + "." + nameof(Multiplo),
            TabelaNome() + "." + nameof(GTIN),
            TabelaNome() + "." + nameof(DiasValidade),
            TabelaNome() + "." + nameof(QuantidadeEmbalagem),
            TabelaNome() + "." + nameof(CestCodigo),
            TabelaNome() + "." + nameof(GradeCodigo),
            TabelaNome() + "." + nameof(Altura),
            TabelaNome() + "." + nameof(Largura),
            TabelaNome() + "." + nameof(Profundidade),
            TabelaNome() + "." + nameof(Peso),
            TabelaNome() + "." + nameof(Volume),
            TabelaNome() + "." + nameof(PesoBruto),
            TabelaNome() + "." + nameof(Estoque),
        };
    }

    /// <summary>
    /// Brand and category names are aliased MarcaNome and CategoriaNome, which no Produtos column
    /// uses. The image comes from a left join, so a product with no main image gets NULL, which
    /// COALESCE turns into '', so ImagemPrincipal is never NULL.
    /// </summary>
    public static List<string> ListaCamposResumida()
    {
        string tabelaImagens = ImagemTabelaDB.TabelaNome();
        string tabelaCategorias = CategoriaTabelaDB.TabelaNome();
        string tabelaMarcas = MarcaTabelaDB.TabelaNome();

        return new List<string>
        {
            TabelaNome() + "." + nameof(Codigo),
            TabelaNome() + "." + nameof(Nome),
            TabelaNome() + "." + nameof(Unidade),
            TabelaNome() + "." + nameof(MarcaCodigo),
            tabelaMarcas + "." + nameof(MarcaTabelaDB.Nome) + " as " + "MarcaNome",
            TabelaNome() + "." + nameof(CategoriaCodigo),
            tabelaCategorias + "." + nameof(CategoriaTabelaDB.Nome) + " as " + "CategoriaNome",
            TabelaNome() + "." + nameof(Preco),
            "COALESCE(" + tabelaImagens + "." + nameof(ImagemTabelaDB.Caminho) + ", '') AS " + "ImagemPrincipal" ,
            TabelaNome() + "." + nameof(Estoque),
        };
    }

    /// <summary>
    /// Same as ListaCamposResumida, except that Preco is read from the price table instead of the
    /// product row.
    /// </summary>
    public static List<string> ListaCamposResumidaPrecoTabPreco()
    {
        string tabelaComplementar = TabelaPrecoProdutoTabelaDB.TabelaNome();
        string tabelaImagens = ImagemTabelaDB.TabelaNome();
        string tabelaCategorias = CategoriaTabelaDB.TabelaNome();
        string tabelaMarcas = MarcaTabelaDB.TabelaNome();

        return new List<string>
        {
            TabelaNome() + "." + nameof(Codigo),
            TabelaNome() + "." + nameof(Nome),
            TabelaNome() + "." + nameof(Unidade),
            TabelaNome() + "." + nameof(MarcaCodigo),
            tabelaMarcas + "." + nameof(MarcaTabelaDB.Nome) + " as " + "MarcaNome",
            TabelaNome() + "." + nameof(CategoriaCodigo),
            tabelaCategorias + "." + nameof(CategoriaTabelaDB.Nome) + " as " + "CategoriaNome",
            tabelaComplementar + "." + nameof(TabelaPrecoProdutoTabelaDB.Preco),
            "COALESCE(" + tabelaImagens + "." + nameof(ImagemTabelaDB.Caminho) + ", '') AS " + "ImagemPrincipal" ,
            TabelaNome() + "." + nameof(Estoque),
        };
    }

    /// <summary>
    /// The four Campos variants all join their list with a comma and newline.
    /// </summary>
    public static string Campos()
    {
        return string.Join("," + System.Environment.NewLine, ListaCampos());
    }

    public static string CamposPrecoTabelaPreco()
    {
        return string.Join("," + System.Environment.NewLine, ListaCamposPrecoTabelaPreco());
    }

    public static string CamposListagem()
    {
        return string.Join("," + System.Environment.NewLine, ListaCamposResumida());
    }

    public static string CamposListagemPrecoTabPreco()
    {
        return string.Join("," + System.Environment.NewLine, ListaCamposResumidaPrecoTabPreco());
    }

    /// <summary>
    /// There is no join, so the filter text can only refer to Produtos columns.
    /// </summary>
    public static string QuerySelectTodos(ParametrosPesquisaProduto? filtros = null)
    {
        filtros =
            filtros is null
            ? new ParametrosPesquisaProduto(false)
            : filtros;

        return "select " + System.Environment.NewLine +
               "    " + Campos() + System.Environment.NewLine +
               "from" + System.Environment.NewLine +
               "    " + TabelaNome() + System.Environment.NewLine +
                filtros.GerarWhereOrdenacaPaginacao(true);
    }

    /// <summary>
    /// Inner join on CodProduto = Codigo: products with no price-table row are left out, and a
    /// product listed in two price tables comes back twice unless the filter narrows to one
    /// TabelaPreco.
    /// </summary>
    public static string QuerySelectTodosPrecoTabelaPreco(ParametrosPesquisaProduto? filtros = null)
    {
        filtros =
            filtros is null
            ? new ParametrosPesquisaProduto(false)
            : filtros;

        return "select " + System.Environment.NewLine +
               "    " + CamposPrecoTabelaPreco() + System.Environment.NewLine +
               "from" + System.Environment.NewLine +
               "    " + TabelaNome() + System.Environment.NewLine +
               "inner join " +  System.Environment.NewLine +
               "    " + TabelaPrecoProdutoTabelaDB.TabelaNome() +
               " on " + TabelaPrecoProdutoTabelaDB.TabelaNome() + "." + nameof(TabelaPrecoProdutoTabelaDB.CodProduto) +
                " = " + TabelaNome() + "." + nameof(Codigo) + System.Environment.NewLine +
                filtros.GerarWhereOrdenacaPaginacao(true);
    }

    /// <summary>
    /// nameof(Codigo) supplies the text "Codigo" as the key column of Categorias and Marcas.
    /// Because both joins are inner, a product whose category or brand code has no match is not
    /// listed.
    /// </summary>
    public static string QuerySelectListagem(ParametrosPesquisaProduto? filtros = null)
    {
        filtros =
            filtros is null
            ? new ParametrosPesquisaProduto(false)
            : filtros;

        string tabelaImagens = ImagemTabelaDB.TabelaNome();
        string tabelaCategorias = CategoriaTabelaDB.TabelaNome();
        string tabelaMarcas = MarcaTabelaDB.TabelaNome();

        return "select " + System.Environment.NewLine +
               "    " + CamposListagem() + System.Environment.NewLine +
               "from" + System.Environment.NewLine +
               "    " + TabelaNome() + System.Environment.NewLine +
               "inner join " +  tabelaCategorias +
               " on " + tabelaCategorias + "." + nameof(Codigo) + 
                " = " + TabelaNome() + "." + nameof(CategoriaCodigo) + System.Environment.NewLine +
                "inner join " +  tabelaMarcas +
               " on " + tabelaMarcas + "." + nameof(Codigo) + 
                " = " + TabelaNome() + "." + nameof(MarcaCodigo) + System.Environment.NewLine +
               "left join " +  tabelaImagens +
               " on " + tabelaImagens + "." + nameof(ImagemTabelaDB.CodigoProduto) + 
                " = " + TabelaNome() + "." + nameof(Codigo) +
                " and " + tabelaImagens + "." + nameof(ImagemTabelaDB.FlagPrincipal) + " = true" + System.Environment.NewLine +
                filtros.GerarWhereOrdenacaPaginacao(true);
    }

    /// <summary>
    /// Joins in the same way as QuerySelectListagem, with one more inner join on the price table
    /// first, so only products that have a price entry are listed, once per matching entry.
    /// </summary>
    public static string QuerySelectListagemPrecoTabPreco(ParametrosPesquisaProduto? filtros = null)
    {
        filtros =
            filtros is null
            ? new ParametrosPesquisaProduto(false)
            : filtros;

        string tabelaImagens = ImagemTabelaDB.TabelaNome();
        string tabelaCategorias = CategoriaTabelaDB.TabelaNome();
        string tabelaMarcas = MarcaTabelaDB.TabelaNome();

        return "select " + System.Environment.NewLine +
               "    " + CamposListagemPrecoTabPreco() + System.Environment.NewLine +
               "from" + System.Environment.NewLine +
               "    " + TabelaNome() + System.Environment.NewLine +
               "inner join " +
               "    " + TabelaPrecoProdutoTabelaDB.TabelaNome() +
               " on " + TabelaPrecoProdutoTabelaDB.TabelaNome() + "." + nameof(TabelaPrecoProdutoTabelaDB.CodProduto) +
                " = " + TabelaNome() + "." + nameof(Codigo) + System.Environment.NewLine +
               "inner join " +  tabelaCategorias +
               " on " + tabelaCategorias + "." + nameof(Codigo) + 
                " = " + TabelaNome() + "." + nameof(CategoriaCodigo) + System.Environment.NewLine +
                "inner join " +  tabelaMarcas +
               " on " + tabelaMarcas + "." + nameof(Codigo) + 
                " = " + TabelaNome() + "." + nameof(MarcaCodigo) + System.Environment.NewLine +
               "left join " +  tabelaImagens +
               " on " + tabelaImagens + "." + nameof(ImagemTabelaDB.CodigoProduto) + 
                " = " + TabelaNome() + "." + nameof(Codigo) +
                " and " + tabelaImagens + "." + nameof(ImagemTabelaDB.FlagPrincipal) + " = true" + System.Environment.NewLine +
                filtros.GerarWhereOrdenacaPaginacao(true);
    }

    /// <summary>
    /// The two ? placeholders are bound in order: the new stock first, then the product code.
    /// Binding 12.5 and "P1" sets Estoque to 12.5 on the row whose Codigo is 'P1'. Column names are
    /// unqualified because only one table is involved.
    /// </summary>
    public static string QueryUpdateEstoque()
    {
        return "update " + TabelaNome() + " " + System.Environment.NewLine +
               "     set " + nameof(Estoque) + " = ?" + System.Environment.NewLine +
               "     where " + nameof(Codigo) + " = ?";
    }
    #endregion

    /// <summary>
    /// There is no null check on the source; every property is copied across as it is, including
    /// Estoque and Preco.
    /// </summary>
    public static explicit operator ProdutoTabelaDB(Produto v)
    {
        return new ProdutoTabelaDB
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
            Estoque = v.Estoque,
        };
    }

}
