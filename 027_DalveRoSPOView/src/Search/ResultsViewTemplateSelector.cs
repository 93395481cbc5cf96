/*
 * Picks ResultsViewTemplate for any IResultsViewModel item and falls back to the default selection
 * for anything else.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.SPO.View.Search
{
  public sealed class ResultsViewTemplateSelector : DataTemplateSelector
  {
    public DataTemplate ResultsViewTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      if (item is IResultsViewModel)
        return ResultsViewTemplate;
      return base.SelectTemplate(item, container);
    }
  }
}
