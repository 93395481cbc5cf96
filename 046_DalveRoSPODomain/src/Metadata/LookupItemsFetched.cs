/*
 * Result carrying lookup items as named values together with the property they belong to, so the
 * receiver can match the reply to its property.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using System.Collections.Generic;
  using DalveRo.Kit.Models;
  using DalveRo.SPO.Domain.Messages;

  public sealed class LookupItemsFetched : Message {
    public LookupItemsFetched(Message src, IProperty prop, IEnumerable<NamedValue> items) : base(src) {
      Property = prop;
      Items = items;
    }

    public IProperty Property { get; }
    public IEnumerable<NamedValue> Items { get; }
  }
}
