/*
 * Wires drag and drop onto ListBox controls through attached properties. Setting IsDragSource
 * stores a Kit.Wpf drag handler on the list in a private attached property, and that handler packs
 * the selection and the list's ItemsSource into a private Payload. Setting IsDropTarget hooks the
 * list's drag events. On each DragEnter and DragOver a fresh DropInfo is built from that Payload
 * and passed to the DropHandler's DragOver, whose Effects become the event's effects; Drop builds
 * another one and hands it to the handler's Drop. The current highlight adorner is also kept per
 * list in a private attached property, so each list shows at most one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DalveRo.Kit.Wpf.Utility;

namespace DalveRo.Wpf.Library.DnD
{
    /// <summary>
    /// Drag and drop attached to a list: a drag source drags its selected item (several go as an
    /// array of its items' type) with a DragInfo of its items source; a drop target builds a DropInfo
    /// (the dragged data, the item under the pointer or null, the DragInfo) for its DropHandler,
    /// shows the Effects that DragOver sets, highlights where DropTargetAdorner asks, and calls Drop.
    /// </summary>
    public static class DragDropBehavior
    {
        /// <summary>
        /// The change callback casts the target to ListBox, so setting this on any other element
        /// throws InvalidCastException.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDropBehavior), new PropertyMetadata(false, _OnIsDragSourceChanged));

        /// <summary>
        /// Like IsDragSource, this is only for a ListBox, which the callback casts to.
        /// </summary>
        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDropBehavior), new PropertyMetadata(false, _OnIsDropTargetChanged));

        /// <summary>
        /// Read on every drag event; with no handler set, _ToDropInfo yields null and the list
        /// refuses every drop.
        /// </summary>
        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
            "DropHandler", typeof(IDropTarget), typeof(DragDropBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Holds the list's current drag handler, so that clearing IsDragSource or setting it again
        /// can shut the previous one down.
        /// </summary>
        private static readonly DependencyProperty DragHandlerProperty = DependencyProperty.RegisterAttached(
            "DragHandler", typeof(object), typeof(DragDropBehavior), new PropertyMetadata(null));

        /// <summary>
        /// The one highlight adorner shown on this list, or unset; _ShowHighlight and
        /// _HideHighlight are its only writers.
        /// </summary>
        private static readonly DependencyProperty HighlightProperty = DependencyProperty.RegisterAttached(
            "Highlight", typeof(HighlightAdorner), typeof(DragDropBehavior), new PropertyMetadata(null));

        public static bool GetIsDragSource(DependencyObject d) { return (bool)d.GetValue(IsDragSourceProperty); }

        public static void SetIsDragSource(DependencyObject d, bool value) { d.SetValue(IsDragSourceProperty, value); }

        public static bool GetIsDropTarget(DependencyObject d) { return (bool)d.GetValue(IsDropTargetProperty); }

        public static void SetIsDropTarget(DependencyObject d, bool value) { d.SetValue(IsDropTargetProperty, value); }

        public static IDropTarget GetDropHandler(DependencyObject d) { return (IDropTarget)d.GetValue(DropHandlerProperty); }

        public static void SetDropHandler(DependencyObject d, IDropTarget value) { d.SetValue(DropHandlerProperty, value); }

        /// <summary>
        /// Kit.Wpf's items control drag handler starts the drag from a press on an item; the list's
        /// selection is what goes.
        /// </summary>
        private static void _OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any existing handler is shut down and cleared first, so toggling the flag never
            // leaves two handlers on one list.
            var list = (ListBox)d;
            ((ItemsControlDnDHandler<object, ListBoxItem>)list.GetValue(DragHandlerProperty))?.ShutDown();
            list.ClearValue(DragHandlerProperty);
            if ((bool)e.NewValue)
            {
                // CanDrag ignores the pressed item and only checks that something is selected, and
                // ToArray takes the selection when the drag starts. The data object is keyed by
                // the private Payload type, so data from drags this behaviour did not start is
                // refused by _ToDropInfo.
                list.SetValue(DragHandlerProperty, new ItemsControlDnDHandler<object, ListBoxItem>(list)
                {
                    CanDrag = item => list.SelectedItems.Count > 0,
                    StartDrag = item => new DataObject(typeof(Payload), new Payload(
                        _ToData(list.ItemsSource, list.SelectedItems.Cast<object>().ToArray()), new DragInfo(list.ItemsSource)))
                });
            }
        }

        private static void _OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var list = (ListBox)d;
            list.AllowDrop = (bool)e.NewValue;
            // Handlers are removed before they are added, so setting true twice does not subscribe
            // twice; removing a handler that is not attached does nothing.
            list.DragEnter -= _OnDragOver;
            list.DragOver -= _OnDragOver;
            list.DragLeave -= _OnDragLeave;
            list.Drop -= _OnDrop;
            if ((bool)e.NewValue)
            {
                // DragEnter shares the DragOver handler, so the effect and highlight are right as
                // soon as the pointer enters.
                list.DragEnter += _OnDragOver;
                list.DragOver += _OnDragOver;
                list.DragLeave += _OnDragLeave;
                list.Drop += _OnDrop;
            }
        }

        private static void _OnDragOver(object sender, DragEventArgs e)
        {
            var list = (ListBox)sender;
            var dropInfo = _ToDropInfo(list, e);
            e.Effects = dropInfo == null ? DragDropEffects.None : dropInfo.Effects;
            if (dropInfo != null && dropInfo.Effects != DragDropEffects.None && dropInfo.DropTargetAdorner == DropTargetAdorners.Highlight)
            {
                // Highlights the item container under the pointer, or the whole list when the
                // pointer is over empty space.
                _ShowHighlight(list, (UIElement)_ContainerAt(list, e.OriginalSource) ?? list);
            }
            else
            {
                _HideHighlight(list);
            }
            // Marking the event handled stops its bubbling, so handlers on outer elements do not
            // run for it.
            e.Handled = true;
        }

        private static void _OnDragLeave(object sender, DragEventArgs e)
        {
            _HideHighlight((ListBox)sender);
        }

        private static void _OnDrop(object sender, DragEventArgs e)
        {
            var list = (ListBox)sender;
            // Hidden before the handler runs, so the adorner is gone even if Drop throws.
            _HideHighlight(list);
            // DragOver is asked again here, so the decision comes from the drop position rather
            // than from the last DragOver event.
            var dropInfo = _ToDropInfo(list, e);
            e.Effects = dropInfo == null ? DragDropEffects.None : dropInfo.Effects;
            if (e.Effects != DragDropEffects.None)
            {
                // The handler is not null here: a non-None effect means _ToDropInfo found a
                // handler.
                GetDropHandler(list).Drop(dropInfo);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Asks the handler's DragOver, so the returned DropInfo carries its Effects and adorner;
        /// null when the data is not a drag of this behaviour's or the list has no handler.
        /// </summary>
        private static DropInfo _ToDropInfo(ListBox list, DragEventArgs e)
        {
            // GetData gives null when the Payload format is absent, and the as cast gives null for
            // any other object.
            var payload = e.Data.GetData(typeof(Payload)) as Payload;
            var handler = GetDropHandler(list);
            if (payload == null || handler == null)
            {
                return null;
            }
            var container = _ContainerAt(list, e.OriginalSource);
            // ItemFromContainer maps the container back to its data item; a pointer over no item
            // gives a null TargetItem.
            var target = container == null ? null : list.ItemContainerGenerator.ItemFromContainer(container);
            var dropInfo = new DropInfo(payload.Data, target, payload.DragInfo);
            // The handler sets Effects and DropTargetAdorner on dropInfo, and the callers read
            // both after this returns.
            handler.DragOver(dropInfo);
            return dropInfo;
        }

        private static DependencyObject _ContainerAt(ListBox list, object source)
        {
            // Walks up from the hit element to the ListBoxItem of this list that holds it; null
            // when the element is in no item.
            return ItemsControl.ContainerFromElement(list, source as DependencyObject);
        }

        /// <summary>
        /// One item goes as itself; several as an array of the items source's item type, so that a
        /// target can take them as a sequence of that type.
        /// </summary>
        private static object _ToData(IEnumerable source, object[] items)
        {
            // For example, one selected string goes as that string, while three go as a string
            // array of length 3 when ItemsSource is a List<string>.
            if (items.Length == 1)
            {
                return items[0];
            }
            // A source with no IEnumerable<T> interface falls back to object, giving an object
            // array.
            var itemType = source.GetType().GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                .Select(i => i.GetGenericArguments()[0]).FirstOrDefault() ?? typeof(object);
            var data = Array.CreateInstance(itemType, items.Length);
            // Array.Copy casts each element into the typed array; an item not of that type throws
            // InvalidCastException.
            Array.Copy(items, data, items.Length);
            return data;
        }

        private static void _ShowHighlight(ListBox list, UIElement element)
        {
            var current = (HighlightAdorner)list.GetValue(HighlightProperty);
            // On the same element, the adorner is kept, so repeated DragOver events over one item
            // don't re-create it.
            if (current != null && current.AdornedElement == element)
            {
                return;
            }
            _HideHighlight(list);
            // With no adorner layer above the element, nothing is shown and the property stays
            // cleared.
            var layer = AdornerLayer.GetAdornerLayer(element);
            if (layer != null)
            {
                var adorner = new HighlightAdorner(element);
                layer.Add(adorner);
                list.SetValue(HighlightProperty, adorner);
            }
        }

        private static void _HideHighlight(ListBox list)
        {
            var current = (HighlightAdorner)list.GetValue(HighlightProperty);
            if (current != null)
            {
                // The layer is looked up again from the adorned element; if there is none, removal
                // is skipped but the property is still cleared.
                AdornerLayer.GetAdornerLayer(current.AdornedElement)?.Remove(current);
                list.ClearValue(HighlightProperty);
            }
        }

        /// <summary>
        /// Lets the dragged data and its DragInfo travel together in one data object format.
        /// </summary>
        private sealed class Payload
        {
            public Payload(object data, DragInfo dragInfo)
            {
                Data = data;
                DragInfo = dragInfo;
            }

            public object Data { get; private set; }

            public DragInfo DragInfo { get; private set; }
        }

        private sealed class HighlightAdorner : Adorner
        {
            public HighlightAdorner(UIElement element) : base(element)
            {
                // Not hit-testable, so the adorner never becomes the drag event's OriginalSource
                // and does not hide the item beneath from _ContainerAt.
                IsHitTestVisible = false;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                // Draws an outline only (no fill), one unit wide in the system highlight colour,
                // over the element's rendered size.
                drawingContext.DrawRectangle(null, new Pen(SystemColors.HighlightBrush, 1), new Rect(AdornedElement.RenderSize));
            }
        }
    }
}
