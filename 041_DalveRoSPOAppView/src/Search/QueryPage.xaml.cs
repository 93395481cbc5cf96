using Autofac;
using System.Windows;
using DalveRo.SPO.App.Domain;
using DalveRo.SPO.Common.Resources;
using DalveRo.SPO.View.ViewModel.Search;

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
            // Close the Save drop-down once Save As is chosen so it does not stay open over the
            // page.
            btnSave.IsOpen = false;
        }
    }
}
