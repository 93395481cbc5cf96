// Stand-in for Prism 4's DelegateCommand and DelegateCommand<T> (Microsoft.Practices.Prism.Commands),
// which no registry serves: an ICommand over an execute action and an optional can-execute test.
using System;
using System.Threading;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(o => executeMethod(), canExecuteMethod == null ? (Func<object, bool>)null : o => canExecuteMethod())
        {
            if (executeMethod == null) throw new ArgumentNullException("executeMethod");
        }
    }

    /// <summary>
    /// Without a can-execute test the command can always execute. CanExecuteChanged is raised on
    /// the UI thread the command was created on, when there is one.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> fExecute;
        private readonly Func<T, bool> fCanExecute;
        private readonly SynchronizationContext fUiContext = UiContext.Capture();

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            if (executeMethod == null) throw new ArgumentNullException("executeMethod");
            fExecute = executeMethod;
            fCanExecute = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return fCanExecute == null || fCanExecute(_Cast(parameter));
        }

        public void Execute(object parameter)
        {
            fExecute(_Cast(parameter));
        }

        public void RaiseCanExecuteChanged()
        {
            if (fUiContext != null && SynchronizationContext.Current != fUiContext)
            {
                fUiContext.Post(_ => _OnCanExecuteChanged(), null);
                return;
            }
            _OnCanExecuteChanged();
        }

        private void _OnCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private static T _Cast(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }
}
