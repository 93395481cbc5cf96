using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DalveRo.Kit.Wpf.Mvvm
{
    /// <summary>
    /// Menu entries in order; a null entry stands for a separator. The fluent members return the
    /// collection so menus can be built in one expression.
    /// </summary>
    public class MenuItemCollection : ObservableCollection<MenuItemViewModel>
    {
        public MenuItemCollection()
        {
        }

        public MenuItemCollection(params MenuItemViewModel[] items) : base(items)
        {
        }

        /// <summary>
        /// Appends the entries of another collection (not a submenu). A bare null in a collection
        /// initializer binds here and is kept as a separator.
        /// </summary>
        public MenuItemCollection Add(MenuItemCollection items)
        {
            if (items == null)
            {
                return Separator();
            }
            foreach (var item in items)
            {
                Add(item);
            }
            return this;
        }

        public MenuItemCollection AddItem(MenuItemViewModel item)
        {
            Add(item);
            return this;
        }

        public MenuItemCollection Separator()
        {
            Add(null);
            return this;
        }

        /// <summary>
        /// Enables every entry, submenus included.
        /// </summary>
        public void Enable()
        {
            foreach (var item in this.Where(item => item != null))
            {
                item.IsEnabled = true;
                item.Items?.Enable();
            }
        }

        /// <summary>
        /// The visible entries, with no separator at either end or two in a row.
        /// </summary>
        public IList ActiveItems
        {
            get
            {
                var list = new List<MenuItemViewModel>();
                foreach (var item in this.Where(item => item == null || item.IsVisible))
                {
                    if (item == null && (list.Count == 0 || list[list.Count - 1] == null))
                    {
                        continue;
                    }
                    list.Add(item);
                }
                if (list.Count > 0 && list[list.Count - 1] == null)
                {
                    list.RemoveAt(list.Count - 1);
                }
                return list;
            }
        }
    }
}
