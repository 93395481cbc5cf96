/*
 * Maps a LoginViewState to Visibility, showing the failure page only in LoginFailed and collapsing
 * it otherwise; converting back is not supported.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DalveRo.SP.Module.Session
{
	internal sealed class LoginFailedPageVisibilityConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
		{
			// The cast throws if the bound value is null or not a LoginViewState.
			var state = (LoginViewState)value;

			return state == LoginViewState.LoginFailed ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}
	}
}
