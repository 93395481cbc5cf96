/*
 * Maps a ViewMode to Visible for one mode and to Collapsed otherwise.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DalveRo.SP.Search.Core;

namespace DalveRo.SP.Search.Control
{
    public sealed class SearchPlansVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var viewMode = (ViewMode)value;
            // Target is the ViewMode whose underlying value is 1, or 0 when Inverse is set; with
            // Inverse false, a value of 1 gives Visible and a value of 0 gives Collapsed.
            var target = (ViewMode)(Inverse ? 0 : 1);
            return viewMode == target ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public bool Inverse
        {
            get;
            set;
        }
    }
}
