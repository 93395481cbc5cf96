/*
 * Wraps a query field for binding in a selectable list. It resolves a display label, preferring an
 * explicit unique name, then the display name, then the internal name, and can switch that label
 * to a combined "display <internal>" form.
 */
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.View.Fields
{
  public class FieldItem : BindableBase
  {
    private string fUniqueName;
    private bool fSelected;

    /// <summary>
    /// Used by Clone to carry an already-set unique name over together with the same QueryField.
    /// </summary>
    private protected FieldItem(string uniqueName, QueryField queryField)
    {
      fUniqueName = uniqueName;
      QueryField = queryField;
    }

    public FieldItem(IField field)
    {
      QueryField = new QueryField { InternalName = field.InternalName, DisplayName = field.DisplayName, FieldType = field.FieldType };
    }

    public FieldItem(QueryField queryField)
    {
      QueryField = queryField;
    }

    public QueryField QueryField { get; }

    /// <summary>
    /// Example: with no override and a DisplayName of null or empty, an InternalName of "Title"
    /// gives "Title". If both names are null, the result is the empty string.
    /// </summary>
    public string UniqueName
    {
      get
      {
        if (fUniqueName.HasValue())
          return fUniqueName;
        if (DisplayName.HasValue())
          return DisplayName;
        return InternalName ?? string.Empty;
      }
    }

    public string DisplayName => QueryField?.DisplayName;

    public string InternalName => QueryField.InternalName;

    public bool IsSelected
    {
      get { return fSelected; }
      set
      {
        // A second "FieldItem" notification is raised only when the value actually changed.
        if (this.SetProperty(ref fSelected, value))
          OnPropertyChanged("FieldItem");
      }
    }

    public bool UniqueNameActive { get; private set; }

    /// <summary>
    /// Example: DisplayName "Title" and InternalName "Title0" give "Title &lt;Title0&gt;". A null
    /// name becomes an empty part.
    /// </summary>
    public void UseUniqueName()
    {
      UniqueNameActive = true;
      fUniqueName = (DisplayName ?? string.Empty) + " <" + (InternalName ?? string.Empty) + ">";
    }

    /// <summary>
    /// The clone keeps the unique name, but IsSelected and UniqueNameActive start at their
    /// defaults.
    /// </summary>
    public FieldItem Clone()
    {
      return new FieldItem(fUniqueName, QueryField);
    }
  }
}
