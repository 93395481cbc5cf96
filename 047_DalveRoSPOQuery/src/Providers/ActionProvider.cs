/*
 * Works out which named actions the UI may offer for a selection of CMS objects and publishes the
 * result. The constructor subscribes to two events. ServerDataFetched only caches server data,
 * which later decides whether the 2013 rules apply. FetchActions runs the work-set path when it
 * carries an entry id and the task-set path otherwise. The work-set path builds an action list for
 * each object and keeps only the actions they all share. It then prunes that list by selection
 * count, clipboard state, object types, parent, browser mode and server kind, filters it through
 * settings, and publishes ActionsFetched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Action;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Settings;
using DalveRo.SPO.Query.Clipboard;
using DalveRo.SPO.Query.Depot;
using DalveRo.SPO.Query.Scheme;
using DalveRo.SPO.Query.Search;

namespace DalveRo.SPO.Query.Providers
{
	internal sealed class ActionProvider : ProviderBase
	{
		public ActionProvider(IProviderServices services, ISettings settings, IObjectDepot depot, IClipboard clipboard, ISchemeDepot scheme, IQueryDataDepot queryData) : base(services)
		{
			fSettings = settings;
			fDepot = depot;
			fClipboard = clipboard;
			fScheme = scheme;
			fQueryData = queryData;

			_Subscribe();
		}

		private void _Subscribe()
		{
			PubSub.Subscribe<ServerDataFetched>(_Handle).Subscribe<FetchActions>(_Handle);
		}
		private void _Handle(ServerDataFetched e)
		{
			// Until this event arrives fServerData stays null, and the work-set path then treats
			// the server as not 2013.
			fServerData = e.Data;
		}

		private void _Handle(FetchActions e)
		{
			// An entry id marks a work-set request; without one the request goes to the task-set
			// path.
			if (e.EntryId.HasValue())
				_HandleForWorkSet(e);
			else
				_HandleForTaskSet(e);
		}
		private void _HandleForWorkSet(FetchActions e)
		{
			bool is2013Kind = fServerData?.Is2013 ?? false;

			// A busy request skips every rule below and offers only StopWork, with the type left
			// Unknown.
			if (e.IsBusy)
			{
				PubSub.Publish(new ActionsFetched(e, CmsType.Unknown, new[] { "StopWork" }) { IsBusy = true });
				return;
			}

			var site = fDepot.FindSite(e.EntryId);
			var cmsObjs = e.ObjectIds.Select(cid => Depot.Find(cid)).ToArray();
			// The first object supplies the web URL for the 2013 clipboard check and the list id
			// for query plans; both are null when nothing is selected.
			var first = cmsObjs.FirstOrDefault();
			var webUrl = first?.WebRelativeUrl;
			var listId = first?.ListId;
			var types = cmsObjs.Select(obj => obj.BaseType).Distinct().ToArray();
			var count = cmsObjs.Count();
			var parent = Depot.Find(e.ParentId);
			fScheme.FindListScheme(parent?.ListId);

			// With no objects selected the container action set is used; otherwise each object's
			// set is intersected, so a multi-selection offers only shared actions.
			var actions = count == 0 ? _CollectCommonContainerActions() : _CollectActions(cmsObjs);
			if (count == 0)
			{
				// With nothing selected there is no object to rename, recycle, inspect or put on
				// the clipboard.
				actions.RemoveRange(new[] { "Rename", "Recycle", "Properties", "AddToClipboard" } );

				if (parent != null && parent.BaseType == CmsType.Web)
					actions.RemoveRange(new[] { "CopyHere", "MoveHere" });
			}
			else if (count > 1)
			{
				// Actions that need exactly one target are dropped when several objects are
				// selected.
				actions.RemoveRange(new[] { "Collapse", "Rename", "Properties", "CopyHere", "MoveHere" });
			}

			// An empty clipboard for this site removes the paste actions, whichever earlier step
			// added them.
			if (fClipboard.IsEmpty(site))
				actions.RemoveRange(new[] { "CopyHere", "MoveHere" });
			

			if (types.Any(t => t == CmsType.Web || t == CmsType.List || t == CmsType.DocLibrary))
				actions.RemoveRange(new[] { "Properties", "Recycle", "AddToClipboard" } );

			bool hasWeb = types.Any(t => t == CmsType.Web);
			bool hasFolders = types.Any(t => t == CmsType.Folder || t == CmsType.DocumentSet);
			CmsType cmsType = CmsType.Unknown;
			if (count > 0)
			{
				// A single object keeps its own type. Several objects become MultipleFolder when
				// any is a web or a folder kind, else Item.
				cmsType = count == 1 ? types[0] : (hasFolders | hasWeb) ? CmsType.MultipleFolder : CmsType.Item;
			}

			// For example, a folder plus an item gives MultipleFolder, which loses Properties.
			if (cmsType == CmsType.MultipleFolder)
				actions.Remove("Properties");

			// A selection with no parent is offered DeleteEntry instead of Recycle; with a parent,
			// Recycle stays and DeleteEntry goes.
			if (parent == null)
				actions.Remove("Recycle");
			else
				actions.Remove("DeleteEntry");

			if (e.IsBrowser)
			{
				// Browser mode keeps only whichever of Refresh and Collapse are still present.
				actions = actions.Intersect(new[] { "Refresh", "Collapse" }).ToList();
				actions.Remove("Export");
			}

			// This runs after the browser filter, so a single selected document gains the create
			// actions even in browser mode.
			if (count == 1 && first.IsDocument)
				_AddCreateActions(actions);

			if (is2013Kind)
			{
				// On 2013 servers folders cannot be added to the clipboard. MoveHere stays only
				// when the first clipboard object lies in the same web as the selection.
				if (hasFolders)
					actions.Remove("AddToClipboard");

				var package = fClipboard.Find(site);
				if (package?.IsValid == true
					&& !package.Objects.First().WebRelativeUrl.MatchUrl(webUrl))
				{
					actions.Remove("MoveHere");
				}
			}

			// The published list is this settings-filtered one.
			var activeActions = fSettings.SelectActions(actions);
			if (actions.IsEmpty())
			{
				// With nothing left to offer, the request is marked failed and no ActionsFetched
				// is published.
				e.Succeeded = false;
				return;
			}
			// Query plans are attached only when no web is in the selection.
			var m = new ActionsFetched(e, cmsType, activeActions) { QueryPlans = hasWeb ? null : fQueryData.SelectPlans(listId) };

			PubSub.Publish(m);
		}

		private void _HandleForTaskSet(FetchActions e)
		{
			ICmsObject[] objs = e.ObjectIds.Select(cid => Depot.Find(cid)).ToArray();
			// Task-set requests from the browser are refused outright.
			if (e.IsBrowser)
			{
				e.Succeeded = false;
				return;
			}

			// Task sets get only the per-object intersection, with Properties dropped for several
			// objects, and are always reported as Item.
			var actions = objs.Length == 0 ? new List<string>() : _CollectActions(objs);
			if (objs.Length > 1)
				actions.Remove("Properties");
			
			PubSub.Publish(new ActionsFetched(e, CmsType.Item, actions));
		}

		private IList<string> _CollectCommonContainerActions()
		{
			var actions = new List<string>
			{
				"Create", "CreateFolder", "CreateDocument",
				"Import", "Export", "Refresh"
			};

			_AddClipboardActions(actions);

			return actions;
		}

		private IList<string> _CollectActions(IEnumerable<ICmsObject> cmsObjs)
		{
			// The per-object lists are intersected left to right, which also drops duplicates. For
			// example, a Web gives Refresh, CopyData, CopyId, CopyPath, CopyUrl, Properties,
			// Collapse and DeleteEntry. Intersected with an unlocked Item, all but DeleteEntry
			// remain. Aggregate has no seed, so callers pass at least one object.
			return cmsObjs.Select(_CollectActions).ToArray().Aggregate((common, collection) =>
			{
				if (common != null)
					return common.Intersect(collection).ToList();
				return collection;
			}).ToList();
		}
		private IList<string> _CollectActions(ICmsObject cmsObj)
		{
			var actions = new List<string>();

			// Every object starts from the common actions, so a type outside the switch gets only
			// those.
			_AddCommonActions(actions);

			switch (cmsObj.BaseType)
			{
				case CmsType.Web:
					actions.Add("Collapse");
					actions.Add("DeleteEntry");
					break;
				case CmsType.List:
					_AddContainerActions(actions);
					actions.Add("DeleteEntry");
					actions.Remove("Export");
					break;
				case CmsType.DocLibrary:
					_AddContainerActions(actions);
					// Document libraries also accept paste actions.
					actions.AddRange(new[] { "DeleteEntry", "CopyHere", "MoveHere" });
					actions.Remove("Export");
					break;
				case CmsType.Folder:
				case CmsType.DocumentSet:
					_AddFolderActions(actions);
					_AddClipboardActions(actions);
					actions.Add("DeleteEntry");
					break;
				case CmsType.Item:
					_AddFileActions(actions, cmsObj);
					_AddClipboardActions(actions);
					break;
			}
			
			return actions;
		}

		private static void _AddCommonActions(IList<string> actions)
		{
			actions.AddRange(new[] { "Refresh", "CopyData", "CopyId", "CopyPath", "CopyUrl", "Properties" });
		}
		private static void _AddContainerActions(IList<string> actions)
		{
			actions.AddRange(new[] { "Collapse", "Import", "Export", "Create", "CreateFolder", "CreateDocument", "StartSearch", "RunSearchPlan" });

			_AddCreateActions(actions);
		}

		private static void _AddCreateActions(IList<string> actions)
		{
			actions.AddRange(new[] { "Create", "CreateFolder", "CreateDocument" });
		}
		private static void _AddFolderActions(IList<string> actions)
		{
			_AddContainerActions(actions);
		
			actions.Add("Rename");
			actions.Add("Recycle");
		}

		private static void _AddFileActions(IList<string> actions, ICmsObject cmsObj)
		{
			// The lock state decides the editing actions. When an item is locked by others it is
			// offered only View and loses Rename.
			switch (cmsObj.Lock)
			{
				case CmsLock.NotLocked:
					actions.AddRange(new[] { "Edit", "Checkin", "Revert", "Recycle" });
					break;
				case CmsLock.LockedByYou:
					actions.AddRange(new[] { "Edit", "Checkin", "Revert", "Recycle" });
					break;
				case CmsLock.LockedByOthers:
					actions.AddRange(new[] { "View" });
					break;
				case CmsLock.Published:
					actions.AddRange(new[] { "Edit", "View", "Checkout", "Publish", "Recycle" });
					// A version such as "2.0" adds Retract; "2.1" does not.
					if (cmsObj.Version.EndsWith(".0"))
						actions.Add("Retract");
					break;
			}
			if (cmsObj.Lock != CmsLock.LockedByOthers)
				actions.Add("Rename");

			actions.AddRange(new[] { "Collapse", "Export", "StartSearch", "RunSearchPlan" });
		}

		private static void _AddClipboardActions(IList<string> actions)
		{
			actions.AddRange(new[] { "Clipboard", "AddToClipboard", "CopyHere", "MoveHere", "ViewClipboard" });
		}

		/// <summary>
		/// These services come in through the constructor; fServerData is set only by
		/// ServerDataFetched.
		/// </summary>
		private ISettings fSettings;
		private IObjectDepot fDepot;
		private IClipboard fClipboard;
		private ISchemeDepot fScheme;
		private IQueryDataDepot fQueryData;
		private ServerData fServerData;
	}
}
