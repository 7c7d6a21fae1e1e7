/*
 * Connection settings for SQLite: the file path, the open flags, and whether dates are stored as
 * ticks.
 */
using SQLite;

namespace DalriFen.Persistencia.@base
{
    public interface IDBConexao
    {
        string CaminhoBancoDados { get; set; }

        SQLiteOpenFlags Definicoes { get; }
        
        bool ConverteDataParaTick { get; }
    }
}
