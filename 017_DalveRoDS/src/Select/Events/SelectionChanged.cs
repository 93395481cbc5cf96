namespace DalveRo.DS.Select.Events
{
  /// <summary>
  /// Event carrying a string Value and an IsDocument flag.
  /// </summary>
  internal sealed class SelectionChanged
  {
    public string Value { get; set; }
    public bool IsDocument { get; set; }
  }
}
