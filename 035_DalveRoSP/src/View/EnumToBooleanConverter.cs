using System;
using System.Globalization;
using System.Windows.Data;

namespace DalveRo.SP.View
{
	/// <summary>
	/// For radio buttons over an enum: checked while the bound value is the member the parameter
	/// names; checking one sets that member, unchecking sets nothing.
	/// </summary>
	internal sealed class EnumToBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Compared by value, so members that share a value (Minor, MajorMinorVersion) match.
			return value != null && value.GetType().IsEnum && Equals(value, Enum.Parse(value.GetType(), (string)parameter));
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return true.Equals(value) ? Enum.Parse(targetType, (string)parameter) : Binding.DoNothing;
		}
	}
}
