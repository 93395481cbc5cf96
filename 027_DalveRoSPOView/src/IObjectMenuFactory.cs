/*
 * Builds a menu item collection for each object kind, including busy, general, web, document
 * library, folder, document set, document, mixed selection and site actions. Each builder is given
 * an ICommand.
 */
using System.Windows.Input;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.SPO.View
{
  public interface IObjectMenuFactory
  {
    MenuItemCollection CreateBusyMenu( ICommand cmd );
    MenuItemCollection CreateGeneralMenu( ICommand cmd );
    MenuItemCollection CreateWebMenu( ICommand cmd );
    MenuItemCollection CreateDocLibMenu( ICommand cmd );
    MenuItemCollection CreateFolderMenu( ICommand cmd );
    MenuItemCollection CreateDocSetMenu( ICommand cmd );
    MenuItemCollection CreateDocumentMenu( ICommand cmd );
    MenuItemCollection CreateMixedMenu( ICommand cmd );
    MenuItemCollection CreateSiteActionsMenu( ICommand cmd );
  }
}
