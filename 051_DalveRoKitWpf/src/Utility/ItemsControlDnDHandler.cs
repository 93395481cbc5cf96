using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DalveRo.Kit.Wpf.Utility
{
    /// <summary>
    /// Starts a drag from an items control: a press on a container of type TContainer, then a
    /// move past the system drag distance, asks CanDrag and StartDrag for the item's data, runs
    /// the drag, and calls EndDrag when it is over.
    /// </summary>
    public sealed class ItemsControlDnDHandler<TItem, TContainer> where TContainer : FrameworkElement
    {
        public ItemsControlDnDHandler(ItemsControl control)
        {
            fControl = control;
            fControl.PreviewMouseLeftButtonDown += _PreviewMouseLeftButtonDown;
            fControl.PreviewMouseMove += _PreviewMouseMove;
        }

        public Func<TItem, bool> CanDrag { get; set; }

        public Func<TItem, object> StartDrag { get; set; }

        public Action EndDrag { get; set; }

        public void ShutDown()
        {
            if (fControl != null)
            {
                fControl.PreviewMouseLeftButtonDown -= _PreviewMouseLeftButtonDown;
                fControl.PreviewMouseMove -= _PreviewMouseMove;
                fControl = null;
            }
        }

        private void _PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            fStart = e.GetPosition(fControl);
            fContainer = _FindContainer(e.OriginalSource as DependencyObject);
        }

        private void _PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (fContainer == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            var delta = e.GetPosition(fControl) - fStart;
            if (Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            var container = fContainer;
            fContainer = null;
            if (!(fControl.ItemContainerGenerator.ItemFromContainer(container) is TItem item))
            {
                return;
            }
            if (!(CanDrag?.Invoke(item) ?? false))
            {
                return;
            }
            var data = StartDrag?.Invoke(item);
            if (data == null)
            {
                return;
            }
            try
            {
                DragDrop.DoDragDrop(container, data, DragDropEffects.Copy | DragDropEffects.Move);
            }
            finally
            {
                EndDrag?.Invoke();
            }
        }

        private static TContainer _FindContainer(DependencyObject d)
        {
            while (d != null && !(d is TContainer))
            {
                d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
            }
            return d as TContainer;
        }

        private ItemsControl fControl;
        private Point fStart;
        private TContainer fContainer;
    }
}
