/*
 * Holds an access token, its refresh token and the refresh token's expiry.
 */
namespace DalriFen.Modelos.BradatroAPI
{
    public class TokenBradatroAPI
    {
        public string? Token { get; set; }
        public string? RefreshToken { get; set; }
        public DateTime? DataExpiracaoRefreshToken { get; set; }
    }
}
