/*
 * Wraps delegates as WPF commands, one form without a parameter and one typed on the command
 * parameter. CanExecuteChanged hands handlers to CommandManager.RequerySuggested, so WPF re-asks
 * CanExecute when it requeries, never because the command raised anything.
 */
using System;
using System.Windows.Input;

namespace DalveRo.Kit.Wpf.Commands
{
    /// <summary>
    /// Command over an action, optionally guarded; WPF re-queries the guard on input.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        public DelegateCommand(Action execute) : this(execute, null)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            fExecute = execute;
            fCanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // With no guard, null?.Invoke() yields null and ?? turns it into true, so the command
            // is always enabled.
            return fCanExecute?.Invoke() ?? true;
        }

        public void Execute(object parameter)
        {
            // A null action makes execution do nothing rather than throw.
            fExecute?.Invoke();
        }

        private readonly Action fExecute;
        private readonly Func<bool> fCanExecute;
    }

    /// <summary>
    /// Command over an action that takes the command parameter.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        public DelegateCommand(Action<T> execute) : this(execute, null)
        {
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            fExecute = execute;
            fCanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return fCanExecute?.Invoke(_Cast(parameter)) ?? true;
        }

        public void Execute(object parameter)
        {
            fExecute?.Invoke(_Cast(parameter));
        }

        private static T _Cast(object parameter)
        {
            // A parameter of another type, or null, becomes default(T): with T int, a string "5"
            // gives 0 and null gives 0, so neither delegate sees a cast error.
            return parameter is T t ? t : default(T);
        }

        private readonly Action<T> fExecute;
        private readonly Func<T, bool> fCanExecute;
    }
}
