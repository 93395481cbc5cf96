/*
 * Read-only view of a content type: its id, name, group and base type, flags for file, folder and
 * document set, its field names, and a HasRequiredFields flag.
 */
using DalveRo.SPO.Domain.Cms;
using System.Collections.Generic;

namespace DalveRo.SPO.Domain.ContentType
{
    public interface IContentType
    {
        string Id { get; }
        string Name { get; }
        string Group { get; }
        CmsType BaseType { get; }
        bool IsFile { get; }
        bool IsFolder { get; }
        bool IsDocSet { get; }
        IEnumerable<string> FieldNames { get; }
        bool HasRequiredFields { get; }
    }
}
