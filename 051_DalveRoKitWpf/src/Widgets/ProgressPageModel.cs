using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.Kit.Wpf.Widgets
{
    /// <summary>
    /// Progress page of a task pane: the message lines of the running work, errors among them,
    /// and a cancel button while the work is cancellable.
    /// </summary>
    public class ProgressPageModel : BindableBase, IPurgeable
    {
        public dynamic Nls { get; private set; }

        public ObservableCollection<OutputLine> Messages { get; } = new ObservableCollection<OutputLine>();

        public bool Cancellable
        {
            get { return fCancellable; }
            set { SetProperty(ref fCancellable, value); }
        }

        public ICommand CancelCommand => new DelegateCommand(() => fCancel?.Invoke(), () => Cancellable);

        public void Initialize(object nls, Action cancel)
        {
            Nls = nls;
            fCancel = cancel;
            OnAllPropertiesChanged();
        }

        /// <summary>
        /// Starts over with one line.
        /// </summary>
        public void Reset(string msg)
        {
            Messages.Clear();
            Add(msg);
        }

        public void Add(string msg)
        {
            Messages.Add(new OutputLine(msg, TextType.Text));
        }

        public void AddError(string msg)
        {
            Messages.Add(new OutputLine(msg, TextType.Error));
        }

        public void Purge()
        {
            Messages.Clear();
            Nls = null;
            fCancel = null;
        }

        private bool fCancellable;
        private Action fCancel;
    }
}
