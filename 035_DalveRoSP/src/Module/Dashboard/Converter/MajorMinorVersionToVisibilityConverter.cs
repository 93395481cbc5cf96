/*
 * Shows an element only when the bound VersionMode is Minor and collapses it for any other value.
 * ConvertBack throws, so the binding must be one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Module.Dashboard.Converter
{
	internal sealed class MajorMinorVersionToVisibilityConverter : IValueConverter
	{
		#region Implementation #### - IValueConverter

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return ((VersionMode)value == VersionMode.Minor) ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
