/*
 * Resolves an organize dialog view from the Autofac lifetime scope on each Create call. Once
 * Dispose has cleared the scope, Create can no longer be used.
 */
using System;
using Autofac;

namespace DalveRo.DS.Organize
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
            fScope = null;
        }

        public Kit.Wpf.Mvvm.IView<OrganizeViewModel> Create()
        {
            return fScope.Resolve<Kit.Wpf.Mvvm.IView<OrganizeViewModel>>();
        }
    }
}
