/*
 * Builds the publish window's model from the prompt page, output page and launcher, with
 * publish-specific localized strings and a fixed prompt input height.
 */
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.SPO.App.Publish;

namespace DalveRo.SPO.App.View.Publish {
  internal sealed class PublishWindowModel : PromptWindowModel, IPublishView {
    public PublishWindowModel(INls nls, PromptPageModel promptPage, OutputPageModel outputPage,
      ILauncher launcher)
      : base(promptPage, outputPage, launcher) {
      Nls = nls.Create("Publish");
      promptPage.InputHeight = 96;
    }
  }
}
