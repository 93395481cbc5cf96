namespace DalveRo.SPO.Domain.Cms
{
    using System;
    using System.Collections.Generic;
    using DalveRo.Kit.Cms;
    using DalveRo.Kit.Models;

    /// <summary>
    /// A dummy implementation of <see cref="ICmsObject"/>
    /// </summary>
    public sealed class CmsObjectDummy : ICmsObject
    {
        /// <summary>
        /// Singleton
        /// </summary>
        public static readonly ICmsObject Instance = new CmsObjectDummy();

        /// <summary>
        /// Private so that Instance is the only object of this type.
        /// </summary>
        private CmsObjectDummy()
        {
        }

        /// <summary>
        /// Metadata dummy. Always returns <see cref="String.Empty"/>.
        /// </summary>
        public string this[string key] => String.Empty;

        /// <summary>
        /// Id dummy. Always return <c>null</c>.
        /// </summary>
        public CmsId Id => null;

        /// <summary>
        /// Chronicle ID dummy. Always returns <see cref="String.Empty"/>.
        /// </summary>
        public string ChronicleId => String.Empty;

        /// <summary>
        /// Name dummy. Always returns <see cref="String.Empty"/>.
        /// </summary>
        public string Name => String.Empty;

        /// <summary>
        /// Display name. Always returns <see cref="String.Empty"/>.
        /// </summary>
        public string DisplayName => String.Empty;

        /// <summary>
        /// BaseType dummy. Always returns <see cref="CmsType.None"/>.
        /// </summary>
        public CmsType BaseType => CmsType.None;

        /// <summary>
        /// Lock dummy. Always returns <see cref="CmsLock.None"/>.
        /// </summary>
        public CmsLock Lock => CmsLock.None;

        /// <summary>
        /// Version dummy. Always returns <see cref="String.Empty"/>.
        /// </summary>
        public string Version => String.Empty;

        /// <summary>
        /// Format dummy. Always returns <see cref="String.Empty"/>.
        /// </summary>
        public string Format => String.Empty;

        /// <summary>
        /// Folder Url dummy. Always returns <see cref="String.Empty"/>.
        /// </summary>
        public string FolderRelativeUrl => String.Empty;

        /// <summary>
        /// ListId dummy. Always returns <see cref="String.Empty"/>.
        /// </summary>
        public string ListId => String.Empty;

        /// <summary>
        /// WebId dummy. Always returns <see cref="String.Empty"/>.
        /// </summary>
        public string WebId => String.Empty;

        /// <summary>
        /// WebRelativeUrl dummy. Always returns <see cref="String.Empty"/>.
        /// </summary>
        public string WebRelativeUrl => String.Empty;

        /// <summary>
        /// RootFolderRelativeUrl dummy. Always returns <see cref="String.Empty"/>.
        /// </summary>
        public string RootFolderRelativeUrl => String.Empty;

        /// <summary>
        /// ServerRelativeUrl dummy. Always returns <see cref="String.Empty"/>.
        /// </summary>
        public string ServerRelativeUrl => String.Empty;

        /// <summary>
        /// Hints dummy. Always <c>null</c>.
        /// </summary>
        public IEnumerable<NamedValue> Hints => null;

        /// <summary>
        /// IsContainer dummay. Always <c>false</c>.
        /// </summary>
        public bool IsContainer => false;

        /// <summary>
        /// IsFolder dummy. Always <c>false</c>.
        /// </summary>
        public bool IsFolder => false;

        /// <summary>
        /// IsDocument dummay. Always <c>false</c>.
        /// </summary>
        public bool IsDocument => false;

        /// <summary>
        /// IsEditable dummay. Always <c>false</c>.
        /// </summary>
        public bool IsEditable => false;

        /// <summary>
        /// IsReadOnly dummy. Always <c>false</c>.
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// IsDraft dummy. Always <c>false</c>.
        /// </summary>
        public bool IsDraft => false;

        /// <summary>
        /// Is descendant of. Always returns <c>false</c>.
        /// </summary>
        public bool IsDescendantOf(String serverRelativeUrl) => false;

        /// <summary>
        /// Rebases the Url.
        /// 
        /// Nothing happens.
        /// </summary>
        public void Rebase(String oldRelUrl, String newRelUrl)
        {
        }

        /// <summary>
        /// Update the metadata delta.
        /// 
        /// Nothing happens.
        /// </summary>
        /// <param name="oldObj"></param>
        public void PatchDeltaFrom(ICmsObject oldObj)
        {
        }

        /// <summary>
        /// Update the metadata diff.
        /// 
        /// Nothing happens.
        /// </summary>
        /// <param name="newObj"></param>
        public void PatchDiffFrom(ICmsObject newObj)
        {
        }
    }
}
