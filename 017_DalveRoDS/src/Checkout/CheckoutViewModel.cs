/*
 * Holds the four checkout pages plus the title and start message from NLS, and switches the
 * dialog's ContentPage between the pages on request. Initialize hands the packages and the
 * checkout action to both selection pages and formats the start message. Purge releases the pages,
 * after which the page-model properties can no longer be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DalveRo.DS.Common;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.DS.Pages;

namespace DalveRo.DS.Checkout
{
  internal sealed class CheckoutViewModel : BindableBase, IClosable, IPurgeable
  {
    public CheckoutViewModel(
      INls nls,
      IView<OneDocPageModel> oneDocPage,
      IView<MultiDocsPageModel> multiDocsPage,
      IView<ProgressPageModel> progressPage,
      IView<ErrorPageModel> errorPage )
    {
      fOneDocPage = oneDocPage;
      fMultiDocsPage = multiDocsPage;
      fProgressPage = progressPage;
      fErrorPage = errorPage;
      _Initialize( nls );
    }

    public event EventHandler RequestClose;

    /// <summary>
    /// The saga calls this when its checkout completes, and passes it to the error page as that
    /// page's close action.
    /// </summary>
    public void RaiseRequestClose()
    {
      RequestClose?.Invoke( this, EventArgs.Empty );
    }

    public void Close()
    {
      Purge();
    }

    public void Purge()
    {
      if( fOneDocPage != null )
      {
        OneDocPageModel.Purge();
        fOneDocPage = null;
      }
      if( fMultiDocsPage != null )
      {
        MultiDocsPageModel.Purge();
        fMultiDocsPage = null;
      }
      // The progress and error page models are not purged here, only released.
      fProgressPage = null;
      fErrorPage = null;
      fCurrentPage = null;
      Packages = null;
    }

    public string Title { get; private set; }

    public object ContentPage
    {
      get { return fCurrentPage; }
      set { if( SetProperty( ref fCurrentPage, value, "ContentPage" ) ) OnPropertyChanged( () => ContentPage ); }
    }

    public IEnumerable<Common.Packages.CheckoutPackage> Packages { get; private set; }
    public OneDocPageModel OneDocPageModel { get { return fOneDocPage.ViewModel; } }
    public MultiDocsPageModel MultiDocsPageModel { get { return fMultiDocsPage.ViewModel; } }
    public ProgressPageModel ProgressPageModel { get { return fProgressPage.ViewModel; } }
    public ErrorPageModel ErrorPageModel { get { return fErrorPage.ViewModel; } }
    public string StartMessage { get; private set; }

    public void Initialize( IEnumerable<Common.Packages.CheckoutPackage> pkgs, Action checkout )
    {
      Packages = pkgs;
      // The one-doc page receives only the first package, or null when the list is empty.
      fOneDocPage.ViewModel.Initialize( pkgs.FirstOrDefault(), checkout );
      fMultiDocsPage.ViewModel.Initialize( pkgs, checkout );
      // With exactly one package, its name fills the start message template; e.g. one package
      // "Spec" gives name "Spec", and several packages give an empty name. Format overwrites
      // StartMessage itself, so the template is consumed by the first call.
      string name = pkgs.Count() == 1 ? pkgs.First().Name : string.Empty;
      StartMessage = string.Format( StartMessage, name );
      OnAllPropertiesChanged();
    }

    public void ShowOneDocPage()
    {
      ContentPage = fOneDocPage;
    }

    public void ShowMultiDocsPage()
    {
      ContentPage = fMultiDocsPage;
    }

    public void ShowProgressPage( string message )
    {
      ProgressPageModel.Reset( message );
      ContentPage = fProgressPage;
    }

    public void ShowErrorPage()
    {
      ContentPage = fErrorPage;
    }

    private IView<OneDocPageModel> fOneDocPage;
    private IView<MultiDocsPageModel> fMultiDocsPage;
    private IView<Pages.ProgressPageModel> fProgressPage;
    private IView<Pages.ErrorPageModel> fErrorPage;
    private object fCurrentPage;

    /// <summary>
    /// Called from the constructor, so Title and the unformatted StartMessage exist before
    /// Initialize runs.
    /// </summary>
    private void _Initialize( INls nls )
    {
      Title = nls[ "Checkout_Title" ];
      StartMessage = nls[ "Checkout_StartCheckout" ];
    }
  }
}
