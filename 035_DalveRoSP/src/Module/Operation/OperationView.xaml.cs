/*
 * Code-behind for the operation window, which binds its close command when its controls are set up
 * and initializes its data context once the window has loaded.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using DalveRo.Library.Feature;
using DalveRo.SP.View;

namespace DalveRo.SP.Module.Operation
{
    /// <summary>
    /// Interaction logic for OperationView.xaml
    /// </summary>
    internal partial class OperationView : XMetroWindow 
    {
        public OperationView()
        {
            InitializeComponent();
        }

        protected override string _ViewNameCore { get { return "OperationView"; } }

        protected override void _InitializeControlsCore()
        {
            _InitializeCloseBinding();
        }

        protected override void _NotifyWindowLoadedCore()
        {
            // The view model is initialized only if the DataContext implements IInitializable; any
            // other or null context is left alone.
            var vmi = (DataContext as IInitializable);
            if (vmi != null) vmi.Initialize();
        }

        protected override void _ShutDownCore()
        {
            base._ShutDownCore();
        }
    }
}
