/*
 * Builds the filters for a client search over columns of the client table plus three columns of
 * the address table. Each filter property holds one column clause, and values placed in it decide
 * whether it takes part. GerarWhere emits a condition only for clauses that have values.
 * ListarValores flattens those same values in the same property order and then appends the
 * general-term values through the base class. PesquisarTermoGeral builds a separate list of LIKE
 * clauses from one free-text term.
 */
using System.Collections.Generic;
using DalriFen.Modelos.tabelasBanco;
using DalriFen.Persistencia.Base.Utilitarios;
using Utilitarios;

namespace DalriFen.Persistencia.Pesquisas
{
    public class ParametrosPesquisaCliente : ParametrosPesquisaBase
    {
        /// <summary>
        /// Each property is bound to a column and table when constructed. It stays inert until
        /// values are added to its Valores list.
        /// </summary>
        public ValorClausulaSQL Codigo { get; set; }
        public ValorClausulaSQL Nome { get; set; }
        public ValorClausulaSQL NomeReduzido { get; set; }
        public ValorClausulaSQL RGIE { get; set; }
        public ValorClausulaSQL CPFCNPJ { get; set; }
        public ValorClausulaSQL GrupoImposto { get; set; }
        public ValorClausulaSQL GrupoPreco { get; set; }
        public ValorClausulaSQL CategoriaCredito { get; set; }
        public ValorClausulaSQL Tipo { get; set; }
        public ValorClausulaSQL DataNascimento { get; set; }
        public ValorClausulaSQL DadosAdicionais { get; set; }
        /// <summary>
        /// The three Endereco properties point at the address table, where the column names lack
        /// the Endereco prefix (Logradouro, Bairro, Cidade).
        /// </summary>
        public ValorClausulaSQL EnderecoLogradouro { get; set; }
        public ValorClausulaSQL EnderecoBairro { get; set; }
        public ValorClausulaSQL EnderecoCidade { get; set; }
        public ValorClausulaSQL Ativo { get; set; }

