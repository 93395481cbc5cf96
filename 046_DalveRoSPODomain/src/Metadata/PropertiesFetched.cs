/*
 * Operation result holding the fetched property set and the view field names; it passes an empty
 * id list, so ChronicleId and DataMap are both null.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using System.Collections.Generic;
  using DalveRo.SPO.Domain.Messages;

  public sealed class PropertiesFetched : OperationDone {
    public PropertiesFetched(Message src, IPropertySet props, IEnumerable<string> viewFieldNames) : base(src, new string[0]) {
      Properties = props;
      ViewFieldNames = viewFieldNames;
    }

    public IPropertySet Properties { get; }
    public IEnumerable<string> ViewFieldNames { get; }
  }
}
