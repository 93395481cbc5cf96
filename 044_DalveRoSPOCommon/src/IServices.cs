/*
 * Groups the shared pub-sub, logging, image and localization services behind one interface.
 */
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.Asset;

namespace DalveRo.SPO.Common {
  public interface IServices {
    IPubSub PubSub { get; }
    IXLogger2 Logger { get; }
    IImages Images { get; }
    INls L10N { get; }
  }
}
