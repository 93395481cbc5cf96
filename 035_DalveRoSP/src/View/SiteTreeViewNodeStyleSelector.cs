using System.Windows;
using System.Windows.Controls;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.View
{
    /// <summary>
    /// Custom SiteTreeView node selector to enable different node styles.
    /// </summary>
    internal sealed class SiteTreeViewNodeStyleSelector : StyleSelector
    {
        private Style fXContainerStyle;
        private Style fXNodeStyle;

        /// <summary>
        /// (Inherited from System.Windows.Controls.StyleSelector.)
        /// Retrieves the style that was selected.
        /// </summary>
        /// <param name="item">The content.</param>
        /// <param name="container">The element to which the style will be applied.</param>
        /// <returns>Returns the style to apply.</returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Returns null when the container has no owning ItemsControl, so WPF applies no
            // selected style and there is no element to look resources up from.
            var xUic =  ItemsControl.ItemsControlFromItemContainer(container);
            if (xUic == null)
                return null;

            // Resources are resolved lazily from the owning control, because the selector has no
            // resource scope of its own.
            _EnsureStyles(xUic);
            var xOwningNode = item as IXContainerViewModel;
            return xOwningNode == null ? fXNodeStyle : fXContainerStyle;
        }

        /// <summary>
        /// Looks up each style once and caches it for the selector's lifetime. FindResource throws
        /// if a key is missing, so both keys must be reachable from the tree view.
        /// </summary>
        private void _EnsureStyles(FrameworkElement pElem)
        {
            if (fXContainerStyle == null)
                fXContainerStyle = (Style) pElem.FindResource("TreeViewContainerStyle");
            if (fXNodeStyle == null)
                fXNodeStyle = (Style)pElem.FindResource("TreeViewNodeStyle");
        }
    }
}
