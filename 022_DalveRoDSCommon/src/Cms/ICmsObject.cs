/*
 * Describes a repository object on the client side: identity, base kind, current flag, lock state,
 * version, type and format, container and child flags, a clone, and its attribute dictionary.
 * Merge folds in an ICmsData and returns an ICmsObject.
 */
using System;
using System.Collections.Generic;

namespace DalveRo.DS.Common.Cms
{
    public interface ICmsObject
    {
        long Sid { get; }
        CmsId Id { get; }
        String Name { get; }
        CmsType BaseType { get; }
        Boolean IsCurrent { get; }
        CmsLock Lock { get; }
        string Version { get; }
        string Type { get; }
        string Format { get; }
        Boolean IsContainer { get; }
        Boolean IsDocument { get; }
        Boolean IsFolder { get; }
        Boolean HasChild { get; }
        ICmsObject Clone { get; }
        IDictionary<String, Object> Data { get; }
        ICmsObject Merge(ICmsData datum);
    }
}
