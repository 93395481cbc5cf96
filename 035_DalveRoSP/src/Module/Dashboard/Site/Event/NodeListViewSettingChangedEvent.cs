/*
 * Builds, at construction, a fields display profile for a list from the profile manager: the
 * list's available profile names plus the selection for the requested name. SelectedProfileName
 * reads back through that profile. An empty public class for setting removal is declared
 * alongside.
 */
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Profile;
using DalveRo.Library.X;

namespace DalveRo.SP.Module.Dashboard.Site.Event
{
    internal sealed class NodeListViewSettingChangedEvent
    {
        #region Constructors
        public NodeListViewSettingChangedEvent(IDisplayProfileManager manager, IXId listId, string profileName)
        {
            // Both manager calls run immediately, so the event holds a snapshot; null is passed as
            // the third argument to SelectProfile.
            FieldsDisplayProfile = new FieldsDisplayProfile
            {
                ProfileNames = manager.FindProfileNames(listId),
                ProfileSelection = manager.SelectProfile(listId, profileName, null)
            };
        }
        #endregion Constructors

        #region Properties
        public IFieldsDisplayProfile FieldsDisplayProfile { get; private set; }
        public string SelectedProfileName
        {
            get
            {
                return FieldsDisplayProfile.SelectedProfileName;
            }
        }
        #endregion Properties
    } //End of class NodeListViewSettingChangedEvent

    /// <summary>
    /// Empty: the type alone is the message.
    /// </summary>
    public sealed class NodeListViewSettingRemovedEvent
    {
    } //End of class NodeListViewSettingRemovedEvent
} //End of namespace
