/*
 * Bindable view-model for one menu entry, holding its key, command, display state and optional
 * child entries. Each property setter stores through SetProperty and raises a change notification
 * only when SetProperty reports a change. Children are added through Add, which returns the parent
 * so a menu tree can be built fluently.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DalveRo.Kit.Wpf.Mvvm;


namespace DalveRo.DS.Common
{
    public class MenuItemModel : BindableBase
    {
        private BitmapImage fIcon;
        private bool fEnabled;
        private bool fChecked;
        private ObservableCollection<MenuItemModel> fItems;
        /// <summary>
        /// Name starts empty rather than null, and entries start visible but disabled and
        /// unchecked.
        /// </summary>
        private string fName = string.Empty;
        private bool fVisible = true;


        public MenuItemModel(string key, ICommand cmd)
        {
            Key = key;
            Command = cmd;
        }


        public BitmapImage Icon
        {
            get { return fIcon; }
            set
            {
                // The extra notification fires only when SetProperty returns true, so assigning
                // the same icon stays silent.
                if (SetProperty(ref fIcon, value))
                {
                    OnPropertyChanged(() => Icon);
                }
            }
        }
        public string Name
        {
            get { return fName; }
            set
            {
                if (SetProperty(ref fName, value))
                {
                    OnPropertyChanged(() => Name);
                }
            }
        }
        public bool IsVisible
        {
            get { return fVisible; }
            set
            {
                if (SetProperty(ref fVisible, value))
                {
                    OnPropertyChanged(() => IsVisible);
                }
            }
        }
        public bool IsEnabled
        {
            get { return fEnabled; }
            set
            {
                if (SetProperty(ref fEnabled, value))
                {
                    OnPropertyChanged(() => IsEnabled);
                }
            }
        }
        public bool IsChecked
        {
            get { return fChecked; }
            set
            {
                if (SetProperty(ref fChecked, value))
                {
                    OnPropertyChanged(() => IsChecked);
                }
            }
        }
        public ICommand Command { get; private set; }
        public string Key { get; private set; }
        /// <summary>
        /// Null until the first Add; check HasItems before enumerating.
        /// </summary>
        public ObservableCollection<MenuItemModel> Items { get { return fItems; } }
        /// <summary>
        /// False both when no collection exists and when it is empty.
        /// </summary>
        public bool HasItems { get { return (fItems != null) && (fItems.Count() > 0); } }
        public MenuItemModel Add(MenuItemModel mi)
        {
            // The collection is created lazily on first use.
            fItems = fItems ?? new ObservableCollection<MenuItemModel>();
            fItems.Add(mi);
            // Returning the parent means root.Add(a).Add(b) gives root two children.
            return this;
        }
    }
}
