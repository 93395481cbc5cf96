/*
 * Resolves the fetch dialog view from the Autofac lifetime scope and initializes its view model
 * with the packages and fetch action before returning it; after Dispose clears the scope, Create
 * throws.
 */
using System;
using System.Collections.Generic;
using Autofac;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Fetch
{
    internal sealed class ViewFactory: IDisposable
    {
        public ViewFactory(ILifetimeScope scope)
        {
            fScope = scope;
        }

        public void Dispose()
        {
            fScope= null;
        }

        public IView<FetchViewModel> Create(IEnumerable<FetchPackage> pkgs, Action fetch)
        {
            IView<FetchViewModel> view = fScope.Resolve<IView<FetchViewModel>>();
            view.ViewModel.Initialize(pkgs, fetch);
            return view;
        }

        private ILifetimeScope fScope;
    }
}
