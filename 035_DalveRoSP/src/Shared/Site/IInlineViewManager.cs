/*
 * Shared inline view manager: displayed and standalone flags, ten dialog-pane view models from
 * check-in to recycle bin, and ShutDown.
 */
using DalveRo.SP.Display;

namespace DalveRo.SP.Shared.Site
{
    internal interface IInlineViewManager
    {
        bool InlineViewDisplayed { get;  set; }
        /// <summary>
        /// Compared with the Module.Operation interface of the same name, this one adds Standalone
        /// and the publish, confirmation, export, import and recycle panes, and has no close
        /// command.
        /// </summary>
        bool Standalone { get; set; }
        ICheckinViewModel CheckinViewModel { get; }
        IPublishViewModel PublishViewModel { get; }
        IConfirmationViewModel ConfirmationViewModel { get; }
        IExportInfoViewModel ExportInfoViewModel { get; }
        IImportInfoViewModel ImportInfoViewModel { get; }
        IWorkInProgressViewModel ProgressViewModel { get; }
        IMetaDataViewModel MetaDataViewModel { get; }
        IErrorInfoViewModel ErrorInfoViewModel { get; }
        IRecycleViewModel RecycleViewModel { get; }
        IRecycleBinViewModel RecycleBinViewModel { get; }

        void ShutDown();
    }
}
