/*
 * Maps the Clientes table for the SQLite library and builds the SQL text used to read clients.
 * Column lists are table-qualified names joined by a comma and a newline. The two query builders
 * place these lists in a select that joins each client to its principal address, then append the
 * where, ordering and paging text that the search parameters produce. The explicit conversion from
 * Cliente fills a row object.
 */
using SQLite;
using System.ComponentModel.Design;
using DalriFen.Modelos.@base.Enums;
using DalriFen.Persistencia.Pesquisas;

namespace DalriFen.Modelos.tabelasBanco
{
    [Table("Clientes")]
    public class ClienteTabelaDB : EntidadeBaseTabelaDB
    {
        /// <summary>
        /// Endereco's ClienteCodigo is matched against this column in both query joins below.
        /// </summary>
        [PrimaryKey, Unique]
        public string Codigo { get; set; }

        [NotNull]
        public string CPFCNPJ { get; set; }

        /// <summary>
        /// Usado para cálculo dos impostos dos itens do pedido - 
        /// SAP esta gestão está dentro do cliente. 
        /// Bradatro esta gestão ta no cadastro das categorias.
        /// </summary>
        public string? GrupoImposto { get; set; }

        /// <summary>
        /// Memvp2, variavel chamada por forms para trazer tabela de preço do cliente
        /// </summary>
        public string? GrupoPreco { get; set; }
        public string? CategoriaCredito { get; set; }

        /// <summary>
        /// Usado para filtros do mobile
        /// </summary>
        public string? Territorio { get; set; }

        public static string TabelaNome()
        {
            return "Clientes";
        }

        /// <summary>
        /// new hides the base ListaCampos, so a call made through the base type gets the base list
        /// instead.
        /// </summary>
        public static new List<string> ListaCampos()
        {
            // Own columns come first and the base columns for the same table name follow, e.g.
            // "Clientes.Codigo" through "Clientes.Territorio" and then the base list.
            var listaCamposBase = ListaCamposBase(TabelaNome());
            var listaAux = new List<string>() {
                  TabelaNome() +".Codigo"
                 ,TabelaNome()+".CPFCNPJ"
                 ,TabelaNome()+".GrupoImposto"
                 ,TabelaNome()+".GrupoPreco"
                 ,TabelaNome()+".CategoriaCredito"
                 ,TabelaNome()+".Territorio"
            };

            listaAux.AddRange(listaCamposBase);
            return listaAux;
        }

        public static List<string> ListaCamposResumida()
        {
            // Includes address columns, so this list only works in a query that joins the address
            // table, as QuerySelectListagem does.
            return new()
            {
                TabelaNome()+".Codigo" ,
                TabelaNome()+".Nome",
                TabelaNome()+".NomeReduzido",
                TabelaNome()+".CPFCNPJ",
                TabelaNome()+".RGIE",
                TabelaNome()+".Territorio",
                EnderecoTabelaDB.TabelaNome()+".Bairro",
                EnderecoTabelaDB.TabelaNome()+".Cidade",
                EnderecoTabelaDB.TabelaNome()+".Estado"
            };
        }


        public static string Campos()
        {
            return string.Join("," + Environment.NewLine, ListaCampos());
        }

        public static string CamposListagem()
        {
            return string.Join("," + Environment.NewLine, ListaCamposResumida());
        }


        public static string QuerySelectTodos(ParametrosPesquisaCliente filtros = null)
        {
            // A null filter falls back to a default parameter object, so the where, ordering and
            // paging suffix always comes from some instance.
            filtros = filtros ?? new ParametrosPesquisaCliente(false);

            // The inner join drops clients with no principal address and repeats a client once per
            // matching principal address row. The enum is written through its ToString, i.e. its
            // member name, inside quotes.
            return $@"select 
    {Campos()}
from
    {TabelaNome()}
inner join
    {EnderecoTabelaDB.TabelaNome()}
        on {EnderecoTabelaDB.TabelaNome()}.{nameof(EnderecoTabelaDB.ClienteCodigo)} = {TabelaNome()}.{nameof(Codigo)}
        and {EnderecoTabelaDB.TabelaNome()}.{nameof(EnderecoTabelaDB.Tipo)} = '{EnumTipoEnderecoContato.PRINCIPAL}'
{filtros.GerarWhereOrdenacaPaginacao(true)}";
        }

        public static string QuerySelectListagem(ParametrosPesquisaCliente filtros = null)
        {
            filtros = filtros ?? new ParametrosPesquisaCliente(false);

            return $@"select 
    {CamposListagem()}
from
    {TabelaNome()}
inner join
    {EnderecoTabelaDB.TabelaNome()}
        on {EnderecoTabelaDB.TabelaNome()}.{nameof(EnderecoTabelaDB.ClienteCodigo)} = {TabelaNome()}.{nameof(Codigo)}
        and {EnderecoTabelaDB.TabelaNome()}.{nameof(EnderecoTabelaDB.Tipo)} = '{EnumTipoEnderecoContato.PRINCIPAL}'
{filtros.GerarWhereOrdenacaPaginacao(true)}";
        }

        /// <summary>
        /// Field-by-field copy from Cliente. The ! operators only silence nullable warnings, so
        /// null values still pass through unchanged.
        /// </summary>
        public static explicit operator ClienteTabelaDB(Cliente v)
        {
            return new ClienteTabelaDB()
            {
                Codigo = v.Codigo!,
                Nome = v.Nome!,
                NomeReduzido = v.NomeReduzido!,
                CPFCNPJ = v.CPFCNPJ,
                GrupoImposto = v.GrupoImposto,
                GrupoPreco = v.GrupoPreco,
                CategoriaCredito = v.CategoriaCredito,
                Territorio = v.Territorio,
                RGIE = v.RGIE!,
                IM = v.IM,
                Ativo = v.Ativo!,
                Tipo = v.Tipo!,
                Sexo = v.Sexo!,
                DataNascimento = v.DataNascimento!,
                DadosAdicionais = v.DadosAdicionais!,
            };
        }
    }
}
