/*
 * View model for a progress page: an observable message list that Reset clears and refills, plus
 * an optional cancel action exposed as a command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Taskman
{
    internal sealed class ProgressPageModel : BindableBase
    {
        private Action fCancel;

        public object Nls { get; private set; }

        public ICollection<string> Messages { get; private set; }

        public bool IsCancellable => fCancel != null;

        public DelegateCommand CancelCommand { get; set; }

        public ProgressPageModel()
        {
            Messages = new ObservableCollection<string>();
        }

        public void Initialize(object nls, Action cancel = null)
        {
            Nls = nls;

            // Without a cancel action, any earlier action and its command are kept, so
            // IsCancellable stays as it was.
            if (cancel != null)
            {
                fCancel = cancel;
                CancelCommand = new DelegateCommand(_Cancel);
            }

            // Notifies bindings of every property, since Nls, CancelCommand and IsCancellable
            // changed without raising notifications.
            OnAllPropertiesChanged();
        }

        public void Reset(string message)
        {
            Messages.Clear();
            Add(message);
        }

        public void Add(string message) => Messages.Add(message);

        private void _Cancel() => fCancel?.Invoke();
    }
}
