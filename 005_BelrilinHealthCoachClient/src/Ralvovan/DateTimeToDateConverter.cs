/*
 * Two one-way WPF value converters turn a bound date value into display text. Both parse the input
 * with the app's own culture rather than the binding's culture argument, and blank out two
 * placeholder dates. When the app culture matches the English culture they use a fixed
 * year-month-day pattern; otherwise the current thread culture formats the text. ConvertBack
 * throws, so they only suit one-way bindings.
 */
using System;
using System.Windows.Data;
using Belrilin.HealthCoach.Core;
namespace Ralvovan
{
    // This converter is used to convert DateTime to Date(as string).  
    class DateTimeToDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value converts to DateTime.MinValue here, so the check below turns it into an
            // empty string.
            DateTime dtValue = System.Convert.ToDateTime(value, GeneralDeclaration.CurrentAppCultureInfo);

            // The year is compared as text, so every date in 1900 is blanked, not only the first
            // day of that year.
            if (dtValue.Year.ToString(GeneralDeclaration.CurrentAppCultureInfo).Equals("1900")) return string.Empty;

            if (dtValue.CompareTo(DateTime.MinValue) == 0) return string.Empty;
            // The English culture gets a fixed year-month-day text; any other culture gets the
            // thread culture's short date form.
            if (GeneralDeclaration.CurrentAppCulture.Equals(GeneralDeclaration.englishCulture, StringComparison.InvariantCultureIgnoreCase)) return dtValue.ToString("yyyy-MM-dd");
            return dtValue.ToShortDateString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    // This converter is used to convert DateTime to Date & Time (as string).  
    class DateTimeConverterByCurrentCulture : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime dtValue = System.Convert.ToDateTime(value, GeneralDeclaration.CurrentAppCultureInfo);
            if (dtValue.Year.ToString(GeneralDeclaration.CurrentAppCultureInfo).Equals("1900")) return string.Empty;
            if (dtValue.CompareTo(DateTime.MinValue) == 0) return string.Empty;
            // Date and time use a 24-hour pattern here; other cultures get the default
            // DateTime.ToString output.
            if (GeneralDeclaration.CurrentAppCulture.Equals(GeneralDeclaration.englishCulture, StringComparison.InvariantCultureIgnoreCase)) return dtValue.ToString("yyyy-MM-dd HH:mm:ss");
            return dtValue.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
