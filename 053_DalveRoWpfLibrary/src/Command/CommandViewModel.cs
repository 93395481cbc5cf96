/*
 * Holds one menu command's state for binding: its key, text, icon, group and the ICommand that
 * runs it, plus the IsChecked and IsActive flags, which are set through the base's SetValue with
 * the property named by the expression. A provider flips IsActive through Activate and Deactivate
 * during a refresh and refills SubItems through RefreshSubItems. Each of these three returns the
 * same instance, so calls can be chained.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DalveRo.Library.Extension;
using DalveRo.Wpf.Library.Base;

namespace DalveRo.Wpf.Library.Command
{
    /// <summary>
    /// A command as a menu shows it: its action key, text, icon and sub-commands. Only active
    /// commands are offered.
    /// </summary>
    public interface ICommandViewModel
    {
        int ActionKey { get; }

        string Name { get; }

        BitmapImage Icon { get; }

        ICommand Command { get; }

        int GroupId { get; }

        /// <summary>
        /// A command the configuration added, not one of the product's own.
        /// </summary>
        bool Custom { get; }

        bool IsChecked { get; set; }

        bool IsActive { get; }

        ObservableCollection<ICommandViewModel> SubItems { get; }

        ICommandViewModel Activate();

        ICommandViewModel Deactivate();

        ICommandViewModel RefreshSubItems(IEnumerable<ICommandViewModel> subItems);
    }

    public class CommandViewModel : NotificationObject, ICommandViewModel
    {
        private readonly ObservableCollection<ICommandViewModel> fSubItems = new ObservableCollection<ICommandViewModel>();
        private bool fIsChecked;
        private bool fIsActive;

        /// <summary>
        /// Leaves ActionKey at zero, and its setter is private, so only the other constructor can
        /// give a command a key.
        /// </summary>
        public CommandViewModel()
        {
        }

        public CommandViewModel(int actionKey)
        {
            ActionKey = actionKey;
        }

        public int ActionKey { get; private set; }

        public string Name { get; set; }

        public BitmapImage Icon { get; set; }

        public ICommand Command { get; set; }

        public int GroupId { get; set; }

        public bool Custom { get; set; }

        public bool IsChecked
        {
            get { return fIsChecked; }
            set { SetValue(ref fIsChecked, value, () => IsChecked); }
        }

        public bool IsActive
        {
            get { return fIsActive; }
            // The setter is private, so within this class only Activate and Deactivate change the
            // flag.
            private set { SetValue(ref fIsActive, value, () => IsActive); }
        }

        /// <summary>
        /// Exposes the readonly field, so the collection object stays the same for the command's
        /// life and only its contents change; a menu bound to it keeps its binding across
        /// refreshes.
        /// </summary>
        public ObservableCollection<ICommandViewModel> SubItems
        {
            get { return fSubItems; }
        }

        public ICommandViewModel Activate()
        {
            IsActive = true;
            return this;
        }

        public ICommandViewModel Deactivate()
        {
            IsActive = false;
            return this;
        }

        /// <summary>
        /// Replaces the sub-commands with the given ones, read now.
        /// </summary>
        public ICommandViewModel RefreshSubItems(IEnumerable<ICommandViewModel> subItems)
        {
            // A null sequence throws from ToList before the current sub-commands are touched, and
            // a query over this command's own SubItems is fully read before the replace starts.
            fSubItems.ReplaceRange(subItems.ToList());
            return this;
        }
    }
}
