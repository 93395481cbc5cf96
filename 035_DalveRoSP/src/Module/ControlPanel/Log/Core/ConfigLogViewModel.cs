/*
 * Backs the log panel of the control panel, with bound commands that toggle debug logging, open
 * the current log file or its folder, delete old logs, or return to the selector. The debug flag
 * lives in the shared ISpConfig. Each toggle saves it and copies it to the logger, and DebugHint
 * mirrors it as localized text. The view becomes active only when a ConfigViewRequestedEvent asks
 * for ViewMode.Log. At that point the hint is refreshed and change notifications are raised for
 * every property.
 */
namespace DalveRo.SP.Module.ControlPanel.Log.Core {
   using System;
   using System.Diagnostics;
   using System.Diagnostics.CodeAnalysis;
   using System.IO;
   using System.Windows;
   using System.Windows.Input;
   using Microsoft.Practices.Prism.Commands;
   using Common;
   using DalveRo.SP.Common.Service;
   using DalveRo.SP.Common.Model;
   using Event;
   using Wpf.Library.Service;
   using DalveRo.SP.Module.ControlPanel.Base;
   using Library.Extension;

   internal sealed class ConfigLogViewModel : ConfigViewModel, IConfigLogViewModel {
      private readonly ISpConfig fConfig;
      private string fDebugHint;
      
      /// <summary>
      /// ctor
      /// </summary>
      public
      ConfigLogViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, ISpConfig spConfig) : base(xspProvider, prismProvider) {
         fConfig = spConfig;

         this._InitializeViewModel();
         this._InitializeCommands();
      }

      public
      string DebugHint {
         get {
            return this.fDebugHint;
         }
         set {
            this.SetValue(ref this.fDebugHint, value, () => DebugHint);
         }
      }

      public
      ICommand EnableDebugCommand {
         get;
         private set;
      }

      public
      ICommand OpenLogCommand {
         get;
         private set;
      }

      public
      ICommand OpenLogFolderCommand {
         get;
         private set;
      }

      public
      ICommand DeleteAllLogsCommand {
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
         return HelpKey.LogView;
      }

      protected override
      void _OnConfigViewRequested(ConfigViewRequestedEvent evt) {
         // Any requested mode other than Log clears the selection, so this view stays inactive
         // while another panel is shown.
         this.IsSelected = (evt.ViewMode == ViewMode.Log);
         if (this.IsSelected) {
            this._DisplayView();
         }
      }

      private
      void _EnableDebug() {
         // The flag is flipped and persisted first, and the saved value is then handed to the
         // logger and the hint so all three agree; for example, false becomes true and the
         // logger's DebugEnabled is set to true.
         this.fConfig.DebugLoggingEnabled = !this.fConfig.DebugLoggingEnabled;
         this.fConfig.SaveProperties();
         this._Logger.DebugEnabled = this.fConfig.DebugLoggingEnabled;
         this._UpdateDebugHint();
      }

      private
      void _OpenLog() {
         // Passing a bare file path to Process.Start opens the file with the application
         // associated with its extension.
         Process.Start(this._Logger.FilePath);
      }

      private
      void _OpenLogFolder() {
         this._LogFolder.OpenFolder();
      }

      private
      void _DeleteAllLogs() {
         // The path is captured before the loop so that the logger's current file can be told
         // apart from the others and skipped.
         var currentFilePath = this._Logger.FilePath;
         var logFolder = new DirectoryInfo(this._LogFolder);
         foreach (var file in logFolder.GetFiles()) {
            // A failure on one file is swallowed so the loop still tries the remaining files.
            try {
               if (file.FullName != currentFilePath) {
                  file.Delete();
               }
            }
            catch (Exception) { }
         }

         // The folder is shown afterwards so the user can see what is left in it.
         this._OpenLogFolder();
      }

      private
      void _Exit() {
         this._PubSub.Publish(new ConfigViewRequestedEvent(ViewMode.Selector));
      }

      private
      string _LogFolder {
         get {
            // The folder is derived from the logger's path on each read; for example,
            // C:\Logs\sp.log gives C:\Logs.
            return Path.GetDirectoryName(this._Logger.FilePath);
         }
      }

      private
      void _InitializeViewModel() {
         this.DialogTitle = this.L10NService[NlsKey.LogCmdTitle];         
      }

      private
      void _InitializeCommands() {
         this.EnableDebugCommand = new DelegateCommand(this._EnableDebug);
         this.OpenLogCommand = new DelegateCommand(this._OpenLog);
         this.OpenLogFolderCommand = new DelegateCommand(this._OpenLogFolder);
         this.DeleteAllLogsCommand = new DelegateCommand(this._DeleteAllLogs);
         this.GoHomeCommand = new DelegateCommand(this._Exit);
      }

      private
      void _DisplayView() {
         this.IsSelected = true;
         this._NotifyViewActivated(this);
         this._UpdateDisplay();
      }

      private
      void _UpdateDisplay() {
         this._UpdateDebugHint();
         // Change notifications are raised for every property so that bindings pick up the
         // refreshed state whenever the view is shown.
         this.RaiseAllPropertiesChanged();
      }

      private
      void _UpdateDebugHint() {
         this.DebugHint = this.fConfig.DebugLoggingEnabled
            ? this.L10NService[NlsKey.LogCmdLoggingEnabled]
            : this.L10NService[NlsKey.LogCmdLoggingDisabled];
      }
   }
}
