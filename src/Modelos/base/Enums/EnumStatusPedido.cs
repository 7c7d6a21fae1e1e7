/*
 * Order statuses with display text in Description attributes; numbering starts at one, so zero
 * matches no member.
 */
using System.ComponentModel;

namespace DalriFen.Modelos.@base.Enums
{
    public enum EnumStatusPedido
    {
        [Description("Aberto")]
        A = 1,

        [Description("Fechado")]
        F = 2,

        [Description("Cancelado")]
        C = 3
    }
}
