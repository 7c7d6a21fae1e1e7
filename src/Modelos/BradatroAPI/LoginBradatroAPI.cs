/*
 * Holds the Email and Senha pair for a BradatroAPI login.
 */
namespace DalriFen.Modelos.BradatroAPI;

internal class LoginBradatroAPI
{
    public string? Email { get; set; }
    public string? Senha { get; set; }
}
