/*
 * Resolves the revert dialog from an Autofac lifetime scope and initializes its view model with
 * the packages and the revert action before returning it. Dispose only drops the scope reference,
 * so Create must not be called afterwards.
 */
using System;
using System.Collections.Generic;
using Autofac;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Pages;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.CancelCheckout
{
  internal sealed class ViewFactory : IDisposable
  {
    #region Fields

    private ILifetimeScope fScope;
    #endregion

    #region Constructors

    public ViewFactory(ILifetimeScope scope)
    {
      fScope = scope;
    }
    #endregion

    #region IDisposable

    public void Dispose()
    {
      fScope = null;
    }

    #endregion

    #region Public Methods

    public IView<RevertViewModel> Create(IEnumerable<RevertPackage> pkgs, Action revert)
    {
      var view = fScope.Resolve<IView<RevertViewModel>>();
      view.ViewModel.Initialize(pkgs, revert);
      return view;
    }
    #endregion
  }
}
