/*
 * Multi-value converter that combines four bound values into one boolean: it is true only when the
 * first two flags are off, the column collection in the third slot is not empty and the fourth
 * flag is on.
 */
namespace DalveRo.SP.Module.Dashboard.Converter
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Data;
    using DalveRo.Wpf.Library.Extension;

    internal sealed class CreateFolderEnablenessConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value count gives false. For example, {false, false, two columns, true}
            // gives true, {false, false, no columns, true} gives false, and {true, …} gives false
            // at once.
            if (values.Count() == 4)
            {
                if (values[0].ConvertPropertyToBoolean())
                {
                    return false;
                }
                
                if (values[1].ConvertPropertyToBoolean())
                {
                    return false;
                }
                
                // The third value must be an ObservableCollection<DataGridColumn>, because the
                // cast throws for any other type.
                if (((ObservableCollection<DataGridColumn>)values[2]).Count == 0)
                {
                    return false;
                }
                
                if (values[3].ConvertPropertyToBoolean())
                {
                    return true;
                }
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Used one-way only; converting back is not supported.
            throw new NotSupportedException();
        }
    }
}
