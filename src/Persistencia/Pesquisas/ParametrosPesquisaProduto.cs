/*
 * Builds the filter for product searches. Most columns come from the product table, with brand
 * name, category name and price table taken from their own tables. Each field is a
 * ValorClausulaSQL. GerarWhere emits clauses only for fields with values, and ListarValores
 * returns those values in the same order. PesquisarTermoGeral prepares a separate Like search of
 * one term across several product, brand and category columns, which ListarValores hands to the
 * inherited helper. Callers fill fields or a term, then ask for the condition text and its values.
 */
using System.Collections.Generic;
using DalriFen.Modelos.tabelasBanco;
using DalriFen.Persistencia.Base.Utilitarios;
using Utilitarios;

namespace DalriFen.Persistencia.Pesquisas
{
    public class ParametrosPesquisaProduto : ParametrosPesquisaBase
    {
        /// <summary>
        /// Each property is an optional filter that is skipped while its Valores collection is
        /// empty.
        /// </summary>
        public ValorClausulaSQL Codigo { get; set; }
        public ValorClausulaSQL Nome { get; set; }
        public ValorClausulaSQL NomeExtra { get; set; }
        public ValorClausulaSQL MarcaCodigo { get; set; }
        public ValorClausulaSQL MarcaNome { get; set; }
        public ValorClausulaSQL CategoriaCodigo { get; set; }
        public ValorClausulaSQL CategoriaNome { get; set; }
        public ValorClausulaSQL NCMCodigo { get; set; }
        public ValorClausulaSQL StatusCodigo { get; set; }
        public ValorClausulaSQL Texto { get; set; }
        public ValorClausulaSQL GTIN { get; set; }
        public ValorClausulaSQL Estoque { get; set; }
        public ValorClausulaSQL TabelaPreco { get; set; }

        /// <summary>
        /// Pagination is disabled only when requested. Every field is then created with its column,
        /// obtained through nameof, and its table, with no values yet.
        /// </summary>
        public ParametrosPesquisaProduto(bool desabilitaPaginacao = false)
        {
            if (desabilitaPaginacao)
                DesabilitaPaginacao();

            var tbProduto = Modelos.tabelasBanco.ProdutoTabelaDB.TabelaNome();

            Codigo = new ValorClausulaSQL(nameof(ProdutoTabelaDB.Codigo), tbProduto);
            Nome = new ValorClausulaSQL(nameof(ProdutoTabelaDB.Nome), tbProduto);
            NomeExtra = new ValorClausulaSQL(nameof(ProdutoTabelaDB.NomeExtra), tbProduto);
            MarcaCodigo = new ValorClausulaSQL(nameof(ProdutoTabelaDB.MarcaCodigo), tbProduto);
            // MarcaNome, CategoriaNome and TabelaPreco point at the brand, category and product
            // price table tables rather than the product table. A query built from these clauses
            // therefore refers to columns outside the product table.
            MarcaNome = new ValorClausulaSQL(nameof(MarcaTabelaDB.Nome), Modelos.tabelasBanco.MarcaTabelaDB.TabelaNome());
            CategoriaCodigo = new ValorClausulaSQL(nameof(ProdutoTabelaDB.CategoriaCodigo), tbProduto);
            CategoriaNome = new ValorClausulaSQL(nameof(CategoriaTabelaDB.Nome), Modelos.tabelasBanco.CategoriaTabelaDB.TabelaNome());
            NCMCodigo = new ValorClausulaSQL(nameof(ProdutoTabelaDB.NCMCodigo), tbProduto);
            StatusCodigo = new ValorClausulaSQL(nameof(ProdutoTabelaDB.StatusCodigo), tbProduto);
            Texto = new ValorClausulaSQL(nameof(ProdutoTabelaDB.Texto), tbProduto);
            GTIN = new ValorClausulaSQL(nameof(ProdutoTabelaDB.GTIN), tbProduto);
            Estoque = new ValorClausulaSQL(nameof(ProdutoTabelaDB.Estoque), tbProduto);
            TabelaPreco = new ValorClausulaSQL(nameof(TabelaPrecoProdutoTabelaDB.TabelaPreco), Modelos.tabelasBanco.TabelaPrecoProdutoTabelaDB.TabelaNome());
        }

