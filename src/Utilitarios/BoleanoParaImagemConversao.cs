/*
 * Turns a bool into an arrow image name for bindings: false gives "setacima.png" and true gives
 * "setabaixo.png".
 */
using System.Globalization;

namespace DalriFen.Utilitarios
{
    public class BoleanoParaImagemConversao : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a bool; any other value throws.
            return (bool)value == false ? "setacima.png" : "setabaixo.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
