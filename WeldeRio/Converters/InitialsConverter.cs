using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace WeldeRio.Converters
{
    /// <summary>
    /// Turns a name into its initials ("Ada Obi" gives "AO") for an avatar's text.
    /// </summary>
    public class InitialsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string name) || string.IsNullOrWhiteSpace(name))
            {
                return string.Empty;
            }

            return string.Concat(name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(word => char.ToUpper(word[0], culture)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
