using System;
using System.Collections.Generic;

using Autofac;

using DalveRo.DS.Common.Packages;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Property
{
    /// <summary> Creates property views </summary>
    internal sealed class ViewFactory
        : IDisposable
    {
        /// <summary> Initializes a new instance of <see cref="ViewFactory"/> class </summary>
        /// <param name="scope"> Lifetime scope </param>
        public ViewFactory(ILifetimeScope scope)
        {
            fScope = scope;
        }

        /// <override />
        public void Dispose()
        {
            // Only drops the reference; the scope is owned and disposed elsewhere.
            fScope = null;
        }

        /// <summary> Creates a <see cref="PropertyView"/> instance </summary>
        /// <param name="pkg"> Package associated with the view model </param>
        /// <param name="update"> Function to be called with changes </param>
        public IView<PropertyViewModel> Create(PropertiesPackage pkg, Action<IEnumerable<KeyValue>> update)
        {
            // Each call resolves a new view from the scope together with its view model and pages.
            var view = fScope.Resolve<IView<PropertyViewModel>>();
            // The package is set before the view is returned, so the saga can use the pages at
            // once.
            view.ViewModel.Initialize(pkg, update);
            return view;
        }

        private ILifetimeScope fScope;
    }
}
