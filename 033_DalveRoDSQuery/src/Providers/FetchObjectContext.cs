/*
 * Holds fetched data objects as two synchronized collections of lists, one current and one
 * previous, so whole lists can be added from several threads. Each collection is also exposed as
 * one flat sequence of objects.
 */
using System.Collections.Generic;
using Renrilio.Garredex.FS.DataModel.Core;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Query.Providers
{
    internal sealed class FetchObjectContext : ProviderContextBase
    {
        public FetchObjectContext()
        {
            DataObjectColl = new SynchronizedCollection<List<DataObject>>();
            PrevDataObjectColl = new SynchronizedCollection<List<DataObject>>();
        }

        public SynchronizedCollection<List<DataObject>> DataObjectColl { get; private set; }
        public SynchronizedCollection<List<DataObject>> PrevDataObjectColl { get; private set; }

        public IEnumerable<DataObject> DataObjects { get { return DataObjectColl.Flatten(); } }
        public IEnumerable<DataObject> PrevDataObjects { get { return PrevDataObjectColl.Flatten(); } }
    }
}
