/*
 * Stores one contact person of a client in the Contatos SQLite table, with title, type, email and
 * phones.
 */
using SQLite;
using DalriFen.Modelos.tabelasBanco;

namespace DalriFen.Modelos
{
	[Table("Contatos")]
	public class Contato
	{
		public string Codigo { get; set; }
		/// <summary>
		/// Holds a client code as a string, in the same form as Cliente.Codigo.
		/// </summary>
		public string ClienteCodigo { get; set; }
		public string Titulo { get; set; }
		public string Tipo { get; set; }
		public string Nome { get; set; }
		public string Email { get; set; }
		public string TelefoneFixo { get; set; }
		public string TelefoneCelular { get; set; }
		public string DadosAdicionais { get; set; }
	}
}
