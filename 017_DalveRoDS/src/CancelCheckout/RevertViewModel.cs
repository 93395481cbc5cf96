/*
 * Holds the state of the revert dialog: its title and start message, the packages, and four page
 * views, one of which is the current content. Initialize passes the packages and revert action to
 * the one-document and warning page models and fills in the start message; the Show methods then
 * switch ContentPage. RaiseRequestClose notifies the hosting view, and Close purges the page
 * models and drops all references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Pages;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.CancelCheckout
{
  internal sealed class RevertViewModel : BindableBase, IClosable, IPurgeable
  {
    #region Fields

    private IView<OneDocPageModel> fOneDocPage;
    private IView<WarningPageModel> fWarningPage;
    private IView<ProgressPageModel> fProgressPage;
    private IView<ErrorPageModel> fErrorPage;

    /// <summary>
    /// Holds one of the four page views, or null before the first Show call and after Purge.
    /// </summary>
    private object fCurrentPage;

    #endregion

    #region Constructors

    public RevertViewModel(
      INls nls,
      IView<OneDocPageModel> oneDocPage,
      IView<WarningPageModel> warningPage,
      IView<ProgressPageModel> progressPage,
      IView<ErrorPageModel> errorPage)
    {
      fOneDocPage = oneDocPage;
      fWarningPage = warningPage;
      fProgressPage = progressPage;
      fErrorPage = errorPage;

      _Initialize(nls);
    }

    #endregion

    #region Event Handlers 

    public event EventHandler RequestClose;

    public void RaiseRequestClose()
    {
      var handler = RequestClose;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }
    #endregion

    #region IClosable

    public void Close()
    {
      Purge();
    }
    #endregion

    #region IPurgeable

    public void Purge()
    {
      if (fOneDocPage != null)
      {
        // Only the one-document and warning models are purged; the progress and error views are
        // just dropped. After Purge the page-model properties must not be read, because their
        // views are null.
        OneDocPageModel.Purge();
        fOneDocPage = null;
      }

      if (fWarningPage != null)
      {
        WarningPageModel.Purge();
        fWarningPage = null;
      }

      fProgressPage = null;
      fErrorPage = null;

      fCurrentPage = null;
      Packages = null;
    }
    #endregion

    #region Public Properties

    public string Title { get; private set; }

    public string StartMessage { get; private set; }

    public object ContentPage
    {
      get { return fCurrentPage; }
      set
      {
        if (SetProperty(ref fCurrentPage, value, "ContentPage"))
        {
          OnPropertyChanged(() => ContentPage);
        }
      }
    }

    public IEnumerable<RevertPackage> Packages { get; private set; }

    public OneDocPageModel OneDocPageModel
    {
      get { return fOneDocPage.ViewModel; }
    }

    public WarningPageModel WarningPageModel
    {
      get { return fWarningPage.ViewModel; }
    }

    public ProgressPageModel ProgressPageModel
    {
      get { return fProgressPage.ViewModel; }
    }

    public ErrorPageModel ErrorPageModel
    {
      get { return fErrorPage.ViewModel; }
    }
    #endregion

    #region Public Methods

    public void Initialize(IEnumerable<RevertPackage> pkgs, Action revert)
    {
      Packages = pkgs;

      // FirstOrDefault hands null to the one-document model when the list is empty.
      fOneDocPage.ViewModel.Initialize(pkgs.FirstOrDefault(), revert);
      fWarningPage.ViewModel.Initialize(revert);

      // Example: one package named A fills the message's {0} placeholder with A, while zero or two
      // packages fill it with an empty string. The formatted text replaces StartMessage, so a
      // second call formats text that is already formatted.
      var name = pkgs.Count() == 1 ? pkgs.First().Name : string.Empty;
      StartMessage = string.Format(StartMessage, name);
      OnAllPropertiesChanged();
    }

    public void ShowOneDocPage()
    {
      ContentPage = fOneDocPage;
    }

    public void ShowWarningPage()
    {
      ContentPage = fWarningPage;
    }

    public void ShowProgressPage(string message)
    {
      // The progress model is reset before the page is shown, so the page never appears with a
      // stale message.
      ProgressPageModel.Reset(message);
      ContentPage = fProgressPage;
    }

    public void ShowErrorPage()
    {
      ContentPage = fErrorPage;
    }
    #endregion

    #region Private Methods

    private void _Initialize(INls nls)
    {
      Title = nls["CancelCheckout_Title"];
      StartMessage = nls["CancelCheckout_StartCancelCheckout"];
    }
    #endregion
  }
}
