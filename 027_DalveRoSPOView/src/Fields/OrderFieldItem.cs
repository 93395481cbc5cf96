/*
 * Field item that also carries a sort direction, which is ascending unless the constructor or a
 * binding sets it otherwise.
 */
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.View.Fields
{ 
  public sealed class OrderFieldItem : FieldItem
  {
    private bool fAscending = true;

    public OrderFieldItem(IField field)
      : base(field)
    {
    }

    public OrderFieldItem(QueryField queryfield)
      : base(queryfield)
    {
    }

    /// <summary>
    /// Copies the direction from the sortable field after the base takes its converted QueryField.
    /// </summary>
    public OrderFieldItem(SortableField sortablefield)
      : base((QueryField)sortablefield)
    {
      IsAscending = sortablefield.IsAscending;
    }

    public bool IsAscending
    {
      get { return fAscending; }
      set
      {
        if (this.SetProperty(ref fAscending, value))
          OnPropertyChanged("IsAscending");
      }
    }
  }
}
