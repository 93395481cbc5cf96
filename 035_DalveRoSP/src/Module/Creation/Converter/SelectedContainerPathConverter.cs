using System;
using System.Globalization;
using System.Windows.Data;

namespace DalveRo.SP.Module.Creation.Converter
{
	/// <summary>
	/// Converter that converts from multi-values to the 'master' value sent to the 
	/// node path SelectedPath
	/// </summary>
	internal sealed class SelectedContainerPathConverter : IMultiValueConverter
	{
		public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
		{ // Return folder path only, as by SelectedPath 
			// Only the first value is passed on. The other bindings only make the converter run
			// again.
			return values[0];
		}

		public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
		{ // TextInput.Text = [TextInput.Text, Folder path]
			// Order must match the MultiBinding: the first source is cleared and the second gets
			// the path.
			return new[] { string.Empty, value };
		}
	}
}
