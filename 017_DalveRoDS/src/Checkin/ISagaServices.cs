/*
 * Bundles the localized texts, pub-sub and view service that CheckinSaga uses.
 */
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Service;
using DalveRo.DS.Common;

namespace DalveRo.DS.Checkin
{
    internal interface ISagaServices
    {
        INls Nls { get; }

        IPubSub PubSub { get; }

        IViewService Viewer { get; }
    }
}
