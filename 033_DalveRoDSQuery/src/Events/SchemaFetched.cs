/*
 * Event payloads that carry fetched schema data. Each sealed subclass of SchemaFetched marks which
 * kind of list its Data holds, and FormatsFetched also carries an ObjectType. TypeInfoFetched
 * stands apart and pairs an ObjectType with its DmTypeInfo.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Query.Events
{
    internal abstract class SchemaFetched
    {
        public IEnumerable<ICmsData> Data { get; set; }
    }

    internal sealed class FolderTypesFetched : SchemaFetched
    {
    }

    internal sealed class DocumentTypesFetched : SchemaFetched
    {
    }

    internal sealed class TemplatesFetched : SchemaFetched
    {
    }

    internal sealed class XmlAppsFetched : SchemaFetched
    {
    }

    internal sealed class FormatsFetched : SchemaFetched
    {
        public string ObjectType { get; set; }
    }

    internal sealed class TypeInfoFetched
    {
        public string ObjectType { get; set; }
        public DalveRo.DS.Query.Schema.DmTypeInfo TypeInfo { get; set; }
    }
}
