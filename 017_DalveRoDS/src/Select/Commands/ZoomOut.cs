namespace DalveRo.DS.Select.Commands
{
  /// <summary>
  /// Message carrying one ObjectItem in its FromItem property.
  /// </summary>
  internal sealed class ZoomOut
  {
    public ObjectItem FromItem { get; set; }
  }
}
