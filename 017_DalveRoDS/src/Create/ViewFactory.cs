/*
 * Resolves the create dialog view from the Autofac lifetime scope and initializes its view model
 * with the package and create callback.
 */
using System;

using Autofac;

using DalveRo.DS.Common.Packages;

using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Create
{
  internal sealed class ViewFactory : IDisposable
  {
    ILifetimeScope fScope;


    public ViewFactory(ILifetimeScope scope)
    {
      fScope = scope;
    }

    public void Dispose()
    {
      fScope = null;
    }

    public IView<CreateViewModel> Create(CreatePackage pkg, Action create)
    {
      var factory = fScope.Resolve<IView<CreateViewModel>>();

      factory.ViewModel.Initialize(pkg, create);

      return factory;
    }
  }
}
