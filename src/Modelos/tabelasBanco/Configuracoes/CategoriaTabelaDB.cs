/*
 * Maps categories to the Categorias table with only a code and a name, and gives its table name,
 * its column list and a conversion from Modelos.Categoria.
 */
using SQLite;
using DalriFen.Modelos.@base;

namespace DalriFen.Modelos.tabelasBanco
{
    [Table("Categorias")]
    public class CategoriaTabelaDB : TabelaDBBase
    {
        [PrimaryKey, Unique]
        public string Codigo { get; set; }

        [NotNull]
        public string Nome { get; set; }

        public static string TabelaNome()
        {
            return "Categorias";
        }

        public static List<string> ListaCampos()
        {
            return new()
            {
                "Codigo",
                "Nome"
            };
        }

        /// <summary>
        /// With two columns this yields "Codigo," then a line break, then "Nome".
        /// </summary>
        public static string Campos()
        {
            return string.Join("," + Environment.NewLine, ListaCampos());
        }

        /// <summary>
        /// The ! only silences nullable warnings; null values pass through unchanged.
        /// </summary>
        public static explicit operator CategoriaTabelaDB(Modelos.Categoria v)
        {
            return new CategoriaTabelaDB()
            {
                Codigo = v.Codigo!,
                Nome = v.Nome!,

            };
        }
    }
}
