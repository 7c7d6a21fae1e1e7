/*
 * Sort direction choices mirroring SQL ASC and DESC, with ascending as zero.
 */
namespace DalriFen.Modelos.@base.Enums
{
    public enum EnumSQLOrdenacaoASCDESC
    {
        ASC = 0,

        DESC = 1
    }
}
