/*
 * Message carrying updated view property data for one list: the list id with its common and
 * list-specific query fields, in the same shape as the fetch result plus the id.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using System.Collections.Generic;
  using DalveRo.SPO.Domain.Fields;
  using DalveRo.SPO.Domain.Messages;

  public sealed class ViewPropsDataUpdated : Message {
    public ViewPropsDataUpdated(Message src, string listId, IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields) : base(src) {
      ListId = listId;
      CommonFields = commonFields;
      ListFields = listFields;
    }

    public string ListId { get; }
    public IEnumerable<QueryField> CommonFields { get; }
    public IEnumerable<QueryField> ListFields { get; }
  }
}
