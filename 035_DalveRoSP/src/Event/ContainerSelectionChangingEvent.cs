/*
 * Raised before a container becomes selected; any holder may call RequestLoadChildren, leaving
 * LoadChildrenRequested set for whoever reads the event afterwards.
 */
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Event
{
    internal sealed class ContainerSelectionChangingEvent
    {
        #region Constructors
        public ContainerSelectionChangingEvent(IXContainerViewModel container)
        {
            SelectedContainer = container;
        }
        #endregion Constructors

        #region Properties
        public IXContainerViewModel SelectedContainer { get; private set; }
        public bool LoadChildrenRequested { get; private set; }
        #endregion Properties

        #region Methods
        public void RequestLoadChildren()
        {
            // The flag only moves from false to true; repeated requests change nothing.
            LoadChildrenRequested = true;
        }
        #endregion Methods
    } //End of class ContainerSelectionChangingEvent
} //End of namespace DalveRo.SP.Event
