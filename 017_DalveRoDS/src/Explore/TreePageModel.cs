/*
 * Adapts an injected ObjectTree for binding: it exposes the tree object, its state and selected
 * folder path, forwards context previews to it and purges it on Purge. Initialize sets the tree's
 * Id first, then its State.
 */
using DalveRo.DS.Select;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Explore
{
    /// <summary>
    /// The source picker's folder tree: wraps an ObjectTree for binding and owns it.
    /// </summary>
    internal sealed class TreePageModel : BindableBase, IPurgeable, IContextAware
    {
        private ObjectTree fTree;

        public TreePageModel(ObjectTree tree)
        {
            fTree = tree;
        }

        public void Purge()
        {
            fTree?.Purge();
            // Clearing the field after purging makes a second Purge do nothing, because of the
            // null-conditional call.
            fTree = null;
        }

        public void PreviewContext(object context = null)
        {
            fTree.PreviewContext(context);
        }

        public object ObjectTree => fTree;

        public ObjectTreeState State => fTree.State;

        public string SelectedFolderPath => fTree.SelectedFolderPath;

        public void Initialize(string id, ObjectTreeState state)
        {
            fTree.Id = id;
            fTree.State = state;
        }
    }
}
