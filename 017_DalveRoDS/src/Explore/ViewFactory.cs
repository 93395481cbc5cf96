using System;
using System.Collections.Generic;
using Autofac;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Explore
{
    /// <summary>
    /// Resolves the explore dialog from the lifetime scope and prepares its pages; the scope is
    /// borrowed, so Dispose only drops the reference.
    /// </summary>
    internal sealed class ViewFactory : IDisposable
    {
        private ILifetimeScope fScope;

        public ViewFactory(ILifetimeScope scope)
        {
            fScope = scope;
        }

        public void Dispose()
        {
            fScope = null;
        }

        public IView<ExploreViewModel> Create(string id, Common.Commands.Explore cmd,
            Action<string, IEnumerable<string>> search, Action editSources, Action close)
        {
            var view = fScope.Resolve<IView<ExploreViewModel>>();
            var vm = view.ViewModel;
            vm.SearchPageModel.Initialize(cmd.FromWhere, search, editSources, close);
            vm.BrowserPageModel.Initialize(id, vm.Title);
            return view;
        }
    }
}
