/*
 * Picks a text colour for a stock quantity binding. Zero or negative amounts get crimson; positive
 * amounts get black in the light theme and white otherwise.
 */
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DalriFen.Utilitarios
{
    public class EstoquePositivoNegativoCorConversao : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The theme is read on each conversion, so the colour follows the theme at the time of
            // binding.
            Color textColor = Application.Current.RequestedTheme == AppTheme.Light ? Color.FromArgb("000000") : Color.FromArgb("FFFFFF");
            Color textColorNegativo = Application.Current.RequestedTheme == AppTheme.Light ? Color.FromArgb("#DC143C") : Color.FromArgb("#DC143C");

            // The value must be a boxed decimal; for example 0 or -3.5 gives crimson, and 2 gives
            // the theme text colour.
            return (decimal)value <= 0 ? textColorNegativo : textColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
