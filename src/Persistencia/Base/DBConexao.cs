/*
 * Holds the SQLite connection settings: a database path built in the constructor from the local
 * application data folder plus "dalrifen.db3", open flags for read-write, file creation, full
 * mutex and shared cache, and date-to-tick conversion switched off.
 */
using System;
using System.IO;
using DalriFen.Modelos.Notificacao;

namespace DalriFen.Persistencia.@base
{
    public class DBConexao : Notificacao, IDBConexao
    {
        public string CaminhoBancoDados { get; set; }
        public bool ConverteDataParaTick => false;
        public string nomeBancoDados => "dalrifen.db3";
        public SQLite.SQLiteOpenFlags Definicoes { get; } = SQLite.SQLiteOpenFlags.ReadWrite | SQLite.SQLiteOpenFlags.Create | SQLite.SQLiteOpenFlags.FullMutex | SQLite.SQLiteOpenFlags.SharedCache;

        public DBConexao()
        {
            CaminhoBancoDados = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), nomeBancoDados);
        }
    }
}
