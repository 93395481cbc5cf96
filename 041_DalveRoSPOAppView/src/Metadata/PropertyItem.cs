/*
 * Abstract base for the metadata rows: it wraps one IProperty and exposes its fields read-only for
 * binding. Update and Reset call the virtual _UpdateCore and _ResetCore, which do nothing here;
 * subclasses override them to push edits into, or reload them from, the property.
 */
#region Imports


using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Metadata;

#endregion

namespace DalveRo.SPO.App.View.Metadata
{
  abstract internal class PropertyItem : BindableBase
  {
    #region Public properties

    public IProperty Property { get; }

    public bool Required
    {
      get { return Property.Required; }
    }

    public FieldType BaseType
    {
      get { return Property.BaseType; }
    }

    public string DisplayName
    {
      get
      {
        var dname = Property.DisplayName;
        if (Property.Required)
        {
          // Required properties are shown with a heavy-asterisk prefix, for example "✱ Title".
          dname = "\u2731 " + dname; //unicode for heavy asterisk
        }
        return dname;
      }
    }

    public string InternalName
    {
      get { return Property.InternalName; }
    }

    public string Description
    {
      get { return Property.Description; }
    }

    public string DisplayValue
    {
      get
      {
        var iValue = Property.DisplayValue;
        // A null value becomes an empty string, so bindings never receive null.
        return iValue?.ToString() ?? string.Empty;
      }
    }

    public string DisplayText
    {
      get
      {
        // Currency fields use CurrencyText, which is only formatted differently for a
        // TypedPropertyItem.
        if (BaseType == FieldType.Currency)
        {
          return CurrencyText;
        }
        return DisplayValue;
      }
    }

    public string Group
    {
      get { return Property.Group; }
    }

    public bool Multiple
    {
      get { return Property.Multiple; }
    }

    public bool FillInChoice
    {
      get { return Property.FillInChoice; }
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

    public object InputValue
    {
      get
      {
        return fInputValue;
      }
      set
      {
        if (SetProperty(ref fInputValue, value))
        {
          OnPropertyChanged(nameof(InputValue));
        }
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Only "DisplayName" and "DisplayValue" are recognised; any other key returns null, which
    /// PropertyItemFilter turns into an empty string.
    /// </summary>
    public string GetData(string key)
    {
      if (key == "DisplayName") { return DisplayName; }
      if (key == "DisplayValue") { return DisplayValue; }
      return null;
    }

    public void Update()
    {
      _UpdateCore();
    }

    public void Reset()
    {
      _ResetCore();
    }

    override public string ToString()
    {
      // Produces a comma-separated line of name, internal name, value and field type.
      return string.Format("{0},{1},{2},{3}", DisplayName, InternalName, DisplayValue, BaseType);
    }

    #endregion

    #region Private properties

    private string CurrencyText
    {
      get
      {
        if (this is TypedPropertyItem iTypedProp)
        {
          return iTypedProp.CurrencyText;
        }
        return DisplayValue;
      }
    }

    #endregion

    #region Private methods

    virtual private protected void _UpdateCore() { }
    virtual private protected void _ResetCore() { }

    #endregion

    #region Construction

    private protected PropertyItem(IProperty prop)
    {
      Property = prop;
    }

    #endregion

    #region Private fields

    private object fInputValue;
    private bool fIsSelected;

    #endregion
  }
}
