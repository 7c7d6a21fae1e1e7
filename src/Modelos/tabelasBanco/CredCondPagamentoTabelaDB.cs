/*
 * SQLite link table that pairs a credit rule code with a payment condition code. Static helpers
 * give the table name and a column list joined by commas and line breaks.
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
    /// <summary>
    /// Neither column is marked as the primary key, so the table has no declared key; both columns
    /// must be non-null.
    /// </summary>
    [Table("RegrasCreditoCondicoesPagamento")]
    public class RegraCreditoCondicaoPagamentoTabelaDB : TabelaDBBase
    {
        [NotNull]
        public string CodigoRegra { get; set; }

        [NotNull]
        public string CodigoCondicaoPagamento { get; set; }

        public static string TabelaNome()
        {
            return "RegrasCreditoCondicoesPagamento";
        }
        public static List<string> ListaCampos()
        {
            return new List<string>
            {
                nameof(CodigoRegra),
                nameof(CodigoCondicaoPagamento),
            };
        }
        public static string Campos()
        {
            return string.Join("," + System.Environment.NewLine, ListaCampos());
        }
    }
}
