/*
 * Purgeable contract that starts processing an upload package from a source message within a
 * session.
 */
using DalveRo.Kit;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Upload;

namespace DalveRo.SPO.App.Upload
{
    public interface IUpload : IPurgeable
    {
        void StartProcess(Domain.Message src, UploadPackage pkg, ISession session);
    }
}
