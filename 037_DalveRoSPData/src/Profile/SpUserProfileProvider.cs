using System.Collections.Generic;
using DalveRo.Library.Profile;
using DalveRo.Library.X;
using DalveRo.SP.Data.Internal;
using DalveRo.Library.Profile.Core;

namespace DalveRo.SP.Data.Profile
{
    internal sealed class SpUserProfileProvider : ISpUserProfileProvider
    {
        ///////////////////////////////////
        #region Implementation of ISpUserProfileProvider

        /// <summary>
        /// Find XML element names of Fetch Profile by web service Xid
        /// </summary>
        /// <param name="xid">SharePoint service Xid</param>
        /// <returns>XML element name of fields</returns>
        public IEnumerable<string> FindFetchFieldNames(IXId xid)
        {
            // Every finder here returns null, so callers must treat null as no user-defined
            // profile.
            return null;
        }

        /// <summary>
        /// Find XML element names of Display Profile by web service Xid
        /// </summary>
        /// <param name="xid">SharePoint service Xid</param>
        /// <returns>XML element name of fields</returns>
        public IEnumerable<string> FindDisplayFieldNames(IXId xid)
        {
            return null;
        }

        /// <summary>
        /// Find XML element orders of Display Profile by web service Xid
        /// </summary>
        /// <param name="xid">SharePoint service Xid</param>
        /// <returns>field and order names</returns>
        public IFieldsOrderProfile FindFieldsOrderProfile(IXId xid)
        {
            return null;
        } 

        #endregion
    }
}
