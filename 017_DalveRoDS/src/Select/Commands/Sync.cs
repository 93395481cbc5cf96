namespace DalveRo.DS.Select.Commands
{
  /// <summary>
  /// Message carrying one ObjectItem in its Item property.
  /// </summary>
  internal sealed class Sync
  {
    public ObjectItem Item { get; set; }
  }
}
