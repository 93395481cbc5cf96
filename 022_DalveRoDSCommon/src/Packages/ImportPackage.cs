using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Models;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Common.Packages
{
    /// <summary>
    ///     Represents the file(s) watcher settings applied to the repository folder
    /// </summary>
    public sealed class ImportPackage
    {
        /// <summary>
        ///     Constructs a new instance.
        /// </summary>
        /// <param name="folder">The target DB folder.</param>
        public ImportPackage(ICmsObject folder)
        {
            Folder = folder;
        }

        /// <summary>
        ///     Gets a value of the target DB folder.
        /// </summary>
        public ICmsObject Folder { get; private set; }

        /// <summary>
        ///     Gets or sets the link attribute names of remote objects
        /// </summary>
        public IEnumerable<Group> LinkAttrNames { get; set; }

        /// <summary>
        ///     Gets the ObjectId of the target folder.
        /// </summary>
        public string FolderId => Folder.Id.ObjectId;

        /// <summary>
        ///     Gets the path of the target folder.
        /// </summary>
        public string FolderPath => (Folder.Data["r_folder_path"] as string).Tokenize(';').First();

        /// <summary>
        ///     Gets or sets the import items to import.
        /// </summary>
        public IEnumerable<IImportItem> ImportItems { get; set; }

        /// <summary>
        ///     Gets the DB file name if the import items contain only one file object.
        /// </summary>
        public string FileName
        {
            get
            {
                // Counts the whole sequence, so a lazy query is run up to twice; this throws when
                // ImportItems is unset, and gives empty for zero or several items.
                return ImportItems.Count() == 1 ? ImportItems.First().ObjectName : string.Empty;
            }
        }

        /// <summary>
        ///     Gets or sets whether to ignore duplicated objects.
        /// </summary>
        public bool IgnoreDuplicates { get; set; }
    }
}
