/*
 * Describes a new container selection, holding the selected container view model and, in the
 * longer form, the list id and display profile name.
 */
using DalveRo.Library.X;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Event
{
    internal sealed class ContainerSelectionChangedEvent
    {
        #region Constructors
        public ContainerSelectionChangedEvent(IXContainerViewModel container)
        {
            SelectedContainer = container;
            // The short form leaves ListId null and sets ProfileName to empty text rather than
            // null.
            ProfileName = string.Empty;
        }
        public ContainerSelectionChangedEvent(IXId listId, IXContainerViewModel container, string profileName)
        {
            ListId = listId;
            SelectedContainer = container;
            // profileName is stored as given, so it may be null here, unlike in the one-argument
            // form.
            ProfileName = profileName;
        }
        #endregion Constructors

        #region Properties
        public IXId ListId { get; private set; }
        public IXContainerViewModel SelectedContainer { get; private set; }
        public string ProfileName { get; private set; }
        #endregion Properties
    } //End of class ContainerSelectionChangedEvent
} //End of namespace DalveRo.SP.Event
