using System;
using System.Collections.Generic;
using Autofac;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Checkout
{
  /// <summary>
  /// Resolves the check-out dialog from the lifetime scope and prepares it with the packages;
  /// the scope is borrowed, so Dispose only drops the reference.
  /// </summary>
  internal sealed class ViewFactory : IDisposable
  {
    private ILifetimeScope fScope;

    public ViewFactory( ILifetimeScope scope )
    {
      fScope = scope;
    }

    public void Dispose()
    {
      fScope = null;
    }

    public IView<CheckoutViewModel> Create( IEnumerable<CheckoutPackage> pkgs, Action checkout )
    {
      var view = fScope.Resolve<IView<CheckoutViewModel>>();
      view.ViewModel.Initialize( pkgs, checkout );
      return view;
    }
  }
}
