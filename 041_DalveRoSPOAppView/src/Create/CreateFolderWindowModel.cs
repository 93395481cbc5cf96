/*
 * Hosts the folder-creation window with one create page and a title set once in the constructor.
 * Initialize passes callbacks, package and input to the page. ShowCreatePage then loads the
 * content types and displays the page, so Initialize has to come first.
 */
using System;
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.SPO.App.Create;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Create;

namespace DalveRo.SPO.App.View.Create
{
  internal sealed class CreateFolderWindowModel : OutputWindowModel, ICreateFolderView
  {
    private CreateFolderPageModel fCreatePage;

    public CreateFolderWindowModel(CreateFolderPageModel createPage, OutputPageModel outputPage, ILauncher launcher, INls nls)
      : base(outputPage, launcher)
    {
      fCreatePage = createPage;
      Nls         = nls.Create("Create");

      Nls.Title = Nls.lblFolderTitle;
      outputPage.Initialize(Nls);
    }

    protected override void PurgeCore()
    {
      fCreatePage?.Purge();

      // The page is purged before the base class cleanup runs.
      base.PurgeCore();
    }

    public void Initialize(Action<CreateFolderPackage> create, Action close, CreateFolderPackage pkg, CreateFolderInput input)
    {
      fCreatePage.Initialize(create, close, pkg, input);
    }

    public void ShowCreatePage(IEnumerable<IContentType> cts)
    {
      fCreatePage.Initialize(cts);

      _ShowContent(fCreatePage);
    }
  }
}
