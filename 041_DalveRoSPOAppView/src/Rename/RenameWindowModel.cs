/*
 * Window model for the rename dialog; it switches its content between the rename page and the
 * output page. Initialize passes the callbacks and the localized texts to both pages. Display
 * shows the rename page and opens the window through the launcher. The first progress update swaps
 * the content to the output page. UpdateState sets the final state text and the close action,
 * falling back to the rename page's Cancel when no close action is given.
 */
namespace DalveRo.SPO.App.View.Rename
{
   using System;
   using DalveRo.Kit;
   using DalveRo.Kit.Wpf.Controls;
   using DalveRo.Kit.Wpf.Mvvm;
   using DalveRo.SPO.App.Rename;

   internal sealed class RenameWindowModel : WindowModelBase, IRenameView
   {
      public RenameWindowModel(INls nls, RenamePageModel renamePage, OutputPageModel outputPage, ILauncher launcher)
      {
         fRenamePage = renamePage;
         fOutputPage = outputPage;
         fLauncher = launcher;
         Nls = nls.Create("Rename");
      }
      private RenamePageModel fRenamePage;
      private OutputPageModel fOutputPage;
      private ILauncher fLauncher;

      protected override void PurgeCore()
      {
         fRenamePage?.Purge();
         fLauncher?.Purge();

         // Content and Nls are cleared here before the base purge runs.
         Nls = null;
         Content = null;
         base.PurgeCore();
      }

      public dynamic Nls { get; private set; }

      public object Content { get; private set; }

      #region IRenameView
      public void Initialize(string name, Action<string> rename, Action cancel)
      {
         fRenamePage.Initialize(name, rename, cancel);
         fRenamePage.Nls = Nls;

         fOutputPage.Initialize(Nls);
      }

      public void Display()
      {
         Content = fRenamePage;
         // Content has a private auto-property setter with no notification, so the change is
         // raised explicitly.
         OnPropertyChanged<object>(() => Content);
         fLauncher.Show(this);
      }

      public void UpdateProgress(string msg, Kit.Models.TextType type)
      {
         _ShowProgress();
         fOutputPage.Add(msg, type);
      }

      public void UpdateState(string state, Action close = null)
      {
         if (fOutputPage != null)
         {
            // Once a state is reported, the Cancel text is replaced with the Close text.
            Nls.Cancel = Nls.Close;
            fOutputPage.State = state;
            if (close != null)
               fOutputPage.SetClose(close);
            else
               fOutputPage.SetClose(fRenamePage.Cancel);
         }
      }

      private void _ShowProgress()
      {
         // This check means repeated progress messages raise only one Content change.
         if (Content != fOutputPage)
         {
            Content = fOutputPage;
            OnPropertyChanged<object>(() => Content);
         }
      }
      #endregion
   }
}
