using System;
using System.Globalization;
using Xamarin.Forms;

namespace TalriTra.Converters
{
    /// <summary>
    /// Shows a string as a badge glyph or text: the string is the glyph or the text itself.
    /// </summary>
    public class StringToBadgeIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
