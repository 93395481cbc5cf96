/*
 * Backs a page where templates are arranged into named groups of items. Templates come in through
 * Initialize or UpdateRemoteTemplates, which group them by each template's Group value. They also
 * arrive as a TemplatesCreated message after _AddFiles publishes the browser sub-page's selected
 * documents as a CreateTemplates request. The view's commands reorder, remove, copy, cut and paste
 * items between groups through a private clipboard. Save commits every group and publishes all
 * items' templates in one SaveTemplates message. Selection helpers move the TemplateGroups view's
 * current item and then copy it into SelectedGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using DalveRo.Asset;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;

using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Template;
using DalveRo.SPO.View.Browser;
using DalveRo.SPO.View.Docbase;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.WorkSet;

namespace DalveRo.SPO.App.View.Create {
	/* 
	 * Templates page model
	 */
	sealed class TemplatesPageModel : BindableBase, IPurgeable {
		
		private IPubSub fPubSub;
		private IImages fImages;
		private IBrowserViewModel fBrowserPage;
		
		private CmsSite fSite;
		private ObservableCollection<TemplateGroup> fTemplateGroups = new ObservableCollection<TemplateGroup>();
		private TemplateGroup fSelectedGroup;
		/// <summary>
		/// Passed as the first argument of both messages this model publishes, CreateTemplates and
		/// SaveTemplates.
		/// </summary>
		private readonly string fId = "TemplatesPageModel".Id();
		
		public TemplatesPageModel(IPubSub pubsub, IImages images, IBrowserViewModel browserPage, INls nls) {
			fPubSub = pubsub;
			fImages = images;
			fBrowserPage = browserPage;
			
			Nls = nls.Create("Create");

			// Wraps fTemplateGroups, so adds and removes on that collection show through this
			// view; its current position is what the selection helpers read and move.
			TemplateGroups = new ListCollectionViewEx(fTemplateGroups);

			_ConfigureBrowser();
			_Subscribe();
		}


		/*
		 * Purge all
		 */
		public void Purge() {
			fPubSub?.Purge();
			fBrowserPage?.Purge();
			fTemplateGroups?.ForEach(g => {
				g.Purge();
			});
			
			NotifyView = null;
			
			this.Nullify();
		}
		
		
		/*
		 * Localize resource
		 */
		public object Nls {
			get;
		}


		/*
		 * Sub page
		 */
		public object BrowserPage {
			get { return fBrowserPage; }
		}
		
		
		/*
		 * Template data
		 */
		public ICollectionView TemplateGroups {
			get;
		}
		
		public TemplateGroup SelectedGroup {
			get { return fSelectedGroup; }
			set {
				if (SetProperty(ref fSelectedGroup, value)) {
					OnPropertyChanged("SelectedGroup");
				}
			}
		}
		

		/*
		 * Clients
		 */
		public Action<object> NotifyView { get; set; }
		
		
		/*
		 * Command
		 */
		public ICommand AddGroupCommand {
			get { return new DelegateCommand(_AddGroup); }
		}
		
		public ICommand RemoveGroupCommand {
			get { return new DelegateCommand(_RemoveGroup); }
		}
		
		public ICommand AddFilesCommand {
			get { return new DelegateCommand(_AddFiles); }
		}
		
		public ICommand RemoveFilesCommand {
			get { return new DelegateCommand(_RemoveFiles); }
		}
		
		public ICommand CopyFilesCommand {
			get { return new DelegateCommand(_CopyFiles); }
		}
		
		public ICommand CutFilesCommand {
			get { return new DelegateCommand(_CutFiles); }
		}
		
		public ICommand PasteFilesCommand {
			get { return new DelegateCommand(_PasteFiles); }
		}
		
		public ICommand ClearClipboardCommand {
			get { return new DelegateCommand(_ClearClipboard); }
		}

		public ICommand MoveUpGroupCommand {
			get { return new DelegateCommand(_MoveUpGroup); }
		}
		
		public ICommand MoveDownGroupCommand {
			get { return new DelegateCommand(_MoveDownGroup); }
		}

		public ICommand MoveUpFileCommand {
			get { return new DelegateCommand(_MoveUpFile); }
		}
		
		public ICommand MoveDownFileCommand {
			get { return new DelegateCommand(_MoveDownFile); }
		}
		
		public ICommand SaveCommand {
			get { return new DelegateCommand(_Save); }
		}

		public ICommand DoneCommand {
			get;
			private set;
		}
		
		/// <summary>
		/// DoneCommand stays null until this overload has been called.
		/// </summary>
		public void Initialize(Action done) {
			DoneCommand = new DelegateCommand(done);
		}
		
		
		/*
		 * Initialize page with sets of templates
		 */
		public void Initialize(CmsSite site, IEnumerable<ITemplate> templates) {
			// A null site keeps the stored one, which is why UpdateRemoteTemplates can simply pass
			// fSite back in.
			if (site != null) {
				fSite = site;
			}

			// With no templates the existing groups are left untouched; only an empty page gets
			// one fresh group, and ResetSelection is skipped.
			if (templates.IsEmpty()) {
				if (fTemplateGroups.Count == 0) {
					_AddGroup();
				}
				return;
			}

			var groups = _CreateTemplateGroups(templates);
			
			// Groups are replaced wholesale, so any previous selection is lost and ResetSelection
			// picks the first group.
			fTemplateGroups.ReplaceRange(groups);
			
			ResetSelection();
		}

		public void LoadRepository(RootWebEntryLoaded e) {
			// Sent instruction to sub-page
			fBrowserPage.Dispatch(e);
		}
		
		public void UpdateRemoteTemplates(IEnumerable<ITemplate> remotes) {
			// Example: position 2 before the reload but only two groups after it, so index 2 is
			// out of range and the current item stays wherever Initialize left it. With three or
			// more groups, the old position is restored.
			var position = this.TemplateGroups.CurrentPosition;

			Initialize(fSite, remotes);

			if (position < fTemplateGroups.Count) {
				this.TemplateGroups.MoveCurrentToPosition(position);
			}

			this.SelectedGroup = this.TemplateGroups.CurrentItem as TemplateGroup;
		}
		
		
		/*
		 * Add new group
		 */
		void _AddGroup() {
			var group = new TemplateGroup(_CreateGroupName(), GroupIcon, null);
			fTemplateGroups.Add(group);
			
			SelectedGroup = group;
		}
		

		/*
		 * Remove currently selected group
		 */
		void _RemoveGroup() {
			// After the removal, the group that followed moves into the same position. If the
			// removed group was the last one, e.g. index 2 of three, the position is past the end,
			// CurrentItem is null, and selection falls back to the new last group.
			var position = TemplateGroups.CurrentPosition;
			fTemplateGroups.Remove(SelectedGroup);
			
			TemplateGroups.MoveCurrentToPosition(position);
			SelectedGroup = TemplateGroups.CurrentItem as TemplateGroup;
			
			if (TemplateGroups.CurrentItem == null) {
				TemplateGroups.MoveCurrentToLast();
			}
			
			SelectedGroup = TemplateGroups.CurrentItem as TemplateGroup;
		}
		
		
		/*
		 * Request templates for the documents selected in browser page
		 */
        void _AddFiles() {
			// Nothing is added here; the created templates come back as TemplatesCreated and are
			// placed by _Handle.
			var paths = fBrowserPage.SelectedDocuments;
			if (paths != null) {
				fPubSub.Publish(new CreateTemplates(fId, fSite, paths));
			}
        }
		
		
		/*
		 * Remove all seleced templates from the group
		 */
		void _RemoveFiles() {
			SelectedGroup?.RemoveSelected();
		}
		
		
		/*
		 * Copy templates
		 */
		void _CopyFiles() {
			_SetupClipboard();

			if (fClipboard != null) {
				fClipboard.IsCut = false;
			}
		}
		
		
		/*
		 * Cut templates
		 */
		void _CutFiles() {
			_SetupClipboard();

			if (fClipboard != null) {
				fClipboard.IsCut = true;
			}
		}
		
		/*
		 * Paste templates in clip board
		 */
		void _PasteFiles() {
			// Pasting into the group the items came from does nothing. A cut moves the same item
			// objects and empties the clipboard, while a copy adds clones each time, so one copy
			// can be pasted into several groups.
			if (fClipboard == null || fSelectedGroup == fClipboard.Group) {
				return;
			}
			
			if (fClipboard.IsCut) {
				fSelectedGroup?.Add(fClipboard.Items);
				fClipboard.Group.Remove(fClipboard.Items);
				
				_ClearClipboard();
				
			} else {
				var items = fClipboard.CopyItems();
				if (items != null) {
					fSelectedGroup?.Add(items);
				}
			}
		}
		
		
		/*
		 * Clear all item from clipboard
		 */
		void _ClearClipboard() {
			// Clears the items' cut marks before the clipboard is dropped.
			fClipboard?.Reset();
			fClipboard = null;
		}
		
		
		/*
		 * Move group position upwards
		 */
		void _MoveUpGroup() {
			// The index returned by MoveUp is handed to the view callback, if one is set.
			var position = fTemplateGroups.MoveUp(g => g == fSelectedGroup);
			NotifyView?.Invoke(position);
		}
		
		/*
		 * Move group position downwards
		 */
		void _MoveDownGroup() {
			var position = fTemplateGroups.MoveDown(g => g == fSelectedGroup);
			NotifyView?.Invoke(position);
		}

		/*
		 * Move item position upwards
		 */
		void _MoveUpFile() {
			var position = fSelectedGroup?.MoveUpSelectedItem();
			NotifyView?.Invoke(position);
		}
		
		/*
		 * Move item position downwards
		 */
		void _MoveDownFile() {
			var position = fSelectedGroup?.MoveDownSelectedItem();
			NotifyView?.Invoke(position);
		}
		
		/*
		 * Save template settings
		 */
		void _Save() {
			// Every group is committed before its items are read; templates are then collected
			// group by group in list order.
			fTemplateGroups.ForEach(g => {
				g.Commit();
			});
			
			var templates = fTemplateGroups.Select(g => g.Items).Flatten().ToArray().Select(item => item.Template).ToArray();
			fPubSub.Publish(new SaveTemplates(fId, fSite) { RemoteTemplates = templates });
		}
		

		#region "Message subscribers"
		
		void _Subscribe() {
			fPubSub.Subscribe<TemplatesCreated>(_Handle);
		}

		/// <summary>
		/// Empty results change nothing; otherwise a group is made available before the items are
		/// added.
		/// </summary>
		void _Handle(TemplatesCreated e) {
			// create template items
			var items = _CreateTemplateItems(e.Templates);
			if (!items.IsEmpty()) {
				_EnsureGroup();
				_Add(items);
			}
		}

		#endregion

		
		void _ConfigureBrowser() {
			var setting = new ObjectViewSetting {
				Feature = ObjectViewFeature.TreeWithSearch,
				SyncMode = ObjectViewSyncMode.Manual,
				TreeItemMode = ObjectViewItemMode.Container,
				ListSelectMode = ObjectViewSelectMode.Multiple,
				ReadOnly = true, NameOnly = true,
			};

			fBrowserPage.Configure(setting, "TemplatesPageModel");
		}
		

		// getter/setter

		IEnumerable<TemplateItem> SelectedItems {
			// Never null; yields an empty array when no group is selected.
			get { return fSelectedGroup?.SelectedItems ?? Array.Empty<TemplateItem>(); }
		}


		/*
		 * reset selection to first item
		 */
		public void ResetSelection() {
			TemplateGroups.MoveCurrentToFirst();
			SelectedGroup = TemplateGroups.CurrentItem as TemplateGroup;
		}
		
		
		/*
		 * Ensure at least one group exits
		 */
		void _EnsureGroup() {
			// Falls back first to the first existing group, and adds a new group only when the
			// list is empty.
			if (SelectedGroup == null) {
				ResetSelection();

				if (SelectedGroup == null) {
					_AddGroup();
				}
			}
		}
		
		/*
		 * Add items to the current selected group
		 */
		void _Add(IEnumerable<TemplateItem> items) {
			// Clears the selection on existing items and marks only the newly added ones as
			// selected.
			SelectedGroup.Items.ForEach(item => {
				item.IsSelected = false;
			});

			items.ForEach(item => {
				item.IsSelected = true;
			});

			SelectedGroup.Add(items);
		}
		
		
		#region "Clip board"
		
		/*
		 * Clip board
		 */
		class Clipboard {
			private bool fCut;
			
			public TemplateGroup Group { get; set; }
			public IEnumerable<TemplateItem> Items { get; set; }
			
			public IEnumerable<TemplateItem> CopyItems() {
				return Items?.Select(item => item.Clone()).ToArray();
			}
			
			/// <summary>
			/// Setting the flag also copies it onto every clipboard item, so cut items carry the
			/// mark until Reset or a paste.
			/// </summary>
			public bool IsCut {
				get {
					return fCut;
				}
				set {
					fCut = value;
					Items?.ForEach(item => {
						item.IsCut = fCut;
					});
				}		
			}
			
			public void Reset() {
				Items?.ForEach(item => {
					item.IsCut = false;
				});
			}
		}
		
		Clipboard fClipboard;
		
		void _SetupClipboard() {
			// Copying or cutting with nothing selected discards any earlier clipboard content
			// instead of keeping it.
			var items = fSelectedGroup?.SelectedItems;
			if (items.IsEmpty()) {
				fClipboard = null;
				return;
			}

			fClipboard = new Clipboard {
				Group = fSelectedGroup,
				Items = items
			};
		}

		#endregion

		
		/*
		 * Create a group with unique name
		 */
		string _CreateGroupName() {
			// The first suffix tried is 2, never 1. Example: with X and X (2) already present, the
			// loop rejects X, then X (2), and returns X (3).
			string name = ((dynamic)Nls).NewGroup;
			var pattern = name + " ({0})";
			var n = 1;
			
			while (fTemplateGroups.FirstOrDefault(g => g.Name == name) != null) {
				name = string.Format(pattern, ++n);
			}
			
			return name;
		}
		
		
		/*
		 * Create template groups from templates
		 */
		IEnumerable<TemplateGroup> _CreateTemplateGroups(IEnumerable<ITemplate> templates) {
			// LINQ GroupBy keeps groups in the order their Group value first appears and keeps
			// input order within each group, so saved order round-trips.
			return 
				templates
					.GroupBy(tmpl => tmpl.Group, tmpl => tmpl)
					.Select(g => new { Name = g.Key, Templates = _CreateTemplateItems(g.ToArray()) })
					.Select(g => new TemplateGroup(g.Name, GroupIcon, g.Templates))
					.ToArray();
		}
		
		/*
		 * Create template items from templates
		 */
		IEnumerable<TemplateItem> _CreateTemplateItems(IEnumerable<ITemplate> templates) {
			
			return templates == null ? 
				Array.Empty<TemplateItem>() :
				templates
					.Select(tmpl => new TemplateItem(tmpl, _CreateIcon(tmpl)))
					.ToArray();
		}
		
		BitmapImage _CreateIcon(ITemplate tmpl) {
			// Uses the generic file icon when the template's Format has no entry.
			return fImages.File[tmpl.Format] ?? fImages.App[Assets.File];
		}

	
		/* icon */
		BitmapImage GroupIcon {
			// A new lookup runs on each read; every group gets the same folder image.
			get { return fImages.App[Assets.DocFolder]; }
		}
	}
}
