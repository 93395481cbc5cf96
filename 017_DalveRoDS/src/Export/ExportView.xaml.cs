/*
 * Export dialog window: binds the given ExportViewModel as DataContext, applies the XWindowStyle
 * resource and calls SubscribeCore, with ViewModel reading the DataContext back.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Markup;
using DalveRo.DS.Common;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Export
{
    /// <summary>
    /// Interaction logic for ExportView.xaml
    /// </summary>
    internal partial class ExportView : XDialog, IView<ExportViewModel>
    {
        public ExportView(ExportViewModel vm)
        {
            InitializeComponent();

            this.DataContext= vm;
            this.Style = this.FindResource("XWindowStyle") as Style;

            this.SubscribeCore();
        }

        public ExportViewModel ViewModel => this.DataContext as ExportViewModel;
    }
}
