/*
 * Maps additional sellers to a SQLite table of code, name, mobile and e-mail, with helpers for the
 * table name, the column list and a select of all rows. Every property starts as an empty string,
 * and the conversion operator turns nulls from the model into empty strings.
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
    [Table("VendedoresAdicionais")]
    public class VendedorAdicionalTabelaDB : TabelaDBBase
    {
        [PrimaryKey]
        [Unique]
        public string Codigo { get; set; } = "";
        public string Nome { get; set; } = "";
        public string Celular { get; set; } = "";
        public string EMail { get; set; } = "";

        public static string TabelaNome()
        {
            return "VendedoresAdicionais";
        }
        public static List<string> ListaCampos()
        {
            return new List<string>
            {
                nameof(Codigo),
                nameof(Nome),
                nameof(Celular),
                nameof(EMail)
            };
        }
        public static string Campos()
        {
            return string.Join("," + System.Environment.NewLine, ListaCampos());
        }

        /// <summary>
        /// Selects every listed column from VendedoresAdicionais with no where clause, so all
        /// stored rows are returned.
        /// </summary>
        public static string QuerySelectTodos()
        {
            return $@"
                    select 
                        {Campos()} 
                    from
                        {TabelaNome()} 
            ";
        }

        /// <summary>
        /// The ?? "" on each field turns a null from VendedorAdicional into an empty string; for
        /// example, a null Celular is stored as "".
        /// </summary>
        public static explicit operator VendedorAdicionalTabelaDB(VendedorAdicional v)
        {
            return new VendedorAdicionalTabelaDB()
            {
                Codigo = v.Codigo ?? "",
                Nome = v.Nome ?? "",
                Celular = v.Celular ?? "",
                EMail = v.EMail ?? "",
            };
        }
    }
}
