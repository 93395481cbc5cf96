/*
 * WPF page code-behind that loads its XAML and, when mnuSaveAs is clicked, sets btnSave.IsOpen to
 * false.
 */
using Autofac;
using System.Windows;

namespace DalveRo.SPO.App.View.Search
{
    internal partial class QueryPage
    {
        public QueryPage()
        {
            InitializeComponent();
        }

        void mnuSaveAs_Click(object sender, RoutedEventArgs e)
        {
            btnSave.IsOpen = false;
        }
    }
}
