/*
 * Builds views with their view models, both resolved from the Unity container. The two overloads
 * that resolve a view model pass it to CreateView<TView>(object), which resolves the view and sets
 * its DataContext. Dialogs are shown by the Kit's service, built with the owner window handle.
 */
using System;
using System.Windows;
using Microsoft.Practices.Unity;

namespace DalveRo.Wpf.Library.Service
{
    public sealed class ViewService : IViewService
    {
        private readonly IUnityContainer fContainer;
        private readonly IntPtr fOwnerHwnd;

        /// <summary>
        /// ownerHwnd is the host's native window; the dialogs open over it.
        /// </summary>
        public ViewService(IUnityContainer container, IntPtr ownerHwnd)
        {
            fContainer = container;
            fOwnerHwnd = ownerHwnd;
        }

        public TView CreateView<TView, TViewModel>()
        {
            return CreateView<TView>(fContainer.Resolve<TViewModel>());
        }

        public TView CreateView<TView, TViewModel, TArg>(string parameterName, TArg argument)
        {
            // The override supplies the argument to the view model's constructor parameter of that
            // name, for this resolve only.
            return CreateView<TView>(fContainer.Resolve<TViewModel>(new ParameterOverride(parameterName, argument)));
        }

        public TView CreateView<TView>(object viewModel)
        {
            // The cast on the next line needs TView to be a FrameworkElement; any other type
            // throws InvalidCastException.
            var view = fContainer.Resolve<TView>();
            ((FrameworkElement)(object)view).DataContext = viewModel;
            return view;
        }

        /// <summary>
        /// The Kit's view service shows the dialog.
        /// </summary>
        public bool ShowDialog<TWindow>(TWindow view, Action<TWindow> closed = null)
        {
            // A new Kit service is built on each call from the stored owner handle.
            return new Kit.Wpf.Service.ViewService(fOwnerHwnd).ShowDialog(view, closed);
        }
    }
}
