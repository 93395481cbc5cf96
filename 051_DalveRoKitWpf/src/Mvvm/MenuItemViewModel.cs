using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace DalveRo.Kit.Wpf.Mvvm
{
    /// <summary>
    /// Bindable menu entry. The key is the command parameter; Key gives it as text for lookups.
    /// The child list is only created by the first Add, so Items is null for a leaf.
    /// </summary>
    public class MenuItemViewModel : BindableBase
    {
        public MenuItemViewModel(object key, ICommand cmd)
        {
            CommandParameter = key;
            Command = cmd;
        }

        public BitmapImage Icon
        {
            get { return fIcon; }
            set { SetProperty(ref fIcon, value); }
        }

        public string Name
        {
            get { return fName; }
            set { SetProperty(ref fName, value); }
        }

        public bool IsVisible
        {
            get { return fVisible; }
            set { SetProperty(ref fVisible, value); }
        }

        public bool IsEnabled
        {
            get { return fEnabled; }
            set { SetProperty(ref fEnabled, value); }
        }

        public bool IsChecked
        {
            get { return fChecked; }
            set { SetProperty(ref fChecked, value); }
        }

        public ICommand Command { get; }

        public object CommandParameter { get; }

        public string Key => CommandParameter as string ?? CommandParameter?.ToString();

        public MenuItemCollection Items { get; private set; }

        public bool HasItems => Items != null && Items.Count > 0;

        /// <summary>
        /// Returns the parent, so several Adds chain into one submenu.
        /// </summary>
        public MenuItemViewModel Add(MenuItemViewModel item)
        {
            Items = Items ?? new MenuItemCollection();
            Items.Add(item);
            OnPropertyChanged(nameof(HasItems));
            return this;
        }

        private BitmapImage fIcon;
        private string fName = string.Empty;
        private bool fVisible = true;
        private bool fEnabled;
        private bool fChecked;
    }
}
