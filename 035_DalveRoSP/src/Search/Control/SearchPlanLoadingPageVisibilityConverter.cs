/*
 * Multi-binding converter that shows the loading page only while a search result page exists and
 * loading is in progress. values[0] is the page and values[1] is the loading flag.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DalveRo.SP.Search.Core;

namespace DalveRo.SP.Search.Control
{
    public sealed class SearchPlanLoadingPageVisibilityConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            var searchResultPage = values[0];

            // An unresolved loading binding yields UnsetValue, which would make the Boolean cast
            // throw, so the page stays collapsed.
            if (values[1] == DependencyProperty.UnsetValue)
            {
                return Visibility.Collapsed;
            }

            var isLoading        = (Boolean) values[1];

            return searchResultPage != null && isLoading ? Visibility.Visible : Visibility.Collapsed;
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
