/*
 * Holds a credit category's code, name, minimum and maximum discount percentages, maximum discount
 * value and monthly limit, stored in the CategoriasCredito SQLite table.
 */
using SQLite;
using DalriFen.Modelos.tabelasBanco;

namespace DalriFen.Modelos
{
	[Table("CategoriasCredito")]
	public class CategoriaCredito
	{
		public string Codigo { get; set; }
		public string Nome { get; set; }
		public decimal PercentualDescontoMaximo { get; set; }
		public decimal PercentualDescontoMinimo { get; set; }
		public decimal ValorDescontoMaximo { get; set; }
		public decimal LimiteMensal { get; set; }

	}
}
