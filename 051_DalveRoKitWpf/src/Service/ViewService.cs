using System;
using System.Windows;
using System.Windows.Interop;

namespace DalveRo.Kit.Wpf.Service
{
    public sealed class ViewService : IViewService
    {
        /// <summary>
        /// ownerHwnd is the host's native window; the dialogs open over it.
        /// </summary>
        public ViewService(IntPtr ownerHwnd)
        {
            fOwnerHwnd = ownerHwnd;
        }

        public bool ShowDialog<TView>(TView view, Action<TView> closed = null)
        {
            var window = (object)view as Window
                ?? throw new ArgumentException("The view is not a window: " + view?.GetType(), nameof(view));

            if (window.Owner == null && fOwnerHwnd != IntPtr.Zero)
            {
                new WindowInteropHelper(window).Owner = fOwnerHwnd;
            }

            var r = window.ShowDialog();
            closed?.Invoke(view);
            return r == true;
        }

        private readonly IntPtr fOwnerHwnd;
    }
}
