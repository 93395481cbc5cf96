/*
 * Asks the user to confirm clearing a work set or deleting its entries, and runs a caller-supplied
 * action only if they confirm. The constructor wires a prompt page to this window's localized
 * strings and to its private confirm and cancel handlers. Initialize then picks the prompt message
 * and stores the action. Display puts the prompt page into Content and shows the window through
 * the launcher. Confirming invokes the stored action and then closes; cancelling just closes.
 */
using System;
using System.Linq.Expressions;

using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.SPO.App.Delete;

namespace DalveRo.SPO.App.View.Delete
{
    // Window model used when clearing the work set

    internal sealed class ClearWorkSetWindowModel : WindowModelBase, IClearWorkSetView
    {
        // Construction

        public ClearWorkSetWindowModel(INls nls, PromptPageModel promptPage, ILauncher launcher)
        {
            fPromptPage = promptPage;
            fLauncher   = launcher;

            // The prompt page is wired up here, so Nls must be created first.
            Nls = nls.Create("Delete");

            _Initialize();
        }

        protected override void PurgeCore()
        {
            fLauncher?.Purge();
            fPromptPage?.Purge();

            base.PurgeCore();
        }

        // Properties

        public dynamic Nls { get; private set; }

        public Object Content { get; private set; }

        // IClearWorkSetView

        public void Initialize(Boolean delEntries, Action action)
        {
            // True selects the DeleteWorkSetEntries text and false selects ClearWorkSet.
            fPromptPage.Message = delEntries ? Nls.DeleteWorkSetEntries : Nls.ClearWorkSet;
            fAction             = action;
        }

        public void Display()
        {
            Content = fPromptPage;
            // Raising the change before Show means the view is already bound to the prompt page
            // when it appears.
            OnPropertyChanged(() => Content);

            fLauncher.Show(this);
        }

        // Implementation

        private void _Initialize()
        {
            // The prompt page gets this same Nls object, so it sees the title set here.
            Nls.Title = Nls.WorkSetTitle;

            fPromptPage.Nls        = Nls;
            fPromptPage.IsOKDefault = true;
            fPromptPage.Do         = _Do;
            fPromptPage.Cancel     = _Cancel;
            // Called only after the handlers are assigned, so the page sees them.
            fPromptPage.Initialize();
        }

        private void _Do()
        {
            // If Initialize was never called, fAction is null, and confirming only closes the
            // window.
            fAction?.Invoke();
            Close();
        }

        private void _Cancel()
        {
            Close();
        }

        // Fields

        private PromptPageModel fPromptPage;
        private ILauncher       fLauncher;
        private Action          fAction;
    }
}
