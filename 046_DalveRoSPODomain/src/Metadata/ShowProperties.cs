/*
 * Message asking for the properties of a CMS object to be shown; it accepts a string or a message
 * source, Input is set after construction, and Name reads the object's name, so Object must be
 * non-null.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using DalveRo.SPO.Domain.Cms;
  using DalveRo.SPO.Domain.Connect;
  using DalveRo.SPO.Domain.Messages;

  public sealed class ShowProperties : Message {
    public ShowProperties(string src, ICmsObject obj, ISession session) : base(src) {
      Object = obj;
      Session = session;
    }
    public ShowProperties(Message src, ICmsObject obj, ISession session) : base(src) {
      Object = obj;
      Session = session;
    }

    public ICmsObject Object { get; }
    public ISession Session { get; }
    public MetadataInput Input { get; set; }

    public string Name { get { return Object.Name; } }
  }
}
