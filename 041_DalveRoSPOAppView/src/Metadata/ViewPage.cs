/*
 * Code-behind for the properties view. On first load it sets up the filter over the property list,
 * searching display name and value, and adds the view model's Select predicate. The filter is
 * connected after pending dispatcher work. On unload it purges and drops the filter.
 */
using System;
using System.Windows;
using System.Windows.Controls;



namespace DalveRo.SPO.App.View.Metadata
{
  /// <summary>
  /// Interaction logic for ViewPage.xaml
  /// </summary>
  internal partial class ViewPage
  {
    public PropertyItemFilter Filter { get; private set; } = new PropertyItemFilter();


    public ViewPage()
    {
      InitializeComponent();

      Loaded += _Loaded; Unloaded += _Unloaded;
    }


    private void _Loaded(object sender, RoutedEventArgs e)
    {
      Loaded -= _Loaded;

      string[] searchProps = {nameof(PropertyItem.DisplayName), nameof(PropertyItem.DisplayValue)};

      // The cast assumes DataContext is a ViewPageModel; any other type throws here.
      Filter.SetUp(uxProps, searchProps); Filter.CustomFilter = ((ViewPageModel)DataContext).Select;
      
      // BeginInvoke defers connecting until work already queued on the dispatcher has run.
      Action connect = () => { Filter.Connect(); }; Dispatcher.BeginInvoke(connect);
    }


    private void _Unloaded(object sender, RoutedEventArgs e)
    {
      Unloaded -= _Unloaded;

      Filter?.Purge(); Filter = null;
    }


    private void btnClearSearch_Click(object sender, RoutedEventArgs e) => txtSearch.Clear();

  }
}
