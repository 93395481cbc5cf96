/*
 * Reports that a container view model changed, along with a list id and display profile name; all
 * three are set once in the constructor and read-only afterwards.
 */
using DalveRo.Library.X;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Event
{
    internal sealed class ContainerUpdatedEvent
    {
        #region Constructors
        /// <summary>
        /// Arguments are stored as given with no null checks, so readers may see null ids, names or
        /// containers.
        /// </summary>
        public ContainerUpdatedEvent(IXId listId
                                    , string profileName
                                    , IXContainerViewModel container)
        {
            ListId = listId;
            ProfileName = profileName;
            SelectedContainer = container;
        }
        #endregion Constructors

        #region Properties
        public IXId ListId { get; private set; }
        public string ProfileName { get; private set; }
        public IXContainerViewModel SelectedContainer { get; private set; }
        #endregion Properties

    } //End of class ContainerUpdatedEvent
} //End of namespace DalveRo.SP.Event
