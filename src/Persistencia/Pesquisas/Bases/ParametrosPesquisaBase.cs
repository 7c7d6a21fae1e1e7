/*
 * Base for search parameter objects that turn filters, ordering and paging state into the tail of
 * a SQL query. The public GerarWhere and ListarValores are virtual and return empty results here.
 * The internal GerarWhere overload combines a list of AND filters with the OR-joined general-term
 * conditions, and InserirValoresPesquisaTermoGeral appends those conditions' values.
 * GerarWhereOrdenacaPaginacao joins the where, order by and limit parts in that order.
 */
using System.Collections.Generic;
using System.Linq;
using DalriFen.Modelos.@base.Enums;
using DalriFen.Persistencia.Base.Utilitarios;
using Utilitarios;

namespace DalriFen.Persistencia.Pesquisas
{
    public class ParametrosPesquisaBase
    {
        /// <summary>
        /// These conditions are joined with OR among themselves and then ANDed, in parentheses,
        /// after the other filters.
        /// </summary>
        public List<ValorClausulaSQL> ListaPesquisaTermoGeral { get; set; }
        public List<string> CamposOrdenacao { get; private set; }
        /// <summary>
        /// Holds only the direction of the most recently added field; each entry in CamposOrdenacao
        /// carries its own direction.
        /// </summary>
        public string ASCDescOrdenacao { get; private set; }
        public bool UsaPaginacao { get; private set; }
        /// <summary>
        /// A row offset, not a page number; it moves by ItensPorPagina at each step.
        /// </summary>
        public int IndicePaginacao { get; private set; }
        public int ItensPorPagina { get; private set; }
        public ParametrosPesquisaBase()
        {
            ListaPesquisaTermoGeral = new List<ValorClausulaSQL>();
            CamposOrdenacao = new List<string>();

            UsaPaginacao = true;
            IndicePaginacao = 0;
            ItensPorPagina = 5;
        }
        /// <summary>
        /// define um unico campo de ordenacao, substituindo os campos ja definidos
        /// </summary>
        public virtual void DefinirCampoOrdenacaoUnico(string nomeCampoOrdenacao, EnumSQLOrdenacaoASCDESC ascDesc = EnumSQLOrdenacaoASCDESC.ASC)
        {
            // A blank name is ignored and the existing ordering is kept.
            if (nomeCampoOrdenacao.StringVaziaNulaEmBranco())
            {
                return;
            }
            ASCDescOrdenacao = ascDesc.ToString();
            // For example, ("nome", DESC) gives ["nome DESC"].
            CamposOrdenacao = new List<string>() { nomeCampoOrdenacao + " " + ASCDescOrdenacao };
        }
        /// <summary>
        /// adiciona um campo de ordenacao aos campos ja definidos
        /// </summary>
        public virtual void DefinirCampoOrdenacao(string nomeCampoOrdenacao, EnumSQLOrdenacaoASCDESC ascDesc = EnumSQLOrdenacaoASCDESC.ASC)
        {
            if (nomeCampoOrdenacao.StringVaziaNulaEmBranco())
            {
                return;
            }
            ASCDescOrdenacao = ascDesc.ToString();
            CamposOrdenacao.Add(nomeCampoOrdenacao + " " + ASCDescOrdenacao);
        }
        public virtual string GerarOrdenacao()
        {
            // ["nome ASC", "id DESC"] gives "order by nome ASC, id DESC"; an empty list gives no
            // clause at all.
            return CamposOrdenacao == null || CamposOrdenacao.Count == 0 ? "" : ("order by " + string.Join(", ", CamposOrdenacao));
        }
        public virtual string GerarWhere(bool insereWhere = true) { return ""; }
        public virtual string GerarWhereOrdenacaPaginacao(bool insereWhere = true) { return $"{GerarWhere(insereWhere)}\r\n{GerarOrdenacao()}\r\n{GerarPaginacao()}"; }
        internal virtual string GerarWhere(List<string> listaFiltros, bool insereWhere = true)
        {
            // Passing false lets callers append these conditions to a WHERE they already wrote.
            string whereStr = insereWhere ? " WHERE " : "";
            string clausulaStr = listaFiltros.Count > 0 ? $" {whereStr} {string.Join("       and ", listaFiltros)} " : "";
            List<string> listaWhereTermoGeral = new List<string>();
            string whereTermoGeral = "";
            if (ListaPesquisaTermoGeral.Count > 0)
            {
                // GeraQueryCampo is called with no operators, so the fragments are joined only by
                // the "or" separator.
                listaWhereTermoGeral = ListaPesquisaTermoGeral.Select(x => x.GeraQueryCampo()).ToList();
                whereTermoGeral = string.Join("       or ", listaWhereTermoGeral);
                // With no other filters the OR list follows WHERE bare. Otherwise it is
                // parenthesised so its ORs stay inside the AND chain, giving "WHERE a and b and (x
                // or y)".
                clausulaStr += clausulaStr.StringVaziaNulaEmBranco() ? $" {whereStr} {whereTermoGeral} " : "      and (" + whereTermoGeral + ") ";
            }
            return clausulaStr;
        }
        public virtual object[] ListarValores() { return new object[0]; }
        internal virtual List<object> InserirValoresPesquisaTermoGeral(List<object> lista)
        {
            for (int i = 0; i < ListaPesquisaTermoGeral.Count; i++)
            {
                ValorClausulaSQL vcSQL = ListaPesquisaTermoGeral[i];
                // Values are appended in the same order as the conditions in the OR group.
                lista.AddRange(vcSQL.Valores);
            }
            return lista;
        }
        public void DesabilitaPaginacao()
        {
            UsaPaginacao = false;
        }
        public void UsarPaginacao(int itensPorPagina = 5, int indiceInicial = 0)
        {
            UsaPaginacao = true;
            IndicePaginacao = indiceInicial;
            ItensPorPagina = itensPorPagina;
        }
        public virtual void AvancarPaginacao()
        {
            // A non-positive page size is reset to 5 before moving, so the offset always advances.
            ItensPorPagina = ItensPorPagina <= 0 ? 5 : ItensPorPagina;
            IndicePaginacao += ItensPorPagina;
        }
        public virtual void VoltarPaginacao()
        {
            ItensPorPagina = ItensPorPagina <= 0 ? 5 : ItensPorPagina;
            if (IndicePaginacao == 0)
            {
                return;
            }
            // The offset is clamped at 0, so offset 3 with 5 per page goes back to 0.
            IndicePaginacao = Math.Max(0, IndicePaginacao - ItensPorPagina);
        }
        public virtual string GerarPaginacao()
        {
            if (!UsaPaginacao)
            {
                return "";
            }
            // Emits "limit offset, count", so offset 10 with 5 per page gives " limit 10, 5 ".
            return $" limit {IndicePaginacao}, {ItensPorPagina} ";
        }
        public virtual void PesquisarTermoGeral(string termo)
        {
            IndicePaginacao = 0; //resetar a paginacao ao pesquisar para comecar do 0
        }
    }
}
