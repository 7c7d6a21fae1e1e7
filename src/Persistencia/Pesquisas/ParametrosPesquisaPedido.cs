/*
 * Builds the filter for order searches over the order table and the client, address and product
 * tables. Each filterable field is a ValorClausulaSQL that pairs a column with its table.
 * GerarWhere turns only the fields that have values into clause strings. ListarValores gathers the
 * same fields' values in the same order. PesquisarTermoGeral separately fills a list that matches
 * one free-text term against several columns with Like, and ListarValores passes that list to the
 * inherited helper. Callers set field values or a term first, then call GerarWhere and
 * ListarValores to get the condition and its values.
 */
using System.Collections.Generic;
using DalriFen.Modelos.tabelasBanco;
using DalriFen.Persistencia.Base.Utilitarios;
using Utilitarios;

namespace DalriFen.Persistencia.Pesquisas
{
    public class ParametrosPesquisaPedido : ParametrosPesquisaBase
    {
        /// <summary>
        /// Each property is one optional filter. A field takes part in the WHERE text and in the
        /// value array only while its Valores collection is not empty.
        /// </summary>
        public ValorClausulaSQL Id { get; set; }
        public ValorClausulaSQL Status { get; set; }
        public ValorClausulaSQL RetiradaNoLocal { get; set; }
        public ValorClausulaSQL Data { get; set; }
        public ValorClausulaSQL DataLiberacao { get; set; }
        public ValorClausulaSQL DataPrevEntrega { get; set; }
        public ValorClausulaSQL HorarioEntrega { get; set; }
        public ValorClausulaSQL DestinatarioCNPJ { get; set; }
        public ValorClausulaSQL DestinatarioNome { get; set; }
        public ValorClausulaSQL DestinatarioEnderecoLogradouro { get; set; }
        public ValorClausulaSQL DestinatarioEnderecoBairro { get; set; }
        public ValorClausulaSQL DestinatarioEnderecoCidade { get; set; }
        public ValorClausulaSQL DestinatarioEnderecoUF { get; set; }
        public ValorClausulaSQL ProdutoCodigo { get; set; }
        public ValorClausulaSQL ProdutoNome { get; set; }

        /// <summary>
        /// Creates every field with just its column and table. No values are set here, so a freshly
        /// built instance contributes no field clauses. Pagination is switched off only when the
        /// caller passes true.
        /// </summary>
        public ParametrosPesquisaPedido(bool desabilitaPaginacao = false)
        {
            if (desabilitaPaginacao)
                DesabilitaPaginacao();

            var tbPedido = Modelos.tabelasBanco.PedidoTabelaDB.TabelaNome();
            var tbCliente = Modelos.tabelasBanco.ClienteTabelaDB.TabelaNome();
            var tbEndereco = Modelos.tabelasBanco.EnderecoTabelaDB.TabelaNome();
            var tbProduto = Modelos.tabelasBanco.ProdutoTabelaDB.TabelaNome();

            // nameof gives the model property's name as the column string, for example
            // "StatusCodigo" for Status. Renaming a property on PedidoTabelaDB therefore changes
            // the column this filter points at.
            Id = new ValorClausulaSQL(nameof(PedidoTabelaDB.Id), tbPedido);
            Status = new ValorClausulaSQL(nameof(PedidoTabelaDB.StatusCodigo), tbPedido);
            RetiradaNoLocal = new ValorClausulaSQL(nameof(PedidoTabelaDB.RetiradaNoLocal), tbPedido);
            Data =  new ValorClausulaSQL(nameof(PedidoTabelaDB.Data), tbPedido);
            DataLiberacao = new ValorClausulaSQL(nameof(PedidoTabelaDB.LiberacaoData), tbPedido);
            DataPrevEntrega = new ValorClausulaSQL(nameof(PedidoTabelaDB.DataPrevEntrega), tbPedido);
            HorarioEntrega = new ValorClausulaSQL(nameof(PedidoTabelaDB.HorarioEntrega), tbPedido);
            // The recipient filters are tied to the client and address tables, not the order
            // table. Each field carries that table name along with its column.
            DestinatarioCNPJ = new ValorClausulaSQL(nameof(ClienteTabelaDB.CPFCNPJ), tbCliente);
            DestinatarioNome = new ValorClausulaSQL(nameof(ClienteTabelaDB.Nome), tbCliente);
            DestinatarioEnderecoLogradouro = new ValorClausulaSQL(nameof(EnderecoTabelaDB.Logradouro), tbEndereco);
            DestinatarioEnderecoBairro = new ValorClausulaSQL(nameof(EnderecoTabelaDB.Bairro), tbEndereco);
            DestinatarioEnderecoCidade = new ValorClausulaSQL(nameof(EnderecoTabelaDB.Cidade), tbEndereco);
            DestinatarioEnderecoUF = new ValorClausulaSQL(nameof(EnderecoTabelaDB.Estado), tbEndereco);
            ProdutoCodigo = new ValorClausulaSQL(nameof(ProdutoTabelaDB.Codigo), tbProduto);
            ProdutoNome = new ValorClausulaSQL(nameof(ProdutoTabelaDB.Nome), tbProduto);
        }

