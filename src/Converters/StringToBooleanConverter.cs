using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace TalriTra.Converters
{
    /// <summary>
    /// True when the e-mail entry given as parameter has lost the focus holding text that is not an
    /// e-mail address, so that its validation message shows.
    /// </summary>
    public class StringToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isFocused = value is bool && (bool)value;
            Entry entry = parameter as Entry;
            return !isFocused && entry != null && !string.IsNullOrEmpty(entry.Text) && !IsEmail(entry.Text);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        internal static bool IsEmail(string text)
        {
            return Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
