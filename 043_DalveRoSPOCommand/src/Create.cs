/*
 * Creates a file or folder in SharePoint Online on a long-running task, then publishes a
 * CreationDone message on the main thread. StartProcess stores the source message and a session
 * built for the package's target object in fields that the makers and _Done read later, so a
 * second call before the first finishes replaces them. Files come from a server template (copied
 * across webs by downloading and re-adding the bytes, or within a web by CopyTo) or from an
 * uploaded local template. Each file is then updated for content type and check-in and fetched
 * back as ICmsData. Folders are made either as a document set or as a chain of nested folders.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.DocumentSet;

using DalveRo.Log;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.App.Create;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Create;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.SharePoint;

namespace DalveRo.SPO.Command
{
  internal sealed class Create : OperationBase, ICreate, IPurgeable
  {
    /// <summary>
    /// Dynamic localized string table; its members are format strings for the progress messages
    /// passed to _Notify.
    /// </summary>
    private dynamic fNls;

    private Message fMessage;
    private ISession fSession;

    public Create(IOperationServices services)
      : base(services)
    {
      fNls = L10N.Create(nameof(Create));
    }

    #region ICreate
    public void StartProcess(Message src, CreateFolderPackage pkg, ISession session)
    {
      Message p = src;
      ISession s = session.Create(pkg.Object);
      fMessage = p;
      fSession = s;

      ICmsData data = null;

      // Both lambdas capture the same local data, so whatever _Create assigns through ref is what
      // _Done reads once the task completes.
      ParallelHelper.ContinueOnMainThread(
        ParallelHelper.StartLongTask(() => _Create(pkg, ref data))
      , t => _Done(t, pkg.Object, data, src));
    }

    public void StartProcess(Message src, CreateFilePackage pkg, ISession session)
    {
      Message p = src;
      ISession s = session.Create(pkg.Object);
      fMessage = p;
      fSession = s;

      ICmsData data = null;

      ParallelHelper.ContinueOnMainThread(
        ParallelHelper.StartLongTask(() => _Create(pkg, ref data))
      , t => _Done(t, pkg.Object, data, src));
    }
    #endregion

    #region callbacks
    private void _Done(Task t, ICmsObject container, ICmsData data, Message src)
    {
      _CheckError(t);

      // Null when creation failed and data was never assigned.
      var fromChronicleId = data?.Id?.ChronicleId;

      PubSub.Publish(new CreationDone(src, fromChronicleId, data) {
        Errors = _ReleaseErrors()
      , User = fSession.User
      , Container = container
      });
    }
    #endregion

    #region makers
    private void _Create(CreateFilePackage pkg, ref ICmsData data)
    {
      _Notify(string.Format(fNls.CreateDocument, pkg.FileName));
      try {
        using (var spCtx = SpService.CreateContext(fSession)) {
          data = _CreateCore(pkg, spCtx);
        }
      }
      catch (Exception ex) {
        _Notify(ex);
      }
    }

    private ICmsData _CreateCore(CreateFilePackage pkg, ClientContext spCtx)
    {
      if (pkg.Template.FromServer)
        _CreateWithRemoteTemplate(pkg, spCtx);
      else
        _CreateWithLocalTemplate(pkg, spCtx);
      return _FetchFile(pkg, pkg.FileUrl, spCtx);
    }

    private void _CreateWithRemoteTemplate(CreateFilePackage pkg, ClientContext spCtx)
    {
      var p = pkg.Object; var t = pkg.Template.Object; var fileUrl = pkg.FileUrl; var ct = pkg.ContentType;

      const string _PARENT_WEB_URL_ = "ParentWeb.Id";

      // Different parent webs rule out a server-side CopyTo, so the bytes are downloaded and
      // re-added instead.
      if (p[_PARENT_WEB_URL_] != t[_PARENT_WEB_URL_])
        _CopyDiffWeb(pkg, spCtx);
      else
        _Copy(pkg, spCtx);
      _Update(pkg, spCtx);
    }

    private static void _CopyDiffWeb(CreateFilePackage pkg, ClientContext spCtx)
    {
      var p = pkg.Object; var t = pkg.Template.Object; var fileUrl = pkg.FileUrl;

      // source file
      var s = spCtx.Site.OpenWebById(new Guid(t["ParentWeb.Id"]));
      var f0 = s.GetFileByServerRelativeUrl(t.ServerRelativeUrl);
      spCtx.LoadAndExecute(f0);

      // create destination file.
      var f1 = new FileCreationInformation { Url = fileUrl };
      // OpenBinaryDirect downloads outside the batched query, and ReadAll holds the whole template
      // in memory.
      using (FileInformation fileInfo = Microsoft.SharePoint.Client.File.OpenBinaryDirect(spCtx, f0.ServerRelativeUrl))
        f1.Content = fileInfo.Stream.ReadAll();
      // The destination folder is resolved from the target object's web and folder paths, not from
      // fileUrl.
      var f3 = spCtx.Site.OpenWeb(p.WebRelativeUrl).GetFolderByServerRelativeUrl(p.FolderRelativeUrl);
      f3.Files.Add(f1);
      f3.LoadAndExecute(spCtx);
    }

    private static void _Copy(CreateFilePackage pkg, ClientContext spCtx)
    {
      var f0 = pkg.Template.Object;
      var f1 = pkg.FileUrl;

      var spFile = OperationBase._CreateSPFile(f0, spCtx);
      var copyTo = pkg.Site.ToUrl(f1);
      // CopyTo only queues the copy, without overwriting. It reaches the server on the first
      // ExecuteQuery in _Update.
      spFile.CopyTo(copyTo, false);
    }

    private void _CreateWithLocalTemplate(CreateFilePackage pkg, ClientContext spCtx)
    {
      var localPath = pkg.Template.Location;
      var fileUrl = pkg.FileUrl;
      var ct = pkg.ContentType;

      _Upload(localPath, fileUrl, spCtx);
      _Update(pkg, spCtx);
    }

    private static void _Upload(string localPath, string serverRelativeUrl, ClientContext spCtx)
    {
      using (var fs = new FileStream(localPath, FileMode.Open, FileAccess.Read))
        Microsoft.SharePoint.Client.File.SaveBinaryDirect(spCtx, serverRelativeUrl, fs, false);
      spCtx.ExecuteQuery();
    }

    private void _Update(CreateFilePackage pkg, ClientContext spCtx)
    {
      var fileUrl = pkg.FileUrl; var ct = pkg.ContentType; var versionEnabled = pkg.VersionEnabled;
      var fileRelativeUrl = fileUrl;
      var f0 = spCtx.Site.OpenWeb(pkg.Object.WebRelativeUrl).GetFileByServerRelativeUrl(fileRelativeUrl);
      // Only CheckOutType is loaded, which is enough to decide whether a checkout is needed.
      spCtx.Load(f0, f => f.CheckOutType);
      spCtx.ExecuteQuery();

      var wasCheckout = f0.CheckOutType != CheckOutType.None;
      // Checkout happens only on versioned libraries, and only if the file is not already checked
      // out.
      if (versionEnabled && !wasCheckout) {
        _Notify(string.Format(fNls.CheckoutDocument, fileRelativeUrl));
        f0.CheckOut();
        wasCheckout = true;
      }

      _Notify(string.Format(fNls.UpdateDocument, fileRelativeUrl));
      // The content type change is only queued here and is sent by the next LoadAndExecute.
      if (ct != null) {
        f0.ListItemAllFields["ContentTypeId"] = ct.Id;
        f0.ListItemAllFields.Update();
      }

      // Example: with versioning on, a file that starts checked in, and EditAfterCreate false, the
      // file is checked out above and major-checked-in here. With EditAfterCreate true it stays
      // checked out for the user.
      var checkoutAndCheckin = versionEnabled && wasCheckout && !pkg.EditAfterCreate;
      if (pkg.HasRequiredFields) {
        // This commits the checkout and content type before the check-in is attempted, so they
        // remain if the check-in fails.
        f0.LoadAndExecute(spCtx);
        try {
          if (checkoutAndCheckin) {
            _Notify(string.Format(fNls.CheckinDocument, fileRelativeUrl));
            f0.CheckIn(string.Empty, CheckinType.MajorCheckIn);
          }
          f0.LoadAndExecute(spCtx);
        }
        catch (Exception ex) {
          // With required fields set, a failed check-in is logged rather than failing the whole
          // creation.
          _Log(ex);
        }
      }
      else {
        if (checkoutAndCheckin) {
          _Notify(string.Format(fNls.CheckinDocument, fileRelativeUrl));
          f0.CheckIn(string.Empty, CheckinType.MajorCheckIn);
        }
        f0.LoadAndExecute(spCtx);
      }
    }

    private ICmsData _FetchFile(CreateFilePackage pkg, string fileUrl, ClientContext spCtx)
    {
      _Notify(string.Format(fNls.FetchObject, fileUrl));
      // The file is re-read from pkg.FileUrl whichever creation path ran.
      var f0 = OperationBase._CreateSPFile(null, fileUrl, spCtx);
      f0.LoadAndExecute(spCtx);
      return _CreateData(f0);
    }

    private void _Create(CreateFolderPackage pkg, ref ICmsData data)
    {
      var p = pkg.ContentType;
      var folderPath = pkg.FolderPath;

      using (var spCtx = SpService.CreateContext(fSession)) {
        string newFolderName = null;
        // A document set is made only when a content type is given and flagged as a document set.
        // Otherwise plain folders are created, with or without a content type.
        if (p != null && p.IsDocSet) {
          newFolderName = _CreateDocumentSet(pkg, folderPath, p, spCtx);
        }
        else {
          newFolderName = _CreateFolder(pkg, folderPath, p, spCtx, ref data);
        }

        // Single-segment folders already set data in _CreateFolder, and only then is the fetch
        // skipped.
        data = data ?? _FetchFolder(pkg, newFolderName, spCtx);
      }
    }

    private string _CreateDocumentSet(CreateFolderPackage pkg, string docsetName, IContentType ct, ClientContext spCtx)
    {
      _Notify(string.Format(fNls.FetchContentType, ct.Name));
      var id = _FetchContentType(pkg.ListId, ct, spCtx);

      _Notify(string.Format(fNls.CreateFolder, docsetName));
      var f0 = OperationBase._CreateSPFolder(pkg.Object, spCtx);
      // Document set creation is queued and then executed on the next line.
      DocumentSet.Create(spCtx, f0, docsetName, id);
      spCtx.ExecuteQuery();

      return docsetName;
    }

    private static ContentTypeId _FetchContentType(Guid listId, IContentType ct, ClientContext spCtx)
    {
      var list = spCtx.Web.Lists.GetById(listId);
      var contentType = list.ContentTypes.GetById(ct.Id);
      // Only Id is loaded, giving the list's content type id that DocumentSet.Create needs.
      spCtx.Load(contentType, t => t.Id);
      spCtx.ExecuteQuery();
      return contentType.Id;
    }

    private string _CreateFolder(CreateFolderPackage pkg, string folderPath, IContentType ct, ClientContext spCtx, ref ICmsData data)
    {
      _Notify(string.Format(fNls.CreateFolder, folderPath));
      var os = folderPath.Tokenize('/');
      var f0 = OperationBase._CreateSPFolder(pkg.Object, spCtx);
      // Each segment is added inside the folder made for the previous one. For segments a, b, c
      // this creates a, a/b and a/b/c, each with the given content type.
      var f2 = os.Aggregate(f0, (current, segment) => {
        var x = current.Folders.Add(segment);
        if (ct != null) {
          x.ListItemAllFields["ContentTypeId"] = ct.Id;
          x.ListItemAllFields.Update();
        }
        return x;
      });

      // For one segment the new folder is loaded directly, and null is returned so _Create skips
      // _FetchFolder.
      if(os.Length == 1) {
        f2.LoadAndExecute(spCtx);
        data = _CreateData(f2);
        return null;
      }

      spCtx.LoadAndExecute(f2);
      // For deeper paths the first segment is returned, so the top-level new folder under
      // pkg.ServerRelativeUrl is fetched, not the deepest one.
      return os.First();
    }

    private ICmsData _FetchFolder(CreateFolderPackage pkg, string newFolderName, ClientContext spCtx)
    {
      // A null or empty name means there is nothing to fetch.
      if (!newFolderName.HasValue())
        return null;
      var fileUrl = $"{pkg.ServerRelativeUrl}/{newFolderName}";

      _Notify(string.Format(fNls.FetchObject, fileUrl));
      var f0 = OperationBase._CreateSPFolder(fileUrl, spCtx);
      f0.LoadAndExecute(spCtx);
      return _CreateData(f0);
    }
    #endregion
  }
}
