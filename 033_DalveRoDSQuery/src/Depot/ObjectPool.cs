using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using System.Collections.ObjectModel;

namespace DalveRo.DS.Query.Depot
{
    /// <summary>
    /// A storage of <see cref="CmsObject"/>s.
    /// </summary>
    internal sealed class ObjectPool : IPurgeable
    {
        /// <summary>
        /// Ctor; with the given <see cref="IdMap"/>.
        /// </summary>
        public ObjectPool(IdMap idMap)
        {
            fIdMap = idMap;
        }

        /// <summary>
        /// Blank out the store for new data intake.
        /// </summary>
        /// <remarks>Be sure to call <see cref="IdMap.Save"/> rightafter purging so that the required data can be reloaded from the disk later on.</remarks>
        public void Purge()
        {
            // Both stores and the id map reference are released. The id map is saved just before
            // its reference is dropped, so its data can be reloaded from disk.
            fStorage?.Clear();
            fStorage = null;
            fArchive?.Clear();
            fArchive = null;
            fIdMap?.Save();
            fIdMap = null;
        }

        /// <summary>
        /// Dump all the objects we know.
        /// </summary>
        public IEnumerable<string> Dump()
        {
            Collection<string> data = new Collection<string>();
            data.Add(string.Format("=== {0} ===", "Storage"));
            _Dump(fStorage, data);

            data.Add(string.Format("=== {0} ===", "Archive"));
            _Dump(fArchive, data);
            return data;
        }

        void _Dump(Dictionary<string, CmsObject> store, ICollection<string> output)
        {
            // Sorted so the dump order does not depend on dictionary enumeration order.
            string[] lines = store.Values.Select(v => v.ToString()).ToArray();
            System.Array.Sort(lines);
            output.AddRange(lines);
        }

        public IEnumerable<ICmsObject> Cabinets { get { return null; } }

        /// <summary>
        /// Find a container using the given <paramref name="id"/>.
        /// </summary>
        /// <param name="id">id to be searched.</param>
        public ICmsObject FindContainer(CmsId id)
        {
            return Find(id, true);
        }

        /// <summary>
        /// Find an object using the given <paramref name="id"/>.
        /// </summary>
        /// <param name="id">id to be searched.</param>
        public ICmsObject Find(CmsId id)
        {
            CmsObject item = null;
            // Current versions are keyed by chronicle id and older versions by object id. The
            // archive is searched only when no current entry exists.
            fStorage.TryGetValue(id.ChronicleId, out item);
            if (item == null)
                fArchive.TryGetValue(id.ObjectId, out item);
            return item;
        }

        /// <summary>
        /// Find an object using the given <paramref name="id"/> and <paramref name="isCurrent"/>.
        /// </summary>
        /// <param name="id">id to be searched.</param>
        /// <param name="isCurrent">whether or not the target is the newest in its version tree.</param>
        public ICmsObject Find(CmsId id, bool isCurrent)
        {
            CmsObject item = null;
            // The key and the store must agree: chronicle id with fStorage, object id with
            // fArchive.
            string key = isCurrent ? id.ChronicleId : id.ObjectId;
            var store = isCurrent ? fStorage : fArchive;
            store.TryGetValue(key, out item);
            return item;
        }

        /// <summary>
        /// Add or update the instance of <see cref="CmsObject"/> by the given <paramref name="data"/>.
        /// </summary>
        public CmsSyncResult AddOrUpdate(ICmsData data)
        {
            return AddOrUpdate(new ICmsData[] { data });
        }

        /// <summary>
        /// Add or update the instance of <see cref="CmsObject"/> by the given <paramref name="data"/>, then find any <see cref="Action.Upsert"/>s on the given <paramref name="container"/> referencing the <paramref name="data"/>, if any exist, set the resulting object to the <see cref="Action.Upsert"/> accordingly.
        /// </summary>
        /// <param name="data"><see cref="ICmsData"/> to add or update.</param>
        /// <param name="container">parent of the given <paramref name="data"/>.</param>
        public CmsSyncResult AddOrUpdate(ICmsData data, ICmsObject container)
        {
            return AddOrUpdate(new ICmsData[] { data }, container);
        }

        /// <summary>
        /// Add or update the instance of <see cref="CmsObject"/> by the given <paramref name="data"/>.
        /// </summary>
        public CmsSyncResult AddOrUpdate(IEnumerable<ICmsData> data)
        {
            return AddOrUpdate(data, null);
        }

        /// <summary>
        /// Add or update the instance of <see cref="CmsObject"/> by the given <paramref name="data"/>, then find any <see cref="Action.Upsert"/>s on the given <paramref name="container"/> referencing the <paramref name="data"/>, if any exist, set the resulting object to the <see cref="Action.Upsert"/> accordingly.
        /// </summary>
        /// <param name="data">collection of <see cref="ICmsData"/> to be added or updated.</param>
        /// <param name="container">common parent of the given <paramref name="data"/>.</param>
        public CmsSyncResult AddOrUpdate(IEnumerable<ICmsData> data, ICmsObject container)
        {
            // Each tuple holds the new object, or null when nothing changed, and the previous
            // object, or null when there was none.
            var infos = data.Select(datum => _AddOrUpdate(datum)).Where(info => info != null).ToArray();
            return new CmsSyncResult(infos, container);
        }

        /// <summary>
        /// Find an object id of a chronicle, or itself when not found.
        /// </summary>
        /// <param name="objectId">object id to be converted to a chronicle id.</param>
        public string FindChronicleId(string objectId)
        {
            return fIdMap.FindChronicleId(objectId);
        }

        /// <summary>
        /// Add or merge the given <paramref name="datum"/> in the appropriate store.
        /// </summary>
        Tuple<ICmsObject, ICmsObject> _AddOrUpdate(ICmsData datum)
        {
            // Every datum is recorded in the id map, even when the store below ends up unchanged.
            fIdMap.Add(datum);

            // The same key and store rule as Find, so objects added here can be found there.
            string key = datum.IsCurrent ? datum.ChronicleId : datum.ObjectId;
            var store = datum.IsCurrent ? fStorage : fArchive;
            return _AddOrUpdate(datum, key, store);
        }

        /// <summary>
        /// Add or merge the given <paramref name="datum"/> in a <paramref name="store"/> bound with the given <paramref name="key"/> if necessary.
        /// </summary>
        static Tuple<ICmsObject, ICmsObject> _AddOrUpdate(ICmsData datum, string key, Dictionary<string, CmsObject> store)
        {
            CmsObject data = null;
            bool found = store.TryGetValue(key, out data);
            // newer is true only when an entry exists and the incoming datum supersedes it.
            bool newer = found && data.IsStale(datum.ObjectId, datum.VStamp);

            if (!found || newer) {
                // The stored object is replaced with a new one, not merged, so fields missing from
                // the datum are lost.
                store[key] = new CmsObject(datum);
                // Item2 is the replaced object, or null when the key was new.
                return new Tuple<ICmsObject, ICmsObject>(store[key], data);
            }

            // Item1 is null when the stored object is kept, so callers can tell that no change
            // happened.
            return new Tuple<ICmsObject, ICmsObject>(null, data);
        }


        IdMap fIdMap;

        Dictionary<string, CmsObject> fStorage = new Dictionary<string, CmsObject>();

        Dictionary<string, CmsObject> fArchive = new Dictionary<string, CmsObject>();
    }

}
