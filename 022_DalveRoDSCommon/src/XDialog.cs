using System.Windows;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;


namespace DalveRo.DS.Common
{
    // Base class for various dialogs. Standardizing frequently used features.
    // DataContext must be typeof IClosable!
    public class XDialog : Window
    {


        /// <summary>
        /// Constructor
        /// </summary>
        public XDialog()
        {
        }


        /// <summary>
        /// Closes the view model first, then removes it from the DataContext, so bindings let go of
        /// it.
        /// </summary>
        protected override void OnClosed(System.EventArgs e)
        {
            if (_Closable != null)
            {
                _Closable.Close();
            }
            DataContext = null;
            base.OnClosed(e);
        }


        // Event handlers


        private void _SourceInitialized(object x, object y)
        {
            // Runs only once. The buttons are hidden after the window has a native handle.
            SourceInitialized -= _SourceInitialized;
            // Hide Minimize and Maximize buttons
            this.HideMinMaxButtons();
        }
        private void _CloseRequested(object sender, System.EventArgs e)
        {
            // Unsubscribes before closing, so a second close request does not close the window
            // again.
            _Closable.RequestClose -= _CloseRequested;
            Close();
        }


        private IClosable _Closable { get { return DataContext as IClosable; } }
        

        /// <summary>
        /// Call this after setting DataContext. It must be an IClosable, or this throws a
        /// NullReferenceException.
        /// </summary>
        protected void SubscribeCore()
        {
            SourceInitialized += _SourceInitialized;
            _Closable.RequestClose += _CloseRequested;
        }
    }
}
