using System;
using Autofac;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.MyFiles
{
    /// <summary>
    /// Resolves the My Files dialog from the lifetime scope; the scope is borrowed, so Dispose
    /// only drops the reference.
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

        public IView<MyFilesViewModel> Create()
        {
            return fScope.Resolve<IView<MyFilesViewModel>>();
        }
    }
}
