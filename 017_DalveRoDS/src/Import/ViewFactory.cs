/*
 * Resolves the import dialog view from the Autofac lifetime scope and initializes its view model
 * with the package and import action before returning it; after Dispose, Create throws.
 */
using System;
using Autofac;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Import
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

        public IView<ImportViewModel> Create(ImportPackage pkg, Action import)
        {
            IView<ImportViewModel> view = fScope.Resolve<IView<ImportViewModel>>();
            view.ViewModel.Initialize(pkg, import);
            return view;
        }

        private ILifetimeScope fScope;
    }
}
