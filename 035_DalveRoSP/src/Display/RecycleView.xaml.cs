using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using DalveRo.Library;
using DalveRo.SP.Common.Event;
using DalveRo.Wpf.Library.Extension;

namespace DalveRo.SP.Display {
  /// <summary>Interaction logic for RecycleView.xaml</summary>
  internal partial class RecycleView: UserControl {

    #region Constructors

    /// <summary>Initializes a new instance of the <see cref="RecycleView"/> class.</summary>
    public RecycleView() {
      // Loads the XAML; the named controls are null until this runs.
      this.InitializeComponent();
    }

    #endregion Constructors
  }
} // End of namespace.
