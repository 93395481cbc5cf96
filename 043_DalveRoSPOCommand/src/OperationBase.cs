/*
 * Common base for SharePoint operations. It holds the injected services, turns failures into
 * logged and published messages, and builds client file, folder and list item objects from
 * packages or CMS objects. Errors from worker threads are gathered in a concurrent bag, which
 * subclasses test with HasErrors and drain with _ReleaseErrors. Logging and publishing go through
 * InvokeOnMain. Fetch helpers create a client object, load an attribute set, execute the query and
 * wrap the result with the CMS data factory.
 */
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Log;
using DalveRo.SPO.App;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.RecycleBin;
using DalveRo.SPO.SharePoint;
using IFile = Microsoft.SharePoint.Client.File;

namespace DalveRo.SPO.Command {
	internal abstract class OperationBase : IPurgeable {
		/// <summary>
		/// Filled from worker threads, so a concurrent bag is used; _ReleaseErrors returns a
		/// snapshot and starts a new, empty bag.
		/// </summary>
		private ConcurrentBag<Exception> Errors { get; set; } = new ConcurrentBag<Exception>();
		private IOperationServices fServices;
		protected OperationBase(IOperationServices services) {
			fServices = services;
		}
		public void Purge() {
			// _PurgeCore runs before Nullify so that it can still reach fServices.
			_PurgeCore();
			this.Nullify();
		}
		private protected virtual void _PurgeCore() {
			// The null-conditionals let Purge complete when no services or no pub-sub were
			// supplied.
			fServices?.PubSub?.Purge();
		}
		private protected IPubSub PubSub => fServices.PubSub;
		private protected IXLogger2 Logger => fServices.Logger;
		private protected INls L10N => fServices.L10N;
		private protected IService SpService => fServices.SpService;
		private ICmsDataFactory Factory => fServices.Factory;
		private protected bool HasErrors => !Errors.IsEmpty;
		private protected IEnumerable<Exception> _ReleaseErrors() {
			var errors = Errors;
			Errors = new ConcurrentBag<Exception>();
			return errors.ToArray();
		}
		/// <summary>
		/// If ObserveException throws an AggregateException, its inner exception is logged and used
		/// instead. Any AggregateException result is unwrapped one level before _Notify records and
		/// publishes it. The method returns null when no exception is found.
		/// </summary>
		private protected Exception _CheckError(Task t) {
			Exception ex;
			try {
				ex = t.ObserveException();
			}
			catch (AggregateException ex_) {
				Logger?.Error(ex_.InnerException);
				ex = ex_.InnerException;
			}
			if (ex != null) {
				if (ex is AggregateException) {
					ex = ex.InnerException;
				}
				_Notify(ex);
			}
			return ex;
		}
		private protected void _Error(Exception ex) {
			new Action(() => Logger?.Error(ex)).InvokeOnMain();
		}
		private protected void _Notify(string msg, Message src) {
			_Notify(msg, TextType.Info, src);
		}
		/// <summary>
		/// Publishing and logging share one action run through InvokeOnMain, so worker threads can
		/// call this method.
		/// </summary>
		private protected void _Notify(string msg, TextType type = TextType.Info, Message src = null) {
			new Action(() => {
				PubSub?.Publish(new MessagePosted(src, msg, type));
				Logger?.Info(msg);
			}).InvokeOnMain();
		}
		/// <summary>
		/// A null exception is ignored. Otherwise the exception is added to Errors, which makes
		/// HasErrors true, logged as an error, and its message is published with TextType.Error.
		/// </summary>
		private protected void _Notify(Exception ex, Message src = null) {
			if (ex == null) {
				return;
			}
			Errors.Add(ex);
			_Error(ex);
			_Notify(ex.Message, TextType.Error, src);
		}
		/// <summary>
		/// Unlike _Notify, this method only logs: it adds nothing to Errors and publishes nothing,
		/// so the failure leaves HasErrors unchanged.
		/// </summary>
		private protected void _Log(Exception ex) {
			if (ex == null) {
				return;
			}
			new Action(() => Logger?.Error(ex)).InvokeOnMain();
		}
		/// <summary>
		/// The factory receives the file's parent list, reached through ListItemAllFields, together
		/// with SP.FSObjFieldNames.
		/// </summary>
		private protected ICmsData _CreateData(IFile file) {
			var list = file.ListItemAllFields.ParentList;
			return Factory.Create(list, file, SP.FSObjFieldNames);
		}
		private protected ICmsData _CreateData(Folder folder) {
			var list = folder.ListItemAllFields.ParentList;
			return Factory.Create(list, folder, SP.FSObjFieldNames);
		}
		/// <summary>
		/// Keeps only file and folder entries whose DeletedBy login name equals the user's. ToArray
		/// makes the factory run once per item, at this point.
		/// </summary>
		private protected IEnumerable<IRecycledItem> _CreateData(RecycleBinItemCollection recycleBin, CmsUser user) {
			return recycleBin
				.Where(item => item.DeletedBy.LoginName == user.LoginName && (item.ItemType == RecycleBinItemType.Folder || item.ItemType == RecycleBinItemType.File))
				.Select(item => Factory.Create(item))
				.ToArray();
		}
		/// <summary>
		/// IsDocument selects the file or folder path. Each path loads its attribute set,
		/// SP.FileAtts or SP.FolderAtts, with one ExecuteQuery before wrapping the result.
		/// </summary>
		private protected ICmsData _FetchData(ICmsObject obj, ClientContext spCtx) {
			if (obj.IsDocument) {
				var file = _CreateSPFile(obj, spCtx);
				spCtx.Load(file, SP.FileAtts);
				spCtx.ExecuteQuery();
				return _CreateData(file);
			}
			else {
				var folder = _CreateSPFolder(obj, spCtx);
				spCtx.Load(folder, SP.FolderAtts);
				spCtx.ExecuteQuery();
				return _CreateData(folder);
			}
		}
		private protected static IFile _CreateSPFile(OperationPackage pkg, ClientContext spCtx) {
			return _CreateSPFile(pkg.ChronicleId, pkg.ServerRelativeUrl, spCtx);
		}
		private protected static IFile _CreateSPFile(ICmsObject obj, ClientContext spCtx) {
			return _CreateSPFile(obj.ChronicleId, obj.ServerRelativeUrl, spCtx);
		}
		/// <summary>
		/// When the context is online and uid has a value, uid is parsed as a Guid, which throws
		/// FormatException if it is malformed, and the file is fetched by id. Otherwise it is
		/// fetched by server-relative URL.
		/// </summary>
		private protected static IFile _CreateSPFile(string uid, string relUrl, ClientContext spCtx) {
			if (spCtx.IsOnline() && uid.HasValue()) {
				return spCtx.Web.GetFileById(new Guid(uid));
			}
			return spCtx.Web.GetFileByServerRelativeUrl(relUrl);
		}
		private protected IFile _LoadSPFile(string fileRelUrl, ClientContext spCtx) {
			var srcFile = spCtx.Web.GetFileByServerRelativeUrl(fileRelUrl);
			srcFile.LoadAndExecute(spCtx);
			return srcFile;
		}
		/// <summary>
		/// Any exception, including one thrown by collect, is only logged, so a failed fetch skips
		/// collect and leaves HasErrors unchanged. Because nls is dynamic, a missing FetchData
		/// member fails at run time and is caught here as well.
		/// </summary>
		private protected void _FetchFileData(OperationPackage pkg, ISession session, Action<IFile> collect, dynamic nls) {
			try {
				// The context is disposed as soon as collect returns.
				using (var spCtx = SpService.CreateContext(session)) {
					_Notify(string.Format(nls.FetchData, pkg.Name));
					var file = _CreateSPFile(pkg.ChronicleId, pkg.ServerRelativeUrl, spCtx);
					file.LoadAndExecute(spCtx);
					collect(file);
				}
			}
			catch (Exception ex) {
				_Log(ex);
			}
		}
		private protected static Folder _CreateSPFolder(OperationPackage pkg, ClientContext spCtx) {
			return _CreateSPFolder(pkg.ServerRelativeUrl, spCtx);
		}
		private protected static Folder _CreateSPFolder(ICmsObject obj, ClientContext spCtx) {
			return _CreateSPFolder(obj.ServerRelativeUrl, spCtx);
		}
		private protected static Folder _CreateSPFolder(string relUrl, ClientContext spCtx) {
			return spCtx.Web.GetFolderByServerRelativeUrl(relUrl);
		}
		/// <summary>
		/// Loads only the list item, plus CheckedOutByUser for files, in one round trip, and
		/// returns that loaded item.
		/// </summary>
		private protected static ListItem _LoadSPListItem(ICmsObject obj, ClientContext spCtx) {
			if (obj.IsDocument) {
				var file = _CreateSPFile(obj, spCtx);
				spCtx.Load(file, f => f.ListItemAllFields, f => f.CheckedOutByUser);
				spCtx.ExecuteQuery();
				return file.ListItemAllFields;
			}
			else {
				var folder = _CreateSPFolder(obj, spCtx);
				spCtx.Load(folder, f => f.ListItemAllFields);
				spCtx.ExecuteQuery();
				return folder.ListItemAllFields;
			}
		}
	}
}
