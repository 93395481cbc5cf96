/*
 * Import window that switches its Content between an import page and an output page. The expected
 * order is Initialize, then Display, then ShowOutputPage, then progress and state updates, then
 * Complete. Initialize only passes its arguments to the import page; Display shows that page and
 * opens the window. The remaining methods drive the output page. Complete changes the Cancel label
 * to Close and installs the final action and the window's Close.
 */
using System;
using System.Linq.Expressions;

using DalveRo.Kit;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Wpf.Mvvm;

using DalveRo.SPO.Domain.Import;
using DalveRo.SPO.App.Import;

namespace DalveRo.SPO.App.View.Import
{
    // Window model used when importing work sets and/or entries

    internal sealed class ImportWindowModel : WindowModelBase, IImportView
    {
        // Construction

        public ImportWindowModel(INls nls, ImportPageModel importPage,
                                           OutputPageModel outputPage, ILauncher launcher)
        {
            fImportPage = importPage;
            fOutputPage = outputPage;
            fLauncher   = launcher;

            Nls = nls.Create(nameof(Import));
        }

        protected override void PurgeCore()
        {
            // Both child pages and the launcher are purged before the base cleanup.
            fImportPage?.Purge();
            fOutputPage?.Purge();
            fLauncher?.Purge();

            base.PurgeCore();
        }

        // Properties

        public dynamic Nls { get; }

        public object Content { get; private set; }

        // IImportView

        public void Initialize(ImportPackage pkg, ImportInput input, ImportScheme scheme, 
                                                                     Action<ImportInput> import)
        {
            fImportPage.Initialize(pkg, input, scheme, import);
        }

        public void Display()
        {
            Content = fImportPage;
            OnPropertyChanged(() => Content);

            fLauncher.Show(this);
        }

        public void ShowOutputPage(Action cancel = null)
        {
            if (cancel != null)
            {
                // The output page is initialized only when a cancel action is given. Called
                // without one, it keeps its earlier setup.
                fOutputPage.Initialize(Nls, cancel);
            }

            Content = fOutputPage;
            // Raising the change swaps the bound view from the import page to the output page.
            OnPropertyChanged(() => Content);
        }

        public void UpdateProgress(String msg, TextType type)
        {
            fOutputPage.Add(msg, type);
        }

        public void UpdateState(String state, Action close = null)
        {
            fOutputPage.State = state;
        }

        public void Complete(Action action)
        {
            // The output page received this same Nls object in ShowOutputPage, so its cancel
            // button now shows the Close text.
            Nls.Cancel = Nls.Close;
            fOutputPage.SetAction(action);
            // The page's close button now closes this window.
            fOutputPage.SetClose(Close);
        }

        // Fields

        private ImportPageModel fImportPage;
        private OutputPageModel fOutputPage;
        private ILauncher       fLauncher;
    }
}
