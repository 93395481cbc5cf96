/*
 * Runs a prompt window that first shows a prompt page and switches to an output page once progress
 * is reported. The dynamic Nls text object is shared: setting it passes it on to both pages, and
 * both Initialize overloads read Nls.Message from it. So Nls must be set before Initialize, then
 * Display shows the window. A small indexer maps a model object to its view type by naming
 * convention.
 */
using System;
using System.Linq.Expressions;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Common;

namespace DalveRo.SPO.App.View
{
    /// <summary>
    /// Holds the prompt page, output page and launcher supplied by a derived class and swaps
    /// between the two pages through Content.
    /// </summary>
    internal abstract class PromptWindowModel : WindowModelBase
    {
        PromptPageModel fPromptPage;
        OutputPageModel fOutputPage;
        ILauncher       fLauncher;
        dynamic         fNls;

        protected PromptWindowModel(PromptPageModel promptPage, OutputPageModel outputPage, ILauncher launcher)
        {
            fPromptPage = promptPage;
            fOutputPage = outputPage;
            fLauncher   = launcher;
        }

        /// <summary>
        /// Nls is cleared through its own setter, so the null also reaches the prompt page and
        /// output page before Content is dropped.
        /// </summary>
        protected override void PurgeCore()
        {
            fPromptPage?.Purge();
            fLauncher ?. Purge ();
            Nls = null;
            Content = null;
            
            base.PurgeCore();
        }

        #region Properties

        /// <summary>
        /// The setter pushes the value to both pages before storing it, so the getter never returns
        /// text the pages haven't received.
        /// </summary>
        public dynamic Nls
        {
            get { return fNls;       }
            set { fPromptPage.Nls = value; fOutputPage.Initialize(value); fNls = value;  }
        }

        public object Content { get; private set; }

        #endregion

        #region Page interfaces

        /// <summary>
        /// Sets up confirm mode: the prompt runs a plain action and Cancel is the default button.
        /// An empty Message falls back to Nls.Message.
        /// </summary>
        public void Initialize(Action action, Action cancel)
        {
            fPromptPage.Do       = action;
            fPromptPage.Cancel   = cancel;
            fPromptPage.IsCancelDefault = true;
            if (!fPromptPage.Message.HasValue())
                fPromptPage.Message = Nls.Message;
            fOutputPage.Initialize(Nls);
        }

        /// <summary>
        /// Sets up input mode: the entered string goes to the callback and OK is the default
        /// button.
        /// </summary>
        public void Initialize(Action<string> action, Action cancel)
        {
            fPromptPage.IsInput  = true;
            fPromptPage.Callback = action;
            fPromptPage.Cancel   = cancel;
            fPromptPage.IsOKDefault = true;
            if (!fPromptPage.Message.HasValue())
                fPromptPage.Message = Nls.Message;
            fOutputPage.Initialize(Nls);
        }

        #endregion

        #region View interfaces

        /// <summary>
        /// Content falls back to the prompt page only on the first Display, so a page chosen
        /// earlier is kept.
        /// </summary>
        public void Display()
        {
            if (Content is null)
                Content = fPromptPage;
            OnPropertyChanged(() => Content);
            fLauncher.Show(this);
        }

        public void UpdateProgress(string msg, TextType type = TextType.Default)
        {
            _ShowProgress();
            fOutputPage.Add(msg, type);
        }

        /// <summary>
        /// Relabels Cancel as Close and hands the output page a close action. A null close reuses
        /// the prompt's cancel.
        /// </summary>
        public void UpdateState(string state, Action close)
        {
            if (fOutputPage is object)
            {
                Nls.Cancel = Nls.Close;
                fOutputPage.State = state;
                fOutputPage.SetClose(close ?? fPromptPage.Cancel);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Raises the change only when the page really differs, so repeated progress updates don't
        /// re-render.
        /// </summary>
        private protected void _ShowContent(BindableBase page)
        {
            if (Content != page)
            {
                Content = page;
                OnPropertyChanged(() => Content);
            }
        }

        void _ShowProgress()
        {
            _ShowContent(fOutputPage);
        }

        #endregion
    }

    /// <summary>
    /// Maps a model object to the type in the same namespace whose name lacks the "Model" suffix.
    /// For example, UploadPageModel maps to DalveRo.SPO.App.View.Upload.UploadPage. Type.GetType
    /// returns null when no such type is found.
    /// </summary>
    sealed class TypeMapper
    {       
        public Type this[object modelType] =>
            Type.GetType(modelType.GetType().Namespace + "." + modelType.GetType().Name.RemoveSuffix("Model"));
    }
}
