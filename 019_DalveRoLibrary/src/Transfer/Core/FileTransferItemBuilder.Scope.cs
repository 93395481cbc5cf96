using System.Linq;
using DalveRo.Library.Extension;

namespace DalveRo.Library.Transfer.Core {
  internal sealed partial class FileTransferItemBuilder {
    /// <summary>
    /// The innermost scope folder that holds the file, or null when none does.
    /// </summary>
    private string _QueryScopeBase( string filePath ) {
      return fScopeFolderPaths.Where( scope => filePath.IsRootedAt( scope ) )
                              .OrderByDescending( scope => scope.Length )
                              .FirstOrDefault();
    }
  }
}
