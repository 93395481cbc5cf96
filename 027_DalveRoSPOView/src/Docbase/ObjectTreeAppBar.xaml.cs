using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.View.Docbase {
    internal partial class ObjectTreeAppBar : UserControl {
        /// <summary>
        /// Code-behind only loads the XAML; buttons bind to the app bar model.
        /// </summary>
        public ObjectTreeAppBar() {
            InitializeComponent();
        }
    }
}
