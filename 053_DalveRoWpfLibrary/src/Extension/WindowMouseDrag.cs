/*
 * Lets any element act as a handle for dragging its window: turning the attached IsEnabled flag on
 * subscribes a handler to the element's left-button-down event, and that handler calls DragMove on
 * the window holding the element.
 */
using System.Windows;
using System.Windows.Input;

namespace DalveRo.Wpf.Library.Extension
{
    /// <summary>
    /// Attached property: with IsEnabled set, pressing the left mouse button on the element drags
    /// its window.
    /// </summary>
    public static class WindowMouseDrag
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached(
            "IsEnabled", typeof(bool), typeof(WindowMouseDrag), new PropertyMetadata(false, _OnIsEnabledChanged));

        public static bool GetIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        private static void _OnIsEnabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not a UIElement are skipped: the flag can be set but does nothing.
            var element = obj as UIElement;
            if (element == null)
            {
                return;
            }
            // Always unsubscribed first, so repeated true values never add a second handler and
            // false leaves none.
            element.MouseLeftButtonDown -= _OnMouseLeftButtonDown;
            if ((bool)e.NewValue)
            {
                element.MouseLeftButtonDown += _OnMouseLeftButtonDown;
            }
        }

        private static void _OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var window = Window.GetWindow((DependencyObject)sender);
            // DragMove needs the left button down; an element with no window does nothing.
            if (window != null && e.ButtonState == MouseButtonState.Pressed)
            {
                window.DragMove();
            }
        }
    }
}
