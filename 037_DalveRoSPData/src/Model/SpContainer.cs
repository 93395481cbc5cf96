namespace DalveRo.SP.Data.Model {
  using System;
  using System.Diagnostics.CodeAnalysis;
  using DalveRo.Library.Extension;
  using DalveRo.Library.Feature;
  using DalveRo.Library.Work;
  using DalveRo.Library.X;
  using DalveRo.SP.Common.Event;
  using DalveRo.SP.Common.Message;
  using DalveRo.SP.Common.Model;
  using DalveRo.SP.Data.Internal;
  using DalveRo.SP.Data.Message;
  using DalveRo.SP.Data.Visitor;
  using DalveRo.SP.Data.Visitor.Core;

  internal abstract class SpContainer : XContainer, ISpItem, ISpVisitorAware {
    protected SpContainer(IXId xid, IXData data) : base(xid, data) { }

    public Guid Guid {
      get {
        return _SpId.Guid;
      }
    }

    public VersionInfo Version {
      get {
        return VersionInfo.Default;
      }
    }

    /// <summary>
    /// Containers with no SpWeb ancestor return an empty string rather than null.
    /// </summary>
    public virtual string RelativeWebUrl {
      get {
        var web = _FindAncestorByType<SpWeb>();
        if(web == null) {
          return string.Empty;
        }
        return web.RelativeWebUrl;
      }
    }

    public string RelativeUrl {
      get {
        return this.Id.Path;
      }
    }

    /// <summary>
    /// Runs this node's visitor step first, then recurses to the parent, so visitors see nodes from
    /// self up to the root.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Leave the decision whether to visit upper node to derived class internally")]
    public void NavigateUpward(ISpNodeVisitor visitor) {
      _VisitorCore(visitor);

      var parentAsVisitorAware = this.Parent as ISpVisitorAware;
      if(parentAsVisitorAware != null) {
        parentAsVisitorAware.NavigateUpward(visitor);
      }
    }

    public override IXViewData CreateViewDataForSelf() {
      return new SpContainerViewData(this.Id, null);
    }

    public override void Refresh(IXNodeActionPackage package) {
      // An automatic refresh fetches only when the node has no children yet; any other severity
      // always fetches.
      if(_ShouldFetch(package.TaskSeverity)) {
        _FetchCore(package);
      } else {
        _SkipFetch(package);
      }
    }

    /// <summary>
    /// Node data is built by walking upward, so ancestors contribute their values through the
    /// collector.
    /// </summary>
    protected override IXNodeData _CreateNodeDataCore() {
      var collector = new SpNodeDataCollector();
      this.NavigateUpward(collector);

      return collector.NodeData;
    }

    protected virtual void _FetchCore(IXNodeActionPackage package) { }
    protected virtual void _VisitorCore(ISpNodeVisitor visitor) { }

    //do not expose direct index access of service since it doesn't like a small util
    protected IEventService _EventService {
      get {
        return this._FindSelfOrAncestorByType<IEventService>();
      }
    }

    protected ISpDataService _SpDataService {
      get {
        return this._FindSelfOrAncestorByType<ISpDataService>();
      }
    }

    //small util, no need to cache it 
    protected SpId _SpId {
      get {
        // The cast assumes every container was created with an SpId; any other id type throws
        // InvalidCastException.
        return (SpId)this.Id;
      }
    }

    protected TaskKey _TaskKey {
      get {
        // Nodes that already have children are refreshed, while empty ones are fetched for the
        // first time.
        return this._HasChildren ? TaskKey.Refresh : TaskKey.Fetch;
      }
    }

    //these are common to all containers
    protected bool _ShouldFetch(TaskSeverity severity) {
      return severity != TaskSeverity.Auto || !this._HasChildren;
    }

    protected Guid _FindGuidByType<T>() where T : SpContainer {
      var container = this._FindSelfOrAncestorByType<T>();
      if(container != null) {
        return container.Guid;
      }

      // Guid.Empty means no container of type T was found at or above this node.
      return Guid.Empty;
    }

    protected void _HandleFetchContainerResponse(IFetchContainerResponse response) {
      // Node type 2 identifies the ancestor whose id is reported as the list id.
      response.ListId = this.FindAncestorIdByNodeType(2);

      // Captured before _CompleteFetch, which may remove this node from the tree.
      var containerId = this.CreateIdPath();
      var eventService = this._EventService;
      //'event' will be first executed in main thread since result is 'Ok'
      if(response.ActionResult == ActionResult.Ok) {
        _CompleteFetch(response);
      }

      //'event' will be executed in main thread, or swim lane thread after fetch thread completes
      eventService.RaiseEvent(new ContainerFetchedEvent(response, containerId));
    }

    //NOTE: When refactoring this part, you should also check glyph and synchronization as there are slighly different behaviors
    private void _SkipFetch(IXNodeActionPackage package) {
      // A skipped fetch still raises ContainerFetchedEvent, so listeners see every refresh whether
      // or not data was fetched.
      var response = new FetchContainerResponse() {
        ListId = this.FindAncestorIdByNodeType(2)
        , Id = package.Id
        , ActionResult = ActionResult.Skip
        , ProfileName = package.ProfileName
        , TaskKey = this._TaskKey
        , Source = package.Source
      };

      _HandleFetchContainerResponse(response);
    }
    
    /// <summary>
    /// This method does not update data as it is IXNodeData-based
    /// </summary>
    private void _CompleteFetch(IFetchContainerResponse response) {
      //somtimes behind system-maintained stuff
      //When user logs onto a new workspace, it shows *too* many nodes
      //That is maintained by sharepoint, when 'changed' get triggered, remaining nodes will be removed. phrase 1
      if(response.Self == null && this.Parent != null) {
        response.SelfRemoved = this._Remove();
      }

      if(!response.SelfRemoved) {
        // When the response carries no new Self, the node updates with itself and only its
        // children change.
        this.Update(response.Self ?? (IXNode)this, response.Children);
      }
    }

    #region Delegate explicit to be usable in Collector
    IXData ISpItem.Data {
      get {
        return base.Data;
      }
    }
    #endregion
  }//class
}//ns
