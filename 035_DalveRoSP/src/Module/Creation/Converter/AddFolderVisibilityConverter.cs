/*
 * Maps a ViewMode to Visibility: Visible for FolderSelector and Collapsed for any other mode.
 * ConvertBack throws, so bindings must be one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DalveRo.SP.Module.Creation.Common;

namespace DalveRo.SP.Module.Creation.Converter
{
	internal sealed class AddFolderVisibilityConverter : IValueConverter
	{
		public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			// The unboxing cast throws on null or on a value that is not a ViewMode.
			return (ViewMode)value == ViewMode.FolderSelector ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			throw new NotImplementedException();
		}
	}
}
