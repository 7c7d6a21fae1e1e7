/*
 * A plain set of shared registration fields (names, RGIE, IM, status, type, sex, birth date and
 * extra data) with no logic. Flags such as Ativo are kept as strings.
 */
namespace DalriFen.Modelos.@base
{
    public class EntidadeBase
    {
        public string Nome { get; set; }
        public string NomeReduzido { get; set; }
        public string RGIE { get; set; }
        public string IM { get; set; }
        public string Ativo { get; set; }
        public string Tipo { get; set; }
        public string Sexo { get; set; }
        public DateTime DataNascimento { get; set; }
        public string DadosAdicionais { get; set; }
    }
}
