namespace DalveRo.DS.Select.Events
{
  /// <summary>
  /// Event type with no data; its type alone carries the meaning.
  /// </summary>
  internal sealed class SearchDone
  {
  }
}
