/*
 * Requests that an action key run against a resource. The resource id is wrapped in an SpLocator
 * at construction, while DialogTitle, VersionData and Result stay settable for both requester and
 * handler.
 */
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Event
{
    public sealed class ResourceActionRequestedEvent
    {
        #region Constructor

        public ResourceActionRequestedEvent(string resourceId, int actionkey)
        {
            Locator = new SpLocator(resourceId);
            Actionkey = actionkey;
        }

        #endregion

        #region Public Properties

        public ISpLocator Locator { get; private set; }

        public int Actionkey { get; private set; }

        public string DialogTitle { get; set; }

        public VersionData VersionData { get; set; }

        public string Result { get; set; }

        #endregion
    }
}
