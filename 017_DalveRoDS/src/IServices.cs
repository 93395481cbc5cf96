/*
 * Groups the shared services as read-only properties: pub-sub, logger, images and localized text.
 */
using DalveRo.DS.Common;
using DalveRo.Kit.Events;
using DalveRo.Log;

namespace DalveRo.DS
{
  internal interface IServices
  {
    #region Public Properties

    IPubSub PubSub { get; }
    IXLogger Logger { get; }
    IImages Images { get; }
    INls Nls { get; }
    #endregion
  }
}
