/*
 * Lists progress messages for a page and can offer cancelling. Initialize sets the texts and
 * creates CancelCommand only when a cancel action is given, so otherwise IsCancellable stays
 * false. Reset replaces all messages with one, Add appends a message, and Pop removes the newest
 * while keeping the first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Pages
{
    internal sealed class ProgressPageModel : BindableBase
    {
        private Action fCancel;

        public ProgressPageModel()
        {
            Messages = new ObservableCollection<string>();
        }

        public object Nls { get; private set; }

        public ICollection<string> Messages { get; private set; }

        public bool IsCancellable { get { return fCancel != null; } }

        public DelegateCommand CancelCommand { get; set; }

        public void Initialize(object nls, Action cancel = null)
        {
            Nls = nls;

            if (cancel != null)
            {
                fCancel = cancel;
                CancelCommand = new DelegateCommand(_Cancel);
            }

            OnAllPropertiesChanged();
        }

        public void Reset(string message)
        {
            Messages.Clear();
            Add(message);
        }

        public void Add(string message)
        {
            Messages.Add(message);
        }

        public void Pop()
        {
            // With one message or none, nothing is removed. For example, three messages become
            // two, but a single message stays.
            if (Messages.Count > 1)
                Messages.Remove(Messages.Last());
        }

        private void _Cancel()
        {
            fCancel?.Invoke();
        }
    }
}
