/*
 * Writes a set of property changes to one repository object on a background task and reports the
 * updated objects. _StartUpdate sends a single Update request with the changed properties. It maps
 * each returned object to folder or document data before adding it to ObjectsChanged. The
 * main-thread continuation then publishes ObjectsChanged followed by OperationFailed when an error
 * was recorded. Otherwise it publishes a cache-update message and then ObjectsChanged carrying a
 * PropertiesUpdateDone pending event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;

using DalveRo.Kit.Extensions;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Extensions;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Dfs;

namespace DalveRo.DS.Command
{
  internal sealed class Property : IProperty
  {
    IPublisher       fPub;
    IXLogger         fLogger;
    INls             fNls;
    IFactory         fDfs;
    IDfsHelper       fHelper;
    ICmsDataFactory  fDataFactory;

    string           fTrigger;
    ObjectsChanged   fContinue;
    OperationFailed  fFailure;

    //-------------------------- API
    //-------------------------- API
    //-------------------------- API

    public Property(IPublisher pub, IXLogger logger, INls nls, IFactory dfs, IDfsHelper helper, ICmsDataFactory dataFactory)
    {
      fPub         = pub;
      fLogger      = logger;
      fNls         = nls;
      fDfs         = dfs;
      fHelper      = helper;
      fDataFactory = dataFactory;
    }

    //-----------------------
    public void Process(string trigger, PropertiesPackage pkg)
    {
      _Initialize(trigger);

      // The object id and the update list are captured here and read on the background thread.
      Action da = () => _StartUpdate(pkg.ObjectId, pkg.Updates);

      ParallelHelper.StartLongTask(da).
          ContinueOnMainThread(_DoneUpdate);
    }

    //-------------------------- properties
    //-------------------------- properties
    //-------------------------- properties
    //-------------------------- members
    //-------------------------- members
    //-------------------------- members

    void _StartUpdate(string oid, IEnumerable<KeyObject> updates)
    {
      try
      {
        // The property profile's filter mode decides which properties come back with the updated
        // objects.
        var popts = new OperationOptions
                    {
                      PropertyProfile = new PropertyProfile{ FilterMode = PropertyFilterMode.EXTENDED_ATTR }
                    };

        var id = fDfs.CreateId(oid);
        // Only the properties in the update list are sent; fDfs builds them into a property set.
        var dob = new DataObject(id)
                  {
                    Properties = fDfs.CreatePropertySet(updates)
                  };

        var result = fDfs.ObjectService.Update(new DataPackage(dob), popts);
        var docs = result.DataObjects.Select(dob1 => // (d) - garredex doc object
                   {
                     // A returned object that has an r_folder_path property is treated as a
                     // folder, and any other as a document.
                     var d = dob1.Properties.Get("r_folder_path");
                     return d != null ? (ICmsData) fDataFactory.CreateFolderData(dob1) :
                                        (ICmsData) fDataFactory.CreateDocumentData(dob1);
                   });
        // The docs sequence is lazy, so the folder or document mapping runs whenever
        // ObjectsChanged enumerates it.
        fContinue.AddDocs(docs);
      }
      catch (Exception ex)
      {
        _AddError(ex); // lets process other objects
      }
    }

    //-----------------------
    void _DoneUpdate(Task t)
    {
      // Records any task exception before _Notify checks fFailure.IsActive.
      _Observe(t);
      _Notify();
    }

    #region basics
    void _Initialize(string trigger)
    {
      fTrigger   = trigger;
      fContinue  = new ObjectsChanged { Trigger = fTrigger };
      fFailure   = new OperationFailed { Trigger = fTrigger };
    }

    string _T(string msg)
    {
      // The Property_ prefix turns UpdateDataCache into the key Property_UpdateDataCache.
      return "Property_" + msg;
    }

    void _AddError(Exception ex)
    {
      var msg = ex.Message.DfTwoLines();
      fFailure.Add(new Exception(msg, ex));
    }

    void _Observe(Task t)
    {
      try
      {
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
      if (fFailure.IsActive)
      {
        fFailure.Log(fLogger);
        // On failure ObjectsChanged is published first, then OperationFailed, with no pending
        // event set.
        fPub.Publish(fContinue)
            .Publish(fFailure);
        return;
      }

      // Only a successful update attaches PropertiesUpdateDone, and the cache message is published
      // before ObjectsChanged.
      fContinue.PendingEvent = new PropertiesUpdateDone {Trigger = fTrigger};
      fPub.Publish(new MessagePosted { Trigger = fTrigger, Message = fNls[_T("UpdateDataCache")] })
          .Publish(fContinue);
    }
    #endregion
  }
}
