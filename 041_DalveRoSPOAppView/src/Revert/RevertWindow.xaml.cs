/*
 * WPF dialog code-behind deriving from MDialog; its constructor only loads the paired XAML markup.
 */
namespace DalveRo.SPO.App.View.Revert
{
    using System.Windows;
    using DalveRo.Kit.Wpf;
    using DalveRo.Kit.Wpf.Controls;

    internal partial class RevertWindow : MDialog
    {
        #region Public Constructors

        public RevertWindow()
        {
            // Builds the window's XAML-defined content, which must happen before any named element
            // is used.
            this.InitializeComponent();
        }

        #endregion Public Constructors
    }
}
