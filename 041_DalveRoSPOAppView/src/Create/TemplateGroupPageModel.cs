/*
 * Keeps the page's list of template groups and tracks the selected group and selected template.
 * Initialize fills the groups and stores a callback, and each change of SelectedTemplate is passed
 * to that callback. Before Initialize runs, template changes reach no one. EnsureGroup supplies
 * one group when the list is empty, and ResetSelection, SelectGroup and Select move SelectedGroup.
 * AllTemplates gathers the templates of every item across all groups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Template;

namespace DalveRo.SPO.App.View.Create;

internal sealed class TemplateGroupPageModel : BindableBase, IPurgeable
{
    private TemplateGroup fSelectedGroup;
    private TemplateItem fSelectedTemplate;
    private readonly ObservableCollection<TemplateGroup> fGroups = new();
    /// <summary>
    /// Callback set by Initialize, null until then, which is why it is invoked with ?. .
    /// </summary>
    private Action<TemplateItem?> fSelect;

    public TemplateGroupPageModel()
    {
        TemplateGroups = new ListCollectionViewEx(fGroups, nameof(TemplateGroup.Name));
    }

    public void Purge() =>
        this.Nullify();

    public ICollectionView TemplateGroups { get; }
    public TemplateGroup? SelectedGroup
    {
        get => fSelectedGroup;
        set
        {
            if (SetProperty(ref fSelectedGroup, value))
            {
                OnPropertyChanged(nameof(SelectedGroup));
            }
        }
    }
    public TemplateItem? SelectedTemplate
    {
        get => fSelectedTemplate;
        set
        {
            if (SetProperty(ref fSelectedTemplate, value))
            {
                OnPropertyChanged(nameof(SelectedTemplate));
                // Runs only when the value actually changed, and passes the new value, which can
                // be null.
                fSelect?.Invoke(fSelectedTemplate);
            }
        }
    }

    public void ResetSelection()
    {
        TemplateGroups.MoveCurrentToFirst();
        // When there are no groups, CurrentItem is null and SelectedGroup becomes null.
        SelectedGroup = TemplateGroups.CurrentItem as TemplateGroup;
    }

    public void Initialize(IEnumerable<TemplateGroup> groups, Action<TemplateItem?> select)
    {
        fGroups.ReplaceRange(groups);
        fSelect = select;
    }

    public void EnsureGroup(string name, BitmapImage icon)
    {
        // Adds a group only to an empty list. Otherwise name and icon are ignored.
        if (fGroups.IsEmpty())
        {
            fGroups.Add(new TemplateGroup(name, icon, null));
        }
    }

    /// <summary>
    /// Templates come out group by group, in each group's item order.
    /// </summary>
    public IEnumerable<ITemplate> AllTemplates =>
        fGroups.Select(g => g.Items)
               .Flatten()
               .ToArray()
               .Select(item => item.Template)
               .ToArray();

    public void SelectGroup(string name)
    {
        // Uses an exact, case-sensitive name match. An unknown name leaves the selection
        // unchanged.
        var group = fGroups.FirstOrDefault(g => g.Name == name);
        if (group != null)
        {
            SelectedGroup = group;
        }
    }

    public void Select(string? location)
    {
        // Selects the first group that holds an item whose Location matches. The item itself is
        // not selected, and no match leaves SelectedGroup as it was.
        var group = fGroups.FirstOrDefault(g => g.Items.FirstOrDefault(t => t.Location.MatchPath(location)) != null);
        if (group != null)
        {
            SelectedGroup = group;
        }
    }
}
