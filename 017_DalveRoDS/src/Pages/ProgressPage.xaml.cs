using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Pages
{
    /// <summary> Progress page </summary>
    internal partial class ProgressPage
        : IView<ProgressPageModel>
    {
        /// <summary> Initializes a new instance of <see cref="ProgressPage"/> class </summary>
        /// <param name="vm"> Progress page model </param>
        public ProgressPage(ProgressPageModel vm)
        {
            InitializeComponent();
            // The model supplies Messages, Nls and CancelCommand for the bindings.
            DataContext = vm;
        }

        /// <summary> Gets progress page model </summary>
        public ProgressPageModel ViewModel => DataContext as ProgressPageModel;
    }
}
