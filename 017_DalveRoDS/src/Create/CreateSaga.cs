/*
 * Runs one create dialog from start to finish. StartWith builds the view through ViewFactory with
 * _Create as the callback, shows the create page and opens the dialog. When the user commits,
 * _Create switches to the progress page and hands the package to ICreate together with this saga's
 * id. Events on the pub/sub bus then drive the dialog: progress messages tagged with that id
 * update the progress page, CreateDone requests selection of the new object and closes, and
 * OperationFailed shows the error page. For a new folder with property editing requested,
 * PostAction holds a Properties command once creation is done.
 */
using System;

using DalveRo.DS.Command;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;

using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Create
{
  internal sealed class CreateSaga : IDisposable
  {
    ISagaServices fServices;
    ViewFactory fFactory;
    ICreate fCreate;
    CreateViewModel fViewModel;
    CreatePackage fPackage;

    /// <summary>
    /// Unique per saga; passed to ICreate.Process and compared with the Trigger of incoming events
    /// to recognise this creation's messages.
    /// </summary>
    string fId = $"CreateSaga_{Guid.NewGuid()}";


    public CreateSaga(ISagaServices services, ViewFactory factory, ICreate create)
    {
      fServices = services;

      fFactory = factory;

      fCreate = create;

      _Subscribe();
    }
    public void Dispose()
    {
      if (fServices != null)
      {
        // Purged before fServices is cleared, because _PubSub reads through fServices.
        _PubSub.Purge();

        fServices = null;
      }

      if (fViewModel != null)
      {
        fViewModel.Purge();
        fViewModel = null;
      }

      fFactory = null;

      fCreate = null;
      fPackage = null;

      PostAction = null;
    }

    /// <summary>
    /// Set only by the CreateDone handler, when property editing was requested and the created
    /// object is a folder.
    /// </summary>
    public Common.Commands.Properties PostAction { get; private set; }

    public void StartWith(Common.Commands.Create cmd)
    {
      // package gets initialized in the moment create message is published
      fPackage = cmd.Package;
      // The factory passes _Create as the callback that CreatePageModel invokes when the user
      // commits.
      var factory = fFactory.Create(fPackage, _Create);

      // Kept before _Initialize because the page model accessors used there read fViewModel.
      fViewModel = factory.ViewModel;

      _Initialize();
      _SetupStartPage();

      _Viewer.ShowDialog(factory);
    }

    //
    // private
    //

    private IPubSub _PubSub
    {
      get { return fServices.PubSub; }
    }
    private Kit.Wpf.Service.IViewService _Viewer
    {
      get { return fServices.Viewer; }
    }
    private Common.INls _Nls
    {
      get { return fServices.Nls; }
    }

    // events
    private void _Handle(MessagePosted e)
    {
      // Messages of other sagas are ignored, so only this creation's progress shows.
      if (e.Trigger == fId)
        fViewModel.ProgressPageModel.Reset(e.Message);
    }
    private void _Handle(CreateDone e)
    {
      // postprocessing: requesting properties editor for new folders
      if (fPackage.EditProperties)
      {
        // Only folders get the follow-up properties command; a created document leaves PostAction
        // null.
        if (e.Object?.IsFolder ?? false)
        {
          var package = new PropertiesPackage { Object = e.Object };

          PostAction = (new Common.Commands.Properties { Package = package });
        }
      }

      // processing final bookkeeping
      _PubSub.Publish(new RequestSelection(e.Id));
      _RequestClose();
    }
    // re-publishes a pending creation result when it belongs to the current operation
    private void _Handle(IPendingEvent e)
    {
      // Only a pending CreateDone carrying this saga's id is re-published, which routes it into
      // the CreateDone handler above.
      var done = e as CreateDone;
      if ((done != null) && e.Trigger == fId)
      {
        _PubSub.Publish(done);
      }
    }
    private void _Handle(OperationFailed e)
    {
      fViewModel.ErrorPageModel.Reset(e.Errors);
      fViewModel.ShowErrorPage();
    }

    // operations
    private void _Create()
    {
      _StartCreateProgress();
      fCreate.Process(fId, fPackage);
    }

    // convenient
    private CreatePageModel _CreatePageModel
    {
      get { return fViewModel.CreatePageModel; }
    }
    private Pages.ProgressPageModel _ProgressPageModel
    {
      get { return fViewModel.ProgressPageModel; }
    }
    private Pages.ErrorPageModel _ErrorPageModel
    {
      get { return fViewModel.ErrorPageModel; }
    }

    // subscriptions
    private void _Subscribe()
    {
      _PubSub
        .Subscribe<MessagePosted>(_Handle)
        .Subscribe<CreateDone>(_Handle)
        .Subscribe<IPendingEvent>(_Handle)
        .Subscribe<OperationFailed>(_Handle)
        ;
    }

    // initalize
    private void _Initialize()
    {
      var t = _T();

      var nls = new
      {
        // texts
        Errors = t("Errors"),
        Hint = t("Hint"),

        // actions
        Close = t("Close"),
      };

      _ErrorPageModel.Initialize(nls, _RequestClose);
    }
    private Func<string, string> _T()
    {
      return name => _Nls["Create_" + name];
    }

    private void _SetupStartPage()
    {
      _StartWithCreatePage();
    }

    private void _StartWithCreatePage()
    {
      fViewModel.ShowCreatePage();
    }
    private void _StartWithProgressPage(string msg)
    {
      fViewModel.ShowProgressPage(msg);
    }

    private void _StartCreateProgress()
    {
      // Inserts the package name into the localized "Create_StartCreate" text as placeholder {0}.
      var msg = string.Format(_T()("StartCreate"), fPackage.Name);
      _StartWithProgressPage(msg);
    }
    private void _RequestClose()
    {
      // Null-conditional so a close request after Dispose does nothing.
      fViewModel?.RaiseRequestClose();
    }
  }
}
