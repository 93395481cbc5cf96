/*
 * Gives the display text for a logic operator combiner: the Assign operator shows as an empty
 * string, any other operator as its Name. The value must be a NamedLogicOperator, or the cast
 * throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DalveRo.Library.Condition.Operator;

namespace DalveRo.SP.Module.Dashboard.Converter
{
    internal sealed class CombinerDisplayConverter : IValueConverter
    {
        public object Convert (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var op = (NamedLogicOperator) value;
            return op.Op == LogicOperator.Assign ? string.Empty : op.Name;
        }


        public object ConvertBack (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
