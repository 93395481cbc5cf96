/*
 * One-way converter that doubles each underscore, so WPF access-key handling shows it literally.
 * For example, "my_file" becomes "my__file". Non-string values convert to null, and ConvertBack
 * always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DalveRo.SPO.App.View.Metadata
{
    internal sealed class EscapeAccessKeyConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as string)?.Replace("_", "__");
                
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
