/*
 * Window model for the retract prompt. It takes its prompt, output and launch behavior from the
 * base class, and only loads the retract texts and sets the prompt message from them.
 */
namespace DalveRo.SPO.App.View.Retract
{
   using DalveRo.Kit;
   using DalveRo.Kit.Events;
   using DalveRo.Kit.Extensions;
   using DalveRo.Kit.Wpf.Commands;
   using DalveRo.Kit.Wpf.Controls;
   using DalveRo.Kit.Wpf.Mvvm;
   using DalveRo.SPO.App.Retract;
   using DalveRo.SPO.Domain.Cms;

   internal sealed class RetractWindowModel : PromptWindowModel, IRetractView
   {
      public RetractWindowModel(INls nls, PromptPageModel promptPage, OutputPageModel outputPage, ILauncher launcher)
         : base(promptPage, outputPage, launcher)
      {
         Nls = nls.Create("Retract");
         promptPage.Message = Nls.Message;
      }
   }
}
