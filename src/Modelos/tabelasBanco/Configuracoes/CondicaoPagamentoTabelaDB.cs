/*
 * Maps payment conditions to the CondicoesPagamento table: down-payment percentage, number of
 * installments, minimum value and status, keyed by code. It exposes its table name, its column
 * names as a list or as a comma-and-newline string, and an explicit conversion from
 * CondicaoPagamento.
 */
using SQLite;
using DalriFen.Modelos.@base;

namespace DalriFen.Modelos.tabelasBanco
{
    [Table("CondicoesPagamento")]
    public class CondicaoPagamentoTabelaDB : TabelaDBBase
    {
        [PrimaryKey, Unique]
        public string Codigo { get; set; }

        [NotNull]
        public string Nome { get; set; }

        [NotNull]
        public decimal PercentualEntrada { get; set; }

        [NotNull]
        public int NumeroPrestacoes { get; set; }

        [NotNull]
        public decimal ValorMinimo { get; set; }

        [NotNull]
        public string Status { get; set; }

        public static string TabelaNome()
        {
            return "CondicoesPagamento";
        }

        /// <summary>
        /// Six names in property order. Campos joins them, so a new column must be added here as
        /// well as a property.
        /// </summary>
        public static List<string> ListaCampos()
        {
            return new()
            {
                "Codigo",
                "Nome",
                "PercentualEntrada" ,
                "NumeroPrestacoes",
                "ValorMinimo",
                "Status"
            };
        }

        public static string Campos()
        {
            return string.Join("," + Environment.NewLine, ListaCampos());
        }

        /// <summary>
        /// Copies all six values field by field; the ! marks suppress nullable warnings but add no
        /// null check.
        /// </summary>
        public static explicit operator CondicaoPagamentoTabelaDB(CondicaoPagamento v)
        {
            return new CondicaoPagamentoTabelaDB()
            {
                Codigo = v.Codigo!,
                Nome = v.Nome!,
                PercentualEntrada = v.PercentualEntrada!,
                NumeroPrestacoes = v.NumeroPrestacoes!,
                ValorMinimo = v.ValorMinimo!,
                Status = v.Status!
            };
        }

    }
}
