/*
 * Request for a property's lookup items from a string source; LookupSource is null when the
 * property has no field.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using DalveRo.SPO.Domain.Messages;

  public sealed class RequestLookupItems : Message {
    public RequestLookupItems(string src, IProperty prop) : base(src) {
      Property = prop;
    }

    public IProperty Property { get; }

    public LookupSource LookupSource { get { return Property.Field?.LookupSource; } }
  }
}
