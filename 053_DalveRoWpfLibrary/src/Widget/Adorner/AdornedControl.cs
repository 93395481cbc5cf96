/*
 * Shows an extra element over a content control by placing it in the adorner layer while a flag is
 * set. The two dependency properties and the Loaded and Unloaded events all lead to
 * _UpdateAdorner. It shows the adorner only when the flag is set, the content is not null and the
 * control is loaded; otherwise it hides it. The private adorner class holds the content as its one
 * visual and logical child and sizes itself to the adorned control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace DalveRo.Wpf.Library.Widget.Adorner
{
    /// <summary>
    /// A content control that lays AdornerContent over its content while IsAdornerVisible is set,
    /// e.g. an inline view over a page.
    /// </summary>
    public class AdornedControl : ContentControl
    {
        public static readonly DependencyProperty IsAdornerVisibleProperty = DependencyProperty.Register(
            "IsAdornerVisible", typeof(bool), typeof(AdornedControl),
            new FrameworkPropertyMetadata(false, (d, e) => ((AdornedControl)d)._UpdateAdorner()));

        public static readonly DependencyProperty AdornerContentProperty = DependencyProperty.Register(
            "AdornerContent", typeof(FrameworkElement), typeof(AdornedControl),
            new FrameworkPropertyMetadata(null, (d, e) => ((AdornedControl)d)._OnAdornerContentChanged()));

        /// <summary>
        /// Non-null only while an adorner is shown. It keeps _ShowAdorner from adding twice and
        /// _HideAdorner from removing twice.
        /// </summary>
        private ElementAdorner fAdorner;

        public AdornedControl()
        {
            Loaded += (s, e) => _UpdateAdorner();
            Unloaded += (s, e) => _HideAdorner();
        }

        public bool IsAdornerVisible
        {
            get { return (bool)GetValue(IsAdornerVisibleProperty); }
            set { SetValue(IsAdornerVisibleProperty, value); }
        }

        public FrameworkElement AdornerContent
        {
            get { return (FrameworkElement)GetValue(AdornerContentProperty); }
            set { SetValue(AdornerContentProperty, value); }
        }

        private void _OnAdornerContentChanged()
        {
            // The current adorner holds the previous content as its child, so it is removed and
            // released before the new content is used.
            _HideAdorner();
            if (AdornerContent != null)
            {
                // The content is hosted by the adorner rather than by this control, so this
                // binding ties its DataContext to this control's.
                AdornerContent.SetBinding(DataContextProperty, new Binding("DataContext") { Source = this });
            }
            _UpdateAdorner();
        }

        private void _UpdateAdorner()
        {
            if (IsAdornerVisible && AdornerContent != null && IsLoaded)
            {
                _ShowAdorner();
            }
            else
            {
                _HideAdorner();
            }
        }

        private void _ShowAdorner()
        {
            if (fAdorner != null)
            {
                return;
            }
            // GetAdornerLayer returns null when no ancestor supplies a layer. Nothing is shown
            // then, and fAdorner stays null, so a later update tries again.
            var layer = AdornerLayer.GetAdornerLayer(this);
            if (layer != null)
            {
                fAdorner = new ElementAdorner(this, AdornerContent);
                layer.Add(fAdorner);
            }
        }

        private void _HideAdorner()
        {
            if (fAdorner == null)
            {
                return;
            }
            var layer = AdornerLayer.GetAdornerLayer(this);
            if (layer != null)
            {
                layer.Remove(fAdorner);
            }
            // The adorner is released even when no layer is found, which frees the content to be
            // hosted by a new adorner.
            fAdorner.Release();
            fAdorner = null;
        }

        /// <summary>
        /// Hosts one element over the adorned one, at its size.
        /// </summary>
        private sealed class ElementAdorner : System.Windows.Documents.Adorner
        {
            private FrameworkElement fChild;

            public ElementAdorner(UIElement adornedElement, FrameworkElement child)
                : base(adornedElement)
            {
                fChild = child;
                AddLogicalChild(child);
                AddVisualChild(child);
            }

            public void Release()
            {
                RemoveVisualChild(fChild);
                RemoveLogicalChild(fChild);
                fChild = null;
            }

            protected override int VisualChildrenCount
            {
                // Becomes 0 after Release, once the child is detached.
                get { return fChild == null ? 0 : 1; }
            }

            protected override Visual GetVisualChild(int index)
            {
                return fChild;
            }

            protected override Size MeasureOverride(Size constraint)
            {
                fChild.Measure(constraint);
                // Reports the adorned control's rendered size, whatever the child measures, so the
                // overlay matches that control.
                return AdornedElement.RenderSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                // The child fills the whole area given to the adorner.
                fChild.Arrange(new Rect(finalSize));
                return finalSize;
            }
        }
    }
}
