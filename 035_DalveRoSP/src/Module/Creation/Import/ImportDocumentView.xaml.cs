/*
 * Window code-behind for the import dialog: it receives the folder selector view by named property
 * injection, hosts it in the container selector area and focuses the file name box once loaded.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

using Microsoft.Practices.Unity;

using DalveRo.SP.View;

namespace DalveRo.SP.Module.Creation.Import
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    internal partial class ImportDocumentView : XMetroWindow
    {
        public ImportDocumentView()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Unity fills this from the registration named FolderSelectorView; _InitializeControlsCore
        /// reads it.
        /// </summary>
        [Dependency("FolderSelectorView")]
        public object FolderSelectorView { private get; set; }

        protected override string _ViewNameCore { get { return "NewDocumentView"; } }
        protected override string[] _UxNamesToPreloadCore { get { return new []{"uxCreateHint", "uxNewFolderNameHint", "uxAddFolderHint", "uxFileNameHint", "uxLocationHint"}; } }

        protected override void _InitializeControlsCore()
        {
            base._InitializeControlsCore();

            uxContainerSelector.Content = FolderSelectorView;
        }

        protected override void _NotifyWindowLoadedCore()
        {
            base._NotifyWindowLoadedCore();

            // Runs after the base load handling, so the file name box takes the first focus.
            uxFileName.Focus();
        }
    }
}
