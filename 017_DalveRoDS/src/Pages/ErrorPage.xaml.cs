using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Pages
{
    /// <summary> Error page </summary>
    internal partial class ErrorPage
        : IView<ErrorPageModel>
    {
        /// <summary> Initializes a new instance of <see cref="ErrorPage"/> class </summary>
        /// <param name="vm"> Page model </param>
        public ErrorPage(ErrorPageModel vm)
        {
            InitializeComponent();
            // Bindings read Nls, Errors and CloseCommand from this model.
            DataContext = vm;
        }

        /// <summary> Gets page model </summary>
        public ErrorPageModel ViewModel => DataContext as ErrorPageModel;
    }
}
