/*
 * One-way converter that is true when the bound SearchPlanFilterMode equals the mode passed as the
 * converter parameter.
 */
namespace DalveRo.SP.Search.Control
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    internal sealed class SearchPlanFilterModeToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both casts unbox, so value and parameter must both be SearchPlanFilterMode values; a
            // plain string parameter would throw InvalidCastException.
            return (SearchPlanFilterMode)value == (SearchPlanFilterMode)parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
