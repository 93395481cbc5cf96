/*
 * Plain settable record of one edit-cache entry; EditCache stores it, and CmsData and CmsObject
 * copy its fields.
 */
using System.Collections.Generic;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Query.Cache
{
    internal sealed class EditCacheLine
    {
        #region Model prop

        public string ObjId { get; set; }

        public string ObjName { get; set; }

        public string Type { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Turned into text when copied into CmsData and CmsId.
        /// </summary>
        public int VStamp { get; set; }

        public string FolderPath { get; set; }

        public string DocbaseId { get; set; }

        public string DocbaseName { get; set; }

        public string DocbrokerName { get; set; }

        public string DomainName { get; set; }

        /// <summary>
        /// CmsData stores this as both user_name and r_lock_owner.
        /// </summary>
        public string User { get; set; }

        public string Format { get; set; }

        public string FormatDescription { get; set; }

        public string Title { get; set; }

        public bool CreatedAsLocalCopy { get; set; }

        public bool KeepLocalFile { get; set; }

        public string Modified { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Becomes r_version_label in CmsData and Version in CmsObject, without normalization.
        /// </summary>
        public string Version { get; set; }

        public IList<string> RootIds { get; set; }

        #endregion
    }
}
