/*
 * Result carrying user entries as named values together with their property, in the same shape as
 * the lookup item reply.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using System.Collections.Generic;
  using DalveRo.Kit.Models;
  using DalveRo.SPO.Domain.Messages;

  public sealed class UsersFetched : Message {
    public UsersFetched(Message src, IProperty prop, IEnumerable<NamedValue> items) : base(src) {
      Property = prop;
      Items = items;
    }

    public IProperty Property { get; }
    public IEnumerable<NamedValue> Items { get; }
  }
}
