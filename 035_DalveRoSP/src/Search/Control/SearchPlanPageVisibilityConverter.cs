/*
 * Counterpart of the loading converter: shows the result page once it exists and loading has
 * finished, so for the same inputs at most one of the two pages is visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DalveRo.SP.Search.Core;

namespace DalveRo.SP.Search.Control
{
    public sealed class SearchPlanPageVisibilityConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            var searchResultPage = values[0];

            // An unset loading flag collapses the page instead of making the cast throw.
            if (values[1] == DependencyProperty.UnsetValue)
            {
                return Visibility.Collapsed;
            }

            var isLoading        = (Boolean) values[1];

            return searchResultPage != null && !isLoading ? Visibility.Visible : Visibility.Collapsed;
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
