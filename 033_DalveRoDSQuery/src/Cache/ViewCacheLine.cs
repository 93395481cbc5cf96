/*
 * Plain record of one view-cache entry, with helpers that check a path against it and report
 * whether its file exists.
 */
using System;
using System.Linq;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Query.Cache
{
    internal sealed class ViewCacheLine
    {
        #region Model prop

        public string ObjId { get; set; }

        public string ObjName { get; set; }

        public string Type { get; set; }

        public string FileName { get; set; }

        public int VStamp { get; set; }

        public string FolderPath { get; set; }

        public string DocbaseId { get; set; }

        public string DocbaseName { get; set; }

        public string DocbrokerName { get; set; }

        public string DomainName { get; set; }

        public string User { get; set; }

        public string Format { get; set; }

        public string FormatDescription { get; set; }

        public string Title { get; set; }

        public string Modified { get; set; }

        public long Checksum { get; set; }

        public string ContentIdentifier { get; set; }

        public string[] AltFilePaths { get; set; }

        public bool IsCandidate
        {
            get
            {
                // True when either the file name or the docbase name is empty; otherwise true only
                // when the path has no \docbase\ folder segment, ignoring case, so
                // "C:\c\Repo1\a.doc" with docbase "repo1" gives false.
                if (!FileName.HasValue() || !DocbaseName.HasValue()) { return true; }
                return FileName.IndexOf(@"\" + DocbaseName + @"\", StringComparison.OrdinalIgnoreCase) < 0;
            }
        }

        #endregion

        #region Services

        public bool HasPath(string fp)
        {
            if (FileName.MatchIgnoreCase(fp)) { return true; }
            // A null AltFilePaths leaves any as null, which counts as no match.
            var any = AltFilePaths?.Any(afp => afp.MatchIgnoreCase(fp));
            if (any == true) { return true; }
            return false;
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// False for a null FileName or for one that FileExists rejects.
        /// </summary>
        public bool IsValid => FileName?.FileExists() == true;

        #endregion
    }
}
