/*
 * Backs the upload page: the user picks a target folder in an embedded browser and names a file.
 * The constructor subscribes to selection updates, and each update stores the container id, URL
 * and type and re-evaluates CanUpload. Initialize with a package must come before the upload
 * command is used, since that call stores the package and upload action and configures the browser
 * with the package title. A fetched work set is handed to the browser through the second
 * Initialize.
 */
using System;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Upload;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.View.Browser;
using DalveRo.SPO.View.Docbase;

namespace DalveRo.SPO.App.View.Upload
{
    internal sealed class UploadPageModel : BindableBase, IPurgeable
    {
        IPubSub          fPubSub;
        IBrowserViewModel fBrowserPage;
        UploadPackage    fPackage;
        Action           fUpload;
        CmsId            fContainerId;
        string           fContainerUrl;
        CmsType          fContainerType;
        string           fFileName;

        public UploadPageModel(IPubSub pubsub, IBrowserViewModel browserPage, INls nls)
        {
            fPubSub        = pubsub;
            fBrowserPage   = browserPage;
            Nls = nls.Create("Upload");

            _Subscribe();
        }

        /// <summary>
        /// Purges the pub/sub link and the browser page before nullifying this model.
        /// </summary>
        public void Purge()
        {
            fPubSub?.Purge();
            fBrowserPage?.Purge();
            this.Nullify();
        }

        #region Properties

        public object Nls { get; set; }

        public object Browser => fBrowserPage;

        public string ContainerUrl
        {
            get => fContainerUrl;
            set
            {
                if (this.SetProperty (ref fContainerUrl, value))
                    OnPropertyChanged("ContainerUrl");
            }
        }

        public string FileName
        {
            get => fFileName;
            set
            {
                if (this.SetProperty(ref fFileName, value))
                {
                    OnPropertyChanged("FileName");
                    OnPropertyChanged("CanUpload");
                }
            }
        }

        #endregion

        #region Can commands

        /// <summary>
        /// Uploading needs both a container URL and a file name, and the selected container must
        /// not be a work set. For example, selecting a work set with a URL and file set still gives
        /// false.
        /// </summary>
        public bool CanUpload
            => ContainerUrl.HasValue() && fContainerType != CmsType.Workset &&
               FileName     .HasValue();

        #endregion

        #region Commands

        /// <summary>
        /// A fresh command is created on each read; it always calls _Upload, whose own null check
        /// guards the action.
        /// </summary>
        public ICommand UploadCommand => new DelegateCommand (_Upload);
        
        public ICommand CancelCommand { get; private set; }

        #endregion

        #region Interfaces

        /// <summary>
        /// fPackage is read at once by _ConfigureBrowser, so pkg must not be null.
        /// </summary>
        public void Initialize(UploadPackage pkg, Action upload, Action cancel)
        {
            fPackage       = pkg;
            fUpload        = upload;
            CancelCommand  = new DelegateCommand(cancel);
            _ConfigureBrowser();
        }

        public void Initialize(WorkSetFetched m)
        {
            fBrowserPage.Dispatch(m);
            fBrowserPage.ApplyState();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Sets up a read-only two-panel tree that shows folders only, disallows list selection and
        /// syncs on selection, so the user can pick only a target folder.
        /// </summary>
        void _ConfigureBrowser()
        {
            var cfg = new ObjectViewSetting { Feature      = ObjectViewFeature.TwoPanelTree,
                                              SyncMode     = ObjectViewSyncMode.Selection,
                                              ReadOnly     = true,
                                              TreeItemMode = ObjectViewItemMode.FoldersOnly,
                                              ListSelectMode = ObjectViewSelectMode.None };
            var title = fPackage.Title;
            fBrowserPage.Configure(cfg, title);
        }

        void _Subscribe()
        {
            fPubSub.Subscribe<CurrentSelectionUpdated>(_Handle);
        }

        /// <summary>
        /// CanUpload is raised after all three fields are set, because the URL setter alone doesn't
        /// notify it and the type changes last.
        /// </summary>
        void _Handle(CurrentSelectionUpdated e)
        {
            fContainerId = e.ContainerId;
            ContainerUrl = e.ContainerUrl;
            fContainerType = e.ContainerType;
            OnPropertyChanged("CanUpload");
        }

        /// <summary>
        /// Copies the current container id and file name into the shared package just before
        /// invoking the action, so the action sees the latest selection.
        /// </summary>
        void _Upload()
        {
            if (fUpload is object)
            {
                fPackage.ContainerId = fContainerId;
                fPackage.FileName = fFileName;
                fUpload?.Invoke();
            }
        }

        #endregion
    }
}
