/*
 * Base for packets that act on one list item. It wraps the item's SpNodeData, an optional progress
 * monitor and the caller's action info, and builds the CAML query used to fetch the item.
 * InitializeFetchInfo must run before Query or FieldNames are used, because it fills the field
 * names and the view XML that subclasses produce through _QueryXmlCore. The cache and local-file
 * flags are plain settable state for the code that drives the packet.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint.Client;
using DalveRo.Library.Extension;
using DalveRo.Library.Feature;
using DalveRo.Library.X;
using DalveRo.SP.Common.Extension;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Packet
{
    internal abstract class ListItemPacketBase
    {
        #region Private fields

        private readonly SpNodeData fData;
        private readonly IProgressMonitor fProgressMonitor;

        #endregion

        #region Constructors

        protected ListItemPacketBase(IXNodeData data, IProgressMonitor progressMonitor = null)
        {
            // A null data passes this cast; only Name and RelativeWebUrl then guard against it,
            // while every other data-backed member dereferences fData directly.
            fData = (SpNodeData)data;
            fProgressMonitor = progressMonitor;
        }

        #endregion

        #region Exposed properties

        public string Name
        {
            get
            {
                if (null == fData)
                    return null != ActionInfo ? ActionInfo.NewName : string.Empty;

                return fData.Id.Name;
            }
        }

        public IXId Id { get { return fData.Id; } }

        public IXId ListId { get { return fData.ListId; } }

        public Guid ListGuid { get { return fData.ListGuid; } }

        public Guid WebGuid { get { return fData.WebGuid; } }

        public string RelativeUrl { get { return fData.RelativeUrl; } }

        public string RelativeWebUrl { get { var data = fData; return null != data ? data.RelativeWebUrl : string.Empty; } }

        public IEnumerable<string> FieldNames { get; private set; }

        public int ActiveUserId { get; set; }

        public SpActionInfo ActionInfo { get; set; }

        public CamlQuery Query
        {
            get
            {
                // A new CamlQuery is built on each read, and the folder URL is set only for a
                // non-empty path.
                var query = new CamlQuery();

                if (false == string.IsNullOrEmpty(_FolderPath))
                    query.FolderServerRelativeUrl = _FolderPath;

                query.ViewXml = _QueryXml;

                return query;
            }
        }

        public bool HasCacheForEdit { get; set; }

        public string CacheKeyForEdit { get; set; }

        public bool HasCacheForView { get; set; }

        public bool HasLocalFilePath { get { return !string.IsNullOrEmpty(LocalFilePath); } }

        public string LocalFilePath { get; set; }

        public bool UseFolderParent { get; set; }

        /// <summary>
        /// Plain concatenation with no separator added: ToLocation "C:\Temp\" and name "a.docx"
        /// give "C:\Temp\a.docx", so ToLocation must end with one.
        /// </summary>
        public string ToLocalPath { get { return ActionInfo.ToLocation + Name; } }

        public VersionMode VersionMode { get { return ActionInfo.VersionMode; } }

        /// <summary>
        /// False when no monitor was supplied; NotifyProgress is then a no-op too.
        /// </summary>
        public bool IsOperationCancelled { get { return null != fProgressMonitor && fProgressMonitor.IsCancelled; } }
        
        #endregion

        #region Internal methods

        public void InitializeFetchInfo(IFetchProfileManager profileManager, string profileName)
        {
            FieldNames = profileManager.QueryFieldNames(fData.Id, profileName);
            _QueryXml = _QueryXmlCore(profileManager, profileName);
        }

        public void NotifyProgress(string message)
        {
            if (null != fProgressMonitor)  fProgressMonitor.Notify(message);
        }

        public T GetValue<T>(string name)
        {
            return ActionInfo.GetValue<T>(name);
        }

        #endregion

        #region Protected/private Methods

        protected System.Guid Guid { get { return fData.Guid; } }

        /// <summary>
        /// With UseFolderParent set, the query targets the parent of FolderPath through
        /// GetParentUrl; a null FolderPath is returned as is either way.
        /// </summary>
        private string _FolderPath { get { return UseFolderParent && fData.FolderPath != null ? fData.FolderPath.GetParentUrl() : fData.FolderPath; } }
        private string _QueryXml { get; set; }

        protected abstract string _QueryXmlCore(IFetchProfileManager profileManager, string profileName);

        #endregion
    }
}
