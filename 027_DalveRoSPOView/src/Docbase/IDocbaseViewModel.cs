/*
 * Contract for a docbase view model: tree and list objects, tree visibility, message routing,
 * configuration, an emptiness flag, and a work-set query by entry id hint.
 */
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.WorkSet;

namespace DalveRo.SPO.View.Docbase
{
  public interface IDocbaseViewModel : IPurgeable
  {
    object TreeView { get; }
    object ListView { get; }
    bool IsTreeViewVisible { get; }

    bool IsSenderOf( Message m );
    void Dispatch( Message m );
    void Configure( ObjectViewSetting setting );

    bool IsEmpty { get; }
    string WorkSetId { get; }
    WorkSetData QueryWorkSet( string entryIdHint );
  }
}
