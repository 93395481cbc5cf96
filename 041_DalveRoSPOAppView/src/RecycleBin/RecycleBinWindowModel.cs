/*
 * Window model for the recycle bin, built on the output-window base class. The constructor creates
 * the localized texts and shares them with the page model. Initialize shows the site URL, fills
 * the page and makes it the window content. Purging clears the page before the base class purges
 * its own state.
 */
namespace DalveRo.SPO.App.View.RecycleBin
{
   using System;
   using System.Collections.Generic;
   using DalveRo.Kit;
   using DalveRo.Kit.Wpf.Controls;
   using DalveRo.SPO.App.RecycleBin;
   using DalveRo.SPO.Domain.Cms;
   using DalveRo.SPO.Domain.RecycleBin;

   internal sealed class RecycleBinWindowModel : OutputWindowModel, IRecycleBinView
   {
      public RecycleBinWindowModel(INls nls, RecycleBinPageModel recyclebinPage, OutputPageModel outputPage, ILauncher launcher) : base(outputPage, launcher)
      {
         fRecycleBinPage = recyclebinPage;
         Nls = nls.Create("RecycleBin");
         fRecycleBinPage.Nls = Nls;
      }
      private RecycleBinPageModel fRecycleBinPage;

      protected override void PurgeCore()
      {
         fRecycleBinPage?.Purge();
         base.PurgeCore();
      }

      public void Initialize(CmsSite site, IEnumerable<IRecycledItem> items, Action cancel)
      {
         Nls.lblSite = site.SiteUrl;

         fRecycleBinPage.Initialize(items, cancel);
         _ShowContent(fRecycleBinPage);
      }

      /// <summary>
      /// Output-page setup is delegated to the base Initialize with the go-back and close
      /// callbacks.
      /// </summary>
      public void InitializeOutput(Action goback, Action close) => Initialize(goback, close);
   }
}
