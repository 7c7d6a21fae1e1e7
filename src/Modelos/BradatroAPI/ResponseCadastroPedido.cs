/*
 * Response model holding a single optional IdInterna string.
 */
namespace DalriFen.Modelos.BradatroAPI;
public class ResponseCadastroPedido
{
    public string? IdInterna { get; set; }
}
