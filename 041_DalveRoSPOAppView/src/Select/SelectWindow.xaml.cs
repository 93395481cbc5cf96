namespace DalveRo.SPO.App.View.Select
{
    using System.Windows;
    using DalveRo.Kit.Wpf.Controls;

    /// <content>
    /// Select window view
    /// </content>
    internal sealed partial class SelectWindow : MDialog
    {
        /// <content>
        /// Initializes a new instance of the <see cref="SelectWindow"/> class.
        /// </content>
        public SelectWindow()
        {
            // Loads the XAML and assigns uxContent, so the content area is null until this call
            // returns.
            this.InitializeComponent();
        }
    }
}
