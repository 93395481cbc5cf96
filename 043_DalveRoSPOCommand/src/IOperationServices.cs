/*
 * Groups five read-only dependencies behind one interface: pub/sub, logger, L10N, SpService and
 * data factory.
 */
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.SPO.SharePoint;

namespace DalveRo.SPO.Command
{
    internal interface IOperationServices
    {
        IPubSub PubSub { get; }
        IXLogger2 Logger { get; }
        INls L10N { get; }
        IService SpService { get; }
        ICmsDataFactory Factory { get; }
    }
}
