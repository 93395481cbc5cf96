namespace DalveRo.SPO.View.Docbase
{
  public enum ObjectViewFeature
  {
    Docbase = 0,
    Browser = 1,
    // The names the dialogs of App.View give their browsers: each is a browser.
    TreeWithSearch = Browser,
    TwoPanelTree = Browser,
    None = Browser,
    All = Browser
  }

  public enum ObjectViewItemMode
  {
    /// <summary>
    /// Explicit values keep the numbering stable when stored or compared as integers.
    /// </summary>
    FileOnly      = 0,
    ContainerOnly = 1,
    All           = 2,
    // The names the dialogs of App.View give a tree of containers only.
    Container     = ContainerOnly,
    ShowFolders   = ContainerOnly,
    FoldersOnly   = ContainerOnly
  }

  public enum ObjectViewSelectMode
  {
    Single,
    Multiple,
    // No list selection (a destination chooser).
    None,
  }

  public enum ObjectViewSyncMode
  {
    PeerToPeer,
    ParentChild,
    // The names the dialogs of App.View give: the list follows the tree, except when manual.
    Manual    = PeerToPeer,
    All       = ParentChild,
    State     = ParentChild,
    Selection = ParentChild
  }
}
