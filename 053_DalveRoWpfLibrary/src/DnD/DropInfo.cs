using System.Collections;
using System.Windows;

namespace DalveRo.Wpf.Library.DnD
{
    /// <summary>
    /// A view model that takes drops: DragOver says whether and how (Effects), Drop takes the data.
    /// </summary>
    public interface IDropTarget
    {
        void DragOver(DropInfo dropInfo);

        void Drop(DropInfo dropInfo);
    }

    /// <summary>
    /// Where a drag started: the items collection the dragged data came from.
    /// </summary>
    public sealed class DragInfo
    {
        public DragInfo(IEnumerable sourceCollection)
        {
            SourceCollection = sourceCollection;
        }

        public IEnumerable SourceCollection { get; private set; }
    }

    /// <summary>
    /// How the drop target shows that it takes the drop.
    /// </summary>
    public enum DropTargetAdorners
    {
        None,
        Highlight
    }

    /// <summary>
    /// A drag over or a drop on a target item: the dragged data and where it came from; the
    /// target sets the effects it allows and its adorner.
    /// </summary>
    public sealed class DropInfo
    {
        public DropInfo(object data, object targetItem, DragInfo dragInfo)
        {
            Data = data;
            TargetItem = targetItem;
            DragInfo = dragInfo;
        }

        public object Data { get; private set; }

        public object TargetItem { get; private set; }

        public DragInfo DragInfo { get; private set; }

        /// <summary>
        /// Held as its number, so that the type loads where PresentationCore does not (Mono).
        /// </summary>
        public DragDropEffects Effects
        {
            get { return (DragDropEffects)fEffects; }
            set { fEffects = (int)value; }
        }

        public DropTargetAdorners DropTargetAdorner { get; set; }

        private int fEffects;
    }
}
