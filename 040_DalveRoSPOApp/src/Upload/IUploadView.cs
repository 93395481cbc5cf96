/*
 * Purgeable saga view that takes an upload package with upload and cancel callbacks and shows a
 * fetched work set.
 */
using DalveRo.Kit;
using DalveRo.SPO.Domain.Upload;
using DalveRo.SPO.Domain.WorkSet;

namespace DalveRo.SPO.App.Upload
{
    public interface IUploadView : ISagaView, IPurgeable
    {
        void InitializeUpload(UploadPackage pkg, System.Action upload, System.Action cancel);
        void ShowUploadPage(WorkSetFetched m);
    }
}
