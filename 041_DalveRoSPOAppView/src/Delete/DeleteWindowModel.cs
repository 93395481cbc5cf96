/*
 * Prompt window model for confirming a delete. It scopes localized strings to the Delete key and
 * sets the title, message and OK-button text from the command before running the base prompt
 * initialization.
 */
using DalveRo.SPO.App.Delete;

namespace DalveRo.SPO.App.View.Delete {
    using System;
    using Domain.Delete;
    using Kit;
    using Kit.Wpf.Controls;

    internal sealed class DeleteWindowModel : PromptWindowModel, IDeleteView {

        public DeleteWindowModel(INls nls, PromptPageModel promptPage, OutputPageModel outputPage, ILauncher launcher) : base(promptPage, outputPage, launcher) {
            Nls = nls.Create(nameof(Delete));
        }

        public void Initialize(Action delete, Action cancel, Delete cmd) {
            _UpdateNls(cmd);
            Initialize(delete, cancel);
        }

        /// <summary>
        /// Recycling selects recycle wording over delete wording, and ManyItems selects the
        /// all-items message over the single-item one.
        /// </summary>
        private void _UpdateNls(Delete cmd) {
            if (cmd.Recycling) {
                Nls.Title = Nls.RecycleTitle;
                Nls.Message = cmd.ManyItems ? Nls.RecycleAll : Nls.RecycleOne;
                Nls.OK = Nls.Recycle;
            } else {
                Nls.Title = Nls.DeleteTitle;
                Nls.Message = cmd.ManyItems ? Nls.DeleteAll : Nls.DeleteOne;
                Nls.OK = Nls.Delete;
            }
        }
    }
}
