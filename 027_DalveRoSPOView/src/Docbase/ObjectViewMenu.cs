/*
 * Builds the context menu for the selected objects from menus made once by a factory, one per
 * object base type plus a busy menu and a mixed menu. Update picks the busy menu while work is in
 * progress. Otherwise it keeps the shown menu and re-evaluates which entries are enabled for the
 * given actions, or swaps in the menu for a new base type, and then rebuilds the search plan
 * submenu. Remove hides entries permanently across the type menus. Every entry shares one command
 * that forwards its key, plus Ctrl state for search plans, to the handler given through
 * SetHandler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Models;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Search;

namespace DalveRo.SPO.View.Docbase
{
	/// <summary>
	/// fItems holds the very entry instances of the chosen template menu, so enabling or hiding
	/// them also changes the template.
	/// </summary>
	internal sealed class ObjectViewMenu : BindableBase, IPurgeable
    {
        #region Fields

	    // Menus:
	    private MenuItemCollection fBusyMenu;
	    private MenuItemCollection fGeneralMenu;
	    private MenuItemCollection fWebMenu;
	    private MenuItemCollection fListMenu;
	    private MenuItemCollection fDocLibMenu;
	    private MenuItemCollection fFolderMenu;
	    private MenuItemCollection fDocSetMenu;
	    private MenuItemCollection fDocumentMenu;
	    private MenuItemCollection fMixedMenu;

        // State:
        private Action<String> fHandle;
        private CmsType fBaseType;
        private Boolean fVisible;
        private Boolean fOpen;

        // View:
        private readonly MenuItemCollection fItems = new MenuItemCollection();

        #endregion
        #region Constructor

        public ObjectViewMenu(IObjectMenuFactory factory)
        {
            _Initialize(factory);
        }

        #endregion
        #region IPurgeable

        public void Purge()
        {
            this.Nullify();
        }

        #endregion
        #region Public Properties

        public Boolean IsVisible
        {
            get
            {
                return fVisible;
            }
            set
            {
                if (SetProperty(ref fVisible, value))
                {
                    OnPropertyChanged(nameof(IsVisible));
                }
            }
        }
        public Boolean IsOpen
        {
            get
            {
                return fOpen;
            }
            set
            {
                if (SetProperty(ref fOpen, value))
                {
                    OnPropertyChanged(nameof(IsOpen));
                }
            }
        }

        #endregion
        #region View

        public IEnumerable<MenuItemViewModel> Items
        {
            get
            {
                return fItems;
            }
        }
        public ICollectionView ActiveItems
        {
            get
            {
                // Each read wraps the active entries in a new view, so the result counts as a
                // snapshot of the current visibility.
                return fItems != null ? new ListCollectionViewEx(fItems.ActiveItems) : null;
            }
        }

        #endregion
        #region Public Methods

        public void SetHandler(Action<String> handle)
        {
            fHandle = handle;
        }

        #endregion
        #region Update

        /// <summary>
        /// Setting busy also resets fBaseType to Unknown, so the next non-busy call always rebuilds
        /// from a template rather than reusing the busy entries. The menu is updated in place only
        /// when the base type is unchanged and the menu is already shown.
        /// </summary>
        public void Update(CmsType baseType, IEnumerable<String> actions, Boolean busy, IEnumerable<IQueryPlan> plans)
        {
            if (busy)
            {
                _UpdateWithBusyMenu();
            }
            else
            {
                if (fBaseType == baseType && IsVisible)
                {
                    _Update(fItems, actions);
                }
                else
                {
                    _UpdateWithItemMenu(baseType, actions);
                }
            }

            _UpdateWith(plans);

            // The assignment is deliberate: visibility follows whether any active entry exists,
            // and ActiveItems is re-announced only when the menu ends up visible.
            if (IsVisible = !ActiveItems.IsEmpty) OnPropertyChanged(nameof(ActiveItems));
        }
        /// <summary>
        /// Works on the template menus, so hidden entries stay hidden each time a menu is rebuilt
        /// later. The busy and mixed menus are not touched.
        /// </summary>
        public void Remove(IEnumerable<String> actions)
        {
            new[] { fGeneralMenu, fWebMenu, fListMenu, fDocLibMenu, fFolderMenu, fDocSetMenu, fDocumentMenu }.ForEach (items =>
            {
                _Remove(items, actions);
            });
        }

        #endregion
        #region Initializing

	    private void _Initialize(IObjectMenuFactory factory)
	    {
	        var command = new DelegateCommand<String>(_Handle);

            fBusyMenu     = factory.CreateBusyMenu(command);
	        fGeneralMenu  = factory.CreateGeneralMenu(command);
	        fWebMenu      = factory.CreateWebMenu(command);
	        // Lists and web sites share one collection, so anything done to one menu shows in the
	        // other.
	        fListMenu     = fWebMenu;
	        fDocLibMenu   = factory.CreateDocLibMenu(command);
            fFolderMenu   = factory.CreateFolderMenu(command);
            fDocSetMenu   = factory.CreateDocSetMenu(command);
            fDocumentMenu = factory.CreateDocumentMenu(command);
	        fMixedMenu    = factory.CreateMixedMenu(command);
        }

        #endregion

        #region Update

        private void _UpdateWithBusyMenu()
        {
            fBaseType = CmsType.Unknown;
            fItems.ReplaceRange(fBusyMenu);
        }
        /// <summary>
        /// Base types with no case leave items null. The menu then ends up empty, and Update hides
        /// it.
        /// </summary>
        private void _UpdateWithItemMenu(CmsType baseType, IEnumerable<String> actions)
        {
            fBaseType = baseType;

            MenuItemCollection items = null;
            switch (baseType)
            {
                case CmsType.Unknown:
                {
                    items = fGeneralMenu;
                }
                break;
                case CmsType.WebSite:
                {
                    items = fWebMenu;
                }
                break;
                case CmsType.List:
                {
                    items = fListMenu;
                }
                break;
                case CmsType.DocumentLibrary:
                {
                    items = fDocLibMenu;
                }
                break;
                case CmsType.Folder:
                {
                    items = fFolderMenu;
                }
                break;
                case CmsType.DocumentSet:
                {
                    items = fDocSetMenu;
                }
                break;
                case CmsType.Document:
                {
                    items = fDocumentMenu;
                }
                break;
                case CmsType.Mixed:
                {
                    items = fMixedMenu;
                }
                break;
            }
            fItems.Clear();
            if (items != null)
            {
                // Enablement is set on the template before its entries are copied into fItems.
                _Update(items, actions);
                fItems.AddRange(items);
            }
        }
        private void _Update(ICollection<MenuItemViewModel> items, IEnumerable<String> actions)
        {
            items.ForEach(item =>
            {
                _Update(item, actions);
            });
        }
        /// <summary>
        /// Post-order recursion: children are evaluated first, and a submenu is enabled when at
        /// least one child is. A leaf is enabled only when its Key appears in actions. For example,
        /// actions {"Open"} enable "Open", disable "Delete", and leave their parent enabled.
        /// </summary>
        private void _Update(MenuItemViewModel item, IEnumerable<String> actions)
        {
            if (item == null) return;

            if (item.HasItems)
            {
                _Update(item.Items, actions);

                item.IsEnabled = item.Items.Any(mi => mi.IsEnabled);
            }
            else
            {
                var enabled = actions.FirstOrDefault(a=>a == item.Key) != null;

                item.IsEnabled = enabled;

            }
        }
        /// <summary>
        /// Only top-level entries are searched. With no plans the submenu is only disabled and its
        /// children are left in place. Otherwise it gets one child per plan, keyed "RunSearchPlan|"
        /// followed by the plan's file path.
        /// </summary>
        private void _UpdateWith(IEnumerable<IQueryPlan> plans)
        {
            var plansMenu = fItems.FirstOrDefault(item =>item?.Key == "RunSearchPlan");

            if (plansMenu == null) return;

            if (plans.IsEmpty())
            {
                plansMenu.IsEnabled = false;
                return;
            }
            plansMenu.IsEnabled = true;
            plansMenu.Items?.Clear();

            var command = new DelegateCommand<String>(_Handle);
            foreach (var plan in plans)
            {
                plansMenu.Add(new MenuItemViewModel($"RunSearchPlan|{plan.FilePath}", command)
                {
                    Name      = plan.Name.EscapeMenuItemName(),
                    IsEnabled = true
                });
            }
        }

        #endregion
        #region Remove

        private void _Remove(ICollection<MenuItemViewModel> items, IEnumerable<String> actions)
        {
            items.ForEach(item =>
            {
                _Remove(item, actions);
            });
        }
        /// <summary>
        /// A submenu stays visible while any child is visible. Leaves whose keys are not in actions
        /// keep their current visibility, so entries hidden earlier are never shown again here.
        /// </summary>
        private void _Remove(MenuItemViewModel item, IEnumerable<String> actions)
        {
            if (item == null) return;

            if (item.HasItems)
            {
                _Remove(item.Items, actions);

                item.IsVisible = item.Items.Any(mi => mi.IsVisible);
            }
            else if (actions.FirstOrDefault(a => a == item.Key) != null)
            {
                item.IsVisible = false;
            }
        }

        #endregion
        #region Event Handling

        /// <summary>
        /// Search plan keys get the left Ctrl state as of the click appended. "RunSearchPlan|p"
        /// becomes "RunSearchPlan|p|True" when Ctrl is held. Without a handler the action is
        /// dropped.
        /// </summary>
        private void _Handle(String action)
        {
            if (action.StartsWith("RunSearchPlan"))
            {
	            var control = Keyboard.IsKeyDown(Key.LeftCtrl);

	            action = string.Format("{0}|{1}", action, control);
            }
            fHandle?.Invoke(action);
        }

	    #endregion
    }
}
