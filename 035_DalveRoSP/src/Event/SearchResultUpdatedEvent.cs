/*
 * Event payload for an updated search result: the container to show and the fields to display for
 * it. The resultNode argument becomes SelectedContainer, and both values are read-only after
 * construction.
 */
using System.Collections.Generic;
using DalveRo.Library.Profile;
using DalveRo.Library.X;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Event {
  internal sealed class SearchResultUpdatedEvent {
    public SearchResultUpdatedEvent(IXContainerViewModel resultNode, IEnumerable<IFieldInfo> displayFields) {
      SelectedContainer = resultNode;
      DisplayFields = displayFields;
    } // SearchResultUpdatedEvent


    public IXContainerViewModel SelectedContainer { get; private set; } // SelectedContainer
    public IEnumerable<IFieldInfo> DisplayFields { get; private set; } // DisplayFields
  } // class - SearchResultUpdatedEvent
} // namespace - DalveRo.SP.Event
