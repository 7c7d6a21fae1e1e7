/*
 * Stores and retrieves API configuration records, either one at a time by code or as a full list.
 * Errors are exposed through the inherited notification members.
 */
using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.Notificacao;

namespace DalriFen.Persistencia
{
    public interface IConfiguracaoAPIPersistencia : INotificacao
    {
        Task<bool> GravarAsync(ConfiguracaoAPI item);
        
        Task<ConfiguracaoAPI> LerPorCodigoAsync(string codigoConfiguracao);
        
        Task<List<ConfiguracaoAPI>> ListarAsync();
    }
}
