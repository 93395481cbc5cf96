using System.Windows;

using DalveRo.DS.Common;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Property
{
    /// <summary> XML Document Server property view  </summary>
    internal partial class PropertyView
        : XDialog, IView<PropertyViewModel>
    {
        /// <summary> Initializes a new instance of <see cref="PropertyView"/> class </summary>
        /// <param name="vm"> Backing view model </param>
        public PropertyView(PropertyViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
            // The shared window style is looked up at run time and applied in place of any local
            // style.
            Style = FindResource("XWindowStyle") as Style;
            // Called after DataContext is set, so the dialog base can hook the view model.
            SubscribeCore();
        }

        /// <summary> Gets backing view model </summary>
        public PropertyViewModel ViewModel => DataContext as PropertyViewModel;
    }
}
