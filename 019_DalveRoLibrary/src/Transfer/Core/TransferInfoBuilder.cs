using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalveRo.Library.Extension;

namespace DalveRo.Library.Transfer.Core
{
    /// <summary>
    /// Builds the plan of an import. Each selected file or folder is transferred relative to the
    /// folder it sits in, so a selected folder arrives with its own name and its subfolders. Linked
    /// files are followed and their links rewritten for the destination; linked files outside
    /// every selection are carried along to the destination's top. Files and links that could not
    /// be read are listed in a report that is shown once the plan is built.
    /// </summary>
    public sealed class TransferInfoBuilder : ITransferInfoBuilder
    {
        private readonly ILinkPatcher fLinkPatcher;

        public TransferInfoBuilder(ILinkPatcher linkPatcher)
        {
            fLinkPatcher = linkPatcher;
        }

        public ITransferInfo Build(TransferConfig config)
        {
            var paths = config.Paths.ToArray();
            var scopeFolderPaths = paths.Select(p => Path.GetDirectoryName(p.EnsureNoEndBackSlash()).EnsureEndBackSlash())
                                        .Distinct()
                                        .ToArray();
            var builder = new FileTransferItemBuilder(config, scopeFolderPaths, fLinkPatcher,
                                                      new OutOfScopeTransferItemBuilder(fLinkPatcher, config.ToLocation));
            foreach (var filePath in paths.SelectMany(_ExpandFilePaths))
            {
                builder.Build(filePath);
            }

            var errors = builder.TakeErrors().ToArray();
            if (errors.Any())
            {
                new FileTransferItemErrorReporter().Report(errors);
            }
            return new TransferInfo(builder.FolderPathItems.ToArray(), builder.TakeItems(), config.ToLocation);
        }

        private static IEnumerable<string> _ExpandFilePaths(string path)
        {
            return Directory.Exists(path)
                ? Directory.GetFiles(path, "*", SearchOption.AllDirectories)
                : new[] { path };
        }

        private sealed class TransferInfo : ITransferInfo
        {
            public TransferInfo(IEnumerable<PathItem> folderItems, IEnumerable<IFileTransferItem> fileItems, string toLocation)
            {
                FolderItems = folderItems;
                FileItems = fileItems;
                ToLocation = toLocation;
            }

            public IEnumerable<PathItem> FolderItems { get; private set; }
            public IEnumerable<IFileTransferItem> FileItems { get; private set; }
            public string ToLocation { get; private set; }
        }
    }
}
