/*
 * Maps the integer row-details mode held by the view model to the DataGrid enum for binding. The
 * conversion is one-way only.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using RowDetailsVisibilityMode = System.Windows.Controls.DataGridRowDetailsVisibilityMode;

namespace DalveRo.SPO.View.Search
{
  internal sealed class RowDetailsVisibilityConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var mode = DataGridRowDetailsVisibilityMode.Visible;
      // The value must be an int. Collapsed and VisibleWhenSelected map directly, and any other
      // number, including Visible, yields Visible.
      switch ((int)value)
      {
        case (int)RowDetailsVisibilityMode.Collapsed:
          mode = DataGridRowDetailsVisibilityMode.Collapsed; break;
        case (int)RowDetailsVisibilityMode.VisibleWhenSelected:
          mode = DataGridRowDetailsVisibilityMode.VisibleWhenSelected; break;
      }
      return mode;      
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
