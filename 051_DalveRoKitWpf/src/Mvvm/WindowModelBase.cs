using System;

namespace DalveRo.Kit.Wpf.Mvvm
{
    /// <summary>
    /// Base of the dialog window models: a title, Close through RequestClose, and Purge.
    /// </summary>
    public abstract class WindowModelBase : BindableBase, IClosable, IPurgeable
    {
        public string Title
        {
            get { return fTitle; }
            set { SetProperty(ref fTitle, value); }
        }

        public event EventHandler RequestClose;

        public void Close()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        public void Purge()
        {
            PurgeCore();
        }

        /// <summary>
        /// Subclasses release their pages here, then call the base, which lets the window go.
        /// </summary>
        protected virtual void PurgeCore()
        {
            RequestClose = null;
        }

        private string fTitle;
    }
}
