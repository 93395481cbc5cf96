/*
 * Imports a batch of local files as new repository objects under one folder, on a background task.
 * Process records the trigger and creates the completion and failure events. _StartImport then
 * optionally drops duplicate paths, builds one DataObject per item with a parent-folder
 * relationship and file content, and sends them all in a single Create call. The name of the first
 * item is kept so the created object with that name can be selected. Afterwards the continuation
 * on the main thread collects task exceptions and publishes ImportDone, preceded by
 * OperationFailed when any error was recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Autofac;

using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Log;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Dfs;

using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Content;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;

namespace DalveRo.DS.Command
{
  internal sealed class Import : IImport
  {
    IPublisher         fPub;
    IXLogger           fLogger;
    INls               fNls;
    IFactory           fDfs;
    IDfsHelper         fHelper;
    ICmsDataFactory    fDataFactory;

    /// <summary>
    /// Per-call state, reset by _Initialize at the start of each Process and read by both the
    /// background task and the main-thread continuation.
    /// </summary>
    string             fTrigger;
    ImportDone         fContinue;
    OperationFailed    fFailure;

    /// <summary>
    /// Object name of the first import item; _SetSelection looks for the created object carrying
    /// this name.
    /// </summary>
    string             fNameToSelect;
    string             fDoneImportMsg;

    //-------------------------- API
    //-------------------------- API
    //-------------------------- API

    public Import(IPublisher pub, IXLogger logger, INls nls, IFactory dfs, IDfsHelper helper, ICmsDataFactory dataFactory)
    {
      fPub         = pub;
      fLogger      = logger;
      fNls         = nls;
      fDfs         = dfs;
      fHelper      = helper;
      fDataFactory = dataFactory;
    }

    //-----------------------
    public void Process(string trigger, ImportPackage pkg)
    {
      // The completion event carries the folder's CmsId, while _StartImport builds a DFS identity
      // from pkg.FolderId.
      _Initialize(trigger, pkg.Folder.Id);

      Action da = () => _StartImport(pkg);

      // Returns immediately; _DoneImport then runs on the main thread, where _Observe turns a
      // faulted task into a recorded failure.
      ParallelHelper.StartLongTask(da).
          ContinueOnMainThread(_DoneImport);
    }

    //-------------------------- properties
    //-------------------------- properties
    //-------------------------- properties
    //-------------------------- members
    //-------------------------- members
    //-------------------------- members

    void _StartImport(ImportPackage pkg)
    {
      var folderId = fDfs.CreateId(pkg.FolderId);

      _Progress(fNls[_T("StartConsolidate")]);
      // With IgnoreDuplicates set, only items whose file path survives PathAnalyzer consolidation
      // are kept; otherwise every item is imported as given.
      var all = pkg.IgnoreDuplicates ? _Consolidate(pkg) : pkg.ImportItems;

      // First throws on an empty item list; that exception faults the task and is reported through
      // _Observe.
      fNameToSelect = all.First().ObjectName;

      _Progress(string.Format(fNls[_T("StartImport")], pkg.FileName));
      // Select is lazy, so the data objects are built while _Import enumerates them and a failure
      // in _CreateDataObject is caught by _Import's handler.
      var dobs = all.Select(item => _CreateDataObject(folderId, item));

      _Import(dobs);
    }

    //-----------------------
    IEnumerable<IImportItem> _Consolidate(ImportPackage pkg)
    {
      // Only the first link attribute group is used; with no group, null is passed to the analyzer
      // as the attribute names.
      var group = pkg.LinkAttrNames.FirstOrDefault();

      var names = group == null ? null : group.Fields.Select(f => f.Name).ToArray();
      var all = pkg.ImportItems;
      var an = new PathAnalyzer();
      an.SetRefAttrNames(names);

      var paths = an.Consolidate(all.Select(i => i.FilePath));

      // Materialized so the filter runs once, even though the caller enumerates the result twice.
      return all.Where(i => paths.Contains(i.FilePath)).ToArray();
    }

    //-----------------------
    void _Import(IEnumerable<DataObject> dobs)
    {
      try
      {
        // New objects are created without being checked out and with no labels.
        var createProfile = new CreateProfile{ DocumentCheckout = false, DocumentLabels = null};

        var opts =
          new OperationOptions
          {
            CreateProfile = createProfile,
            PropertyProfile = fDfs.PropertyIdProfile
          };

        var dpk = new DataPackage();
        dobs.ForEach(dob => dpk.AddDataObject(dob));

        // All items go to the server in one request; if it throws, the error is recorded and
        // IdToSelect is left unset.
        var result = fDfs.ObjectService.Create(dpk, opts);
        _SetSelection(result);
      }
      catch (Exception ex)
      {
        _AddError(ex); // lets process other objects
      }
    }

    //-----------------------
    DataObject _CreateDataObject(ObjectIdentity folderId, IImportItem item)
    {
      var dob = new DataObject(fDfs.CreateId(), item.Type);
      // Places the new object in the target folder through a folder relationship whose target has
      // the parent role.
      var r = new ReferenceRelationship{ Name = "folder", Target = folderId, TargetRole = "parent"};
      dob.Relationships.Add(r);

      var ps = new PropertySet();
      ps.Set("object_name"      , item.ObjectName);
      // A null format is stored as an empty content type.
      ps.Set("a_content_type"   , item.Format ?? string.Empty); // dm1-editions

      // Only items with an XML application get a category and a compound architecture; for other
      // items both stay unset.
      if (item.XmlApp.HasValue())
      {
        var x = item.XmlApp;
        ps.Set("a_category", x);
        ps.Set("a_compound_architecture", "XML 1.0/XDM 4.1"); // HACK, VERY IMPORTANT
      }

      dob.Properties = ps;

      // The content is read from the item's local path and tagged with the item's format.
      dob.Contents.Add(new FileContent(item.FilePath, item.Format));
      return dob;
    }

    //-----------------------
    void _SetSelection(DataPackage dpk)
    {
      // Picks the first returned object whose object_name equals the remembered name; objects
      // without that property are skipped.
      var dob = dpk.DataObjects.FirstOrDefault
                (
                  o =>
                  {
                    var v = o.Properties.Get("object_name");
                    return  v != null && v.GetValueAsString() == fNameToSelect;
                  }
                );

      fContinue.IdToSelect = fDataFactory.CreateCmsId(dob);
    }

    //-----------------------
    void _DoneImport(Task t)
    {
      _Observe(t);
      _Notify();
    }

    #region basics
    void _Initialize(string trigger, CmsId folderId)
    {
      // Keys get the Import_ prefix, so DoneImport is looked up as Import_DoneImport.
      fDoneImportMsg = fNls[_T("DoneImport")];
      fTrigger       = trigger;
      fContinue      = new ImportDone      { Trigger = fTrigger, FolderId = folderId };
      fFailure       = new OperationFailed { Trigger = fTrigger };
    }

    string _T(string msg)
    {
      return "Import_" + msg;
    }

    void _AddError(Exception ex)
    {
      // The message is reshaped by DfTwoLines for display, and the original exception is kept as
      // the inner exception.
      var msg = ex.Message.DfTwoLines();
      fFailure.Add(new Exception(msg, ex));
    }

    void _Observe(Task t)
    {
      try
      {
        // When observing the faulted task raises an AggregateException, only its first inner
        // exception is recorded.
        t.ObserveException();
      }
      catch (AggregateException x)
      {
        fFailure.Add(x.InnerException);
      }
    }

    void _Progress(string msg)
    {
      // Progress<string> yields results that arrive out of order, new MessagePosted is immutable
      var ev = new MessagePosted { Trigger = fTrigger, Message = msg };
      Action da = () => fPub.Publish(ev);
      da.InvokeOnMain();
    }

    void _Notify()
    {
      // Failures are logged and published first, but ImportDone follows in both cases, with
      // IdToSelect unset when creation failed.
      if (fFailure.IsActive)
      {
        fFailure.Log(fLogger);
        fPub.Publish(fFailure);
      }

      fPub.Publish(fContinue);
    }
    #endregion

  }
}
