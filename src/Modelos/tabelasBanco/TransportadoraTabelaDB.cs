/*
 * Maps carriers to a SQLite table holding a code and a name, with static helpers for the table
 * name and the column list.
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
    /// <summary>
    /// Keyed by Codigo, with a required Nome. No conversion operator from a model type is shown
    /// here.
    /// </summary>
    [Table("Transportadoras")]
    public class TransportadoraTabelaDB : TabelaDBBase
    {
        [PrimaryKey, Unique]
        public string Codigo { get; set; }

        [NotNull]
        public string Nome { get; set; }

        public static string TabelaNome()
        {
            return "Transportadoras";
        }
        public static List<string> ListaCampos()
        {
            return new List<string>
            {
                nameof(Codigo),
                nameof(Nome)
            };
        }
        public static string Campos()
        {
            return string.Join("," + System.Environment.NewLine, ListaCampos());
        }
    }
}
