/*
 * SQLite row for a credit rule, keyed by Codigo, in which every column is marked NotNull. Most
 * criteria come in pairs, a single value plus a companion ...Lista field, for agent, credit
 * category, user, destination state, territory and agent profile. Alongside them sit an Ordem, a
 * Validade date and three decimal amounts. TabelaNome, ListaCampos and Campos supply names for
 * hand-built SQL, and the explicit operator copies a RegraCredito model into this row.
 */
using System.Collections.Generic;
using System.Linq;
using DalriFen.Modelos.@base;
using SQLite;
using System.Text.Json;
using System;
using System.Timers;
using System.Net.Http;

namespace DalriFen.Modelos.tabelasBanco
{
    [Table("RegrasCredito")]
    public class RegraCreditoTabelaDB : TabelaDBBase
    {
        [PrimaryKey, Unique]
        public string Codigo { get; set; }

        [NotNull]
        public string Nome { get; set; }

        /// <summary>
        /// On value types such as Ordem, Validade and the decimals, NotNull only shapes the
        /// generated column, because the properties themselves cannot hold null.
        /// </summary>
        [NotNull]
        public int Ordem { get; set; }

        [NotNull]
        public DateTime Validade { get; set; }

        [NotNull]
        public string Agente { get; set; }

        [NotNull]
        public string AgenteLista { get; set; }

        [NotNull]
        public string CategoriaCredito { get; set; }

        [NotNull]
        public string CategoriaCreditoLista { get; set; }

        [NotNull]
        public string Usuario { get; set; }

        [NotNull]
        public string UsuarioLista { get; set; }

        [NotNull]
        public string EstadoDestino { get; set; }

        [NotNull]
        public string EstadoDestinoLista { get; set; }

        [NotNull]
        public string Territorio { get; set; }

        [NotNull]
        public string TerritorioLista { get; set; }

        [NotNull]
        public decimal Valor { get; set; }

        [NotNull]
        public decimal ValorInferior { get; set; }

        [NotNull]
        public decimal ValorSuperior { get; set; }

        [NotNull]
        public string PerfilAgente { get; set; }

        [NotNull]
        public string PerfilAgenteLista { get; set; }

        public static string TabelaNome()
        {
            return "RegrasCredito";
        }
        /// <summary>
        /// Lists all nineteen columns in the same order as the properties are declared, so Campos
        /// output matches the class layout.
        /// </summary>
        public static List<string> ListaCampos()
        {
            return new List<string>
            {
                nameof(Codigo),
                nameof(Nome),
                nameof(Ordem),
                nameof(Validade),
                nameof(Agente),
                nameof(AgenteLista),
                nameof(CategoriaCredito),
                nameof(CategoriaCreditoLista),
                nameof(Usuario),
                nameof(UsuarioLista),
                nameof(EstadoDestino),
                nameof(EstadoDestinoLista),
                nameof(Territorio),
                nameof(TerritorioLista),
                nameof(Valor),
                nameof(ValorInferior),
                nameof(ValorSuperior),
                nameof(PerfilAgente),
                nameof(PerfilAgenteLista),
            };
        }
        public static string Campos()
        {
            return string.Join("," + System.Environment.NewLine, ListaCampos());
        }

        /// <summary>
        /// Copies all nineteen fields unchanged. No default replaces a null string, even though
        /// every column is NotNull.
        /// </summary>
        public static explicit operator RegraCreditoTabelaDB(RegraCredito v)
        {
            return new RegraCreditoTabelaDB()
            {
                Codigo = v.Codigo,
                Nome = v.Nome,
                Ordem = v.Ordem,
                Validade = v.Validade,
                Agente = v.Agente,
                AgenteLista = v.AgenteLista,
                CategoriaCredito = v.CategoriaCredito,
                CategoriaCreditoLista = v.CategoriaCreditoLista,
                Usuario = v.Usuario,
                UsuarioLista = v.UsuarioLista,
                EstadoDestino = v.EstadoDestino,
                EstadoDestinoLista = v.EstadoDestinoLista,
                Territorio = v.Territorio,
                TerritorioLista = v.TerritorioLista,
                Valor = v.Valor,
                ValorInferior = v.ValorInferior,
                ValorSuperior = v.ValorSuperior,
                PerfilAgente = v.PerfilAgente,
                PerfilAgenteLista = v.PerfilAgenteLista,
            };
        }
    }
}
