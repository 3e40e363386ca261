using System;
using System.Globalization;
using Xamarin.Forms;

namespace TalriTra.Converters
{
    /// <summary>
    /// Gives the border colour of an entry from its focus: the primary colour while focused, else
    /// the light gray of an idle field.
    /// </summary>
    public class BooleanToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? ThemeColor("PrimaryColor") : ThemeColor("Gray-300");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        internal static Color ThemeColor(string key)
        {
            object color;
            return Application.Current != null && Application.Current.Resources.TryGetValue(key, out color) ? (Color)color : Color.Default;
        }
    }
}
