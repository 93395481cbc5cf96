/*
 * Code-behind for the template configuration panel: it sends keyboard, mouse and popup events from
 * a category list, a template list and an add-category popup to helper handlers that are built
 * once the named controls exist. F2 or a double-click on a category puts that item's
 * EditableTextBlock into edit mode. When the edit finishes, the new text is published as a
 * TemplateCategoryNameUpdatedEvent through the injected PubSub. When either list receives keyboard
 * focus with nothing selected, its first item is selected. _Initialize has to run after
 * InitializeComponent, because the handlers are given the ux controls that InitializeComponent
 * creates.
 */
namespace DalveRo.SP.Module.ControlPanel.Template
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using Microsoft.Practices.Unity;
    using DalveRo.Library;
    using DalveRo.SP.Module.ControlPanel.Template.Event;
    using DalveRo.SP.View;
    using DalveRo.SP.Widget;
    using DalveRo.Wpf.Library.Extension;
    using DalveRo.Wpf.Library.Util;

    internal partial class ConfigTemplateView : UserControl
    {
        private NavKeyHandler fCategoryListNavKeyHandler;
        private NavKeyHandler fTemplateListNavKeyHandler;
        /// <summary>
        /// Wraps the category-name text box, the add-category popup and the category list; the
        /// three popup event methods below only forward to it.
        /// </summary>
        private PopupTextBoxHandler fSearchHandler;

        public ConfigTemplateView()
        {
            InitializeComponent();
            _Initialize();
        }

        /// <summary>
        /// Unity fills this property by property injection, so it is still null while the
        /// constructor runs; it is first read when a category edit completes.
        /// </summary>
        [Dependency]
        public IPubSub PubSub { get; set; }

        private void OnAddCategoryPopupOpened(object sender, System.EventArgs e)
        {
            fSearchHandler.OnPopupOpened(sender, e);
        }

        private void OnAddCategoryPopupPreviewKeyDown(object sender, KeyEventArgs e)
        {
            fSearchHandler.OnPopupPreviewKeyDown(sender, e);
        }

        private void OnAddCategoryPopupClosed(object sender, System.EventArgs e)
        {
            fSearchHandler.OnPopupClosed(sender, e);
        }

        /// <summary>
        /// F2 is used for renaming and is not passed on to the navigation handler; every other key
        /// goes to the category list's NavKeyHandler.
        /// </summary>
        private void OnCategoryListKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    _StartRenameCategory(e);
                    break;

                default:
                    fCategoryListNavKeyHandler.Handle(e);
                    break;
            }
        }

        private void OnCategoryListMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The click is marked handled only when edit mode was actually entered; otherwise it
            // keeps routing as usual.
            if (_RenameCategory())
            {
                e.Handled = true;
            }
        }

        private void OnCategoryTextUpdated(object sender, RoutedEventArgs e)
        {
            // OriginalSource is checked because this routed event can bubble up from other
            // elements; only text coming from an EditableTextBlock is published.
            EditableTextBlock block = e.OriginalSource as EditableTextBlock;

            if (block != null)
            {
                PubSub.Publish(new TemplateCategoryNameUpdatedEvent(block.Text));
            }
        }

        private void OnCategoryListGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            _EnsureSelection(uxCategoryList);
        }

        private void OnTemplateListGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            _EnsureSelection(uxTemplateList);
        }

        private void OnTemplateListPreviewKeyDown(object sender, KeyEventArgs e)
        {
            fTemplateListNavKeyHandler.Handle(e);
        }

        private void _Initialize()
        {
            fCategoryListNavKeyHandler = new NavKeyHandler(uxCategoryList);
            fTemplateListNavKeyHandler = new NavKeyHandler(uxTemplateList);
            fSearchHandler = new PopupTextBoxHandler(uxCategoryName, uxAddCategory, uxCategoryList);

            uxCategoryList.Focus();
        }

        /// <summary>
        /// SelectedIndex -1 means no selection, so focusing a list with no selection picks its
        /// first item.
        /// </summary>
        private static void _EnsureSelection(Selector itemsControl)
        {
            if (itemsControl.SelectedIndex == -1)
            {
                itemsControl.SelectedIndex = 0;
            }
        }

        private void _StartRenameCategory(KeyEventArgs e)
        {
            if (_RenameCategory())
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Looks up the generated container of the selected item and returns false when there is no
        /// container, for example when nothing is selected or the container has not been generated.
        /// </summary>
        private bool _RenameCategory()
        {
            object selectedItem = uxCategoryList.SelectedItem;
            DependencyObject container = uxCategoryList.ItemContainerGenerator.ContainerFromItem(selectedItem);

            if (container == null)
            {
                return false;
            }

            // The editable text is searched for inside the container's visual tree, not read from
            // the data item, because edit mode belongs to the visual element.
            EditableTextBlock block = container.FindVisualChild<EditableTextBlock>();

            if (block == null)
            {
                return false;
            }

            // Returning true lets both the F2 path and the double-click path mark their event as
            // handled.
            block.IsInEditMode = true;
            return true;
        }
    }
}
