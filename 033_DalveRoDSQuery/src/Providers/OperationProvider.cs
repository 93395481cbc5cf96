/*
 * Turns action requests from the event bus into command messages for document operations. An
 * ExecuteAction carries object ids that are resolved through the object depot, while an
 * ExecuteAction2 already carries the objects, and both go through one dispatcher keyed by the
 * action name. Each branch wraps the objects in packages, filling them from the cache depot, the
 * clipboard or the stored link attribute names, and publishes the matching command on the same
 * bus. The constructor makes the subscriptions and Dispose drops them through Purge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Query.Cache;
using DalveRo.DS.Query.Depot;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

namespace DalveRo.DS.Query.Providers
{
	internal sealed class OperationProvider : IDisposable
	{
		/// <summary>
		/// _Subscribe runs last, after every dependency is assigned, because the instance can
		/// receive events as soon as it has subscribed.
		/// </summary>
		public OperationProvider (IPubSub pubsub, IXLogger logger, IObjectDepot depot, ICacheDepot cache, IClipboard clipboard)
		{
			this.fPubSub = pubsub;
			this.fLogger = logger;
			this.fDepot = depot;
			this.fCache = cache;
			this.fClipboard = clipboard;
			this._Subscribe ();
		}
		
		/// <summary>
		/// Purge is called only while the bus is still set, so a second Dispose does nothing with
		/// it.
		/// </summary>
		public void Dispose ()
		{
			if (fPubSub != null)
			{
				this.fPubSub.Purge ();
				this.fPubSub = null;
			}
			
			this.fLogger = null;
			this.fDepot = null;
			this.fCache = null;
			this.fClipboard = null;
		}
		
		/// <summary>
		/// Later imports use these names; until this event arrives, ImportPackage gets a null list.
		/// </summary>
		private void _Handle (DalveRo.DS.Common.Events.ConnectorConfigured e)
		{
			this.fLinkAttrNames = e.LinkAttrNames;
		}

		/// <summary>
		/// Ids the depot cannot resolve are dropped, and if none remain the request is ignored
		/// rather than dispatched with an empty set.
		/// </summary>
		private void _Handle (ExecuteAction e)
		{
			var objs = this.fDepot.Find (e.Ids, e.Current)
				.Where (obj => obj != null)
				.ToArray ();
			
			if (!objs.IsEmpty ())
			{
				this._Execute (e, objs);
			}
		}
		
		private void _Handle (ExecuteAction2 e)
		{
			this._Execute (e, e.Objects);
		}

		/// <summary>
		/// Action names not listed fall through and do nothing. Creation, import, copy and move use
		/// only the first object and act on the target chosen by _ToContainer.
		/// </summary>
		private void _Execute (ExecuteAction e, IEnumerable<ICmsObject> objs)
		{
			switch (e.Action)
			{
				case "CreateDocument":
					var obj1 = this._ToContainer (e, objs.FirstOrDefault ());
					if (obj1 != null)
					{
						this._CreateDocument (obj1);
					}
					break;
				case "CreateFolder":
					var obj2 = this._ToContainer (e, objs.FirstOrDefault ());
					if (obj2 != null)
					{
						this._CreateFolder (obj2);
					}
					break;
				case "Import":
					var obj3 = this._ToContainer (e, objs.FirstOrDefault ());
					if (obj3 != null)
					{
						this._Import (obj3);
					}
					break;
				case "Delete":
					// If the parent cannot be found, the delete is sent with a null parent id.
					var container = this.fDepot.Find (e.ParentId, true);
					this._Delete (objs, container != null ? container.Id : null);
					break;
				case "Edit":
					this._Edit (objs);
					break;
				case "View":
					this._View (objs);
					break;
				case "ViewRemote":
					this._View (objs, true);
					break;
				case "ViewVdm":
					this._ViewVdm (objs);
					break;
				case "ViewVdmRemote":
					this._ViewVdm (objs, true);
					break;
				case "Checkout":
					this._Checkout (objs);
					break;
				case "Checkin":
					this._Checkin (objs);
					break;
				case "CancelCheckout":
					this._CancelCheckout (objs);
					break;
				case "Properties":
					this._Properties (objs);
					break;
				case "AddToClipboard":
					this._AddToClipboard (objs, e.ParentId);
					break;
				case "ViewClipboard":
					this._ViewClipboard ();
					break;
				case "CopyHere":
					var obj4 = this._ToContainer (e, objs.FirstOrDefault ());
					if (obj4 != null)
					{
						this._CopyHere (obj4);
					}
					break;
				case "MoveHere":
					var obj5 = this._ToContainer (e, objs.FirstOrDefault ());
					if (obj5 != null)
					{
						this._MoveHere (obj5);
					}
					break;
				case "Export":
					this._Export (objs);
					break;
			}
		}
		
		private void _CreateDocument (ICmsObject obj)
		{
			if (obj != null)
			{
				this.fPubSub.Publish (new RequestCreateDoc (obj));
			}
		}
		
		private void _CreateFolder (ICmsObject obj)
		{
			if (obj != null)
			{
				var pkg = new CreatePackage (obj, false);
				this.fPubSub.Publish (new Create (pkg));
			}
		}
		
		private void _Import (ICmsObject obj)
		{
			if (obj != null)
			{
				var pkg = new ImportPackage (obj)
				{
					LinkAttrNames = this.fLinkAttrNames
				};
				
				this.fPubSub.Publish (new Import (pkg));
			}
		}
		
		/// <summary>
		/// Only the first object is packaged, and First throws if objs is empty.
		/// </summary>
		private void _Delete (IEnumerable<ICmsObject> objs, CmsId parentId)
		{
			var pkg = new DeletePackage (objs.First (), parentId);
			this.fPubSub.Publish (new Delete (pkg));
		}
		
		private void _Edit (IEnumerable<ICmsObject> objs)
		{
			// Select is deferred, so EditingFile is called for each object only when something
			// enumerates the packages.
			var pkgs = objs.Select (obj => new CheckoutPackage (obj)
			{
				FilePath = this.fCache.EditingFile (obj.Id),
			});
			
			this.fPubSub.Publish (new EditDoc (pkgs));
		}

		private void _View (IEnumerable<ICmsObject> objs, bool remote = false)
		{
			var pkgs = objs.Select (obj => 
			{
				var objId = obj.Id;
				var editing = this.fCache.EditingFile (objId);
				var viewing = this.fCache.ViewingFile (objId);
				
				// The editing copy is preferred, and the viewing copy is used only when the
				// editing path has no value.
				return new ViewDocPackage (obj)
				{
					FilePath = editing.HasValue () ? editing : viewing,
				};
			});
			
			try
			{
				// The view cache is turned off only for remote viewing, but the finally re-enables
				// it in every case, including when Publish throws.
				if (remote)
				{
					this.fCache.DisableViewCache ();
				}
				
				this.fPubSub.Publish (new ViewDoc (pkgs));
			}
			finally
			{
				this.fCache.EnableViewCache ();
			}
		}
		
		private void _ViewVdm (IEnumerable<ICmsObject> objs, bool remote = false)
		{
			var pkgs = objs.Select (obj =>
			{
				var objId = obj.Id;
				var editing = this.fCache.EditingFile (objId);
				var viewing = this.fCache.ViewingFile (objId);
				
				return new ViewDocPackage (obj)
				{
					FilePath = editing.HasValue () ? editing : viewing,
					WithDependents = true,
				};
			});
			
			try
			{
				if (remote)
				{
					this.fCache.DisableViewCache ();
				}
				
				// Publish returns the bus, which allows the chained call. StartCommand and
				// CommandDone bracket the view, and CommandDone is in the finally so it is sent
				// even if publishing ViewDoc fails.
				this.fPubSub.Publish (new StartCommand ("ViewVdm"))
					.Publish (new ViewDoc (pkgs));
			}
			finally
			{
				this.fCache.EnableViewCache ();
				this.fPubSub.Publish (new CommandDone ("ViewVdm"));
			}
		}
		
		private void _Checkout (IEnumerable<ICmsObject> objs)
		{
			var pkgs = objs.Select (obj => new CheckoutPackage (obj));
			this.fPubSub.Publish (new Checkout (pkgs));
		}
		
		private void _Checkin (IEnumerable<ICmsObject> objs)
		{
			var pkgs = objs.Select (obj =>
			{
				var id = obj.Id;
				var pkg = new CheckinPackage (obj)
				{
					FromFile = this.fCache.EditingFile (id),
				};
				
				// A VDM package whose id has a descendant in the cache gets RootOnly set to false
				// and is then frozen. Other packages keep their defaults.
				if (pkg.IsVdm && this.fCache.HasDescendant (id))
				{
					pkg.RootOnly = false;
					pkg.Freeze ();
				}
				
				return pkg;
			});
			
			this.fPubSub.Publish (new Checkin (pkgs));
		}

		private void _CancelCheckout (IEnumerable<ICmsObject> objs)
		{
			var pkgs = objs.Select (obj =>
			{
				var pkg = new RevertPackage (obj);
				// Uses the same VDM rule as check-in, but without a source file.
				if (pkg.IsVdm && this.fCache.HasDescendant (obj.Id))
				{
					pkg.RootOnly = false;
					pkg.Freeze ();
				}
				
				return pkg;
			});
			
			this.fPubSub.Publish (new CancelCheckout (pkgs));
		}
		
		private void _Properties (IEnumerable<ICmsObject> objs)
		{
			// Only the first object's properties are requested.
			var pkg = new PropertiesPackage ()
			{
				Object = objs.First (),
			};
			
			this.fPubSub.Publish (new Properties ()
			{
				Package = pkg,
			});
		}
		
		private void _AddToClipboard (IEnumerable<ICmsObject> objs, CmsId parentId)
		{
			var obj = objs.FirstOrDefault ();
			var fromObj = this.fDepot.Find (parentId, true);
			
			// Both the selected object and the object named by ParentId must resolve, otherwise
			// nothing is added.
			if (obj == null || fromObj == null)
			{
				return;
			}
			
			var cmd = new AddToClipboard ()
			{
				Id = obj.Id,
				FromId = fromObj.Id,
				BaseType = obj.BaseType,
				Display = obj.Name,
			};
			
			this.fPubSub.Publish (cmd);
		}
		
		private void _ViewClipboard ()
		{
			this.fPubSub.Publish (new ViewClipboard ());
		}
		
		/// <summary>
		/// The current clipboard package is given this container's id as its target.
		/// </summary>
		private void _CopyHere (ICmsObject container)
		{
			var pkg = new CopyPackage (this.fClipboard.Package, container.Id);
			this.fPubSub.Publish (new CopyHere ()
			{
				Package = pkg,
			});
		}
		
		private void _MoveHere (ICmsObject container)
		{
			var pkg = new MovePackage (this.fClipboard.Package, container.Id);
			this.fPubSub.Publish (new MoveHere ()
			{
				Package = pkg,
			});
		}
		
		private void _Export (IEnumerable<ICmsObject> objs)
		{
			var pkgs = objs.Select (obj => new ExportPackage (obj));
			this.fPubSub.Publish (new Export (pkgs));
		}
		
		private void _Subscribe ()
		{
			this.fPubSub
				.Subscribe<ConnectorConfigured> (this._Handle)
				.Subscribe<ExecuteAction> (this._Handle)
				.Subscribe<ExecuteAction2> (this._Handle);
		}

		/// <summary>
		/// Returns the object itself when it is null, a folder, or there is no ParentId, and
		/// otherwise the object found by ParentId, which may be null. For example, a selected
		/// document with ParentId set to its folder yields that folder, so CreateDocument creates
		/// the new document in the folder.
		/// </summary>
		private ICmsObject _ToContainer (ExecuteAction e, ICmsObject obj)
		{
			if (obj == null || obj.IsFolder || e.ParentId == null)
			{
				return obj;
			}
			
			return this.fDepot.Find (e.ParentId, true);
		}

		private IPubSub fPubSub;
		private IXLogger fLogger;
		private IObjectDepot fDepot;
		private ICacheDepot fCache;
		private IClipboard fClipboard;
		/// <summary>
		/// Stays null until ConnectorConfigured arrives.
		/// </summary>
		private IEnumerable<Group> fLinkAttrNames;
	}
}
