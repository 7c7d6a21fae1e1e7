/*
 * Stores the connection settings for an external API under a code: base address, URL, login
 * credentials, and the current token pair with the refresh token's expiry.
 */
using SQLite;

namespace DalriFen.Modelos.Configuracoes
{
    [Table("ConfiguracoesAPI")]
    public class ConfiguracaoAPI
    {
        public string Codigo { get; set; } = "";
        public string EnderecoBase { get; set; } = "";
        public string UrlAPI { get; set; } = "";
        public string UsuarioLogin { get; set; } = "";
        public string SenhaLogin { get; set; } = "";
        public string Token { get; set; } = "";
        public string RefreshToken { get; set; } = "";
        public DateTime? DataExpiracaoRefreshToken { get; set; } = DateTime.Now;
        public ConfiguracaoAPI() { }

        /// <summary>
        /// Sets the refresh expiry to DateTime.MinValue, where the parameterless constructor uses
        /// DateTime.Now, so it compares as earlier than any current time.
        /// </summary>
        public ConfiguracaoAPI(string codigo)
        {
            Codigo = codigo;
            EnderecoBase = "";
            UrlAPI = "";
            UsuarioLogin = "";
            SenhaLogin = "";
            Token = "";
            RefreshToken = "";
            DataExpiracaoRefreshToken = DateTime.MinValue;
        }
    }
}
