/*
 * Salesperson entity built on EntidadeBase, with a code, an email and two phone numbers; it
 * carries no Table attribute.
 */
using SQLite;
using DalriFen.Modelos.@base;

namespace DalriFen.Modelos.Configuracoes
{

    public class Vendedor : EntidadeBase
    {
        public string? Codigo { get; set; }
        public string? Email { get; set; }
        public string? Telefone { get; set; }
        public string? Telefone2 { get; set; }

        public Vendedor() { }
    }
}
