/*
 * View model for a page where the user builds a list of source folder paths from a folder tree.
 * Include adds the tree's selected folder, Exclude removes the selected entry, and OK or Cancel
 * publishes a SourcesUpdated event, which carries the list only on OK. Initialize(id, title) looks
 * up saved tree state by title in a dictionary shared by every instance and passes it to the tree
 * model. Initialize(sources) seeds the list. Purge releases the pub-sub and the tree model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.DS.Explore.Events;
using DalveRo.DS.Select;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Explore
{
    internal sealed class BrowserPageModel : BindableBase, IPurgeable
    {
        private IPubSub fPubSub;

        private IView<TreePageModel> fTree;

        private ObservableCollection<string> fSources;
        private string fSelectedSource;

        private string fStateKey;
        /// <summary>
        /// Static, so all pages share it; entries are read by title in _FindState.
        /// </summary>
        private static Dictionary<string, ObjectTreeState> States = new Dictionary<string, ObjectTreeState>();

        public BrowserPageModel(IPubSub pubsub, INls nls, IView<TreePageModel> tree)
        {
            fPubSub = pubsub;
            fTree = tree;
            fSources = new ObservableCollection<string>();

            _Initialize(nls);
        }

        public void Purge()
        {
            // The null checks make a second Purge call do nothing.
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
        }

        public object Nls { get; private set; }

        public object TreePage
        {
            get
            {
                return fTree;
            }
        }

        public ICollectionView Sources
        {
            get
            {
                ICollectionView p = new CollectionViewSource()
                {
                    Source = fSources
                }
                .View;

                // A default SortDescription has no property name, so items are compared by
                // themselves, in ascending order.
                p.SortDescriptions.Add(new SortDescription());

                return p;
            }
        }

        public string SelectedSource
        {
            get
            {
                return fSelectedSource;
            }
            set
            {
                // SetProperty returns true only when the value actually changes, so the extra
                // notification fires only then.
                if (SetProperty(ref fSelectedSource, value))
                {
                    OnPropertyChanged(() => SelectedSource);
                }
            }
        }

        public bool IsOK
        {
            get
            {
                return !fSources.IsEmpty();
            }
        }

        public ICommand IncludeCommand
        {
            get; private set;
        }

        public ICommand ExcludeCommand
        {
            get; private set;
        }

        public ICommand OKCommand
        {
            get; private set;
        }

        public ICommand CancelCommand
        {
            get; private set;
        }

        public void Initialize(string id, string title)
        {
            fStateKey = title;

            ObjectTreeState state = _FindState();

            _TreePageModel.Initialize(id, state);
        }

        public void Initialize(IEnumerable<string> sources)
        {
            // Replaces the whole contents and makes the first item current; IsOK is raised because
            // the count may have gone to or from zero.
            fSources.ReplaceRange(sources);
            Sources.MoveCurrentToFirst();

            OnPropertyChanged(() => IsOK);
        }

        private void _Include()
        {
            string path = _TreePageModel.SelectedFolderPath;

            // Keeps paths unique; if the path is already listed, it only becomes selected.
            if (!fSources.Contains(path))
            {

                fSources.Add(path);
            }

            SelectedSource = path;
            OnPropertyChanged(() => IsOK);
        }

        private void _Exclude()
        {
            // Moves the current item to a neighbour before removal. With [a, b, c] and c selected,
            // moving next fails, so b becomes current and then c is removed.
            if (!Sources.MoveCurrentToNext())
            {
                Sources.MoveCurrentToPrevious();
            }

            fSources.Remove(SelectedSource);

            OnPropertyChanged(() => IsOK);
        }

        private void _OK()
        {
            fPubSub.Publish(new SourcesUpdated()
            {
                Sources = fSources
            });
        }

        private void _Cancel()
        {
            // Sources is left unset, which is all that sets this apart from the OK event.
            fPubSub.Publish(new SourcesUpdated());
        }

        private TreePageModel _TreePageModel
        {
            get
            {
                return fTree.ViewModel;
            }
        }

        private void _Initialize(INls nls)
        {
            _InitializeNls(nls);
            _InitializeCommands();
        }

        private void _InitializeNls(INls nls)
        {
            Func<string, string> _t = _T(nls);

            // Anonymous object whose property names the view binds to.
            Nls = new
            {
                Source = _t("lblSource"),
                Included = _t("lblIncluded"),
                IncludeTT = _t("btnIncludeTT"),
                ExcludeTT = _t("btnExcludeTT"),
                OK = _t("btnOK"),
                Cancel = _t("btnCancel")
            };
        }

        private void _InitializeCommands()
        {
            IncludeCommand = new DelegateCommand(_Include);
            ExcludeCommand = new DelegateCommand(_Exclude);
            OKCommand = new DelegateCommand(_OK);
            CancelCommand = new DelegateCommand(_Cancel);
        }

        private Func<string, string> _T(INls nls)
        {
            // For example, "lblSource" is looked up as "Explore_lblSource".
            return (name) => nls["Explore_" + name];
        }

        private ObjectTreeState _FindState()
        {
            ObjectTreeState state = null;
            // TryGetValue leaves state null when the title has no entry; a null key throws
            // ArgumentNullException.
            States.TryGetValue(fStateKey, out state);
            return state;
        }
    }
}
