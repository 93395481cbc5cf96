using System;
using System.Globalization;
using System.Windows.Data;

namespace DalveRo.DS.Property
{
  internal sealed class PropertyLabelConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // В PropertyTemplate у label aligment="Right" и traling=":"; Это нам позволяет выровнено
      // угол для правых границ label-ов, а не : за ним.
      return (value as string) + ": ";
    }

    //
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
