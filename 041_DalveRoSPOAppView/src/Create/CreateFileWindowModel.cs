/*
 * Hosts the file-creation window, which switches between a create-file page and a templates setup
 * page shown through the output window base. The Initialize methods pass callbacks, the package,
 * content types and template lists straight to the matching page. The Show methods retitle the
 * shared Nls object and swap the displayed content. Remote template updates go to both pages, so
 * their remote lists stay in step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using Autofac;
using DalveRo.Asset;
using DalveRo.Kit;
using DalveRo.Kit.Wpf;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Wpf.Models;
using DalveRo.SPO.App.Create;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Create;
using DalveRo.SPO.Domain.Template;
using DalveRo.SPO.Domain.WorkSet;

namespace DalveRo.SPO.App.View.Create
{
  [SuppressMessage("ReSharper", "UnusedMember.Global")]
  [SuppressMessage("ReSharper", "RedundantAssignment")]
  internal sealed class CreateFileWindowModel : OutputWindowModel, ICreateFileView
  {
    private readonly CreateFilePageModel             fCreatePage;
    private readonly TemplatesPageModel fTemplatesPage;

    /// <summary>
    /// Makes ApplyUserData run only on the first ShowCreatePage, so coming back from the templates
    /// page does not apply it again.
    /// </summary>
    private bool fRunOnce;
    
    public CreateFileWindowModel(CreateFilePageModel createPage, TemplatesPageModel templatesPage,
      OutputPageModel outputPage,
      ILauncher launcher, INls nls)
      : base(outputPage, launcher)
    {
      fCreatePage    = createPage;
      fTemplatesPage = templatesPage;

      Nls = nls.Create("Create");

      outputPage.Initialize(Nls);
    }

    /// <summary>
    /// Both pages are purged before the base class does its own cleanup.
    /// </summary>
    protected override void PurgeCore()
    {
      fCreatePage?.Purge();
      fTemplatesPage?.Purge();

      base.PurgeCore();
    }

    public void InitializeCreatePage(Action<CreateFilePackage, IEnumerable<ITemplate>> create, Action setup, Action close, CreateFilePackage pkg,
      CreateFileInput input)
    {
      fCreatePage.Initialize(pkg, create, setup, close, input);

      // The cast picks the Action overload of the base Initialize, passing a null first action
      // along with the same close callback the page got.
      Initialize((Action)null, close);
    }

    public void InitializeCreatePage(IEnumerable<IContentType> cts)
    {
      fCreatePage.Initialize(cts);
    }

    public void InitializeCreatePage(IEnumerable<ITemplate> recents, IEnumerable<ITemplate> locals,
      IEnumerable<ITemplate> remotes)
    {
      fCreatePage.Initialize(recents, locals, remotes);
    }

    public void InitializeTemplatesPage(Action done)
    {
      fTemplatesPage.Initialize(done);
    }

    public void InitializeTemplatesPage(CmsSite site, IEnumerable<ITemplate> remotes)
    {
      fTemplatesPage.Initialize(site, remotes);
    }
    
    public void ShowCreatePage()
    {
      if (!fRunOnce)
      {
        fCreatePage.ApplyUserData();
        fRunOnce = true;
      }

      Nls.Title = Nls.lblFileTitle;
      // Raising a change for the whole Nls property makes bindings on it read the new title.
      OnPropertyChanged("Nls");

      _ShowContent(fCreatePage);
    }

    public void ShowTemplatesPage()
    {
      Nls.Title = Nls.lblSetupTemplates;
      OnPropertyChanged("Nls");

      _ShowContent(fTemplatesPage);
    }

    public void Dispatch(RootWebEntryLoaded e)
    {
      // After the repository loads, the templates page takes its remote list from the create
      // page's current remote templates, so both pages show the same set.
      fTemplatesPage.LoadRepository(e);
      IEnumerable<ITemplate> remotes = fCreatePage.RemoteTemplates.AllTemplates;
      fTemplatesPage.UpdateRemoteTemplates(remotes);
    }
    
    public void UpdateRemoteTemplates(IEnumerable<ITemplate> remotes)
    {
      fCreatePage.UpdateRemoteTemplates(remotes);
      fTemplatesPage.UpdateRemoteTemplates(remotes);
    }
  }
}
