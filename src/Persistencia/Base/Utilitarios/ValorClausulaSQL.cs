/*
 * Holds one SQL filter condition as a column reference, an operator and its values stored as
 * strings, and renders it as a WHERE fragment. The constructors and the AdicionaValor overloads
 * turn typed input (strings, ints, dates, or separated text) into that string list. Lists with
 * several values are sorted, and when only one value remains, In, NotIn and Between are turned
 * into Equals or NotEquals. GeraQueryCampo then reads Clausula to pick the SQL shape and quotes
 * each value after doubling its apostrophes. An empty value list renders as an empty string, so a
 * condition with no values adds nothing to the query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Utilitarios;

namespace DalriFen.Persistencia.Base.Utilitarios
{
    public class ValorClausulaSQL
    {
        /// <summary>
        /// Operador de clausula = um igual, >=, , in,,, > maior que , <
        /// </summary>
        [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
        public EnumSQLClausulaOperador Clausula { get; set; }

        /// <summary>
        /// Valores pode ser uma lista ou 1 ou 2 dependendo da clausula, ele le o operador da clausula para gerar a query
        /// </summary>
        public List<string> Valores { get; set; }

        /// <summary>
        /// Written verbatim into the generated SQL, optionally prefixed as table.column by the
        /// constructors that take a table name.
        /// </summary>
        public string ColunaReferencia { get; set; }

        public ValorClausulaSQL()
        {
            Valores = new();
            Clausula = EnumSQLClausulaOperador.Equals;
            ColunaReferencia = "";
        }

        public ValorClausulaSQL(string colunaReferencia, string tabelaNome)
        {
            Valores = new();
            Clausula = EnumSQLClausulaOperador.Equals;
            // A blank table name leaves the column unqualified: ("id", "pedido") gives
            // "pedido.id", while ("id", "") gives "id".
            ColunaReferencia = (tabelaNome.StringVaziaNulaEmBranco() ? colunaReferencia : tabelaNome + "." + colunaReferencia) ?? "";
        }
        /// <summary>
        /// inicia a clausula com um valor e o operador informado
        /// </summary>
        public ValorClausulaSQL(string colunaReferencia, string tabelaNome, string valor, EnumSQLClausulaOperador clausula = EnumSQLClausulaOperador.Equals)
        {
            // AdicionaValor sets Equals first and the next line then overwrites it, so the
            // operator passed in wins. A blank or "*" value still leaves Valores empty.
            AdicionaValor(valor);
            Clausula = clausula;
            ColunaReferencia = (tabelaNome.StringVaziaNulaEmBranco() ? colunaReferencia : tabelaNome + "." + colunaReferencia) ?? "";
        }
        /// <summary>
        /// Only the values and the operator are set here; this constructor and the typed ones after
        /// it do not assign ColunaReferencia.
        /// </summary>
        public ValorClausulaSQL(List<string> valores, EnumSQLClausulaOperador clausula)
        {
            AdicionaValor(valores, clausula);
        }
        public ValorClausulaSQL(List<int> valores, EnumSQLClausulaOperador clausula)
        {
            AdicionaValor(valores, clausula);
        }
        public ValorClausulaSQL(List<DateTime> valores, EnumSQLClausulaOperador clausula = EnumSQLClausulaOperador.Between, string formatoData = "")
        {
            AdicionaValor(valores, clausula, formatoData);
        }
        public ValorClausulaSQL(DateTime valor, EnumSQLClausulaOperador clausula = EnumSQLClausulaOperador.Equals, string formatoData = "")
        {
            AdicionaValor(valor, clausula, formatoData);
        }
        public ValorClausulaSQL(string valor, EnumSQLClausulaOperador clausula = EnumSQLClausulaOperador.Equals)
        {
            AdicionaValor(valor, clausula);
        }
        /// <summary>
        /// como devemos montar a clausula In, principalmente quando ela for montada por strings vindas de uma tela, que é o caso
        /// </summary>
        public ValorClausulaSQL(string valoresComSeparacao, bool verificaClausulaNoValor)
        {
            AdicionaValor(valoresComSeparacao, verificaClausulaNoValor);
        }
        public void AdicionaValor(List<string> valores, EnumSQLClausulaOperador clausula)
        {
            // Sorting puts a range's lower bound first for Between, so ["b","a"] becomes
            // ["a","b"]. The count checks below read the unsorted parameter, which has the same
            // size.
            Valores = valores?.OrderBy(x => x).ToList() ?? new();
            // A null list or a pair of two blank bounds clears the filter. The local is reset too,
            // so the single-value check below sees zero items.
            if (valores == null || (valores.Count == 2 && valores[0].StringVaziaNulaEmBranco() && valores[1].StringVaziaNulaEmBranco()))
            {
                Valores = new();
                valores = new();
            }

            // With one value, a set or range operator would render "in (x)" or an incomplete
            // between. So NotIn becomes NotEquals, In or Between become Equals, and other
            // operators pass through.
            if (valores.Count == 1)
            {
                if (EnumSQLClausulaOperador.NotIn == clausula)
                {
                    clausula = EnumSQLClausulaOperador.NotEquals;
                }
                else if (EnumSQLClausulaOperador.In == clausula || EnumSQLClausulaOperador.Between == clausula)
                {
                    clausula = EnumSQLClausulaOperador.Equals;
                }
            }
            Clausula = clausula;
        }
        public void AdicionaValor(int valor, EnumSQLClausulaOperador clausula)
        {
            // Wrapping the int in a list reuses the list overload, so a lone int gets the same
            // operator downgrade.
            List<int> valores = new() { valor };
            AdicionaValor(valores, clausula);
        }
        public void AdicionaValor(List<int> valores, EnumSQLClausulaOperador clausula)
        {
            if (valores.Count == 1)
            {
                if (EnumSQLClausulaOperador.NotIn == clausula)
                {
                    clausula = EnumSQLClausulaOperador.NotEquals;
                }
                else if (EnumSQLClausulaOperador.In == clausula || EnumSQLClausulaOperador.Between == clausula)
                {
                    clausula = EnumSQLClausulaOperador.Equals;
                }
                Valores = new() { valores[0].ToString() };
            }
            else
            {
                // Ints are sorted numerically before being converted to text, so [10, 9] becomes
                // ["9", "10"], not the string order ["10", "9"].
                valores = valores.OrderBy(x => x).ToList();
                Valores = valores.Select(x => x.ToString()).ToList();
            }
            Clausula = clausula;
        }
        public void AdicionaValor(List<DateTime> valores, EnumSQLClausulaOperador clausula = EnumSQLClausulaOperador.Between, string formatoData = "")
        {
            // An empty list, or a pair equal to Util's blank lower and upper date bounds, clears
            // the filter.
            if (valores.Count == 0 || (valores.Count == 2 && valores[0] == Util.PadraoDataEmBrancoInf() && valores[1] == Util.PadraoDataEmBrancoSup()))
            {
                Valores = new();
                valores = new();
            }

            // A blank format falls back to Util's short international date format, so every stored
            // date is written with an explicit format.
            formatoData = formatoData.StringVaziaNulaEmBranco() ? Util.FormatoCurtoDataInternacional() : formatoData;


            if (valores.Count == 1)
            {
                if (EnumSQLClausulaOperador.NotIn == clausula)
                {
                    clausula = EnumSQLClausulaOperador.NotEquals;
                }
                else if (EnumSQLClausulaOperador.In == clausula || EnumSQLClausulaOperador.Between == clausula)
                {
                    clausula = EnumSQLClausulaOperador.Equals;
                }
                Valores = new() { valores[0].ToString(formatoData) };
            }
            else
            {
                // Dates are sorted as DateTime before formatting, so the earlier date becomes the
                // between lower bound whatever the format's text order.
                valores = valores.OrderBy(x => x).ToList();
                Valores = valores.Select(x => x.ToString(formatoData)).ToList();
            }
            Clausula = clausula;
        }
        public void AdicionaValor(DateTime valor, EnumSQLClausulaOperador clausula = EnumSQLClausulaOperador.Equals, string formatoData = "")
        {
            formatoData = formatoData.StringVaziaNulaEmBranco() ? Util.FormatoCurtoDataInternacional() : formatoData;
            // A single date keeps the given operator unchanged, even In or Between, because no
            // count-based downgrade runs here.
            Valores = new() { valor.ToString(formatoData) };
            Clausula = clausula;
        }
        public void AdicionaValor(string valor, EnumSQLClausulaOperador clausula = EnumSQLClausulaOperador.Equals)
        {
            // A blank value or the wildcard "*" leaves Valores empty, so GeraQueryCampo emits
            // nothing and "*" means no filter.
            Valores = (!valor.StringVaziaNulaEmBranco() && valor != "*") ? new List<string>() { valor } : new();
            Clausula = clausula;
        }
        /// <summary>
        /// como devemos montar a clausula In, principalmente quando ela for montada por strings vindas de uma tela, que é o caso
        /// </summary>
        public void AdicionaValor(string valoresComSeparacao, bool verificaClausulaNoValor)
        {
            valoresComSeparacao = valoresComSeparacao.Trim();
            // The separator is chosen by priority: ';' first, then ',', then '-'. For example,
            // "1;2-3" splits on ';' into ["1", "2-3"], and "5-9" splits on '-' into ["5", "9"].
            string separador = valoresComSeparacao.Contains(";") ? ";" : valoresComSeparacao.Contains(",") ? "," : valoresComSeparacao.Contains("-") ? "-" : "";
            // ';' or ',' give In, '-' gives Between, and no separator gives Equals. Unlike the
            // list overloads, no single-value downgrade follows.
            Clausula = separador.StringVaziaNulaEmBranco() ? EnumSQLClausulaOperador.Equals : (separador.Contains(";") || separador.Contains(",")) ? EnumSQLClausulaOperador.In : EnumSQLClausulaOperador.Between;
            // Clausula is set before this check, so blank or "*" input still updates the operator
            // while leaving no values.
            if (valoresComSeparacao.StringVaziaNulaEmBranco() || "*" == valoresComSeparacao)
            {
                Valores = new();
                return;
            }
            // TrimEntries strips the spaces around each part, so "a , b" gives ["a", "b"].
            Valores = valoresComSeparacao.Split(separador, StringSplitOptions.TrimEntries).ToList();
        }
        public void RemoveValor()
        {
            // Clearing the values makes the condition render empty while keeping the column and
            // operator for reuse.
            Valores = new();
        }

        public string GeraQueryCampoAnd(string operadorInicial = "and", string operadorFinal = "")
        {
            // The default leading "and" lets the fragment be appended directly after an existing
            // condition.
            return GeraQueryCampo(operadorInicial, operadorFinal);
        }
        public string GeraQueryCampo(string operadorInicial = "", string operadorFinal = "")
        {
            // With no values the method returns an empty string without the surrounding operators,
            // so cleared filters vanish from the joined query.
            if (Valores == null || Valores.Count == 0)
            {
                return "";
            }
            string retorno = "";
            switch (Clausula)
            {
                case EnumSQLClausulaOperador.In:
                    // Every value, ints and dates included, is written as a quoted literal after
                    // its apostrophes are doubled.
                    retorno = $" {ColunaReferencia} in ({string.Join(", ", Valores.Select(x => "'" + EscaparValor(x) + "'").ToList())}) ";
                    break;
                case EnumSQLClausulaOperador.NotIn:
                    retorno = $" {ColunaReferencia} not in ({string.Join(", ", Valores.Select(x => "'" + EscaparValor(x) + "'").ToList())}) ";
                    break;
                case EnumSQLClausulaOperador.Between:
                    // Values are joined with " and ", so two values give "col between 'a' and
                    // 'b'". The sorting done when values are added keeps the smaller bound first.
                    retorno = $" {ColunaReferencia} between {string.Join(" and ", Valores.Select(x => "'" + EscaparValor(x) + "'").ToList())} ";
                    break;
                case EnumSQLClausulaOperador.Equals:
                    // Single-value operators read only Valores[0] and ignore any further values.
                    retorno = $" {ColunaReferencia} = '{EscaparValor(Valores[0])}' ";
                    break;
                case EnumSQLClausulaOperador.Like:
                    // The value is wrapped in % on both sides, so it matches anywhere in the
                    // column's text.
                    retorno = $" {ColunaReferencia} like '%{EscaparValor(Valores[0])}%' ";
                    break;
                case EnumSQLClausulaOperador.NotEquals:
                    retorno = $" {ColunaReferencia} <> '{EscaparValor(Valores[0])}' ";
                    break;
                case EnumSQLClausulaOperador.GreaterThan:
                    retorno = $" {ColunaReferencia} > '{EscaparValor(Valores[0])}' ";
                    break;
                case EnumSQLClausulaOperador.LessThan:
                    retorno = $" {ColunaReferencia} < '{EscaparValor(Valores[0])}' ";
                    break;
                case EnumSQLClausulaOperador.GreaterThanOrEqual:
                    retorno = $" {ColunaReferencia} >= '{EscaparValor(Valores[0])}' ";
                    break;
                case EnumSQLClausulaOperador.LessThanOrEqual:
                    retorno = $" {ColunaReferencia} <= '{EscaparValor(Valores[0])}' ";
                    break;
                default:
                    // An operator without a case leaves retorno empty, so only the surrounding
                    // operators are returned.
                    break;
            }
            // The result carries padding spaces, for example "and  col = 'x'  ", so callers can
            // concatenate fragments directly.
            return $"{operadorInicial} {retorno} {operadorFinal}";
        }
        private static string EscaparValor(string valor)
        {
            // Each apostrophe is doubled as SQL string literals require, so d'agua becomes
            // d''agua; a null value stays null.
            return valor?.Replace("'", "''");
        }
    }
}
