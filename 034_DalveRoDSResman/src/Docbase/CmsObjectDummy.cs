/*
 * Null object for ICmsObject: each member returns a fixed empty value, so the shared Instance can
 * stand in for a missing object. Id and Data still return null, so callers reading those need
 * their own checks.
 */
using System;
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Resman.Docbase
{
    /** Null-Pattern
     *  Handle empty property values of the null values.
     * NULL class
     */
    internal sealed class CmsObjectDummy : ICmsObject
    {
// constructor/destructor
        private CmsObjectDummy()
        {
        }
// public
        #region ICmsObject
        public long Sid { get { return -1; } }
        public CmsId Id { get { return null; } }
        public string Name { get { return string.Empty; } }
        public CmsType BaseType { get { return CmsType.NA; } }
        public bool IsCurrent { get { return true; } }
        /// <summary>
        /// Never assigned, so Lock keeps the default value of CmsLock.
        /// </summary>
        public CmsLock Lock { get; private set; }
        public string Version { get { return string.Empty; } }
        public string Type { get { return string.Empty; } }
        public string Format { get { return string.Empty; } }
        public bool IsContainer { get { return false; } }
        public bool IsDocument { get { return false; } }
        public bool IsFolder { get { return false; } }
        public bool HasChild { get { return false; } }
        /// <summary>
        /// Clone builds a new dummy instead of returning Instance, so a clone is not
        /// reference-equal to it.
        /// </summary>
        public ICmsObject Clone { get { return new CmsObjectDummy(); } }
        public IDictionary<string, object> Data { get { return null; } }
        /// <summary>
        /// The datum is ignored and the same dummy comes back.
        /// </summary>
        public ICmsObject Merge(ICmsData datum)
        {
            return this;
        }
        #endregion
// static
        public static readonly ICmsObject Instance = new CmsObjectDummy();
    }
}
