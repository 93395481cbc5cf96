/*
 * Binds the ShellViewModel and, when unloaded, disposes it and clears the DataContext.
 */
using Autofac;
using System;
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit;

namespace DalveRo.DS.Resman.Shell
{
    /** ShellView
     *  Code-behind for the ShellView.
     * sole instance
     */
    internal sealed partial class ShellView : UserControl
    {
// constructor/destructor
        public ShellView(ShellViewModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;
        }
        private void uxShellView_Unloaded(object sender, RoutedEventArgs e)
        {
            // The as-cast skips disposal when DataContext is null or not IDisposable;
            // ShellViewModel.Dispose purges its hub and disposes its ViewFactory.
            IDisposable disposable = this.DataContext as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            this.DataContext = null;
        }
    }
}
