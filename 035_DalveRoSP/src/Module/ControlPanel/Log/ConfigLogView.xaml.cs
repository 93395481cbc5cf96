/*
 * Code-behind for the log panel's view. Its constructor only runs InitializeComponent, which
 * builds the controls declared in the XAML.
 */
namespace DalveRo.SP.Module.ControlPanel.Log {
   using System.Windows;
   using System.Windows.Controls;
   using System.Diagnostics.CodeAnalysis;
   using System.CodeDom.Compiler;

   /// <summary>
   /// Interaction logic for ConfigLogView.xaml
   /// </summary>
   public
   partial class ConfigLogView : UserControl {
      public
      ConfigLogView() {
         this.InitializeComponent();
      }
   }
}
