/*
 * Code-behind for a plain user control; construction only loads its XAML markup.
 */
namespace DalveRo.SP.Module.Shell.Anchor
{
    #region Using Directives

    using System.Windows.Controls;

    #endregion

    internal partial class AnchorHostView : UserControl
    {
        public AnchorHostView()
        {
            InitializeComponent();
        }
    }
}
