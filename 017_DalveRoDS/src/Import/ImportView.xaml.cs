/*
 * Import dialog window: binds the given ImportViewModel as DataContext, applies the XWindowStyle
 * resource and calls SubscribeCore; ViewModel reads the DataContext back as an ImportViewModel, or
 * null.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Markup;
using DalveRo.DS.Common;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Import
{
    /// <summary>
    /// Interaction logic for ImportView.xaml
    /// </summary>
    internal partial class ImportView : XDialog, IView<ImportViewModel>
    {
        public ImportView(ImportViewModel vm)
        {
            InitializeComponent();

            this.DataContext= vm;
            this.Style = this.FindResource("XWindowStyle") as Style;

            this.SubscribeCore();
        }

        public ImportViewModel ViewModel => this.DataContext as ImportViewModel;
    }
}
