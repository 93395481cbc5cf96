/*
 * Resolves the export dialog view from the Autofac lifetime scope and initializes its view model
 * with the packages and action before returning it; Dispose only drops the scope reference, after
 * which Create throws.
 */
using System;
using System.Collections.Generic;
using Autofac;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Export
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

        public IView<ExportViewModel> Create(IEnumerable<ExportPackage> pkgs, Action export)
        {
            IView<ExportViewModel> view = fScope.Resolve<IView<ExportViewModel>>();
            view.ViewModel.Initialize(pkgs, export);
            return view;
        }

        private ILifetimeScope fScope;
    }
}
