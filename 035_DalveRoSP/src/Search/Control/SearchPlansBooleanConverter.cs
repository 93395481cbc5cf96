/*
 * One-way WPF converter returning true only when the bound value is ViewMode.SearchPlans; a value
 * that isn't a boxed ViewMode, including null, throws at the unboxing cast.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using DalveRo.SP.Search.Core;

namespace DalveRo.SP.Search.Control
{
    public sealed class SearchPlansBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var target = (ViewMode)value;
            return target == ViewMode.SearchPlans;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
