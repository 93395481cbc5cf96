/*
 * Result of a view property data fetch, holding the common query fields and the list-specific
 * query fields as two separate sequences for the receiver.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using System.Collections.Generic;
  using DalveRo.SPO.Domain.Fields;
  using DalveRo.SPO.Domain.Messages;

  public sealed class ViewPropsDataFetched : Message {
    public ViewPropsDataFetched(Message src, IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields) : base(src) {
      CommonFields = commonFields;
      ListFields = listFields;
    }

    public IEnumerable<QueryField> CommonFields { get; }
    public IEnumerable<QueryField> ListFields { get; }
  }
}
