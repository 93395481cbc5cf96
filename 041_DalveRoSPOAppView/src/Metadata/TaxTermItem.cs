/*
 * Tree node view model for a taxonomy term. It wraps one ITaxTerm and adds selection and expansion
 * state for binding. Child nodes are created only on the first Add, so a leaf keeps a null
 * Children view.
 */
#region Imports

using System.Collections.ObjectModel;
using System.ComponentModel;

using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Metadata;

#endregion

namespace DalveRo.SPO.App.View.Metadata
{
  internal sealed class TaxTermItem : BindableBase
  {
    #region Public properties

    public ITaxTerm Term { get; }

    public string Id
    {
      // The term's Id is converted to its string form for binding.
      get { return Term.Id.ToString(); }
    }

    public string Name
    {
      get { return Term.Name; }
    }

    public string PathValue
    {
      get { return Term.PathValue; }
    }

    public bool IsSelected
    {
      get
      {
        return fIsSelected;
      }
      set
      {
        if (SetProperty(ref fIsSelected, value))
        {
          OnPropertyChanged(nameof(IsSelected));
        }
      }
    }

    public bool IsExpanded
    {
      get
      {
        return fIsExpanded;
      }
      set
      {
        if (SetProperty(ref fIsExpanded, value))
        {
          OnPropertyChanged(nameof(IsExpanded));
        }
      }
    }

    public bool IsSelected2
    {
      get
      {
        return fIsSelected2;
      }
      set
      {
        if (SetProperty(ref fIsSelected2, value))
        {
          OnPropertyChanged(nameof(IsSelected2));
        }
      }
    }

    public ICollectionView Children { get; private set; }

    #endregion

    #region Public methods

    /// <summary>
    /// The first call creates both the backing collection and its view.
    /// </summary>
    public void Add(TaxTermItem item)
    {
      _EnsureChildren();
      fChildren.Add(item);
    }

    #endregion

    #region Private methods

    private void _EnsureChildren()
    {
      if (fChildren == null)
      {
        fChildren = new ObservableCollection<TaxTermItem>();
        Children = new ListCollectionViewEx(fChildren);
      }
    }

    public bool HasChildren
    {
      // False both when no child was ever added and when the collection is empty.
      get { return fChildren != null && !fChildren.IsEmpty(); }
    }

    #endregion

    #region Construction

    public TaxTermItem(ITaxTerm term)
    {
      Term = term;
    }

    #endregion

    #region Private fields

    private bool fIsSelected;
    private bool fIsSelected2;
    /// <summary>
    /// Nodes start expanded.
    /// </summary>
    private bool fIsExpanded = true;
    private ObservableCollection<TaxTermItem> fChildren;

    #endregion
  }
}
