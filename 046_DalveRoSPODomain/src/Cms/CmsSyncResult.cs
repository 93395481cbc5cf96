namespace DalveRo.SPO.Domain.Cms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DalveRo.Kit.Extensions;

    /// <summary>
    /// The CmsSyncResult interprets an IEnumerable of <see cref="CmsSyncItem"/> as a group
    /// of CMS objects that should be updated together.
    /// 
    /// CmsSyncItem represents an update *intention* on some ICmsObject. However, the output can
    /// consist of many children objects as a result of a recursive update. To
    /// cater this scenario, the input IEnumerable can contain many "items" that
    /// were actually belonged to a "group" or an updated container.
    /// 
    /// In short:
    /// 
    /// An IEnumerable should be passed to a CmsSyncResult to be interpreted properly
    /// through a bunch of properties available in this class, instead of an ordinary
    /// LINQ select.
    /// </summary>
    public sealed class CmsSyncResult
    {
        /// <summary>
        /// The enumerable is kept as given and enumerated again by every property and by Apply, so
        /// a lazy source runs its query each time.
        /// </summary>
        private IEnumerable<CmsSyncItem> fItems;
        private readonly ICmsObject fContainer;

        /// <summary>
        /// The container is optional. Without one, UpdatedChildren is empty.
        /// </summary>
        public CmsSyncResult(IEnumerable<CmsSyncItem> items, ICmsObject container = null)
        {
            if (items == null) throw new ArgumentNullException(nameof(items));

            fItems = items;
            fContainer = container;
        }

        public CmsSyncResult(IEnumerable<ICmsObject> newObjs, ICmsObject container = null)
        {
            if (newObjs == null) throw new ArgumentNullException(nameof(newObjs));

            // Copied into an array at once, so every CmsSyncItem is built only once and the same
            // instances are seen on each read.
            fItems = newObjs.Select(newObj => new CmsSyncItem(newObj)).ToArray();
            fContainer = container;
        }

        /// <summary>
        /// This is the same as <see cref="AddedObjects"/>.FirstOrDefault() or <c>null</c>.
        /// </summary>
        public ICmsObject AddedObject => AddedObjects.FirstOrDefault();

        /// <summary>
        /// Returns an IEnumerable of ICmsObject that can be obtained via
        /// <see cref="CmsSyncItem.NewObject"/> but only for items where <see cref="CmsSyncItem.IsNew"/> is <c>true</c>.
        /// </summary>
        public IEnumerable<ICmsObject> AddedObjects => fItems
            .Where(item => item.IsNew)
            .Select(item => item.NewObject)
            .ToArray();

        /// <summary>
        /// Return an IEnumerable of ICmsObject that can be obtained via
        /// <see cref="CmsSyncItem.NewOrOldObject"/>. No ICmsObject is returned.
        /// if <see cref="ContainerId"/> is <c>null</c>.
        /// </summary>
        public IEnumerable<ICmsObject> UpdatedChildren
        {
            get
            {
                // With no container there is nothing to subtract, so no children are reported at
                // all.
                if (ContainerId == null)
                    return Empty;

                // Leaves out items for the container itself, matched on old or new id. The rest
                // are sorted for display by CmsObjectComparer.
                return fItems
                    .Where(item => !item.Match(ContainerId))
                    .Select(item => item.NewOrOldObject)
                    .OrderBy(obj => obj, CmsObjectComparer.Instance)
                    .ToArray();
            }
        }

        /// <summary>
        /// Returns an ICmsObject that can be obtained from the <see cref="CmsSyncItem.NewObject"/>
        /// where the <see cref="CmsSyncItem.OldObject"/> has the same <see cref="ICmsObject.Id"/> as
        /// the given <paramref name="cid"/>. If no match is found, then <c>null</c> is returned.
        /// </summary>
        public ICmsObject FindUpdated(CmsId cid)
        {
            // First match in input order. Returns null when nothing matches or cid is null.
            return fItems.FirstOrDefault(item => item.IsUpdated(cid))?.NewObject;
        }

        /// <summary>
        /// The ID of the updated container, can be <c>null</c>.
        /// 
        /// This is equal to ICmsObject.Id of the given container.
        /// </summary>
        public CmsId ContainerId => fContainer?.Id;

        /// <summary>
        /// Apply an action to all <see cref="CmsSyncItem"/> items in this group.
        /// 
        /// The first parameter to the lambda is the <see cref="CmsSyncItem.NewObject"/>
        /// and the second parameter it <see cref="CmsSyncItem.OldObject"/>.
        /// </summary>
        public void Apply(Action<ICmsObject, ICmsObject> action)
        {
            // Every item is passed, new ones included. For those the second argument is null.
            fItems.ForEach(item => action(item.NewObject, item.OldObject));
        }

        /// <summary>
        /// An empty IEnumerable of ICmsObject
        /// </summary>
        public static readonly IEnumerable<ICmsObject> Empty = Enumerable
            .Empty<ICmsObject>();
    }
}
