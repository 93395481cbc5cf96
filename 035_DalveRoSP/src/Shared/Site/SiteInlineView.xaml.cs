/*
 * WPF user control whose L10NService and PubSub are assigned from outside and then passed on to
 * its child uxRecycleBin when the load handler runs.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using DalveRo.Library;
using DalveRo.SP.Common.Service;

namespace DalveRo.SP.Shared.Site
{
  /// <summary>
  /// Interaction logic for SiteInlineView.xaml
  /// </summary>
  internal partial class SiteInlineView : UserControl
  {
    public SiteInlineView()
    {
      InitializeComponent();
    }

    public IL10NService L10NService { get; set; }

    public IPubSub PubSub { get; set; }

    /// <summary>
    /// The values are copied once at load, so assigning the properties after this handler has run
    /// does not reach uxRecycleBin.
    /// </summary>
    private void _OnSiteInlineViewLoaded(object sender, RoutedEventArgs e)
    {
      uxRecycleBin.L10NService = L10NService;
      uxRecycleBin.PubSub = PubSub;
    }
  }
}
