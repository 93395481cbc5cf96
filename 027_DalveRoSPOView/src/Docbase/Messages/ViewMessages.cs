/*
 * Message types sent over the view's bus. Each type passes its source to the Message base, and
 * some also carry an item, an action or a flag. BrowserViewModel subscribes ContextChanged to its
 * list and ZoomIn to its tree.
 */
using System.Windows;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.View.Docbase.Messages
{
	internal sealed class CollapseAll : Message
  {
    public CollapseAll( string src )
      : base( src )
    {
    }
  }

  public sealed class LoadListContainer : Message
  {
    public LoadListContainer( string src )
      : base( src )
    {
    }

    /// <summary>
    /// Settable after construction, unlike the item payloads of the other messages.
    /// </summary>
    public CmsId TreeSelection { get; set; }
  }

  internal sealed class Refresh : Message
  {
    public Refresh( string src, IObjectItem item )
      : base( src )
    {
      Item = item;
    }

    public IObjectItem Item { get; }
  }

  internal sealed class RequestSiteAction : Message
  {
    public RequestSiteAction( string src, string action )
      : base( src )
    {
      Action = action;
    }

    public string Action { get; }

    public object PayLoad { get; set; }
  }

  internal sealed class RequestSelectEntry : Message
  {
    public RequestSelectEntry( string src )
      : base( src )
    {
    }

    public bool SiteOnly { get; set; }
  }

  internal sealed class RequestSync : Message
  {
    public RequestSync( string src )
      : base( src )
    {
    }

    /// <summary>
    /// Takes another message as its source rather than a source string.
    /// </summary>
    public RequestSync( Message src )
      : base( src )
    {
    }
  }

  #region Tree

  internal sealed class ProcessTree : Message
  {
    public ProcessTree( string src, System.Action<IObjectItem> action )
      : base( src )
    {
      Action = action;
    }

    /// <summary>
    /// The callback that this message carries to be run with an object item.
    /// </summary>
    public System.Action<IObjectItem> Action { get; }
  }

  internal sealed class ContextChanged : Message
  {
    public ContextChanged( string src, IObjectItem selection )
      : base( src )
    {
      Selection = selection;
      // The container is derived from the selection's Parent. For example, a document D inside
      // folder F gives Selection D and Container F, and a null selection gives a null container.
      Container = selection != null ? selection.Parent : null;
    }

    /// <summary>
    /// Lets the sender name a container other than the selection's parent.
    /// </summary>
    public ContextChanged( string src, IObjectItem selection, IObjectItem container )
      : base( src )
    {
      Selection = selection;
      Container = container;
    }

    public IObjectItem Selection { get; }
    public IObjectItem Container { get; }
  }

  internal sealed class GotoAncestor : Message
  {
    public GotoAncestor( string src, IObjectItem item )
      : base( src )
    {
      Item = item;
    }

    public IObjectItem Item { get; }
  }

  internal sealed class ShowObjectList : Message
  {
    public ShowObjectList( string src )
      : base( src )
    {
    }
  }

  internal sealed class ShowObjectTree : Message
  {
    public ShowObjectTree( string src )
      : base( src )
    {
    }
  }

  internal sealed class ZoomIn : Message
  {
    public ZoomIn( string src, IObjectItem item )
      : base( src )
    {
      Item = item;
    }

    public IObjectItem Item { get; }
  }

  #endregion Tree
}
