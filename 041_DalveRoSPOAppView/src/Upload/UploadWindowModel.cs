/*
 * Adds the upload page to an output window: the upload text set is created and given to the output
 * page in the constructor. InitializeUpload titles the window from the package and wires its
 * actions, and ShowUploadPage loads the fetched work set into the browser and then makes the
 * upload page current.
 */
using System;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.SPO.App.Upload;
using DalveRo.SPO.Domain.Upload;
using DalveRo.SPO.Domain.WorkSet;

namespace DalveRo.SPO.App.View.Upload
{
    internal sealed class UploadWindowModel : OutputWindowModel, IUploadView
    {
        UploadPageModel fUploadPage;
        
        public UploadWindowModel(UploadPageModel uploadPage, OutputPageModel outputPage, ILauncher launcher, INls nls)
            : base (outputPage, launcher)
        {
            fUploadPage = uploadPage;
            Nls = nls.Create("Upload");
            outputPage.Initialize(Nls);
        }

        /// <summary>
        /// The upload page is purged before the base window purges its own pages.
        /// </summary>
        protected override void PurgeCore()
        {
            fUploadPage?.Purge();
            base.PurgeCore();
        }

        #region Interfaces

        public void InitializeUpload(UploadPackage pkg, Action upload, Action cancel)
        {
            Nls.Title = pkg.Title;
            fUploadPage.Initialize(pkg, upload, cancel);
        }

        public void ShowUploadPage(WorkSetFetched m)
        {
            fUploadPage.Initialize(m);
            _ShowContent(fUploadPage);
        }

        #endregion
    }
}
