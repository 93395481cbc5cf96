using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.Domain.Upload
{
    /// <summary>
    /// A new document to save from a local template: the editor sets Title and Template, the
    /// upload page the container and the file name.
    /// </summary>
    public sealed class UploadPackage
    {
        public string Title { get; set; }

        /// <summary>
        /// Local path of the file whose content is uploaded.
        /// </summary>
        public string Template { get; set; }

        public string FileName { get; set; }

        public CmsId ContainerId { get; set; }

        public ICmsObject Container { get; set; }

        /// <summary>
        /// "/s/Docs/Folder" and "a.xml" give "/s/Docs/Folder/a.xml".
        /// </summary>
        public string FileUrl => Container?.FolderRelativeUrl + "/" + FileName;

        public bool IsValid => Container != null && FileName.HasValue() && Template.HasValue();
    }

    public sealed class UploadDone : OperationDone
    {
        /// <summary>
        /// A failed upload has no data, and then no ids either.
        /// </summary>
        public UploadDone(Message src, ICmsData data, ICmsObject container, CmsUser user) : base(src, data?.UniqueId, data)
        {
            Container = container;
            User = user;
        }

        public ICmsObject Container { get; }

        public CmsUser User { get; }
    }
}
