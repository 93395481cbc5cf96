/*
 * Shows a search filter's value input only for the matching mode: with IsDate set, the Date mode
 * is Visible; without it, the String mode is. Every other mode, including Hidden, gives Collapsed;
 * for example IsDate false with mode Date collapses.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DalveRo.SP.Search.Filter;

namespace DalveRo.SP.Module.Dashboard.Converter
{
    internal sealed class SearchFilterValueModeToVisibilityConverter : IValueConverter
    {
        public bool IsDate
        {
            get; set;
        }


        public object Convert (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var mode = (SearchFilterValueMode) value;
            if (mode != SearchFilterValueMode.Hidden && 
                (IsDate && mode == SearchFilterValueMode.Date || !IsDate && mode == SearchFilterValueMode.String))
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }


        public object ConvertBack (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
