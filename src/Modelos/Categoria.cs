/*
 * Maps a category's code and name to the Categorias SQLite table.
 */
using SQLite;
using DalriFen.Modelos.tabelasBanco;

namespace DalriFen.Modelos
{
    [Table("Categorias")]
    public class Categoria
    {
        public string Codigo { get; set; }
        public string Nome { get; set; }
    }
}
