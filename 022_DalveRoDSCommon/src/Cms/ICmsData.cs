/*
 * Exposes one repository object's chronicle and object ids, version stamp, name, current flag and
 * attribute dictionary. Merge combines this datum with another and returns an ICmsData.
 */
using System;
using System.Collections.Generic;

namespace DalveRo.DS.Common.Cms
{
    public interface ICmsData
    {
        string ChronicleId { get; }
        string ObjectId { get; }
        long VStamp { get; }
        string Name { get; }
        bool IsCurrent { get; }
        IDictionary<String, Object> Value { get; }
        String Get(String key);

        ICmsData Merge(ICmsData datum);
    }
}
