/*
 * Three small data holders pair a string code with a description, a name, or both. They share no
 * state, and their properties stay publicly settable after construction.
 */
namespace DalriFen.Modelos.@base
{
    public class CodigoDescricao
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public CodigoDescricao(string codigo, string descricao)
        {
            Codigo = codigo;
            Descricao = descricao;
        }

        public override string ToString()
        {
            // The description comes first, so ("7", "Kilo") gives "Kilo - 7".
            return $"{Descricao} - {Codigo}";
        }
    }

    public class CodigoNome
    {
        public string Codigo { get; set; }
        public string Nome { get; set; }
        public CodigoNome() { }
        public CodigoNome(string codigo, string nome)
        {
            Codigo = codigo;
            Nome = nome;
        }
    }

    public class CodigoNomeDescricao
    {
        public string Codigo { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public CodigoNomeDescricao() { }
        public CodigoNomeDescricao(string codigo, string nome, string? descricao = null)
        {
            Codigo = codigo;
            Nome = nome;
            // An omitted or null description falls back to the name. Here, Descricao ends up null
            // only when nome is null.
            Descricao = descricao == null ? nome : descricao;
        }
    }
}
