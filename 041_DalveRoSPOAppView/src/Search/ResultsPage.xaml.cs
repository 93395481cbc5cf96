/*
 * A WPF user control with no behaviour beyond its XAML layout.
 */
using System.Windows.Controls;

namespace DalveRo.SPO.App.View.Search {

    /// <summary>
    /// ResultsPage
    /// </summary>
    internal partial class ResultsPage : UserControl {

        public ResultsPage() {
            // Builds the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
