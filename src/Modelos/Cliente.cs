/*
 * Defines the stored client record, a flat summary of a client for lists, and a named group of
 * summaries. The summary fields default to empty strings, and a group is built from an existing
 * summary list plus a group name.
 */
using SQLite;
using System.Collections.Generic;
using DalriFen.Modelos.@base;
using DalriFen.Modelos.tabelasBanco;

namespace DalriFen.Modelos
{
	[Table("Clientes")]
	public class Cliente : EntidadeBase
	{
		public string Codigo { get; set; }
		public string CPFCNPJ { get; set; }
		public string GrupoImposto { get; set; }
		public string GrupoPreco { get; set; }
		public string CategoriaCredito { get; set; }
		public string Territorio { get; set; }
		public List<Endereco> Enderecos { get; set; }
		public List<Contato> Contatos { get; set; }
	}

	public class ClienteResumido
	{
		public string Codigo { get; set; } = "";
		public string Nome { get; set; } = "";
		public string NomeReduzido { get; set; } = "";
		public string CPFCNPJ { get; set; } = "";
		public string RGIE { get; set; } = "";
		public string Territorio { get; set; } = "";
		public string Bairro { get; set; } = "";
		public string Cidade { get; set; } = "";
		public string Estado { get; set; } = "";

		/// <summary>
		/// Joins neighbourhood and city, so Bairro "Centro" and Cidade "Sede" give "Centro - Sede";
		/// with both left at their empty defaults the result is " - ".
		/// </summary>
		public string CidadeEBairro
		{
			get
			{
				return Bairro + " - " + Cidade;
			}
		}
	}

	public class ClienteResumidoAgrupado : List<ClienteResumido>
	{
		public string Name { get; private set; }

		/// <summary>
		/// Passing lista to the List&lt;T&gt; constructor copies its items, so later adds or
		/// removes on lista don't change the group.
		/// </summary>
		public ClienteResumidoAgrupado(string name, List<ClienteResumido> lista) : base(lista)
		{
			Name = name;
		}
	}
}
