using System;

namespace DalveRo.Wpf.Library.Service
{
    /// <summary>
    /// Builds views with their view models from the container and shows dialogs over the host's
    /// window. The views are WPF elements and the dialogs windows; the signatures name no WPF
    /// type, so the services that take this one load where WPF does not.
    /// </summary>
    public interface IViewService
    {
        /// <summary>
        /// The view, with the view model registered for TViewModel as its DataContext.
        /// </summary>
        TView CreateView<TView, TViewModel>();

        /// <summary>
        /// As above; the view model's constructor parameter of that name gets the argument.
        /// </summary>
        TView CreateView<TView, TViewModel, TArg>(string parameterName, TArg argument);

        /// <summary>
        /// The view, with the given view model as its DataContext.
        /// </summary>
        TView CreateView<TView>(object viewModel);

        /// <summary>
        /// Shows the window modally; closed, when given, runs after it has closed. Returns the
        /// dialog result.
        /// </summary>
        bool ShowDialog<TWindow>(TWindow view, Action<TWindow> closed = null);
    }
}
