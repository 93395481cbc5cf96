/*
 * Starts a metadata run for one CMS object, given its content type, its property set and a
 * session.
 */
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.App.Metadata {
  public interface IMetadata : IPurgeable {

    void StartProcess(Message src, ICmsObject obj, IContentType ctype, IPropertySet props, ISession session);
  }
}
