/*
 * Asynchronous storage contract for app-wide settings: configuration, company, salesperson, sync
 * registers and additional salespeople. The reads for configuration, company, salesperson and sync
 * registers take no key.
 */
using DalriFen.Modelos;
using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.Notificacao;

namespace DalriFen.Persistencia
{
    public interface IConfiguracaoPersistencia : INotificacao
    {
        Task<Configuracao> LerConfiguracaoAsync();

        Task<bool> GravarConfiguracaoAsync(Configuracao item);
        
        /// <summary>
        /// Two overloads save the configuration together with the company. One also saves the API
        /// configuration and the other also saves the salesperson.
        /// </summary>
        Task<bool> GravarConfiguracoesAsync(Configuracao configuracao, ConfiguracaoAPI configuracaoAPI, Empresa empresa);
        
        Task<bool> GravarConfiguracoesAsync(Configuracao configuracao, Empresa empresa, Vendedor vendedor);

        Task<Empresa> LerEmpresaAsync();
        
        Task<bool> GravarEmpresaAsync(Empresa item);
        
        Task<Vendedor> LerVendedorAsync();

        Task<bool> GravarVendedorAsync(Vendedor item);
        
        Task<RegistrosSincronizacoes> LerRegistrosSincronizacoesAsync();

        Task<bool> GravarRegistrosSincronizacoesAsync(RegistrosSincronizacoes item);
        
        /// <summary>
        /// Updates a sync register entry, named by field, with a numeric log value.
        /// </summary>
        Task<bool> GravarAtualizarRegistroSincronizacao(string nomeCampo, long numeroLog);
        
        /// <summary>
        /// Takes the new database version as an int.
        /// </summary>
        Task<bool> GravarNovaVersaoBancoDados(int versaoNova);
        
        Task<bool> GravarAplicativoConfigurado();

        Task<List<VendedorAdicional>> ListarVendedoresAdicionaisAsync();
        
        Task<bool> GravarVendedoresAdicionaisAsync(List<VendedorAdicional> lista);
    }
}
