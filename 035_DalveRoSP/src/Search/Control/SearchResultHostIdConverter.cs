/*
 * Converts a SearchResultHostId to a short string for binding, returning an empty string for unset
 * or unknown values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Search.Control
{
    internal sealed class SearchResultHostIdConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Checked before the cast, because unboxing UnsetValue as SearchResultHostId would
            // throw; WPF passes UnsetValue while a binding has no value.
            if (value == DependencyProperty.UnsetValue)
            {
                return string.Empty;
            }

            var hostId = (SearchResultHostId)value;
            // Click, Find, Expand and Plan map to "1" through "4" in that order; any other value,
            // such as an undeclared number cast to the enum, falls to default.
            switch (hostId)
            {
                case SearchResultHostId.Click:
                    return "1";
                case SearchResultHostId.Find:
                    return "2";
                case SearchResultHostId.Expand:
                    return "3";
                case SearchResultHostId.Plan:
                    return "4";
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
