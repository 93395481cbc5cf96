/*
 * Collects the ids of removed and updated search plans into the two collections inherited from
 * CollectionUpdateResult.
 */
using DalveRo.Library.Model;

namespace DalveRo.SP.Common.Event
{
    public sealed class SearchPlanUpdatedEvent : CollectionUpdateResult<string, string>
    {
        #region Public Methods

        public void CollectRemovedPlan(string planId)
        {
            RemovedCollection.Add(planId);
        }

        public void CollectUpdatedPlan(string planId)
        {
            UpdatedCollection.Add(planId);
        }

        #endregion
    }
}
