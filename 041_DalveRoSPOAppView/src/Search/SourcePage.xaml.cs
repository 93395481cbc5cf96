namespace DalveRo.SPO.App.View.Search
{
    using System.Windows;
    using System.Windows.Controls;
    using View = DalveRo.SPO.View.Search;

    /// <summary>
    /// Interaction logic for SourcePage.xaml.
    /// </summary>
    internal partial class SourcePage : UserControl
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SourcePage"/> class.
        /// </summary>
        public SourcePage()
        {
            // InitializeComponent loads the markup and assigns the named fields such as lstSources
            // and btnFinish, so code touching those fields must run after this call.
            this.InitializeComponent();
        }

        #endregion Public Constructors
    }
}
