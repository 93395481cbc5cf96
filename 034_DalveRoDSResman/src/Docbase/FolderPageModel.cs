using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Resman.Events;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Resman.Docbase
{
    /// <summary>
    /// View model of one folder page (a tab of the docbase page): the repository tree and the
    /// list of what is selected in it. A selected container is shown in the list; a selected
    /// document shows its folder with the document selected. In the one-pane layout the tree
    /// shows every item and there is no list pane. The tree's context menu is the page's.
    /// </summary>
    internal sealed class FolderPageModel : BindableBase, IPurgeable, IObjectTreeView, IContextAware
    {
        private IPubSub fPubSub;
        private ObjectTree fTree;
        private ObjectTreeMenu fMenu;
        private ObjectLists fLists;
        private ResmanConfig fConfig;

        public FolderPageModel(IPubSub pubsub, ObjectTree tree, ObjectMenu factory, ObjectTreeMenu menu, ObjectLists lists, string name)
        {
            fPubSub = pubsub;
            fTree = tree;
            fMenu = menu;
            fLists = lists;
            Name = name;
            // The menu gets the tree's action handler before any ActionsFetched can arrive.
            fMenu.Initialize(factory, action => fTree.Execute(action));
            fLists.Initialize(name);
            fPubSub.Subscribe<ItemChanged>(_Handle)
                .Subscribe<ActionsFetched>(_Handle);
        }

        public void Purge()
        {
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }
            fTree?.Purge();
            fLists?.Purge();
            fTree = null;
            fLists = null;
        }

        public string Name { get; }

        public ObjectTree Tree => fTree;

        public ObjectLists Lists => fLists;

        public object Menu => fMenu;

        /// <summary>
        /// The tree's item asks for its actions; the reply comes back under the tree's Id.
        /// </summary>
        public void PreviewContext(object context)
        {
            (context as ObjectItem)?.RefreshMenu();
        }

        public string SelectedFolderPath => fTree.SelectedFolderPath;

        /// <summary>
        /// Pages made before ConnectorConfigured get no config and keep the two-pane layout.
        /// </summary>
        public void SetUp(ResmanConfig config)
        {
            fConfig = config;
            fTree.Mode = IsOnePane ? ObjectTreeMode.AllItems : ObjectTreeMode.ContainerOnly;
            OnPropertyChanged(() => IsOnePane);
        }

        public bool IsOnePane => fConfig?.IsOnePane ?? false;

        public IDragSource DragSource => fLists.Current;

        /// <summary>
        /// A container opens or closes; a document gets the list's default action (edit or view).
        /// </summary>
        public void DefaultAction(object item)
        {
            var objectItem = item as ObjectItem;
            if (objectItem == null)
            {
                return;
            }
            if (objectItem.IsContainer)
            {
                objectItem.IsExpanded = !objectItem.IsExpanded;
                return;
            }
            var list = fLists.Current;
            list.Select(new[] { objectItem });
            list.DefaultAction(objectItem);
        }

        private void _Handle(ActionsFetched e)
        {
            if (e.Trigger == fTree.Id)
            {
                fMenu.Update(e.BaseType, e.Actions, e.IsBusy);
            }
        }

        private void _Handle(ItemChanged e)
        {
            if (e.Trigger != fTree.Id)
            {
                return;
            }
            var item = e.Item;
            if (item.IsContainer)
            {
                fLists.Set(item);
                return;
            }
            fLists.Set(item.Parent);
            fPubSub.Publish(new ItemSelected { Trigger = e.Trigger, Item = item });
        }
    }
}
