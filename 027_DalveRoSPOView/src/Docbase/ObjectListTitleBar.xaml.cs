/*
 * Code-behind for the list title bar; it only loads its XAML, where layout and bindings are
 * defined.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.View.Docbase.Messages;

namespace DalveRo.SPO.View.Docbase {
    internal partial class ObjectListTitleBar : UserControl {
        public ObjectListTitleBar() {
            InitializeComponent();
        }
    }
}
