/*
 * Links the page to its TemplatesPageModel: on load it gives the model a callback that scrolls a
 * moved object into view in whichever list has it selected, and on unload it clears that callback.
 * F2 or a double-click on the group list puts the selected group's editable text block into edit
 * mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.SPO.App.View.Create;

internal partial class TemplatesPage : UserControl
{
    public TemplatesPage()
    {
        InitializeComponent();

        Loaded += _Loaded;
        Unloaded += _Unloaded;
    }

    private void _Loaded(object sender, RoutedEventArgs e)
    {
        // The handler detaches itself, so later Loaded events do not set the callback again.
        Loaded -= _Loaded;

        if (DataContext is TemplatesPageModel model)
        {
            model.NotifyView = _Notify;
        }
    }

    private void _Unloaded(object sender, RoutedEventArgs e)
    {
        Unloaded -= _Unloaded;

        if (DataContext is TemplatesPageModel model)
        {
            model.NotifyView = null;
        }
    }

    private void lstGroup_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.F2)
        {
            // Handled is set only when edit mode starts, so otherwise the key keeps routing.
            e.Handled = _Rename();
        }
    }

    private void lstGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e) =>
        e.Handled = _Rename();

    private bool _Rename()
    {
        var item = lstGroup.SelectedItem;
        // The container is null when nothing is selected or no container exists for the item, and
        // the rename is then skipped.
        var listItem = lstGroup.ItemContainerGenerator.ContainerFromItem(item);

        if (listItem == null)
        {
            return false;
        }

        var editable = listItem.FindVisualChild<EditableTextBlock>();
        if (editable == null)
        {
            return false;
        }

        editable.IsInEditMode = true;
        return true;
    }

    private void _Notify(object moved)
    {
        // The group list is checked first. An object selected in neither list is ignored.
        if (lstGroup.SelectedItems.Contains(moved))
        {
            lstGroup.ScrollIntoView(moved);
        }
        else if (lstTemplate.SelectedItems.Contains(moved))
        {
            lstTemplate.ScrollIntoView(moved);
        }
    }
}
