/*
 * Dialog for creating a file, with a create page and a templates page. The create page gets its
 * callbacks, package and input, its content types, and its recent, local and remote templates
 * through three InitializeCreatePage overloads. The templates page gets a done action and a site
 * with its remote templates. Remote templates can be replaced later through UpdateRemoteTemplates,
 * and a RootWebEntryLoaded event can be handed to the view.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Create;
using DalveRo.SPO.Domain.Template;
using DalveRo.SPO.Domain.WorkSet;

namespace DalveRo.SPO.App.Create {

  public interface ICreateFileView: ISagaView, IPurgeable {

    /// <summary>
    /// The create callback takes the package together with a template list; setup and close take no
    /// arguments.
    /// </summary>
    void InitializeCreatePage(
      System.Action<CreateFilePackage, IEnumerable<ITemplate>>  create,
      System.Action                                             setup,
      System.Action                                             close,
      CreateFilePackage                                         pkg, 
      CreateFileInput                                           input);

    void InitializeCreatePage(IEnumerable<IContentType> cts);

    void InitializeCreatePage(
      IEnumerable<ITemplate> recents, 
      IEnumerable<ITemplate> locals, 
      IEnumerable<ITemplate> remotes);

    void InitializeTemplatesPage(System.Action done);

    void InitializeTemplatesPage(CmsSite site, IEnumerable<ITemplate> remotes);

    void ShowCreatePage();

    void ShowTemplatesPage();

    void Dispatch(RootWebEntryLoaded e);

    void UpdateRemoteTemplates(IEnumerable<ITemplate> remotes);
  }
}
