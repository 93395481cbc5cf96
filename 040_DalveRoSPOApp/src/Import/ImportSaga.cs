/*
 * Runs one import from start to finish. StartWith stores the command, package and input, then
 * shows the view with _Import as its submit callback. _Import merges the submitted input and
 * starts the process, which sends progress data through _Report to the reporter; the view then
 * shows its output page with _Cancel. ImportDone and OperationFailed events from PubSub settle the
 * final state, save the report and publish a container refresh. StartWith must run before either
 * event arrives, because the handlers read fPackage and fInput.
 */
using System;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Models;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Import;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.App.Import
{
  sealed class ImportSaga : Saga
  {
    public ImportSaga(IServices services, ImportScheme scheme, IImportView view, IImport import, Reporter reporter) :
      base(services)
    {
      fScheme   = scheme;
      fView     = view;
      fImport   = import;
      fReporter = reporter;

      // _Initialize runs after the fields are set because it hands fView to fReporter.
      _Initialize();
      _Subscribe();
    }

    protected override void _Dispose(bool disposing)
    {
      fView?.Purge();
      fImport?.Purge();
      fReporter?.Purge();

      base._Dispose(disposing);
    }

    public void StartWith(Domain.Import.Import cmd)
    {
      Command   = cmd;
      fPackage  = cmd.Package;
      fInput    = cmd.Input;

      // The view gets a clone. fInput itself changes only in _Import, from what the view submits.
      fView.Initialize(fPackage, fInput.Clone(), fScheme, _Import);
      fView.Display();
    }

    void _Subscribe()
    {
      PubSub.Subscribe<ImportDone>(_Handle)
            .Subscribe<OperationFailed>(_Handle)
            ;
    }

    void _Handle(ImportDone e)
    {
      _ReportDoneState();
      fReporter.Save();
      fView.Complete(_OpenLog);

      PubSub.Publish(new RefreshContainer(e, fPackage.ContainerId, e.TargetChildIds));

      // FilesImported goes out only on success and only when this option is on; the failure
      // handler never publishes it.
      if (fInput.ModifyMyFilesEnabled)
      {
        var site            = fPackage.ContainerSession.Site;
        var importedFiles   = fReporter.ImportedFiles;

        PubSub.Publish(new FilesImported(e, site, importedFiles));
      }
    }

    void _Handle(OperationFailed e)
    {
      _ReportDoneState();
      fReporter.Save();
      // The failure refresh passes null child ids, while the success path passes e.TargetChildIds.
      PubSub.Publish(new RefreshContainer(e, fPackage.ContainerId, null));
    }

    void _Import(ImportInput input)
    {
      fInput.Update(input);

      fImport.StartProcess(Command, fPackage, _Report);
      fView.ShowOutputPage(_Cancel);
    }

    void _Cancel()
    {
      fView.UpdateProgress((string)fNls.ImportCancelling, TextType.Info);
      // The flag lives on the shared package, and _ReportDoneState reads it to choose the
      // cancelled message.
      fPackage.Cancelled = true;
    }

    void _OpenLog()
    {
      fReporter.Open();
    }

    void _Initialize()
    {
      // fNls is dynamic, so each message is cast to string before it reaches the view.
      fNls = L10N.Create(nameof(Import));
      fReporter.Initialize(fView);
    }

    void _Report(object data)
    {
      fReporter?.Update(data);
    }

    /// <summary>
    /// Errors take precedence. Cancelled shows in the view only without errors, and completed only
    /// when there are neither errors nor a cancel. For example, a cancelled run with errors puts
    /// both messages in the report but shows only the errors state.
    /// </summary>
    void _ReportDoneState()
    {
      if (fReporter.HasErrors)
      {
        _Report(fNls.ImportHasErrors);
        fView.UpdateState((string)fNls.ImportHasErrors, null);
      }

      if (fPackage.Cancelled)
      {
        _Report(fNls.ImportCancelled);

        if (!fReporter.HasErrors)
        {
          fView.UpdateState((string)fNls.ImportCancelled, null);
        }
      }
      else
      if (!fReporter.HasErrors)
      {
        _Report(fNls.ImportCompleted);
        fView.UpdateState((string)fNls.ImportCompleted, null);
      }
    }

    ImportScheme            fScheme;
    IImportView             fView;
    IImport                 fImport;
    Reporter                fReporter;
    dynamic                 fNls;
    ImportPackage           fPackage;
    Domain.Import.ImportInput  fInput;
  }
}
