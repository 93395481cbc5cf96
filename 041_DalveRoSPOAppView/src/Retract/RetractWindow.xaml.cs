/*
 * WPF dialog code-behind deriving from MDialog; its constructor only loads the paired XAML markup.
 */
namespace DalveRo.SPO.App.View.Retract
{
    using System.Windows;
    using DalveRo.Kit.Wpf;
    using DalveRo.Kit.Wpf.Controls;

    internal partial class RetractWindow : MDialog
    {
        #region Public Constructors

        public RetractWindow()
        {
            // Named elements declared in the XAML stay null until this call runs.
            this.InitializeComponent();
        }

        #endregion Public Constructors
    }
}
