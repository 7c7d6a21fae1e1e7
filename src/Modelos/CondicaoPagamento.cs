/*
 * Describes a payment condition: down-payment percentage, number of instalments, minimum value and
 * status, stored in the CondicoesPagamento SQLite table.
 */
using SQLite;
using DalriFen.Modelos.tabelasBanco;

namespace DalriFen.Modelos
{
	[Table("CondicoesPagamento")]
	public class CondicaoPagamento
	{
		public string Codigo { get; set; }
		public string Nome { get; set; }
		public decimal PercentualEntrada { get; set; }
		public int NumeroPrestacoes { get; set; }
		public decimal ValorMinimo { get; set; }
		public string Status { get; set; }
	}
}
