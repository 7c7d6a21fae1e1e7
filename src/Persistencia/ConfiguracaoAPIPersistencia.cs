using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalriFen.Modelos.Configuracoes;
using DalriFen.Persistencia.@base;

namespace DalriFen.Persistencia
{
    /// <summary>
    /// Define controlador para persistência de configurações de servidores
    /// </summary>
    public class ConfiguracaoAPIPersistencia : PersistenciaBase<ConfiguracaoAPI>, IConfiguracaoAPIPersistencia
    {
        #region Construtador

        /// <summary>
        /// Inicializa a classe de persistência
        /// </summary>
        public ConfiguracaoAPIPersistencia(IDBConexao configuracao)
            : base(configuracao)
        { }

        #endregion

        #region Leituras

        /// <summary>
        /// Lista as configurações registradas no sistema
        /// </summary>
        /// <returns>Lista contendo as configurações</returns>
        public override async Task<List<ConfiguracaoAPI>> ListarAsync()
        {
            return await base.ListarAsync();
        }

        #endregion

        #region Gravações

        /// <summary>
        /// Grava a configurações informadas
        /// </summary>
        /// <param name="item">configuração a ser gravada</param>
        /// <returns>true, caso consiga gravar as informações</returns>
        public override async Task<bool> GravarAsync(ConfiguracaoAPI item)
        {
            return await base.GravarAsync(item);

        }

        /// <summary>
        /// Retorna uma configuração com base no código da mesma
        /// </summary>
        /// <param name="codigoConfiguracao">Código da configuração a ser retornada</param>
        /// <returns>Retorna a configuração caso encontre</returns>
        public async Task<ConfiguracaoAPI> LerPorCodigoAsync(string codigoConfiguracao)
        {
            // The code is part of the error id, so failures for different codes are recorded
            // separately, e.g. "LerPorCodigoAsync-ABC".
            string idErro = $"{nameof(LerPorCodigoAsync)}-{codigoConfiguracao}";
            // Null is returned here without querying, and also when no row matches or the query
            // throws, so null alone does not tell these cases apart.
            if (!InicializaMetodos(idErro) || StringInvalida(codigoConfiguracao, nameof(codigoConfiguracao), idErro)) return null;
         
            try
            {
                // If several rows share the code, only the first one is returned.
                return await Db.Table<ConfiguracaoAPI>().Where(x=> x.Codigo == codigoConfiguracao).FirstOrDefaultAsync();
              
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        #endregion
    }
}
