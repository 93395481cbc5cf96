/*
 * Code-behind that binds the search page to its SearchPageModel and puts the cursor in the search
 * box whenever the page is shown.
 */
#pragma warning disable 1591

using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.DS.Select
{
	partial class SearchPage
		: System.Windows.Controls.UserControl
		, DalveRo.Kit.Wpf.Mvvm.IView<SearchPageModel>
	{
        public SearchPage(SearchPageModel vm)
		{
			InitializeComponent();

            DataContext = vm;

            IsVisibleChanged += UserControl_IsVisibleChanged;
		}

	    public SearchPageModel ViewModel
	    {
	        get
	        {
	            return DataContext as SearchPageModel;
	        }
	    }

        private void UserControl_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged also fires when the page hides, so focus is requested only when it
            // becomes visible.
            if (this.IsVisible)
            {
                txtContains.BeginFocus();
            }
        }
	}
}
