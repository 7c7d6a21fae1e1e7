/*
 * Maps credit categories to the CategoriasCredito table, with discount percentage bounds, a
 * maximum discount value and a monthly limit. It exposes its table name and its column names, as a
 * list or as one joined string, plus a conversion from CategoriaCredito.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using DalriFen.Modelos.Configuracoes;

namespace DalriFen.Modelos.tabelasBanco
{
    [Table("CategoriasCredito")]
    public class CategoriaCreditoTabelaDB
    {
        [PrimaryKey, Unique]
        public string Codigo { get; set; }

        [NotNull]
        public string Nome { get; set; }

        [NotNull]
        public decimal PercentualDescontoMaximo { get; set; }

        [NotNull]
        public decimal PercentualDescontoMinimo { get; set; }

        [NotNull]
        public decimal ValorDescontoMaximo { get; set; }

        [NotNull]
        public decimal LimiteMensal { get; set; }

        /// <summary>
        /// Must stay equal to the Table attribute above, because the two are written separately.
        /// </summary>
        public static string TabelaNome()
        {
            return "CategoriasCredito";
        }

        /// <summary>
        /// The order here sets the order in Campos, and each name must match its property.
        /// </summary>
        public static List<string> ListaCampos()
        {
            return new()
            {
                "Codigo",
                "Nome",
                "PercentualDescontoMaximo",
                "PercentualDescontoMinimo",
                "ValorDescontoMaximo",
                "LimiteMensal",
            };
        }


        /// <summary>
        /// Joins with a comma plus a line break and leaves no trailing comma, giving "Codigo," then
        /// "Nome," on the next line and so on, ending with "LimiteMensal".
        /// </summary>
        public static string Campos()
        {
            return string.Join("," + Environment.NewLine, ListaCampos());
        }


        /// <summary>
        /// The ! operators only silence nullable warnings, so a null Codigo or Nome is copied as
        /// null despite the NotNull columns.
        /// </summary>
        public static explicit operator CategoriaCreditoTabelaDB(CategoriaCredito v)
        {
            return new CategoriaCreditoTabelaDB()
            {
                Codigo = v.Codigo!,
                Nome = v.Nome!,
                PercentualDescontoMaximo = v.PercentualDescontoMaximo!,
                PercentualDescontoMinimo = v.PercentualDescontoMinimo!,
                ValorDescontoMaximo = v.ValorDescontoMaximo!,
                LimiteMensal = v.LimiteMensal!,
            };
        }
    }
}
