/*
 * Event payload requesting the search fields of a list, identified by its relative URL, along with
 * the work package passed with the request.
 */
using DalveRo.Library.Work;

namespace DalveRo.SP.Search.Event
{
    internal class QuerySearchFieldsRequestedEvent
    {
        #region [ Constructors ]

        public QuerySearchFieldsRequestedEvent(string listRelativeUrl, IWorkPackage workPackage)
        {
            this.ListRelativeUrl = listRelativeUrl;
            this.WorkPackage = workPackage;
        }

        #endregion

        #region [ Properties ]

        public string ListRelativeUrl { get; private set; }

        public IWorkPackage WorkPackage { get; private set; }

        #endregion
    }
}
