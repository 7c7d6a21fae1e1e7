/*
 * Company record in the Empresas table, adding a CPF/CNPJ number and optional address and contact
 * lists to EntidadeBase.
 */
using SQLite;
using DalriFen.Modelos.@base;

namespace DalriFen.Modelos.Configuracoes
{
    [Table("Empresas")]
    public class Empresa : EntidadeBase
    {
        public string? CPFCNPJ { get; set; }

        public List<Endereco>? Enderecos { get; set; }

        public List<Contato>? Contatos { get; set; }

        public Empresa() { }
    }
}
