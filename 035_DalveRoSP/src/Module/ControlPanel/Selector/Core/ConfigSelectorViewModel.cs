/*
 * Backs the start page of the control panel and exposes the tiles built by the injected selector
 * collection for binding. It reacts to ConfigViewRequestedEvent: a request for ViewMode.Selector
 * selects the view and notifies activation, and any other mode deselects it.
 */
namespace DalveRo.SP.Module.ControlPanel.Selector.Core {
   using System.Collections.Generic;
   using System.Diagnostics.CodeAnalysis;
   using Common;
   using DalveRo.SP.Common.Service;
   using Event;
   using Wpf.Library.Service;
   using DalveRo.SP.Module.ControlPanel.Base;

   internal sealed class ConfigSelectorViewModel : ConfigViewModel, IConfigSelectorViewModel {
      private readonly ISelectorCollection fSelectors;
      
      /// <summary>
      /// ctor
      /// </summary>
      public
      ConfigSelectorViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, ISelectorCollection selectorCollection) : base(xspProvider, prismProvider) {
         this.fSelectors = selectorCollection;
         this.DialogTitle = this.L10NService[NlsKey.SelectorTitle];
      }

      public
      IEnumerable<ISelectorItem> SelectorCollection {
         get {
            // Returns the collection's own list, so the items are exactly those the collection
            // built in its constructor.
            return this.fSelectors.Items;
         }
      }

      protected override
      HelpKey _ProvideHelpKeyCore() {
         return HelpKey.ConfigView;
      }

      protected override
      void _OnConfigViewRequested(ConfigViewRequestedEvent evt) {
         this.IsSelected = (evt.ViewMode == ViewMode.Selector);
         if (this.IsSelected) {
            this._NotifyViewActivated(this);
         }
      }
   }
}
