/*
 * Stores one price per product per price table in SQLite, with minimum and maximum prices and a
 * validity date. Static helpers return the table name and the column list used in hand-written
 * SQL.
 */
using System.Collections.Generic;
using System.Linq;
using DalriFen.Modelos.@base;
using SQLite;
using System.Text.Json;
using System;
using System.Timers;
using System.Net.Http;

namespace DalriFen.Modelos.tabelasBanco
{
    [Table("TabelasPrecos")]
    public class TabelaPrecoProdutoTabelaDB : TabelaDBBase
    {
        /// <summary>
        /// The key is not supplied directly by the model; the conversion operator below builds it
        /// from the price table and product code.
        /// </summary>
        [PrimaryKey]
        public string Codigo { get; set; }

        [NotNull]
        public string CodProduto { get; set; }

        [NotNull]
        public string TabelaPreco { get; set; }

        [NotNull]
        public decimal Preco { get; set; }

        [NotNull]
        public decimal PrecoMinimo { get; set; }

        [NotNull]
        public decimal PrecoMaximo { get; set; }

        [NotNull]
        public DateTime DataValidadeTabela { get; set; }

        public static string TabelaNome()
        {
            return "TabelasPrecos";
        }
        public static List<string> ListaCampos()
        {
            return new List<string>
            {
                nameof(Codigo),
                nameof(CodProduto),
                nameof(TabelaPreco),
                nameof(Preco),
                nameof(PrecoMinimo),
                nameof(PrecoMaximo),
                nameof(DataValidadeTabela)
            };
        }
        public static string Campos()
        {
            return string.Join("," + System.Environment.NewLine, ListaCampos());
        }

        /// <summary>
        /// Copies the six model fields and derives Codigo by joining them with a hyphen.
        /// </summary>
        public static explicit operator TabelaPrecoProdutoTabelaDB(TabelaPrecoProduto v)
        {
            // For example, TabelaPreco "T1" and CodProduto "123" give Codigo "T1-123". The same
            // table-and-product pair therefore always maps to the same key.
            return new TabelaPrecoProdutoTabelaDB()
            {
                Codigo = $"{v.TabelaPreco}-{v.CodProduto}",
                CodProduto = v.CodProduto,
                TabelaPreco = v.TabelaPreco,
                Preco = v.Preco,
                PrecoMinimo = v.PrecoMinimo,
                PrecoMaximo = v.PrecoMaximo,
                DataValidadeTabela = v.DataValidadeTabela
            };
        }
    }
}
