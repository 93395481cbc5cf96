/*
 * Code-behind for the folder selector user control; it only loads its XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace DalveRo.SP.Module.Creation.Folder
{
    public partial class FolderSelectorView : UserControl
    {
        public FolderSelectorView()
        {
            InitializeComponent();
        }
    }
}
