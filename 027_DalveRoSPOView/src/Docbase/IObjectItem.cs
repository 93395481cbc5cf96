/*
 * A node in a tree of CMS objects. It carries the object's identity, type, format and lock; links
 * to its entry, parent and children; and keyed string data. It also exposes view flags such as
 * expanded, selected and busy, and operations that reload, sync, search and reshape its children
 * or move the node. BrowserViewModel reads only Id, BaseType and the IsContainer, IsFolder and
 * IsDocument flags.
 */
using System.Collections.Generic;
using DalveRo.Kit.Cms;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.View.Docbase
{
  internal interface IObjectItem
  {
    CmsId Id { get; }
    string ChronicleId { get; }
    string Name { get; }
    string ServerRelativeUrl { get; }
    CmsType BaseType { get; }
    string Format { get; }
    CmsLock Lock { get; }

    IObjectItem Entry { get; }
    IObjectItem Parent { get; }
    IObjectItem FirstChild { get; }
    IEnumerable<IObjectItem> Children { get; }

    object ViewData { get; }
    object Data { get; }

    string this[ string key ]
    {
      get;
      set;
    }

    bool IsLoaded { get; }
    bool IsBusy { get; }
    bool IsExpanded{ get; set; }
    bool IsSelected { get; set; }
    bool IsSelected2 { get; set; }
    /// <summary>
    /// The browser treats these tests differently. TreeViewSelectedContainers accepts IsFolder or
    /// IsContainer. The folder selections accept only a BaseType of Folder or Microsite, and
    /// TreeViewSelectedFolders also accepts IsFolder.
    /// </summary>
    bool IsContainer { get; }
    bool IsFolder { get; }
    bool IsDocument { get; }
    bool IsDummy { get; }
    bool IsEditable { get; }
    bool IsReadOnly { get; }
    bool IsRoot { get; }
    bool IsTop { get; }
    bool IsFirstChild { get; }
    bool IsLastChild { get; }
    bool ContainerOnlyChildren { get; set; }

    bool Invalidate( bool collapse );
    void Recover();
    void Refresh( bool forced );
    void Sync( ICmsObject cmsObj );
    void StopWork();
    void CollapseAll();

    IObjectItem FindAncestor( CmsId cid );
    IObjectItem FindSelfOrAncestor( CmsId cid );
    IObjectItem FindChild( CmsId cid );
    IObjectItem FindNextCandidate( IEnumerable<IObjectItem> items );

    void AddChild( ICmsObject newObj, object data = null );
    void SetChildren( IEnumerable<IObjectItem> items );
    void SelectChild( CmsId cid );
    void SelectChild( string chronicleId );
    void AddOrUpdateChildren( IEnumerable<ICmsObject> newObjs );
    void RemoveChildren( System.Predicate<IObjectItem> select = null );
    void ReplaceChildren( IEnumerable<IObjectItem> items );

    bool IsDescendantOf( string serverRelativeUrl );
    void Rebase( string oldRelUrl, string newRelUrl );
    bool IsSenderOf( Message m );
    string GetData( string key );
    bool MatchByChronicleId( CmsId cid );
    void MoveUp();
    void MoveDown();
  }
}
