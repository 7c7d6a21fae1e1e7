using DalriFen.Modelos.@base;

/// <summary>
/// Usado para criar métodos que receberão diferentes tipos de parâmetros associados aos delegates
/// T1 e T2
/// </summary>
/// <param name="arg1">Primeiro argumento de delegate</param>
/// <param name="arg2">Segundo argumento de delegate</param>
/// <returns>Resultado da execução do método que aponta para o delegate</returns>
internal delegate TResult f<in T1, in T2, out TResult>(T1? arg1 = default, T2? arg2 = default);

namespace DalriFen.Modelos.Notificacao
{
    /// <summary>
    /// The persistence interfaces extend this contract, so each one also exposes Notificacoes and
    /// TemErros next to its own results.
    /// </summary>
    public interface INotificacao
    {
        List<CodigoDescricao> Notificacoes { get; set; }

        bool TemErros { get; }

        string ExibeErros(bool exibeCodigos = false, bool exibeCodigosPrimeiro = false);
        void LimpaErros();
        bool ObjetoInvalido(object valorAValidar, string nomeCampo, string metodoExecucao);
        /// <summary>
        /// The generic overload checks value-type arguments without boxing them to object.
        /// </summary>
        bool ObjetoInvalido<T>(T valorAValidar, string nomeCampo, string metodoExecucao);
        bool StringInvalida(string valorAValidar, string nomeCampo, string metodoExecucao);
    }
}
