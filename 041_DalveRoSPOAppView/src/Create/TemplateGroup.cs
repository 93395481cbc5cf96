/*
 * Holds a named group of template items behind a collection view whose current position follows
 * the list, and lets callers add, remove, reorder and select items. Add skips items already
 * present, and Remove keeps the view's cursor near where it was and marks the new current item
 * selected. Commit writes the group's current name into every item's Group, so renaming the group
 * alone leaves the items' Group values as they were.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.SPO.App.View.Create;

internal sealed class TemplateGroup : BindableBase, IPurgeable
{
    private string fName;
    /// <summary>
    /// Backing list for both the Templates view and Items, so changes here show in each.
    /// </summary>
    private readonly ObservableCollection<TemplateItem> fTemplates = new();

    public TemplateGroup(string name, BitmapImage icon, IEnumerable<TemplateItem>? items = null)
    {
        Icon = icon;
        Name = name;

        if (items != null)
        {
            fTemplates.AddRange(items);
        }

        // The view is built after the initial items are added and wraps the same list, so later
        // adds and removes appear in it.
        Templates = new ListCollectionViewEx(fTemplates);
    }

    public void Purge() =>
        this.Nullify();

    public BitmapImage Icon { get; }

    public string Name
    {
        get => fName;
        set
        {
            if (SetProperty(ref fName, value))
            {
                OnPropertyChanged(nameof(Name));
            }
        }
    }
    public string Location => Name;

    public ICollectionView Templates { get; }

    public IEnumerable<TemplateItem> Items => fTemplates;
    /// <summary>
    /// ToArray takes a snapshot, so RemoveSelected can enumerate it while Remove changes the list.
    /// </summary>
    public IEnumerable<TemplateItem> SelectedItems => fTemplates.Where(item => item.IsSelected)
                                                                .ToArray();

    public void Add(IEnumerable<TemplateItem> items)
    {
        // Except drops items already in the list and repeats in the input: with {A,B} held and
        // {B,C,C} given, only C is added.
        var add = items.Except(fTemplates)
                       .ToArray();
        fTemplates.AddRange(add);
    }

    public void Commit() =>
        fTemplates.ForEach(item => item.Group = Name);

    public void RemoveSelected() =>
        Remove(SelectedItems);

    public void Remove(IEnumerable<TemplateItem> items)
    {
        var position = Templates.CurrentPosition;
        fTemplates.RemoveRange(items);

        // The position is clamped to Count: with the cursor at 4 and 3 items left it moves to 3,
        // past the end. The null CurrentItem then sends it to the last item, index 2.
        Templates.MoveCurrentToPosition(position < fTemplates.Count ? position : fTemplates.Count);
        if (Templates.CurrentItem == null)
        {
            Templates.MoveCurrentToLast();
        }

        if (Templates.CurrentItem is TemplateItem item)
        {
            item.IsSelected = true;
        }
    }

    public TemplateItem? Select(string? path)
    {
        // A path without a value returns null without searching.
        if (!path.HasValue())
        {
            return null;
        }

        // Only the first matching item is selected, and other selections are left as they are.
        var item = fTemplates.FirstOrDefault(item => item.HasLocation(path));
        if (item != null)
        {
            item.IsSelected = true;
        }

        return item;
    }

    public object? MoveUpSelectedItem() =>
        fTemplates.MoveUp(t => t.IsSelected);

    public object? MoveDownSelectedItem() =>
        fTemplates.MoveDown(t => t.IsSelected);
}
