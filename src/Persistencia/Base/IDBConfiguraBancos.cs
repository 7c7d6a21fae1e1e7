/*
 * Database setup contract: a synchronous connection check and an asynchronous initialization.
 */
namespace DalriFen.Persistencia.@base
{
    public interface IDBConfiguraBancos
    {
        bool ConexaoBancoDados(string metodoExecucao = "metodo n informado");

        Task<bool> IniciaAsync();
    }
}
