/*
 * Carrier with a code and name; Pedido copies Codigo into TransportadoraCodigo.
 */
using SQLite;

namespace DalriFen.Modelos;

[Table("Transportadoras")]
public class Transportadora
{
    public string Codigo { get; set; } = null!;

    public string Nome { get; set; } = null!;
}
