using System.Collections.Generic;

using DalveRo.Library.Profile;
using DalveRo.Library.X;

namespace DalveRo.SP.Data.Internal
{
    /// <summary>
    /// User profile provider for SP nodes.
    /// </summary>
    internal interface ISpUserProfileProvider
    {
        /// <summary>
        /// Find fetch field names.
        /// </summary>
        /// <param name="xid">XML ID</param>
        /// <returns></returns>
        IEnumerable<string> FindFetchFieldNames(IXId xid);

        /// <summary>
        /// Find display field names.
        /// </summary>
        /// <param name="xid">XML ID</param>
        /// <returns></returns>
        IEnumerable<string> FindDisplayFieldNames(IXId xid);

        /// <summary>
        /// Find fields order profile.
        /// </summary>
        /// <param name="xid">XML ID</param>
        /// <returns></returns>
        IFieldsOrderProfile FindFieldsOrderProfile(IXId xid);
    }
}
