/*
 * Gives the text of the Description attribute on an EnumStatusPedido value, found through
 * reflection, or an empty string when the member has none.
 */
using System.ComponentModel;
using System.Reflection;
using DalriFen.Modelos.@base.Enums;

namespace DalriFen.Utilitarios;

/// <summary>
///     Classe com métodos de extesão para facilitar diversas manipulação.
/// </summary>
public static class MetodosExtensao
{
    public static string ExibeDescricao(this EnumStatusPedido val)
    {
        Type type = val.GetType();
        FieldInfo memInfo = type.GetField(val.ToString());
        var attributes =
            (DescriptionAttribute[])memInfo
                .GetCustomAttributes(typeof(DescriptionAttribute), false);

        if (attributes.Length == 0)
            return string.Empty;

        // Only the first Description attribute is used.
        return attributes[0].Description;
    }
}
