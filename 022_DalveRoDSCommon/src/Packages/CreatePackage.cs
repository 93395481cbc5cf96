using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Packages
{
    /// <summary>
    ///     Represents the object data proxy
    /// </summary>
    public sealed class CreatePackage
    {
        /// <summary>
        ///     Constructs a new instance
        /// </summary>
        /// <param name="folder">The parent folder</param>
        /// <param name="asDocument">Create as document or AEM VDM.</param>
        public CreatePackage(ICmsObject folder, bool asDocument)
        {
            Folder = folder;
            AsDocument = asDocument;
        }

        /// <summary>
        ///     Gets the parent folder
        /// </summary>
        public ICmsObject Folder { get; private set; }

        /// <summary>
        ///     Gets the ObjectId of the parent folder
        /// </summary>
        public string FolderId => Folder.Id.ObjectId;

        /// <summary>
        ///     Gets a value indicating whether the new object is a document or an AEM VDM.
        /// </summary>
        public bool AsDocument { get; private set; }

        /// <summary>
        ///     Gets the physical folder path on CMS server.
        /// </summary>
        public string FolderPath
        {
            get
            {
                // Throws if the folder has no cached data or no "r_folder_path" entry; when
                // several paths are stored, separated by semicolons, only the first is used.
                return (Folder.Data["r_folder_path"] as string).Tokenize(';').First();
            }
        }

        /// <summary>
        ///     Gets or sets the name of the new object.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the type of the new object.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        ///     Gets or sets the MIME type of the new object.
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        ///     Gets or sets the template Id of the new object.
        /// </summary>
        public string TemplateId { get; set; }

        /// <summary>
        ///     Gets or sets the category of the new object.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        ///     Gets or sets whether the new object properties will be edited immediately after creation of the new object
        /// </summary>
        public bool EditProperties { get; set; }
    }
}
