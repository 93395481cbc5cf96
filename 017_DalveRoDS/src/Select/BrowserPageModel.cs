/*
 * Drives a browse-and-select page made of a tree view and a list view, and forwards work to their
 * view models. Callers run Initialize with an id, a title and callbacks. The title keys a static
 * map of tree states, so a page with the same title reopens its tree as it was when ActionDone was
 * last handled. Search settings become FastSearch or RequestAdvSearch messages on the bus.
 * SelectionChanged updates Selection, and ActionDone saves the tree state and publishes
 * RequestClose. Purge releases the bus and both child view models.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Select.Commands;
using DalveRo.DS.Select.Events;

namespace DalveRo.DS.Select
{
	internal sealed class BrowserPageModel : DalveRo.Kit.Wpf.Mvvm.BindableBase, IPurgeable
	{
		public BrowserPageModel(IPubSub pubsub, INls nls, IView<TreePageModel> tree, IView<ListPageModel> list)
		{
			fPubSub = pubsub;
			fTree = tree;
			fList = list;

			_Initialize(nls);
			_Subscribe();
		}

		public void Purge()
		{
			if (fPubSub != null)
			{
				fPubSub.Purge();
				fPubSub = null;
			}

			if (fTree != null)
			{
				fTree.ViewModel.Purge();
				fTree = null;
			}

			if (fList != null)
			{
				fList.ViewModel.Purge();
				fList = null;
			}
		}

		public object Nls { get; private set; }

		private IPubSub fPubSub;
		private IView<TreePageModel> fTree;
		private IView<ListPageModel> fList;

		#region Properties

		public bool BrowseOnly
		{
			get
			{
				return fBrowseOnly;
			}
			set
			{
				if (SetProperty(ref fBrowseOnly, value, "BrowseOnly"))
				{
					OnPropertyChanged(() => BrowseOnly);
				}
			}
		}
		//---------------------------------------------
		public bool SelectFolder
		{
			get
			{
				return fSelectFolder;
			}
			set
			{
				if (SetProperty(ref fSelectFolder, value, "SelectFolder"))
				{
					// The list view model gets every change too, so its SelectFolder always
					// matches this one.
					fList.ViewModel.SelectFolder = value;
					OnPropertyChanged(() => SelectFolder);
				}
			}
		}
		//---------------------------------------------
		public string SearchText
		{
			get
			{
				return fSearchText;
			}
			set
			{
				if (SetProperty(ref fSearchText, value, "SearchText"))
				{
					OnPropertyChanged(() => SearchText);
				}
			}
		}
		//---------------------------------------------
		public bool SearchName
		{
			get
			{
				return fSearchName;
			}
			set
			{
				if (SetProperty(ref fSearchName, value, "SearchName"))
				{
					OnPropertyChanged(() => SearchName);
				}
			}
		}
		//---------------------------------------------
		public bool FromHere
		{
			get
			{
				return fFromHere;
			}
			set
			{
				if (SetProperty(ref fFromHere, value, "FromHere"))
				{
					OnPropertyChanged(() => FromHere);
				}
			}
		}
		//---------------------------------------------
		public object TreePage
		{
			// Returns the view itself, not its view model, so the page can host it directly.
			get { return fTree; }
		}
		//---------------------------------------------
		public object ListPage
		{
			get { return fList; }
		}
		//---------------------------------------------
		public string Selection
		{
			get
			{
				return fSelection;
			}
			set
			{
				if (SetProperty(ref fSelection, value, "Selection"))
				{
					OnPropertyChanged(() => Selection);
				}
			}
		}
		//---------------------------------------------
		public ICommand SearchCommand { get; private set; }
		public ICommand GotoSearchCommand { get; private set; }
		public ICommand GotoResultsCommand { get; private set; }
		public ICommand CloseCommand { get; private set; }

		#endregion

		public void Initialize(string id, string title, IEnumerable<Field> fields, Action<Selection> select,
			Action<Selection> edit = null, Action<Selection> view = null)
		{
			// The title, not the id, keys the saved tree state. It must not be null, because
			// Dictionary.TryGetValue in _FindState throws on a null key.
			fStateKey = title;
			var state = _FindState();

			// state is null when no page with this title has saved one yet.
			_TreePageModel.Initialize(id, state);
			_ListPageModel.Initialize(id, fields, select, edit, view);
		}

		public void RequestAdvSearch()
		{
			// Unlike _Search, this passes FromHere and the selected folder path separately, and it
			// publishes even when the text is empty.
			fPubSub.Publish(new RequestAdvSearch
			{
				Text = fSearchText,
				FromHere = fFromHere,
				Where = _TreePageModel.SelectedFolderPath
			});
		}

		#region Commands

		private void _Search()
		{
			// Nothing is published unless the search text HasValue.
			if (!fSearchText.HasValue())
			{
				return;
			}

			fPubSub.Publish(new FastSearch
			{
				Text = fSearchText,
				SearchName = fSearchName,
				Where = _Where
			});
		}

		private void _GotoResults()
		{
			fPubSub.Publish(new GotoResults());
		}

		private void _Close()
		{
			fPubSub.Publish(new RequestClose());
		}

		#endregion

		#region Event Handling

		private void _Handle(SelectionChanged e)
		{
			// A null selection is shown as an empty string.
			Selection = e.Value ?? string.Empty;
		}

		private void _Handle(ActionDone e)
		{
			// Without a key there is nowhere to save the state, but the page still closes.
			if (fStateKey.HasValue())
			{
				Language.NoThrow(() =>
				{
					// Overwrites any state saved earlier under the same title; the write runs
					// inside Language.NoThrow.
					States[fStateKey] = _TreePageModel.State;
				}, null);
			}

			_Close();
		}

		#endregion

		#region Common

		private TreePageModel _TreePageModel
		{
			get
			{
				return fTree.ViewModel;
			}
		}

		private ListPageModel _ListPageModel
		{
			get
			{
				return fList.ViewModel;
			}
		}

		private string _Where
		{
			get
			{
				// With FromHere off the search gets no folder limit (null); with it on, the tree's
				// selected folder path is used.
				if (!FromHere)
				{
					return null;
				}

				return _TreePageModel.SelectedFolderPath;
			}
		}

		#endregion

		#region Initialize

		private void _Initialize(INls nls)
		{
			// Both options start on, so by default SearchName is sent as true and searches are
			// scoped to the folder selected in the tree.
			SearchName = true;
			FromHere = true;

			_InitializeNls(nls);
			_InitializeCommands();
		}

		private void _InitializeNls(INls nls)
		{
			var get = _T(nls);

			// An anonymous object whose properties the view binds to by name; each value is looked
			// up through _T.
			Nls = new
			{
				SearchHint = get("SearchHint"),
				btnSearchTT = get("btnSearchTT"),
				chkSearchName = get("chkSearchName"),
				chkFromHere = get("chkFromHere"),
				btnGotoSearchTT = get("btnGotoSearchTT"),
				btnGotoResultsTT = get("btnGotoResultsTT"),
				btnEdit = get("btnEdit"),
				btnView = get("btnView"),
				btnSelect = get("btnSelect"),
				btnClose = get("btnClose")
			};
		}

		private void _InitializeCommands()
		{
			SearchCommand = new DelegateCommand(_Search);
			GotoSearchCommand = new DelegateCommand(RequestAdvSearch);
			GotoResultsCommand = new DelegateCommand(_GotoResults);
			CloseCommand = new DelegateCommand(_Close);
		}

		private Func<string, string> _T(INls nls)
		{
			// Keys are prefixed, so get("btnClose") reads nls["Select_btnClose"].
			return name => nls["Select_" + name];
		}

		#endregion

		#region Boilerplate

		private void _Subscribe()
		{
			fPubSub.Subscribe<SelectionChanged>(_Handle)
				.Subscribe<ActionDone>(_Handle);
		}

		private ObjectTreeState _FindState()
		{
			ObjectTreeState state = null;
			// On a miss TryGetValue leaves state null, which Initialize passes on to the tree
			// model.
			States.TryGetValue(fStateKey, out state);

			return state;
		}

		private string fStateKey;

		#endregion

		#region Search

		private string fSearchText;
		private bool fSearchName;
		private bool fFromHere;

		#endregion

		private bool fBrowseOnly;
		private bool fSelectFolder;
		private string fSelection;

		// Keep track of the objects state in the tree
		// This is most important for remembering the user open states for child selection scenarios
		private static Dictionary<string, ObjectTreeState> States = new Dictionary<string, ObjectTreeState>();
	}
}
