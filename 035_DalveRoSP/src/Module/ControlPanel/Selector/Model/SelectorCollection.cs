/*
 * Builds the tiles of the control panel's selector, one per configurable area, and each tile pairs
 * localized text, an image and a command. Running a tile's command publishes a
 * ConfigViewRequestedEvent for that tile's mode. If a subscriber has marked the event cancelled, a
 * second request sends the user back to the selector view.
 */
namespace DalveRo.SP.Module.ControlPanel.Selector.Model {
   using System.Collections.Generic;
   using Microsoft.Practices.Prism.Commands;
   using DalveRo.Library;
   using DalveRo.SP.Common.Service;
   using Common;
   using Event;

   internal sealed class SelectorCollection : ISelectorCollection {
      #region Private member variables
      private readonly List<ISelectorItem> fItems = new List<ISelectorItem>();
      private readonly IPubSub fPubSub;
      private readonly IImageService fImageService;
      private readonly IL10NService fL10NService;
      #endregion

      /// <summary>
      /// ctor
      /// </summary>
      public SelectorCollection(IPubSub pubsub, IImageService imageService, IL10NService l10NService) {
         this.fPubSub = pubsub;
         this.fImageService = imageService;
         this.fL10NService = l10NService;
         this._InitializeSelectors();
      }
      #region ISelectorCollection
      public
      IEnumerable<ISelectorItem> Items {
         get {
            return this.fItems;
         }
      }
      #endregion
      private
      void _InitializeSelectors() {
         // Tiles are added in this order, and Items yields them in the same order.
         this._AddSelector(NlsKey.TemplateCmdTitle, ImageKey.TemplateApp, ViewMode.Template);
         this._AddSelector(NlsKey.CacheCmdTitle, ImageKey.CacheApp, ViewMode.Cache);            
         this._AddSelector(NlsKey.SettingCmdTitle, ImageKey.SettingApp, ViewMode.Setting);
         this._AddSelector(NlsKey.LogCmdTitle, ImageKey.LogApp, ViewMode.Log);
      }

      private
      void _AddSelector(NlsKey nlsKey, ImageKey imageKey, ViewMode viewMode) {
         // Because viewMode is a method parameter, each lambda captures its own value and every
         // tile requests its own mode.
         this.fItems.Add(new SelectorItem {
            Name = this.fL10NService[nlsKey],
            Image = this.fImageService[imageKey],
            Command = new DelegateCommand(() => { this._SelectView(viewMode); })
         });
      }

      private
      void _SelectView(ViewMode viewMode) {
         var requestEvent = new ConfigViewRequestedEvent(viewMode);
         this.fPubSub.Publish(requestEvent);

         // IsCancelled is read from the same event instance right after Publish returns, so any
         // cancellation made during publishing is seen here.
         if (requestEvent.IsCancelled) {
            this.fPubSub.Publish(new ConfigViewRequestedEvent(ViewMode.Selector));
         }
      }
   }
}
