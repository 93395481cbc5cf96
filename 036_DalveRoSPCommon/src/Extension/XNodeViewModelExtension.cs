/*
 * Reads lock and version state from a node view model's raw fields: "LockStatus" goes through
 * ToEnum with NoLock passed, and "_UIVersionString" is parsed into a VersionInfo. A null node
 * gives Invalid or null.
 */
namespace DalveRo.SP.Common.Extension
{
    using Library.Extension;
    using Model;
    using Wpf.Library.ViewModel;


    public static class XNodeViewModelExtension
    {
        public static XLockStatus ToLockStatus(this string lockStatusStr)
        {
            return lockStatusStr.ToEnum(XLockStatus.NoLock);
        }

        public static XLockStatus LockStatus(this IXNodeViewModel node)
        {
            return (node == null ? XLockStatus.Invalid : node.GetValue("LockStatus").ToLockStatus());
        }

        public static VersionInfo VersionInfo(this IXNodeViewModel node)
        {
            return (node == null ? null : new VersionInfo(node.GetValue("_UIVersionString")));
        }
    }
}
