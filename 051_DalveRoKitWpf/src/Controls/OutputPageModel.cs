using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.Kit.Wpf.Controls
{
    /// <summary>
    /// The progress page of the dialogs: output lines, a final state, an optional run action, and
    /// a cancel button that turns into close once a close action is set.
    /// </summary>
    public class OutputPageModel : BindableBase, IPurgeable
    {
        public dynamic Nls { get; private set; }

        public ObservableCollection<OutputLine> Lines { get; } = new ObservableCollection<OutputLine>();

        public string State
        {
            get { return fState; }
            set { SetProperty(ref fState, value); }
        }

        public bool HasAction => fAction != null;

        public ICommand ActionCommand => new DelegateCommand(() => fAction?.Invoke(), () => fAction != null);

        public ICommand CancelCommand => new DelegateCommand(() => (fClose ?? fCancel)?.Invoke());

        public void Initialize(object nls)
        {
            Nls = nls;
            OnAllPropertiesChanged();
        }

        public void Initialize(object nls, Action cancel)
        {
            fCancel = cancel;
            Initialize(nls);
        }

        public void Add(string msg, TextType type)
        {
            Lines.Add(new OutputLine(msg, type));
        }

        /// <summary>
        /// Starts over with one line and no state.
        /// </summary>
        public void Reset(string msg)
        {
            Lines.Clear();
            State = null;
            fClose = null;
            Add(msg, TextType.Text);
        }

        public void SetAction(Action action)
        {
            fAction = action;
            OnPropertyChanged(nameof(HasAction));
        }

        public void SetClose(Action close)
        {
            fClose = close;
        }

        public void Purge()
        {
            Lines.Clear();
            Nls = null;
            fAction = null;
            fCancel = null;
            fClose = null;
        }

        private string fState;
        private Action fAction;
        private Action fCancel;
        private Action fClose;
    }

    /// <summary>
    /// One line of output with its kind.
    /// </summary>
    public sealed class OutputLine
    {
        public OutputLine(string text, TextType type)
        {
            Text = text;
            Type = type;
        }

        public string Text { get; }

        public TextType Type { get; }
    }
}
