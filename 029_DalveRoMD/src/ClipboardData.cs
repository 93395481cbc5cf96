using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DalveRo.Kit.Extensions;

namespace DalveRo.MD
{
    /// <summary>
    /// The file paths on the clipboard, and the links to paste for them: image files and other
    /// files apart, made relative to BasePath when it is set.
    /// </summary>
    internal sealed class ClipboardData
    {
        private IEnumerable<string> fFilePaths;

        public string BasePath { get; set; }

        /// <summary>Null when the clipboard holds no files.</summary>
        public IEnumerable<string> FilePaths
        {
            get
            {
                if (fFilePaths == null && Clipboard.ContainsFileDropList())
                    fFilePaths = Clipboard.GetFileDropList().Cast<string>().ToArray();
                return fFilePaths;
            }
            set { fFilePaths = value; }
        }

        public IEnumerable<string> AllImageLinks => _Links(image: true);

        public IEnumerable<string> AllNonImageLinks => _Links(image: false);

        private IEnumerable<string> _Links(bool image) =>
            (FilePaths ?? Enumerable.Empty<string>())
                .Where(path => (path.ToFileType() == FileType.Image) == image)
                .Select(path => BasePath.HasValue() ? BasePath.MakeRelativeFilePath(path) : path)
                .ToArray();
    }
}
