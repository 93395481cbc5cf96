/*
 * Carries the field descriptions to show in the node list. They are stored as given at
 * construction and are read-only from outside.
 */
using System.Collections.Generic;
using DalveRo.Library.Profile;


namespace DalveRo.SP.Module.Dashboard.Site.Event
{
    internal sealed class NodeListViewSettingUpdatedEvent
    {
        public NodeListViewSettingUpdatedEvent(IEnumerable<IFieldInfo> displayFields)
        {
            DisplayFields = displayFields;
        }


        public IEnumerable<IFieldInfo> DisplayFields { get; private set; }
    }
}
