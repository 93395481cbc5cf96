/*
 * Dialog for creating a folder, set up with a callback that takes the package, a close action, the
 * package and its input. Its create page is shown with a list of content types.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Create;

namespace DalveRo.SPO.App.Create {
  
  public interface ICreateFolderView: ISagaView, IPurgeable {

    void Initialize(
      System.Action<CreateFolderPackage>  action, 
      System.Action                       close, 
      CreateFolderPackage                 pkg,
      CreateFolderInput                   input);

    void ShowCreatePage(IEnumerable<IContentType> cts);
  }
}
