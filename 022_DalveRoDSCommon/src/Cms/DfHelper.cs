/*
 * Reports whether an object id begins with either prefix the code treats as a relation id. A null
 * id throws, since StartsWith is called on it.
 */
using System;

namespace DalveRo.DS.Common.Cms
{
    public static class DfHelper
    {
        #region ObjectId Operations

        public static bool IsRelationId(string oid)
        {
            return oid.StartsWith("05") || oid.StartsWith("37");
        }

        #endregion

    }
}
