/*
 * Holds a taxonomy property while terms are being chosen. Setting SelectedTerms rebuilds
 * SelectedText, Update writes those terms to Property.InputValue, and Reset restores the text from
 * the property and clears the pending terms.
 */
#region Imports

using System.Collections.Generic;
using System.Linq;

using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Metadata;

#endregion

namespace DalveRo.SPO.App.View.Metadata
{
  internal sealed class TaxonomyPropertyItem : PropertyItem
  {
    #region Public properties

    public string SelectTermsTT
    {
      get { return "Select Terms ..."; }
    }

    public string SelectedText
    {
      get
      {
        return fSelectedText;
      }
      set
      {
        if (SetProperty(ref fSelectedText, value))
        {
          OnPropertyChanged(nameof(SelectedText));
        }
      }
    }

    /// <summary>
    /// Write-only; each assignment immediately rebuilds SelectedText.
    /// </summary>
    public IEnumerable<ITaxTerm> SelectedTerms
    {
      set
      {
        fSelectedTerms = value;
        _UpdateSelectedText();
      }
    }

    public IEnumerable<string> ValueKeys
    {
      get { return Property.ValueKeys; }
    }

    public IEnumerable<ITaxTerm> Terms { get; set; }

    #endregion

    #region Private methods

    override private protected void _UpdateCore()
    {
      // After a Reset with no new selection this writes null.
      Property.InputValue = fSelectedTerms;
    }

    override private protected void _ResetCore()
    {
      SelectedText = Property.DisplayValue as string;
      // clear temporary state as well
      fSelectedTerms = null;
      Terms = null;
    }

    private void _UpdateSelectedText()
    {
      // When the field's term set source has ShowPath set, full paths are shown instead of term
      // names; the entries are joined with ";".
      bool iUseFullPath = Property?.Field?.TermSetSource?.ShowPath == true;
      string[] iNames = iUseFullPath
                            ? fSelectedTerms.Select(t => t.PathValue).ToArray()
                            : fSelectedTerms.Select(t => t.Name).ToArray();
      SelectedText = iNames.JoinAll(";");
    }

    #endregion

    #region Construction/Destruction

    public TaxonomyPropertyItem(IProperty prop)
      : base(prop)
    {
      SelectedText = prop.DisplayValue as string;
    }

    #endregion

    #region Private fields

    private string fSelectedText;
    private IEnumerable<ITaxTerm> fSelectedTerms;

    #endregion
  }
}
