using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Select.Commands
{
  /// <summary>
  /// Carries a saved search that SelectSaga executes with a new cancellation token.
  /// </summary>
  internal sealed class RunSearch
  {
    public IDfSearch SavedSearch { get; set; }
  }
}
