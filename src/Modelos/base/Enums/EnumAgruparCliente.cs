/*
 * Grouping choices for client lists: none, by city, or by neighbourhood.
 */
namespace DalriFen.Modelos.@base.Enums
{
    public enum EnumAgruparCliente
    {
        NaoAgrupar = 0,

        Cidade = 1,

        Bairro = 2
    }
}
