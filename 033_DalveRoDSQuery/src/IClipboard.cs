/*
 * A single clipboard entry: Set records an object id, its source id, base type and display text,
 * and Clear empties it.
 */
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Query
{
    public interface IClipboard
    {
        #region Interface

        bool IsEmpty { get; }
        ClipboardPackage Package { get; }
        void Set(CmsId cmsId, CmsId fromId, CmsType baseType, string display);
        void Clear();

        #endregion
    }
}
