namespace DalveRo.SPO.View.Docbase
{
  public enum ObjectViewFeature
  {
    Docbase = 0,
    Browser = 1
  }

  public enum ObjectViewItemMode
  {
    /// <summary>
    /// Explicit values keep the numbering stable when stored or compared as integers.
    /// </summary>
    FileOnly      = 0,
    ContainerOnly = 1,
    All           = 2
  }

  public enum ObjectViewSelectMode
  {
    Single,
    Multiple,
  }

  public enum ObjectViewSyncMode
  {
    PeerToPeer,
    ParentChild
  }
}
