/*
 * View data for one search result root; when a host id is set, it shows that id ahead of the base
 * name.
 */
using System;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.ViewData;
using DalveRo.Library.X;

namespace DalveRo.SP.Domain.Search.Result.Core {
  internal sealed class SearchResultNodeViewData : PseudoNodeViewDataBase, ISearchResultNodeViewData {
    private readonly SearchResultHostId fResultHostId;

    public SearchResultNodeViewData(IXId xid, SearchResultHostId hostId) :
      base(xid) {
      fResultHostId  = hostId;
      PrimaryIconKey = Common.Service.ImageKey.SearchResultRoot;
    }

    protected override String _NameCore() {
      // With host id 3 and base name "Plans" the name is "3 - Plans"; with SearchResultHostId.None
      // the name is just the base name.
      return fResultHostId != SearchResultHostId.None ?
        String.Format("{0} - {1}", (Int32)fResultHostId, base._NameCore()) :
        base._NameCore();
    }

    /// <summary>
    /// Overrides the base so the visitor receives this concrete type.
    /// </summary>
    protected override void _AcceptCore(IPseudoNodeViewDataVisitor visitor) {
      visitor.Visit(this);
    }

    /// <summary>
    /// This and the explicit interface members below return the matching base-class members.
    /// </summary>
    string IPseudoContainerViewData.Name {
      get { return Name; }
    }

    string IPseudoContainerViewData.Description {
      get { return Description; }
    }

    Common.Service.ImageKey IPseudoContainerViewData.PrimaryIconKey {
      get { return PrimaryIconKey; }
    }

    void IXViewData.Accept(IXViewDataVisitor visitor) {
      base.Accept(visitor);
    }

    bool IXViewData.HasValue(String keyword, Library.Model.IStringMatcher matcher) {
      return base.HasValue(keyword, matcher);
    }

    IXId IXViewData.Id {
      get { return Id; }
    }
  }
}
