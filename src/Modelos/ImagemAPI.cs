/*
 * Holds a product image as exchanged with the API, with its content as Base64 text. It can be
 * built from a database row by reading the file at that row's path.
 */
using SQLite;
using System;
using DalriFen.Modelos.tabelasBanco;

namespace DalriFen.Modelos
{
	[Table("Imagens")]
	public class ImagemAPI
	{
		public int Id { get; set; }
		public string CodigoProduto { get; set; } = "";
		public bool FlagPrincipal { get; set; }
		public string Nome { get; set; }
		public string Descricao { get; set; }
		public string ConteudoBase64 { get; set; }
		public int Ordem { get; set; }

		public static explicit operator ImagemAPI(ImagemTabelaDB v)
		{
			string base64String = "";

			// Any read error, such as a missing file or empty path, is swallowed and leaves
			// ConteudoBase64 as "".
			try
			{
				byte[] fileBytes = System.IO.File.ReadAllBytes(v.Caminho);

				// Converta os bytes em uma string no formato base64.
				base64String = Convert.ToBase64String(fileBytes);
			}
			catch (Exception)
			{ }

			// Id is not set, so it stays 0.
			return new ImagemAPI
			{
				CodigoProduto = v.CodigoProduto,
				FlagPrincipal = v.FlagPrincipal,
				Nome = v.Nome,
				Descricao = v.Descricao,
				ConteudoBase64 = base64String,
				Ordem = v.Ordem
			};
		}
	}
}
