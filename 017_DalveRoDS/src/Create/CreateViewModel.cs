/*
 * Hosts the create, progress and error page views and switches ContentPage between them when
 * asked. Its title is chosen in Initialize from two localized texts loaded in the constructor,
 * depending on whether a document or a folder is being created. RaiseRequestClose notifies the
 * view, and Close purges the create page model and drops all page references.
 */
using System;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Pages;

using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Create
{
  internal sealed class CreateViewModel : BindableBase, IClosable, IPurgeable
  {
    IView<CreatePageModel> fCreatePage;
    IView<ProgressPageModel> fProgressPage;
    IView<ErrorPageModel> fErrorPage;

    string fDocTitle;
    string fFdrTitle;
    object fCurrentPage;


    public CreateViewModel(INls nls, IView<CreatePageModel> createPage, IView<ProgressPageModel> progressPage, IView<ErrorPageModel> errorPage)
    {
      fCreatePage = createPage;
      fProgressPage = progressPage;
      fErrorPage = errorPage;

      _Initialize(nls);
    }

    #region close
    public event EventHandler RequestClose;

    public void RaiseRequestClose()
    {
      RequestClose?.Invoke(this, EventArgs.Empty);
    }

    public void Close()
    {
      Purge();
    }

    public void Purge()
    {
      // Checked first because CreatePageModel dereferences fCreatePage; a second Purge therefore
      // skips the page model.
      if (fCreatePage != null)
      {
        CreatePageModel.Purge();
        fCreatePage = null;
      }

      fProgressPage = null;
      fErrorPage = null;

      fCurrentPage = null;
    }
    #endregion

    //
    // model
    //

    public string Title { get; private set; }

    /// <summary>
    /// Holds the page view object itself, not its view model.
    /// </summary>
    public object ContentPage
    {
      get { return fCurrentPage; }
      set
      {
        if (SetProperty(ref fCurrentPage, value))
        {
          OnPropertyChanged(() => ContentPage);
        }
      }
    }
    public CreatePageModel CreatePageModel
    {
      get { return fCreatePage.ViewModel; }
    }
    public ProgressPageModel ProgressPageModel
    {
      get { return fProgressPage.ViewModel; }
    }
    public ErrorPageModel ErrorPageModel
    {
      get { return fErrorPage.ViewModel; }
    }

    // toplevel commands
    public void Initialize(CreatePackage pkg, Action create)
    {
      Title = pkg.AsDocument ? fDocTitle : fFdrTitle;

      // The create page model gets the package before any page is shown, so its type fetch starts
      // immediately.
      fCreatePage.ViewModel.Initialize(pkg, create);
    }
    // current view request
    public void ShowCreatePage()
    {
      ContentPage = fCreatePage;
    }
    public void ShowProgressPage(string message)
    {
      // The message is reset before switching, so the progress page never shows text from a
      // previous run.
      ProgressPageModel.Reset(message);
      ContentPage = fProgressPage;
    }
    public void ShowErrorPage()
    {
      ContentPage = fErrorPage;
    }

    private void _Initialize(INls nls)
    {
      fDocTitle = nls["Create_DocTitle"];
      fFdrTitle = nls["Create_FdrTitle"];
    }
  }
}
