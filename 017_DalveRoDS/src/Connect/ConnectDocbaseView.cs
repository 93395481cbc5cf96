using System;
using System.Windows;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Connect
{
    /// <summary>
    /// Window used to configure the access to a Garredex repository and
    /// connect to the repository.
    /// </summary>
    internal partial class ConnectDocbaseView : Window, IView<ConnectViewModel>
    {
        /// <summary>
        /// Create an instance of ConnectDocbaseView.
        /// </summary>
        /// <param name="vm">Data model of the view.</param>
        public ConnectDocbaseView(ConnectViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
            // The window style is looked up after InitializeComponent, so resources defined in the
            // XAML can be found; "as" leaves Style null when the resource is not a Style.
            Style = FindResource("XWindowStyle") as Style;
            _Subscribe();
        }

        /// <summary>
        /// Clean up
        /// </summary>
        /// <param name="e">Event data</param>
        protected override void OnClosed(EventArgs e)
        {
            // The view model is purged before DataContext is cleared, because _Closable reads
            // through DataContext.
            if (_Closable != null)
                _Closable.Close();
            base.OnClosed(e);
            // Clearing DataContext after the base call detaches the bindings from the purged
            // model.
            DataContext = null;
        }

        /// <summary>
        /// Gets the data model of the view.
        /// </summary>
        public ConnectViewModel ViewModel
        {
            get { return DataContext as ConnectViewModel; }
        }

        /// <summary>
        /// Event handler for the SourceInitialized event.
        /// Hides the minimize and maximize window buttons from title bar.
        /// </summary>
        /// <param name="x">Event source.</param>
        /// <param name="y">Event data.</param>
        private void _SourceInitialized(object x, EventArgs y)
        {
            // The handler removes itself so it runs once; the window handle exists at this point,
            // which hiding the title bar buttons requires.
            SourceInitialized -= _SourceInitialized;
            this.HideMinMaxButtons();
        }

        /// <summary>
        /// Called when the view model needs to close.
        /// </summary>
        /// <param name="sender">View model</param>
        /// <param name="e">Empty data</param>
        private void _CloseRequested(object sender, EventArgs e)
        {
            // Unsubscribing before Close keeps the view model from holding onto this closed
            // window.
            _Closable.RequestClose -= _CloseRequested;
            Close();
        }

        /// <summary>
        /// Gets the view model as a closable object.
        /// </summary>
        private IClosable _Closable
        {
            get { return DataContext as IClosable; }
        }

        /// <summary>
        /// Subscribes to various events.
        /// </summary>
        private void _Subscribe()
        {
            SourceInitialized += _SourceInitialized;
            // _Closable is read from the DataContext set in the constructor, so _Subscribe must
            // run after that assignment.
            _Closable.RequestClose += _CloseRequested;
        }
    }
}
