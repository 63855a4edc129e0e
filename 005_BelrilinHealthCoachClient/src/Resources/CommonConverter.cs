using System;
using System.Globalization;
using System.Windows.Data;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// The converter the glucose analysis tooltip names as CommonConverter, with a
    /// GeneralConverterKeyWords value as its parameter. It returns the bound value unchanged.
    /// </summary>
    public class CommonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
