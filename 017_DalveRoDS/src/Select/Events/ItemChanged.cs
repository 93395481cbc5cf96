namespace DalveRo.DS.Select.Events
{
  /// <summary>
  /// Event pairing an ObjectItem with a Trigger string.
  /// </summary>
  internal sealed class ItemChanged
  {
    public string Trigger { get; set; }
    public ObjectItem Item { get; set; }
  }
}
