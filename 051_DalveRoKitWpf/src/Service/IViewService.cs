using System;

namespace DalveRo.Kit.Wpf.Service
{
    /// <summary>
    /// Shows dialogs owned by the host's window.
    /// </summary>
    public interface IViewService
    {
        /// <summary>
        /// Shows the view (a Window, or an IView that is one) modally; closed, when given, runs
        /// after the window has closed. Returns the dialog result. No WPF type shows in the
        /// signature, so callers load without WPF.
        /// </summary>
        bool ShowDialog<TView>(TView view, Action<TView> closed = null);
    }
}
