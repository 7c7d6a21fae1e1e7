/*
 * Maps the Contatos table for the SQLite library, lists its columns for query text and converts a
 * Contato into a row object.
 */
using SQLite;
using DalriFen.Modelos.@base;
using DalriFen.Modelos.@base.Enums;

namespace DalriFen.Modelos.tabelasBanco
{
    [Table("Contatos")]
    public class ContatoTabelaDB : TabelaDBBase
    {
        [PrimaryKey, Unique]
        public string Codigo { get; set; }

        /// <summary>
        /// Links the contact to a client by that client's code and is required.
        /// </summary>
        [NotNull]
        public string ClienteCodigo { get; set; }

        [NotNull]
        public string Titulo { get; set; }

        [NotNull]
        public string Tipo { get; set; }

        [NotNull]
        public string Nome { get; set; }

        public string? Email { get; set; }

        public string? TelefoneFixo { get; set; }

        public string? TelefoneCelular { get; set; }

        public string? DadosAdicionais { get; set; }

        public static string TabelaNome()
        {
            return "Contatos";
        }

        /// <summary>
        /// Names are bare, without the table prefix that ClienteTabelaDB adds, so Campos() yields
        /// "Codigo," then "ClienteCodigo," and so on, one per line.
        /// </summary>
        public static List<string> ListaCampos()
        {
            return new()
            {
                "Codigo" ,
                "ClienteCodigo" ,
                "Titulo" ,
                "Tipo" ,
                "Nome" ,
                "Email" ,
                "TelefoneFixo",
                "TelefoneCelular",
                "DadosAdicionais"
            };
        }

        public static string Campos()
        {
            return string.Join("," + Environment.NewLine, ListaCampos());
        }

        /// <summary>
        /// Field-by-field copy; the ! marks only silence nullable warnings, so nulls pass through
        /// unchanged. Email, the phones and DadosAdicionais may be null.
        /// </summary>
        public static explicit operator ContatoTabelaDB(Contato v)
        {
            return new ContatoTabelaDB()
            {
                Codigo = v.Codigo!,
                ClienteCodigo = v.ClienteCodigo!,
                Titulo = v.Titulo!,
                Tipo = v.Tipo!,
                Nome = v.Nome!,
                Email = v.Email,
                TelefoneFixo = v.TelefoneFixo,
                TelefoneCelular = v.TelefoneCelular,
                DadosAdicionais = v.DadosAdicionais,
            };
        }

    }
}
