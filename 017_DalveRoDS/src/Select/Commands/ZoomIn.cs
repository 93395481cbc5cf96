namespace DalveRo.DS.Select.Commands
{
  /// <summary>
  /// Message carrying one ObjectItem in its IntoItem property.
  /// </summary>
  internal sealed class ZoomIn
  {
    public ObjectItem IntoItem { get; set; }
  }
}
