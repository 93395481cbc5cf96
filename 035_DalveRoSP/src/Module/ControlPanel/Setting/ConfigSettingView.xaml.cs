/*
 * Code-behind for the settings panel's view. Its constructor only calls InitializeComponent to
 * build the controls defined in the XAML.
 */
namespace DalveRo.SP.Module.ControlPanel.Setting {
   using System.Windows;
   using System.Windows.Controls;
   using System.Diagnostics.CodeAnalysis;
   using System.CodeDom.Compiler;

   /// <summary>
   /// Interaction logic for ConfigSettingView.xaml
   /// </summary>
   public
   partial class ConfigSettingView : UserControl {
      public
      ConfigSettingView() {
         this.InitializeComponent();
      }
   }
}
