/*
 * Message asking for a property set to be updated under the given content type, raised from a
 * string source.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using ContentType;
  using DalveRo.SPO.Domain.Messages;

  public sealed class UpdateProperties : Message {
    public UpdateProperties(string src, IContentType ctype, IPropertySet props) : base(src) {
      ContentType = ctype;
      Properties = props;
    }

    public IContentType ContentType { get; }
    public IPropertySet Properties { get; }
  }
}
