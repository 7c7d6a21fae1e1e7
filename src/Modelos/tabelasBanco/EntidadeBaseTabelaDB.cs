/*
 * Base row shape for entity tables, adding name, short name, registration numbers, status, type,
 * sex, birth date and extra data columns on top of TabelaDBBase.
 */
using SQLite;
using DalriFen.Modelos.@base;
using Utilitarios;

namespace DalriFen.Modelos.tabelasBanco
{
    public class EntidadeBaseTabelaDB : TabelaDBBase
    {
        [NotNull]
        public string Nome { get; set; }

        public string NomeReduzido { get; set; }

        [NotNull]
        public string RGIE { get; set; }


        public string? IM { get; set; }

        [NotNull]
        public string Ativo { get; set; }

        [NotNull]
        public string Tipo { get; set; }

        [NotNull]
        public string Sexo { get; set; }

        [NotNull]
        public DateTime DataNascimento { get; set; }

        public string DadosAdicionais { get; set; }

        public EntidadeBaseTabelaDB() { }

        /// <summary>
        /// Prefixes each of the nine column names with the table name and a dot, unless
        /// Util.StringVaziaNulaEmBranco is true for it. For example, "Clientes" gives
        /// "Clientes.Nome", while "" gives plain "Nome". Columns from TabelaDBBase are not
        /// included.
        /// </summary>
        public static List<string> ListaCamposBase(string nomeTabela = "")
        {
            nomeTabela = Util.StringVaziaNulaEmBranco(nomeTabela) ? "" : nomeTabela + ".";

            return new List<string>() {
                nomeTabela +"Nome"
                ,nomeTabela +"NomeReduzido"
                ,nomeTabela +"RGIE"
                ,nomeTabela +"IM"
                ,nomeTabela +"Ativo"
                ,nomeTabela +"Tipo"
                ,nomeTabela +"Sexo"
                ,nomeTabela +"DataNascimento"
                ,nomeTabela +"DadosAdicionais"
            };
        }
    }
}
