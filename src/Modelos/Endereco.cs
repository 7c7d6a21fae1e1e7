/*
 * Stores a client's address in the Enderecos SQLite table, together with an on-site contact, and
 * formats the main parts as one line.
 */
using SQLite;
using DalriFen.Modelos.tabelasBanco;

namespace DalriFen.Modelos
{
	[Table("Enderecos")]
	public class Endereco
	{
		public string Codigo { get; set; }
		public string ClienteCodigo { get; set; }
		public string Titulo { get; set; }
		public string Tipo { get; set; }
		public string Logradouro { get; set; }
		/// <summary>
		/// Numero is an int, so a house number with letters can't be kept, and an unset number
		/// prints as 0.
		/// </summary>
		public int Numero { get; set; }
		public string Complemento { get; set; }
		public string Bairro { get; set; }
		public string Cidade { get; set; }
		public string PontoReferencia { get; set; }
		public string Distrito { get; set; }
		public string CEP { get; set; }
		public string Estado { get; set; }
		public string Pais { get; set; }
		public string DadosAdicionais { get; set; }
		public string ContatoNome { get; set; }
		public string ContatoTelefone { get; set; }
		public string ContatoCelular { get; set; }
		public string ContatoEmail { get; set; }

		/// <summary>
		/// Street "Rua A", number 10, district "Centro", city "Sede", state "SC", type "Entrega"
		/// give "Rua A, 10. Centro. Sede / SC. (Entrega)"; Complemento and CEP are left out.
		/// </summary>
		public override string ToString()
		{
			return $"{Logradouro}, {Numero}. {Bairro}. {Cidade} / {Estado}. ({Tipo})";
		}
	}
}
