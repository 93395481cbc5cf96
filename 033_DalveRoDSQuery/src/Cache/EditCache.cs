/*
 * Holds the edit cache in memory: a list of edit lines and a mapping from root object ids to the
 * component ids inlined under them. Reset clears both, then AddInlineDescendents and Add refill
 * them. Lookups by object id or file path build a fresh CmsData or CmsObject from the first
 * matching line each time. AllItems lists one repository's lines minus those recorded as
 * components, sorted by name.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Models;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;

namespace DalveRo.DS.Query.Cache
{
    internal sealed class EditCache
    {
        #region Notate

        /// <summary>
        /// Keys are root ids and values are component ids, as passed to AddInlineDescendents.
        /// </summary>
        private ListDictionary<string, string> fInlineDescendents = new ListDictionary<string, string>();

        private IList<EditCacheLine> fLines = new List<EditCacheLine>();

        #endregion

        #region Services

        public EditCache Reset()
        {
            fInlineDescendents.Clear();
            fLines.Clear();
            return this;
        }

        public void AddInlineDescendents(string rootId, string compId)
        {
            // A pair with either id empty is silently dropped.
            if (rootId.HasValue() && compId.HasValue()) { fInlineDescendents.Add(rootId, compId); }
        }

        public void Add(EditCacheLine line)
        {
            // Duplicates are not checked; lookups use the first line with a given id.
            fLines.Add(line);
        }

        #endregion

        #region Queries

        /// <summary>
        /// True when oid was recorded as a root id.
        /// </summary>
        public bool HasDescendant(string oid)
        {
            return fInlineDescendents.ContainsKey(oid);
        }

        /// <summary>
        /// True when oid was recorded as a component id.
        /// </summary>
        public bool HasRoot(string oid)
        {
            return fInlineDescendents.ContainsValue(oid);
        }

        public bool HasContent(string oid)
        {
            return fLines.Any(line => line.ObjId == oid);
        }

        public string FilePath(string oid)
        {
            var fileName = _FindLine(oid)?.FileName;
            // No matching line and a file that FileExists rejects both yield an empty string,
            // never null.
            if (!fileName.FileExists()) { return string.Empty; }
            return fileName;
        }

        public ICmsData Data(string oid)
        {
            var line = _FindLine(oid);
            return line == null ? null : new CmsData(line);
        }

        public ICmsObject Object(string oid)
        {
            var line = _FindLine(oid);
            return line == null ? null : new CmsObject(line);
        }

        public string ObjectId(string fp)
        {
            var line = _FindLineByPath(fp);
            return line == null ? string.Empty : line.ObjId;
        }

        public IEnumerable<ICacheItem> AllItems(string repo)
        {
            // A line is skipped when its repository differs (ignoring case) or its id is a
            // recorded component. ToArray makes the result a snapshot that later Add or Reset
            // calls do not change.
            return fLines.Where(line => _Operable(line, repo)).Select(
                line => new CacheItem
                {
                    Object = new CmsObject(line),
                    FilePath = line.FileName
                }).OrderBy(item => item.Name).ToArray();
        }

        #endregion

        #region Helpers

        private EditCacheLine _FindLine(string oid)
        {
            return fLines.FirstOrDefault(line => line.ObjId == oid);
        }

        private EditCacheLine _FindLineByPath(string fp)
        {
            return fLines.FirstOrDefault(line => line.FileName.MatchIgnoreCase(fp));
        }

        private bool _Operable(EditCacheLine line, string repo)
        {
            var sameRepo = line.DocbaseName.MatchIgnoreCase(repo);
            var inlineCompOnly = HasRoot(line.ObjId);
            return sameRepo && !inlineCompOnly;
        }

        #endregion
    }
}
