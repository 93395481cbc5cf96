/*
 * Resolves the connect view from the Autofac lifetime scope it was given. Dispose only drops the
 * scope reference, so Create cannot be used afterwards.
 */
using System;
using Autofac;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Connect
{
  internal sealed class ViewFactory : IDisposable
  {
    public ViewFactory( ILifetimeScope scope )
    {
      fScope = scope;
    }

    public void Dispose()
    {
      fScope = null;
    }

    public IView<ConnectViewModel> Create()
    {
      return fScope.Resolve<IView<ConnectViewModel>>();
    }

    private ILifetimeScope fScope;
  }
}