        public ParametrosPesquisaCliente(bool desabilitaPaginacao = false)
        {
            // Pagination is switched off before any clause is built, and only when the caller asks
            // for it. The default keeps the base class behaviour.
            if (desabilitaPaginacao)
            {
                DesabilitaPaginacao();
            }

            // Both table names are read once and passed to every clause, so each column is
            // qualified by the table it belongs to.
            string tabelaClienteNome = ClienteTabelaDB.TabelaNome();
            string tabelaEnderecoNome = EnderecoTabelaDB.TabelaNome();

            Codigo = new ValorClausulaSQL("Codigo", tabelaClienteNome);
            Nome = new ValorClausulaSQL("Nome", tabelaClienteNome);
            NomeReduzido = new ValorClausulaSQL("NomeReduzido", tabelaClienteNome);
            RGIE = new ValorClausulaSQL("RGIE", tabelaClienteNome);
            CPFCNPJ = new ValorClausulaSQL("CPFCNPJ", tabelaClienteNome);
            GrupoImposto = new ValorClausulaSQL("GrupoImposto", tabelaClienteNome);
            GrupoPreco = new ValorClausulaSQL("GrupoPreco", tabelaClienteNome);
            CategoriaCredito = new ValorClausulaSQL("CategoriaCredito", tabelaClienteNome);
            Tipo = new ValorClausulaSQL("Tipo", tabelaClienteNome);
            DataNascimento = new ValorClausulaSQL("DataNascimento", tabelaClienteNome);
            DadosAdicionais = new ValorClausulaSQL("DadosAdicionais", tabelaClienteNome);
            Ativo = new ValorClausulaSQL("Ativo", tabelaClienteNome);

            // These three clauses use the address table name, unlike all the others above.
            EnderecoLogradouro = new ValorClausulaSQL("Logradouro", tabelaEnderecoNome);
            EnderecoBairro = new ValorClausulaSQL("Bairro", tabelaEnderecoNome);
            EnderecoCidade = new ValorClausulaSQL("Cidade", tabelaEnderecoNome);
        }
        public override void PesquisarTermoGeral(string termo)
        {
            // The base handling runs first, then the list is replaced. Any general-term clauses
            // from an earlier call are therefore dropped on every call, and an empty or blank term
            // leaves the list empty.
            base.PesquisarTermoGeral(termo);
            string tabelaClienteNome = ClienteTabelaDB.TabelaNome();
            ListaPesquisaTermoGeral = new List<ValorClausulaSQL>();
            if (termo.StringVaziaNulaEmBranco())
            {
                return;
            }
            // The same term is matched with LIKE against nine client columns and three address
            // columns. A term such as "Silva" yields twelve clauses. Tipo, DadosAdicionais and
            // Ativo are never part of the general search.
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL("Codigo", tabelaClienteNome, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL("Nome", tabelaClienteNome, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL("NomeReduzido", tabelaClienteNome, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL("RGIE", tabelaClienteNome, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL("CPFCNPJ", tabelaClienteNome, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL("GrupoImposto", tabelaClienteNome, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL("GrupoPreco", tabelaClienteNome, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL("CategoriaCredito", tabelaClienteNome, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL("DataNascimento", tabelaClienteNome, termo, EnumSQLClausulaOperador.Like));

            string tabelaEnderecoNome = EnderecoTabelaDB.TabelaNome();
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL("Logradouro", tabelaEnderecoNome, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL("Bairro", tabelaEnderecoNome, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL("Cidade", tabelaEnderecoNome, termo, EnumSQLClausulaOperador.Like));
        }

        /// <summary>
        /// Collects one condition per filter that has values and hands the list to the base
        /// overload, which decides whether to prefix WHERE. For example, if only Nome and Ativo
        /// hold values, two conditions result, with Nome first.
        /// </summary>
        public override string GerarWhere(bool insereWhere = true)
        {
            List<string> listaWhere = new List<string>();
            // A clause with no values is skipped, so unset filters add nothing to the query. Keep
            // this check order identical to the AddRange order in ListarValores.
            if (Codigo.Valores.Count > 0) listaWhere.Add(Codigo.GeraQueryCampo());
            if (Nome.Valores.Count > 0) listaWhere.Add(Nome.GeraQueryCampo());
            if (NomeReduzido.Valores.Count > 0) listaWhere.Add(NomeReduzido.GeraQueryCampo());
            if (RGIE.Valores.Count > 0) listaWhere.Add(RGIE.GeraQueryCampo());
            if (CPFCNPJ.Valores.Count > 0) listaWhere.Add(CPFCNPJ.GeraQueryCampo());
            if (GrupoImposto.Valores.Count > 0) listaWhere.Add(GrupoImposto.GeraQueryCampo());
            if (GrupoPreco.Valores.Count > 0) listaWhere.Add(GrupoPreco.GeraQueryCampo());
            if (CategoriaCredito.Valores.Count > 0) listaWhere.Add(CategoriaCredito.GeraQueryCampo());
            if (Tipo.Valores.Count > 0) listaWhere.Add(Tipo.GeraQueryCampo());
            if (DataNascimento.Valores.Count > 0) listaWhere.Add(DataNascimento.GeraQueryCampo());
            if (DadosAdicionais.Valores.Count > 0) listaWhere.Add(DadosAdicionais.GeraQueryCampo());
            if (EnderecoLogradouro.Valores.Count > 0) listaWhere.Add(EnderecoLogradouro.GeraQueryCampo());
            if (EnderecoBairro.Valores.Count > 0) listaWhere.Add(EnderecoBairro.GeraQueryCampo());
            if (EnderecoCidade.Valores.Count > 0) listaWhere.Add(EnderecoCidade.GeraQueryCampo());
            if (Ativo.Valores.Count > 0) listaWhere.Add(Ativo.GeraQueryCampo());

            return GerarWhere(listaWhere, insereWhere);
        }

        /// <summary>
        /// Flattens every filter's values in the same order GerarWhere walks the properties. Empty
        /// filters add nothing, so the values line up with the conditions actually emitted.
        /// </summary>
        public override object[] ListarValores()
        {
            List<object> lista = new List<object>();
            lista.AddRange(Codigo.Valores);
            lista.AddRange(Nome.Valores);
            lista.AddRange(NomeReduzido.Valores);
            lista.AddRange(RGIE.Valores);
            lista.AddRange(CPFCNPJ.Valores);
            lista.AddRange(GrupoImposto.Valores);
            lista.AddRange(GrupoPreco.Valores);
            lista.AddRange(CategoriaCredito.Valores);
            lista.AddRange(Tipo.Valores);
            lista.AddRange(DataNascimento.Valores);
            lista.AddRange(DadosAdicionais.Valores);
            lista.AddRange(EnderecoLogradouro.Valores);
            lista.AddRange(EnderecoBairro.Valores);
            lista.AddRange(EnderecoCidade.Valores);
            lista.AddRange(Ativo.Valores);

            // The base method receives the filter values and returns the list to use. This places
            // the general-term values after all the filter values.
            lista = InserirValoresPesquisaTermoGeral(lista);
            return lista.ToArray();
        }
    }
}
