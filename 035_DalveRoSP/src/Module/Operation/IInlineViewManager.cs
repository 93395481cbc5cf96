/*
 * A separate type from the Shared.Site interface of the same name. It offers only check-in,
 * metadata, progress and error panes, a displayed flag, a settable close command and ShutDown.
 */
using System.Windows.Input;
using DalveRo.SP.Display;
using DalveRo.SP.Shared.Site;

namespace DalveRo.SP.Module.Operation
{
    internal interface IInlineViewManager
    {
        bool InlineViewDisplayed { get; set; }
        ICheckinViewModel CheckinViewModel { get; }
        IMetaDataViewModel MetaDataViewModel { get; }
        IWorkInProgressViewModel ProgressViewModel { get; }
        IErrorInfoViewModel ErrorInfoViewModel { get; }

        ICommand CloseCommand { get; set; }

        void ShutDown();
    }
}
