/*
 * Carries a search plan's new name as an event payload, fixed at construction.
 */
namespace DalveRo.SP.Search.Event
{
  internal sealed class SearchPlanNameUpdatedEvent
  {
    public SearchPlanNameUpdatedEvent(string name)
    {
      NewName = name;
    }
    
    public string NewName
    {
      get; private set;
    }
  }
}
