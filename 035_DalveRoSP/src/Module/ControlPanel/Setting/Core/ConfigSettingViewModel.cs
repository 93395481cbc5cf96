/*
 * Backs the settings panel, with commands that open the configuration file in Notepad, open its
 * folder, reload it, or return to the selector. Reloading re-reads the shared ISpConfig and then
 * publishes ConfigReloadedEvent followed by CloseViewRequestedEvent. Like the log and selector
 * view models, it selects itself only when a ConfigViewRequestedEvent asks for its own mode, here
 * ViewMode.Setting.
 */
namespace DalveRo.SP.Module.ControlPanel.Setting.Core {
   using System.Diagnostics;
   using System.Diagnostics.CodeAnalysis;
   using System.Windows;
   using System.Windows.Input;
   using Microsoft.Practices.Prism.Commands;
   using Common;
   using DalveRo.SP.Common.Service;
   using DalveRo.SP.Common.Event;
   using DalveRo.SP.Common.Model;
   using Event;
   using Wpf.Library.Service;
   using DalveRo.SP.Module.ControlPanel.Base;
   using Library.Extension;

   internal sealed class ConfigSettingViewModel : ConfigViewModel, IConfigSettingViewModel {
      private readonly ISpConfig fConfig;
      
      /// <summary>
      /// ctor
      /// </summary>
      public
      ConfigSettingViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, ISpConfig spConfig) : base(xspProvider, prismProvider) {
         this.fConfig = spConfig;

         this._InitializeViewModel();
         this._InitializeCommands();
      }

      public
      ICommand OpenSettingCommand {
         get;
         private set;
      }

      public
      ICommand RefreshSettingCommand {
         get;
         private set;
      }

      public
      ICommand OpenSettingFolderCommand {
         get;
         private set;
      }

      public
      ICommand GoHomeCommand {
         get;
         private set;
      }

      protected override
      HelpKey _ProvideHelpKeyCore() {
         return HelpKey.SettingView;
      }

      protected override
      void _OnConfigViewRequested(ConfigViewRequestedEvent evt) {
         // Any other requested mode clears the selection.
         this.IsSelected = (evt.ViewMode == ViewMode.Setting);
         if (this.IsSelected) {
            this._DisplayView();
         }
      }

      private
      void _OpenSetting() {
         // Notepad is started explicitly with the path as its argument, so this does not depend on
         // a file association for the config file.
         Process.Start("notepad.exe", this.fConfig.ConfigFilePath);
      }

      private
      void _RefreshSetting() {         
         // Reload runs before the events are published, so ConfigReloadedEvent subscribers read
         // the new values, and the close request comes last.
         this.fConfig.Reload();            
         this._PubSub.Publish(new ConfigReloadedEvent());
         this._PubSub.Publish(new CloseViewRequestedEvent());
      }

      private
      void _OpenSettingFolder() {
         this.fConfig.ConfigFolder.OpenFolder();
      }

      private
      void _Exit() {
         // Publishing the selector mode makes this view deselect itself and the selector view
         // select itself through their event handlers.
         this._PubSub.Publish(new ConfigViewRequestedEvent(ViewMode.Selector));
      }
      
      private
      void _InitializeViewModel() {
         this._UpdateDialogTitle();
      }

      private
      void _InitializeCommands() {
         this.OpenSettingCommand = new DelegateCommand(this._OpenSetting);
         this.RefreshSettingCommand = new DelegateCommand(this._RefreshSetting);
         this.OpenSettingFolderCommand = new DelegateCommand(this._OpenSettingFolder);
         this.GoHomeCommand = new DelegateCommand(this._Exit); 
      }

      private
      void _DisplayView() {
         this.IsSelected = true;
         // Activation is signalled every time the Setting mode is requested, even when the view
         // was already selected.
         this._NotifyViewActivated(this);
      }

      private
      void _UpdateDialogTitle() {
         this.DialogTitle = this.L10NService[NlsKey.SettingCmdTitle];
      }
   }
}
