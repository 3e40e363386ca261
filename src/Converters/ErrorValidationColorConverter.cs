using System;
using System.Globalization;
using Xamarin.Forms;

namespace TalriTra.Converters
{
    /// <summary>
    /// Border colour of the e-mail entry given as parameter: the primary colour while focused, red
    /// when it holds text that is not an e-mail address, else the page variant's idle colour
    /// (0: white, 1: light gray).
    /// </summary>
    public class ErrorValidationColorConverter : IValueConverter
    {
        public int PageVariantParameter { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && (bool)value)
                return BooleanToColorConverter.ThemeColor("PrimaryColor");
            Entry entry = parameter as Entry;
            if (entry != null && !string.IsNullOrEmpty(entry.Text) && !StringToBooleanConverter.IsEmail(entry.Text))
                return BooleanToColorConverter.ThemeColor("Red");
            return BooleanToColorConverter.ThemeColor(PageVariantParameter == 0 ? "Gray-White" : "Gray-300");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
