/*
 * Result of a list field fetch: the list id, its fields and a settable Error for a fetch that
 * failed.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using System;
  using System.Collections.Generic;
  using DalveRo.SPO.Domain.Messages;

  public class ListFieldsFetched : Message {
    public ListFieldsFetched(Message src, string listId, IEnumerable<IField> fields) : base(src) {
      ListId = listId;
      Fields = fields;
    }

    public string ListId { get; }
    public IEnumerable<IField> Fields { get; }
    public Exception Error { get; set; }
  }
}
