/*
 * Grouping choices for product lists: none, by brand, or by category.
 */
namespace DalriFen.Modelos.@base.Enums
{
    public enum EnumAgruparProduto
    {
        NaoAgrupar = 0,

        Marca = 1,

        Categoria = 2
    }
}
