using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DalveRo.Wpf.Library.Widget
{
    /// <summary>
    /// A toggle button that drops down its context menu, or the popup DropDown names, while it is
    /// checked; closing the menu or popup unchecks it.
    /// </summary>
    public class DropDownButton : ToggleButton
    {
        public static readonly DependencyProperty DropDownProperty = DependencyProperty.Register(
            "DropDown", typeof(string), typeof(DropDownButton), new PropertyMetadata(null));

        /// <summary>
        /// The name of a popup in the button's name scope.
        /// </summary>
        public string DropDown
        {
            get { return (string)GetValue(DropDownProperty); }
            set { SetValue(DropDownProperty, value); }
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            _SetOpen(true);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            _SetOpen(false);
        }

        private void _SetOpen(bool isOpen)
        {
            if (ContextMenu != null)
            {
                ContextMenu.PlacementTarget = this;
                ContextMenu.Placement = PlacementMode.Bottom;
                ContextMenu.Closed -= _OnDropDownClosed;
                ContextMenu.Closed += _OnDropDownClosed;
                ContextMenu.IsOpen = isOpen;
            }
            var popup = string.IsNullOrEmpty(DropDown) ? null : FindName(DropDown) as Popup;
            if (popup != null)
            {
                popup.Closed -= _OnDropDownClosed;
                popup.Closed += _OnDropDownClosed;
                popup.IsOpen = isOpen;
            }
        }

        private void _OnDropDownClosed(object sender, EventArgs e)
        {
            IsChecked = false;
        }
    }
}
