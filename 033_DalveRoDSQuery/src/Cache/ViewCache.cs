/*
 * Keeps view-cache lines in memory, where one object id may have several lines with different
 * stamps. Lookups without a stamp take the highest VStamp, while lookups with one need an exact
 * match. Results come back only when the line's file exists; otherwise the lookup returns null or
 * an empty string. IsEnabled starts true and is switched by callers.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Query.Cache
{
    internal sealed class ViewCache
    {
        #region Notate

        private IList<ViewCacheLine> fLines = new List<ViewCacheLine>();

        #endregion

        #region Constructor

        public ViewCache()
        {
            IsEnabled = true;
        }

        #endregion

        #region Properties

        public bool IsEnabled { get; set; }

        #endregion

        #region Model text
        public ViewCache Reset()
        {
            fLines.Clear();
            return this;
        }

        public void Add(ViewCacheLine line)
        {
            fLines.Add(line);
        }

        public void Remove(ViewCacheLine line)
        {
            // Removes that same instance, since ViewCacheLine does not override equality.
            fLines.Remove(line);
        }

        public string FilePath(string oid)
        {
            var fileName = _FindLine(oid)?.FileName;
            if (!fileName.FileExists()) { return string.Empty; }
            return fileName;
        }

        public ICmsObject Object(string oid)
        {
            var line = _FindLine(oid);
            return line?.IsValid == true ? new CmsObject(line) : null;
        }

        public ICmsObject Object(string oid, string vstamp)
        {
            // The stamp text goes through ToInt with 0 as the fallback and must then match
            // exactly.
            var line = _FindLine(oid, vstamp.ToInt(0));
            return line?.IsValid == true ? new CmsObject(line) : null;
        }

        public ICmsData Data(string oid)
        {
            var line = _FindLine(oid);
            return line?.IsValid == true ? new CmsData(line) : null;
        }

        public ICmsData Data(string oid, string vstamp)
        {
            // A null stamp falls back to the newest line: with stamps 2 and 5, null gives 5 and
            // "2" gives 2.
            var line = vstamp == null ? _FindLine(oid) : _FindLine(oid, vstamp.ToInt(0));
            return line?.IsValid == true ? new CmsData(line) : null;
        }

        public string ObjectId(string fp)
        {
            var line = _FindLineByPath(fp);
            // Matches the main or an alternative path, taking the newest stamp first.
            return line?.IsValid == true ? line.ObjId : string.Empty;
        }

        #endregion

        #region Helpers

        private ViewCacheLine _FindLine(string oid)
        {
            return fLines.Where(line => line.ObjId == oid).OrderByDescending(line => line.VStamp).FirstOrDefault();
        }

        private ViewCacheLine _FindLine(string oid, int vstamp)
        {
            return fLines.FirstOrDefault(line => line.ObjId == oid && line.VStamp == vstamp);
        }

        private ViewCacheLine _FindLineByPath(string fp)
        {
            return fLines.Where(line => line.HasPath(fp)).OrderByDescending(line => line.VStamp).FirstOrDefault();
        }

        #endregion
    }
}
