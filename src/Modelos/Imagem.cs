/*
 * Represents a product image in the app, with explicit conversions from the database row type and
 * from the API type. The database conversion keeps the file path; the API conversion keeps the Id
 * but leaves Caminho empty.
 */
using Microsoft.Maui.ApplicationModel;
using SQLite;
using DalriFen.Modelos.tabelasBanco;

namespace DalriFen.Modelos
{
	[Table("Imagens")]
	public class Imagem
	{
		public int Id { get; set; }
		public string CodigoProduto { get; set; } = "";
		public bool FlagPrincipal { get; set; }

		public string Nome { get; set; } = "";
		public string Descricao { get; set; } = "";
		public string Caminho { get; set; } = "";

		public int Ordem { get; set; }

		/// <summary>
		/// Id is not copied here, so it stays 0.
		/// </summary>
		public static explicit operator Imagem(ImagemTabelaDB v)
		{
			return new Imagem
			{
				CodigoProduto = v.CodigoProduto,
				FlagPrincipal = v.FlagPrincipal,
				Nome = v.Nome,
				Descricao = v.Descricao,
				Caminho = v.Caminho,
				Ordem = v.Ordem
			};
		}

		/// <summary>
		/// ConteudoBase64 is not copied, so the image content from the API is dropped.
		/// </summary>
		public static explicit operator Imagem(ImagemAPI v)
		{
			return new Imagem
			{
				Id = v.Id,
				CodigoProduto = v.CodigoProduto,
				FlagPrincipal = v.FlagPrincipal,
				Nome = v.Nome,
				Descricao = v.Descricao,
				Caminho = "",
				Ordem = v.Ordem
			};
		}
	}
}