        /// <summary>
        /// After the base call, the term list is rebuilt for product columns, including the brand
        /// and category codes stored on the product, plus brand and category names. StatusCodigo,
        /// Texto, Estoque and TabelaPreco are only reachable through their own filters.
        /// </summary>
        public override void PesquisarTermoGeral(string termo)
        {
            base.PesquisarTermoGeral(termo);

            var tbProduto = Modelos.tabelasBanco.ProdutoTabelaDB.TabelaNome();

            // The list is reset before the blank check. A null, empty or whitespace term therefore
            // clears any earlier general search.
            ListaPesquisaTermoGeral = new List<ValorClausulaSQL>();

            if (Util.StringVaziaNulaEmBranco(termo))
                return;

            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(ProdutoTabelaDB.Codigo), tbProduto, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(ProdutoTabelaDB.Nome), tbProduto, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(ProdutoTabelaDB.NomeExtra), tbProduto, termo, EnumSQLClausulaOperador.Like));
            // Code columns are matched with Like as well. A partial term such as "12" is tried
            // against MarcaCodigo, CategoriaCodigo and NCMCodigo as well as the text columns.
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(ProdutoTabelaDB.MarcaCodigo), tbProduto, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(ProdutoTabelaDB.CategoriaCodigo), tbProduto, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(ProdutoTabelaDB.NCMCodigo), tbProduto, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(ProdutoTabelaDB.GTIN), tbProduto, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(CategoriaTabelaDB.Nome), Modelos.tabelasBanco.CategoriaTabelaDB.TabelaNome(), termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(MarcaTabelaDB.Nome), Modelos.tabelasBanco.MarcaTabelaDB.TabelaNome(), termo, EnumSQLClausulaOperador.Like));
        }

        /// <summary>
        /// The clause order differs from the property order: TabelaPreco comes before Estoque.
        /// ListarValores repeats exactly this order, and the two must change together.
        /// </summary>
        public override string GerarWhere(bool insereWhere = true)
        {
            var listaClausula = new List<string>();

            if (Codigo.Valores.Count > 0) listaClausula.Add(Codigo.GeraQueryCampo());
            if (Nome.Valores.Count > 0) listaClausula.Add(Nome.GeraQueryCampo());
            if (NomeExtra.Valores.Count > 0) listaClausula.Add(NomeExtra.GeraQueryCampo());
            if (MarcaCodigo.Valores.Count > 0) listaClausula.Add(MarcaCodigo.GeraQueryCampo());
            if (MarcaNome.Valores.Count > 0) listaClausula.Add(MarcaNome.GeraQueryCampo());
            if (CategoriaCodigo.Valores.Count > 0) listaClausula.Add(CategoriaCodigo.GeraQueryCampo());
            if (CategoriaNome.Valores.Count > 0) listaClausula.Add(CategoriaNome.GeraQueryCampo());
            if (NCMCodigo.Valores.Count > 0) listaClausula.Add(NCMCodigo.GeraQueryCampo());
            if (StatusCodigo.Valores.Count > 0) listaClausula.Add(StatusCodigo.GeraQueryCampo());
            if (Texto.Valores.Count > 0) listaClausula.Add(Texto.GeraQueryCampo());
            if (GTIN.Valores.Count > 0) listaClausula.Add(GTIN.GeraQueryCampo());
            if (TabelaPreco.Valores.Count > 0) listaClausula.Add(TabelaPreco.GeraQueryCampo());
            if (Estoque.Valores.Count > 0) listaClausula.Add(Estoque.GeraQueryCampo());

            return GerarWhere(listaClausula, insereWhere);
        }

        /// <summary>
        /// Adds each field's values in the GerarWhere sequence, with TabelaPreco before Estoque, so
        /// every value lines up with the clause it belongs to.
        /// </summary>
        public override object[] ListarValores()
        {
            var valores = new List<object>();
            valores.AddRange(Codigo.Valores);
            valores.AddRange(Nome.Valores);
            valores.AddRange(NomeExtra.Valores);
            valores.AddRange(MarcaCodigo.Valores);
            valores.AddRange(MarcaNome.Valores);
            valores.AddRange(CategoriaCodigo.Valores);
            valores.AddRange(CategoriaNome.Valores);
            valores.AddRange(NCMCodigo.Valores);
            valores.AddRange(StatusCodigo.Valores);
            valores.AddRange(Texto.Valores);
            valores.AddRange(GTIN.Valores);
            valores.AddRange(TabelaPreco.Valores);
            valores.AddRange(Estoque.Valores);

            // The inherited helper returns the final list, which takes the general-term search
            // into account.
            valores = InserirValoresPesquisaTermoGeral(valores);

            return valores.ToArray();
        }
    }
}
