/*
 * Address or contact roles, from billing through principal, numbered zero to four.
 */
namespace DalriFen.Modelos.@base.Enums
{
    public enum EnumTipoEnderecoContato
    {
        COBRANCA = 0,

        ENTREGA = 1,

        RETIRADA = 2,

        OUTROS = 3,

        PRINCIPAL = 4
    }
}
