using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.View.Docbase {
    internal partial class ObjectTreeBrowser : UserControl {
        /// <summary>
        /// Tree view with the app bar above it in row 0; code-behind only loads the XAML.
        /// </summary>
        public ObjectTreeBrowser() {
            InitializeComponent();
        }
    }
}
