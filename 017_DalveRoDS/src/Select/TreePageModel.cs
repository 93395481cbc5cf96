/*
 * Wraps an ObjectTree for a page and forwards state, the selected folder path and context previews
 * to it. Initialize copies the id and state onto the tree. Purge releases the tree and sets it to
 * null, so the forwarding members are valid only before Purge.
 */
using DalveRo.DS.Common.Commands;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Select
{
  internal sealed class TreePageModel : BindableBase, IPurgeable, IContextAware
  {
    public TreePageModel(ObjectTree tree)
    {
      fTree = tree;
    }

    //
    public void Purge()
    {
      if (fTree != null)
      {
        fTree.Purge();
        fTree = null;
      }
    }

    //
    public void PreviewContext(object context)
    {
      fTree.PreviewContext(context);
    }

    //
    public object ObjectTree { get { return fTree; } }

    //
    public ObjectTreeState State { get { return fTree.State; } }

    //
    public string SelectedFolderPath { get { return fTree.SelectedFolderPath; } }

    //
    public void Initialize(string id, ObjectTreeState state)
    {
      fId = id;
      fTree.Id = id;
      fTree.State = state;
    }

    //
    private string fId;
    private ObjectTree fTree;
  }
}
