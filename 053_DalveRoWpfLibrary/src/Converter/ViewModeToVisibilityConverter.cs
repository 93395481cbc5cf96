using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DalveRo.Wpf.Library.Converter
{
    /// <summary>
    /// Shows an element while a view mode is the one the parameter names (the enum member or its
    /// name), and collapses it otherwise.
    /// </summary>
    public class ViewModeToVisibilityConverter<TEnum> : IValueConverter where TEnum : struct
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TEnum mode;
            var wanted = parameter is TEnum ? (TEnum)parameter
                : Enum.TryParse(Convert(parameter), out mode) ? mode : (TEnum?)null;
            return wanted != null && value is TEnum && Equals((TEnum)value, wanted.Value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static string Convert(object parameter)
        {
            return parameter == null ? string.Empty : parameter.ToString();
        }
    }
}
