/*
 * Parsed lookup target: an empty or null web id becomes Guid.Empty, but the list id must be a
 * valid GUID string or construction throws.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using System;
  using DalveRo.Kit.Extensions;

  public sealed class LookupSource {
    public LookupSource(string webId, string listId, string fieldName) {
      WebId = webId.HasValue() ? new Guid(webId) : Guid.Empty;
      ListId = new Guid(listId);
      FieldName = fieldName;
    }

    public Guid WebId { get; }
    public Guid ListId { get; }
    public string FieldName { get; }
  }
}
