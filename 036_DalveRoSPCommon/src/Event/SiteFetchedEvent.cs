/*
 * Carries the root web node of a fetched site, set once in the constructor.
 */
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Event
{
    public sealed class SiteFetchedEvent
    {
        #region Constructor

        public SiteFetchedEvent(IXNode rootWeb)
        {
            RootWeb = rootWeb;
        }

        #endregion

        #region Public Properties

        public IXNode RootWeb { get; private set; }

        #endregion
    }
}
