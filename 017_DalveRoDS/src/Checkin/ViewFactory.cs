/*
 * Resolves the check-in dialog view from an Autofac lifetime scope. It initializes the view's
 * model with the packages and check-in callback before returning it.
 */
using System;
using System.Collections.Generic;
using Autofac;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Checkin
{
    internal sealed class ViewFactory : IDisposable
    {
        private ILifetimeScope fScope;

        public ViewFactory(ILifetimeScope scope)
        {
            fScope = scope;
        }

        public void Dispose()
        {
            // Only the reference is dropped here; the scope itself is not disposed.
            fScope = null;
        }

        public IView<CheckinViewModel> Create(IEnumerable<CheckinPackage> pkgs, Action checkin)
        {
            var view = fScope.Resolve<IView<CheckinViewModel>>();
            view.ViewModel.Initialize(pkgs, checkin);
            return view;
        }
    }
}
