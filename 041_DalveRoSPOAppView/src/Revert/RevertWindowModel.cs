/*
 * Sets up the revert prompt window. It builds a localized text set for the revert screen and uses
 * that set's message as the prompt page's text, so `Nls` must be assigned first.
 */
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.SPO.App.Revert;

namespace DalveRo.SPO.App.View.Revert
{
    internal sealed class RevertWindowModel : PromptWindowModel, IRevertView
    {
        public RevertWindowModel(INls nls, PromptPageModel promptPage, OutputPageModel outputPage, ILauncher launcher)
          : base(promptPage, outputPage, launcher)
        {
            Nls                 = nls.Create(nameof(Revert));
            promptPage.Message  = Nls.Message;
        }
    }
}
