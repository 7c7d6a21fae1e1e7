/*
 * Maps a brand's code and name to the Marcas SQLite table.
 */
using SQLite;
using DalriFen.Modelos.tabelasBanco;

namespace DalriFen.Modelos
{
	[Table("Marcas")]
	public class Marca
	{
		public string Codigo { get; set; }
		public string Nome { get; set; }
	}
}
