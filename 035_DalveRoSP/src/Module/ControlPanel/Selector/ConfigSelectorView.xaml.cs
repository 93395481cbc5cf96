/*
 * Code-behind for the selector view, which is internal unlike the other panel views. Its
 * constructor only loads the controls declared in its XAML through InitializeComponent.
 */
namespace DalveRo.SP.Module.ControlPanel.Selector {
   using System.Windows;
   using System.Windows.Controls;
   using System.Diagnostics.CodeAnalysis;
   using System.CodeDom.Compiler;

   /// <summary>
   /// Interaction logic for ConfigSelectorView.xaml
   /// </summary>
   internal
   partial class ConfigSelectorView : UserControl {
      public
      ConfigSelectorView() {
         this.InitializeComponent();
      }
   }
}
