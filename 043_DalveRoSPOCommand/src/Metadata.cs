/*
 * Applies property, content-type and taxonomy changes to one SharePoint document or folder, then
 * reports the result. StartProcess saves the message and session in fields and starts the update
 * on a long-running task. After the update, the task reloads the object's data into fData.
 * _DoneUpdate then publishes that data and a PropertiesUpdated message on the main thread. The
 * four fields are shared between StartProcess, the background task and the continuation.
 */
using System;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.App.Metadata;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Metadata;
using Conn = DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;
using Microsoft.SharePoint.Client;

namespace DalveRo.SPO.Command {
  internal sealed class Metadata : OperationBase, IMetadata {
    public Metadata( IOperationServices services ) : base(services) {
      fNls=L10N.Create(nameof(Metadata));
    }

    #region Implementation of IMetadata
    public void StartProcess( Domain.Message src, ICmsObject obj, IContentType ctype, IPropertySet props, Conn.ISession session ) {
      _Log(props);
      var p=src;
      var s=session.Create(obj);
      fMessage=p; fSession=s;
      // A null ctype leaves the content type already held by props unchanged.
      if ( ctype!=null )
        props.ContentType=ctype;
      // _Update runs off the main thread, and the continuation receives the finished task so that
      // _DoneUpdate can check it for errors.
      ParallelHelper.StartLongTask(
          ( )=> _Update(obj, ctype, props)).ContinueOnMainThread(
          t => _DoneUpdate(t, props));
    }
    #endregion

    private void _Update( ICmsObject obj, IContentType ctype, IPropertySet props ) {
      using ( var spCtx=SpService.CreateContext(fSession) ) {
        _Notify(String.Format(fNls.StartUpdate, obj.Name));
        _Update(obj, ctype, props, spCtx);
        _Notify(String.Format(fNls.FetchData, obj.Name));
        fData=_FetchData(obj, spCtx);
      }
    }

    /// <summary>
    /// Only documents can be checked out: for a folder fl is null and chkout stays false. A file
    /// that is already checked out is updated under that check-out and left checked out.
    /// </summary>
    private void _Update( ICmsObject obj, IContentType ctype, IPropertySet props, ClientContext spCtx ) {
      var (fl, spItem)=_LoadItemForUpdate(obj, spCtx);
      var chkout=fl!=null&&fl.CheckOutType==CheckOutType.None;
      if ( chkout ) {
        _Notify(String.Format(fNls.Checkout, obj.Name));
        fl.CheckOut();
        spCtx.ExecuteQuery();
        (fl, spItem)=_LoadItemForUpdate(obj, spCtx);
      }
      try {
        // Update is queued only when something changed, and nothing is sent before the
        // ExecuteQuery below.
        if ( _UpdateItem(ctype, props, spItem) ) {
          _Notify(String.Format(fNls.UpdateProperties, obj.Name));
          spItem.Update();
        }
        if ( props.UpdateTaxonomy(spItem) ) {
          _Notify(String.Format(fNls.UpdateTaxonomy, obj.Name));
          spItem.Update();
        }
        if ( chkout ) {
          _Notify(String.Format(fNls.Checkin, obj.Name));
          fl.CheckIn(String.Empty, CheckinType.MinorCheckIn);
        }
        // This one round trip sends the field updates and the check-in together, so the item is
        // checked in only if the whole batch reaches the server; else the check-out made here is
        // undone.
        spCtx.ExecuteQuery();
      } catch {
        // Only a check-out made by this method is undone before the exception is rethrown.
        if ( chkout ) {
          fl.UndoCheckOut();
          spCtx.ExecuteQuery();
        }
        throw;
      }
    }

    /// <summary>
    /// Returns true when props changed a field or a content type was given, so a content-type
    /// switch alone still triggers Update.
    /// </summary>
    private static Boolean _UpdateItem( IContentType ctype, IPropertySet props, ListItem spItem ) {
      var u=props.Update(spItem);
      if ( ctype!=null ) {
        spItem["ContentTypeId"]=ctype.Id;
        u=true;
      }
      return u;
    }

    private void _DoneUpdate( System.Threading.Tasks.Task t, IPropertySet props ) {
      _CheckError(t);
      // fData is set only if the task reached the fetch step.
      if ( fData!=null ) {
        _Notify((String)fNls.UpdateObjects);
        PubSub.Publish(new ObjectsFetched(fMessage, new[] { fData }, fSession.User));
      }
      PubSub.Publish(new PropertiesUpdated(fMessage, props) { Errors=_ReleaseErrors() });
    }

    /// <summary>
    /// Documents load through their file, including CheckOutType; folders return a null file. Each
    /// call costs one round trip.
    /// </summary>
    private static (File,ListItem) _LoadItemForUpdate( ICmsObject obj, ClientContext spCtx ) {
      if ( obj.IsDocument ) {
        var f=_CreateSPFile(obj, spCtx);
        spCtx.Load(f, x => x.ListItemAllFields, x => x.CheckOutType);
        spCtx.ExecuteQuery();
        return (f, f.ListItemAllFields);
      } else {
        var f=_CreateSPFolder(obj, spCtx);
        spCtx.Load(f, x => x.ListItemAllFields);
        spCtx.ExecuteQuery();
        return (null, f.ListItemAllFields);
      }
    }

    private void _Log( IPropertySet props ) {
      props.Properties.ForEach(p => p.Log(Logger));
    }

    #region Data members
    private Message fMessage;
    private Conn.ISession fSession;
    private dynamic fNls;
    private ICmsData fData;
    #endregion
  }
}
