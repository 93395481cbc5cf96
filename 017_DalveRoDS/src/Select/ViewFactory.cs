/*
 * Builds select dialogs by resolving an IView<SelectViewModel> from the Autofac scope and filling
 * its view model from the command. The document variant wires the select, edit and show callbacks
 * into both the browser and results pages. The folder variant gives only a select callback to the
 * browser page and sets it to browse-only folder selection. Dispose only drops the scope
 * reference.
 */
using Autofac;
using System;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Models;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Select
{
  internal sealed class ViewFactory : IDisposable
  {
    public ViewFactory(ILifetimeScope scope)
    {
      fScope = scope;
    }

    public void Dispose()
    {
      fScope = null;
    }

    //
    public IView<SelectViewModel> Create(string id, SelectDocument cmd, Action<Selection> select, Action<Selection> edit, Action<Selection> show)
    {
      var view = fScope.Resolve<IView<SelectViewModel>>();
      var vm = view.ViewModel;

      vm.Title = cmd.Title;
      vm.BrowserPageModel.Initialize(id, cmd.Title, cmd.Fields, select, edit, show);
      vm.ResultsPageModel.Initialize(select, edit, show);

      return view;
    }

    //
    public IView<SelectViewModel> Create(string id, SelectFolder cmd, Action<Selection> select)
    {
      var view = fScope.Resolve<IView<SelectViewModel>>();
      var vm = view.ViewModel;

      vm.Title = cmd.Title;
      vm.BrowserPageModel.Initialize(id, cmd.Title, cmd.Fields, select); 
      vm.BrowserPageModel.BrowseOnly = true;
      vm.BrowserPageModel.SelectFolder = true;

      return view;
    }

    //
    private ILifetimeScope fScope;
  }
}
