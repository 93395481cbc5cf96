using DalveRo.Kit;
using DalveRo.Asset.Domain;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Wpf.Mvvm;

using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.App.Fetch;

namespace DalveRo.SPO.App.View.Fetch
{
    // Window model used when fetching work sets or work set entries to be exported

    internal sealed class FetchWindowModel : OutputWindowModel, IFetchView
    {
        // Construction

        public FetchWindowModel(INls nls, OutputPageModel outputPage, ILauncher launcher)
                                                                  : base(outputPage, launcher)
        {
            // Only the localisation scope differs from the base output window; output and
            // launching come from the base class.
            Nls = nls.Create(nameof(Fetch));
        }
    }
}
