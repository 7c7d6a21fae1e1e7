/*
 * An empty base class that several table row classes derive from; it adds no members.
 */
using SQLite;
using System.Text.Json;
using System.Timers;
using System.Net.Http;

namespace DalriFen.Modelos.@base
{
    public class TabelaDBBase
    {
    }
}
