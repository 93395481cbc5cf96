namespace DalveRo.Kit.Wpf.Mvvm
{
    /// <summary>
    /// The view model side of a drag: whether an item may be dragged, the data it drags, and the
    /// end of the drag.
    /// </summary>
    public interface IDragSource
    {
        bool CanDrag(object data);

        object StartDrag(object data);

        void EndDrag();
    }
}
