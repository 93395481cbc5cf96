/*
 * Declares contracts for CMS items and a cache of them. ICmsObject and ICmsData both expose
 * identity, naming, base type, draft state and a string indexer. Both also share a Rebase method
 * and two patch methods, each taking another instance of the same interface. ICmsPath carries the
 * location parts alone, and ICmsCache removes and updates entries in bulk.
 */
using DalveRo.Kit.Cms;
using DalveRo.Kit.Models;
using System.Collections.Generic;

namespace DalveRo.SPO.Domain.Cms
{
    public interface ICmsCache
    {
        /// <summary>
        /// RemoveEdit takes unique ids, while Remove takes whole objects together with a site.
        /// </summary>
        void RemoveEdit(IEnumerable<string> uids);

        void Remove(IEnumerable<ICmsObject> cmsObjs, CmsSite site);

        void UpdateEdit(IEnumerable<ICmsData> data);
    }

    public interface ICmsData
    {
        string this[string key] { get; }
        object Data { get; }
        string UniqueId { get; }
        int VStamp { get; }
        string Name { get; }
        string DisplayName { get; }
        CmsId Id { get; }
        CmsType BaseType { get; }
        bool IsDraft { get; }
        string ServerRelativeUrl { get; }

        /// <summary>
        /// The lock is requested per user, unlike ICmsObject, whose Lock property takes no user.
        /// </summary>
        CmsLock GetLock(CmsUser user);

        void Rebase(string oldRelUrl, string newRelUrl);

        void PatchDeltaFrom(ICmsData srcData);

        void PatchDiffFrom(ICmsData newData);
    }

    public interface ICmsObject
    {
        string this[string key] { get; }
        CmsId Id { get; }
        string ChronicleId { get; }
        string Name { get; }
        string DisplayName { get; }
        CmsType BaseType { get; }
        CmsLock Lock { get; }
        string Version { get; }
        string Format { get; }
        string FolderRelativeUrl { get; }
        string ListId { get; }
        string WebId { get; }
        string WebRelativeUrl { get; }
        string RootFolderRelativeUrl { get; }
        string ServerRelativeUrl { get; }
        IEnumerable<NamedValue> Hints { get; }
        bool IsContainer { get; }
        bool IsDocument { get; }
        bool IsEditable { get; }
        bool IsReadOnly { get; }
        bool IsDraft { get; }

        /// <summary>
        /// Takes a server-relative URL, the same form as ServerRelativeUrl.
        /// </summary>
        bool IsDescendantOf(string serverRelativeUrl);

        void Rebase(string oldRelUrl, string newRelUrl);

        void PatchDeltaFrom(ICmsObject srcObj);

        void PatchDiffFrom(ICmsObject newObj);
    }

    /// <summary>
    /// Handles paths for CMS objects (web, list, folder, file).
    /// </summary>
    public interface ICmsPath
    {
        string SiteUrl { get; }
        string WebId { get; }
        string WebRelativeUrl { get; }
        string ListId { get; }
        string ServerRelativeUrl { get; }

        string ChronicleId { get; }

        string Name { get; }

        CmsType BaseType { get; }

        string Format { get; }

    }
}