        /// <summary>
        /// Runs the base handling first, then rebuilds ListaPesquisaTermoGeral from scratch.
        /// Whatever list the base left is replaced by the order-specific set of columns. Address
        /// columns are not part of the free-text search, although they exist as separate filters.
        /// </summary>
        public override void PesquisarTermoGeral(string termo)
        {
            base.PesquisarTermoGeral(termo);

            var tbPedido = Modelos.tabelasBanco.PedidoTabelaDB.TabelaNome();
            var tbCliente = Modelos.tabelasBanco.ClienteTabelaDB.TabelaNome();
            var tbProduto = Modelos.tabelasBanco.ProdutoTabelaDB.TabelaNome();

            // Starts a new empty list before checking the term. A null, empty or whitespace-only
            // term therefore leaves no general-term clauses rather than keeping those from an
            // earlier search.
            ListaPesquisaTermoGeral = new List<ValorClausulaSQL>();

            if (Util.StringVaziaNulaEmBranco(termo))
                return;

            // Every column is compared with the Like operator and the same term, including the Id
            // and the three date columns. For example, the term "15" is tried against Id, Data,
            // LiberacaoData, DataPrevEntrega, CPFCNPJ, client Nome, product Codigo and product
            // Nome.
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(PedidoTabelaDB.Id), tbPedido, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(PedidoTabelaDB.Data), tbPedido, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(PedidoTabelaDB.LiberacaoData), tbPedido, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(PedidoTabelaDB.DataPrevEntrega), tbPedido, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(ClienteTabelaDB.CPFCNPJ), tbCliente, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(ClienteTabelaDB.Nome), tbCliente, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(ProdutoTabelaDB.Codigo), tbProduto, termo, EnumSQLClausulaOperador.Like));
            ListaPesquisaTermoGeral.Add(new ValorClausulaSQL(nameof(ProdutoTabelaDB.Nome), tbProduto, termo, EnumSQLClausulaOperador.Like));
        }

        /// <summary>
        /// Collects clause text only for fields holding values, in a fixed field order. This order
        /// must stay identical to the order in ListarValores, so a new field goes into the same
        /// position in both methods.
        /// </summary>
        public override string GerarWhere(bool insereWhere = true)
        {
            var listaClausula = new List<string>();

            if (Id.Valores.Count > 0) listaClausula.Add(Id.GeraQueryCampo());
            if (Status.Valores.Count > 0) listaClausula.Add(Status.GeraQueryCampo());
            if (RetiradaNoLocal.Valores.Count > 0) listaClausula.Add(RetiradaNoLocal.GeraQueryCampo());
            if (Data.Valores.Count > 0) listaClausula.Add(Data.GeraQueryCampo());
            if (DataLiberacao.Valores.Count > 0) listaClausula.Add(DataLiberacao.GeraQueryCampo());
            if (DataPrevEntrega.Valores.Count > 0) listaClausula.Add(DataPrevEntrega.GeraQueryCampo());
            if (HorarioEntrega.Valores.Count > 0) listaClausula.Add(HorarioEntrega.GeraQueryCampo());
            if (DestinatarioCNPJ.Valores.Count > 0) listaClausula.Add(DestinatarioCNPJ.GeraQueryCampo());
            if (DestinatarioNome.Valores.Count > 0) listaClausula.Add(DestinatarioNome.GeraQueryCampo());
            if (DestinatarioEnderecoLogradouro.Valores.Count > 0) listaClausula.Add(DestinatarioEnderecoLogradouro.GeraQueryCampo());
            if (DestinatarioEnderecoBairro.Valores.Count > 0) listaClausula.Add(DestinatarioEnderecoBairro.GeraQueryCampo());
            if (DestinatarioEnderecoCidade.Valores.Count > 0) listaClausula.Add(DestinatarioEnderecoCidade.GeraQueryCampo());
            if (DestinatarioEnderecoUF.Valores.Count > 0) listaClausula.Add(DestinatarioEnderecoUF.GeraQueryCampo());
            if (ProdutoCodigo.Valores.Count > 0) listaClausula.Add(ProdutoCodigo.GeraQueryCampo());
            if (ProdutoNome.Valores.Count > 0) listaClausula.Add(ProdutoNome.GeraQueryCampo());

            // The assembled list, which may be empty, goes to the inherited overload together with
            // the flag that decides whether the WHERE keyword is emitted.
            return GerarWhere(listaClausula, insereWhere);
        }

        /// <summary>
        /// Flattens the values of all fields into one array, following the same sequence GerarWhere
        /// uses. Empty fields add nothing here, just as they add no clause there, so the two
        /// outputs stay in step.
        /// </summary>
        public override object[] ListarValores()
        {
            var valores = new List<object>();
            valores.AddRange(Id.Valores);
            valores.AddRange(Status.Valores);
            valores.AddRange(RetiradaNoLocal.Valores);
            valores.AddRange(Data.Valores);
            valores.AddRange(DataLiberacao.Valores);
            valores.AddRange(DataPrevEntrega.Valores);
            valores.AddRange(HorarioEntrega.Valores);
            valores.AddRange(DestinatarioCNPJ.Valores);
            valores.AddRange(DestinatarioNome.Valores);
            valores.AddRange(DestinatarioEnderecoLogradouro.Valores);
            valores.AddRange(DestinatarioEnderecoBairro.Valores);
            valores.AddRange(DestinatarioEnderecoCidade.Valores);
            valores.AddRange(DestinatarioEnderecoUF.Valores);
            valores.AddRange(ProdutoCodigo.Valores);
            valores.AddRange(ProdutoNome.Valores);

            // The inherited helper receives the field values and returns the list that also
            // accounts for the general-term search. Its result replaces the local list.
            valores = InserirValoresPesquisaTermoGeral(valores);

            return valores.ToArray();
        }
    }
}
