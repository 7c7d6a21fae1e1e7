/*
 * Generic SQLite storage for one model type T that reports failures through the inherited error
 * list instead of throwing. Every operation first calls InicializaMetodos, which clears earlier
 * errors and lazily opens one async connection from the injected configuration, reused by later
 * calls on the instance.
 */
using SQLite;
using DalriFen.Modelos.Notificacao;

namespace DalriFen.Persistencia.@base;

public abstract class PersistenciaBase<T> : Notificacao where T : new() {
    internal SQLiteAsyncConnection? Db;
    internal readonly IDBConexao ConfigsDb;

    //============================================================================================
    // CONTRUTORES
    //============================================================================================
    public PersistenciaBase(IDBConexao configuracao) {
        this.ConfigsDb = configuracao;
    }

    /// <summary>
    /// Verificar antes de qualquer operação na tabela banco de dados
    /// </summary>
    public virtual bool InicializaMetodos(string metodoExecucao = "") {
        // Clearing first means reported errors belong to the current operation.
        LimpaErros();
        if (!InicializaVerificaBancoDados())
            return false;

        return true;
    }

    public virtual bool InicializaVerificaBancoDados(string metodoExecucao = "") {
        // Once opened, the connection is kept, so later calls return true at once.
        if (Db != null)
            return true;

        try {
            Db = new SQLiteAsyncConnection(this.ConfigsDb.CaminhoBancoDados,
                this.ConfigsDb.Definicoes, this.ConfigsDb.ConverteDataParaTick);
            return true;
        } catch (TypeInitializationException te) {
            AdicionaErro(te, metodoExecucao);
            return false;
        }
    }

    //============================================================================================
    // MÉTODOS
    //============================================================================================
    public virtual async Task<bool> GravarAsync(T item) {
        string idErro = "GravarAsync";
        // A true result from ObjetoInvalido aborts the save before the database is touched.
        if (!InicializaMetodos(idErro) || ObjetoInvalido(item, nameof(item), idErro)) {
            return false;
        }
        try {
            // The call returns the affected row count; one or more means the item was stored,
            // replacing any row with the same primary key.
            return await Db!.InsertOrReplaceAsync(item!, typeof(T)) > 0;
        } catch (Exception ex) {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    public virtual async Task<List<T>?> ListarAsync() {
        string idErro = "ListarAsync";
        if (!InicializaMetodos(idErro)) {
            // Null, unlike an empty list, signals failure, letting callers tell an empty table
            // from an error.
            return null;
        }
        try {
            return await Db!.Table<T>().ToListAsync();
        } catch (Exception ex) {
            AdicionaErro(ex, idErro);
            return null;
        }
    }
}
