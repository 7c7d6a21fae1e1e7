/*
 * Freight arrangement choices, stored as consecutive integers from zero through five.
 */
namespace DalriFen.Modelos.@base.Enums
{
    public enum EnumCifFob
    {
        RemetenteCIF = 0,

        DestinatárioFOB = 1,

        Terceiros2 = 2,

        ProprioRemetente3 = 3,

        ProprioDestinatário4 = 4,

        SemTransporte9 = 5
    }
}
