/*
 * Opens a model's window as a dialog: the mapper picks the window type for the model, the scope
 * creates the window, and the view service shows it.
 */
using System.Windows;
using System.Windows.Controls;
using Autofac;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Service;

namespace DalveRo.SPO.App.View
{
  sealed class Launcher : ILauncher, IPurgeable
  {
    public Launcher(ILifetimeScope scope, IViewService viewService, TypeMapper mapper)
    {
      fScope = scope;
      fViewService = viewService;
      fMapper = mapper;
    }

    public void Purge()
    {
      this.Nullify();
    }

    public bool Show(object context)
    {
      // The model object itself is the lookup key; TypeMapper returns the window type to create
      // for it.
      var type = fMapper[context];
      var window = fScope.Resolve(type) as Window;
      window.DataContext = context;
      // The window shows its model's current page (Content) through that page's view.
      if (window.FindName("uxContent") is ContentControl content)
      {
        // Binding by path, rather than setting Content once, means later change notices for
        // Content swap the shown page while the dialog is open. OutputWindowModel raises such
        // notices.
        content.SetBinding(ContentControl.ContentProperty, "Content");
        content.ContentTemplateSelector = new PageTemplateSelector();
      }
      // The ShowDialog result goes back to the caller unchanged.
      return fViewService.ShowDialog(window, null);
    }
    
    private ILifetimeScope fScope;
    private IViewService fViewService;
    private TypeMapper fMapper;
  }
}
