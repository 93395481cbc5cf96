/*
 * Per-list settings: the versioning mode and whether folders may be created.
 */
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Profile
{
    public interface IMetaProfile
    {
        VersionMode VersionMode { get; }
        bool EnableFolderCreation { get; }
    }
}
