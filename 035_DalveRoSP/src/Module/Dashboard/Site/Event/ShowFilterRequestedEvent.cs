/*
 * Asks for a filter to be shown and exposes the field infos to offer. The profile-based
 * constructor takes them from the manager's selection for a list and profile; the container-id
 * constructor stores nothing, so its FieldInfoCollection is empty.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Profile;
using DalveRo.Library.X;
using DalveRo.SP.Common.Profile;

namespace DalveRo.SP.Module.Dashboard.Site.Event
{
    internal sealed class ShowFilterRequestedEvent
    {
        #region Constructors
        public ShowFilterRequestedEvent(IDisplayProfileManager manager, IXId listId, string profileName)
        {
            // Selection happens once here, with a one-element string array as the third argument;
            // later profile changes are not reflected.
            fProfileSelection = manager.SelectProfile(listId, profileName, new string[] { "_UIVersionString" });
        }
        /// <summary>
        /// containerId is ignored and the selection stays null.
        /// </summary>
        public ShowFilterRequestedEvent(IXId containerId)
        {
        }
        #endregion Constructors

        #region Properties
        public IEnumerable<IFieldInfo> FieldInfoCollection
        {
            get
            {
                // Falls back to an empty sequence so callers can enumerate without a null check,
                // as for an event built from a container id.
                return fProfileSelection != null ? fProfileSelection.FieldInfoCollection : Enumerable.Empty<IFieldInfo>();
            }
        }
        #endregion Properties

        #region Members
        private readonly IProfileSelection fProfileSelection;
        #endregion Members

    } //End of class ShowFilterRequestedEvent

} //End of namespace DalveRo.SP.Module.Dashboard.Site.Event
