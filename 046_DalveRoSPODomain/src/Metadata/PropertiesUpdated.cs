/*
 * Operation result holding the updated property set; like the fetch result, it carries no
 * chronicle id or data.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using DalveRo.SPO.Domain.Messages;

  public sealed class PropertiesUpdated : OperationDone {
    public PropertiesUpdated(Message src, IPropertySet props) : base(src, new string[0]) {
      Properties = props;
    }

    public IPropertySet Properties { get; }
  }
}
