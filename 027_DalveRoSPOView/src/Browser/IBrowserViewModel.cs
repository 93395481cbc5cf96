/*
 * Contract for a browser that pairs a tree and a list. It routes messages, takes a setting and a
 * state key, reapplies the tree's state, and reports the selected documents, containers and
 * folders, plus the tree-only selections.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.View.Docbase;

namespace DalveRo.SPO.View.Browser
{
  public interface IBrowserViewModel : IPurgeable
  {
    object TreeView { get; }
    object ListView { get; }

    bool IsSenderOf( Message m );
    void Dispatch( Message m );
    void Configure( ObjectViewSetting setting, string stateKey );
    void ApplyState();

    CmsId SelectedDocument { get; }
    IEnumerable<CmsId> SelectedDocuments { get; }
    CmsId SelectedContainer { get; }
    IEnumerable<CmsId> SelectedContainers { get; }
    CmsId SelectedFolder { get; }
    IEnumerable<CmsId> SelectedFolders { get; }
    IEnumerable<CmsId> TreeViewSelectedContainers { get; }
    IEnumerable<CmsId> TreeViewSelectedFolders { get; }
  }
}
