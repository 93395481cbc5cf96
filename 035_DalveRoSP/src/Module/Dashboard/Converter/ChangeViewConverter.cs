/*
 * Turns a filter flag and a column collection into a boolean. The result is true when no filter is
 * set; otherwise it is true only when at least one column exists. Any number of inputs other than
 * two gives false, and converting back throws NotSupportedException.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using DalveRo.Wpf.Library.Extension;


namespace DalveRo.SP.Module.Dashboard.Converter
{
    internal sealed class ChangeViewConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Count() == 2 ? _Convert(values) : false;
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }


        private static object _Convert(object[] values)
        {
            var hasFilter = values[0].ConvertPropertyToBoolean();
            if (!hasFilter)
            {
                return true;
            }

            // The cast throws if the second value is not an ObservableCollection of
            // DataGridColumn.
            var columns = (ObservableCollection<DataGridColumn>)values[1];
            return columns.Count > 0;
        }
    }
}
