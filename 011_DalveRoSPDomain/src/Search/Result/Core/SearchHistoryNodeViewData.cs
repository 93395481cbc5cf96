/*
 * View data for the search-history root: it sets the root icon key and implements the
 * pseudo-container and view-data interfaces explicitly, with each member returning the matching
 * base-class member.
 */
using System;
using DalveRo.SP.Common.ViewData;
using DalveRo.Library.X;

namespace DalveRo.SP.Domain.Search.Result.Core {
  internal sealed class SearchHistoryNodeViewData : PseudoNodeViewDataBase, ISearchHistoryNodeViewData {
    public SearchHistoryNodeViewData(IXId xid) :
      base(xid) {
      PrimaryIconKey = Common.Service.ImageKey.SearchHistoryRoot;
    }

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
