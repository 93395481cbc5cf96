/*
 * Turns a DashboardRole and a command name passed as the binding parameter into a visibility.
 * Editor shows "Edit" and "View", Validator shows only "Accept", and any other role shows nothing.
 * ConvertBack throws, so only one-way bindings work.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Module.Dashboard.Converter
{
	internal sealed class DashboardRoleToVisibilityConverter : IValueConverter
	{
		#region Implementation #### - IValueConverter

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The parameter must be a string or null, and null matches no command name, so the
			// result is Collapsed.
			var command = (string)parameter;
			switch ((DashboardRole)value)
			{
				case DashboardRole.Editor:
					return (command == "Edit" || command == "View") ? Visibility.Visible : Visibility.Collapsed;
				case DashboardRole.Validator:
					return (command == "Accept") ? Visibility.Visible : Visibility.Collapsed;
				default:
					return Visibility.Collapsed;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
