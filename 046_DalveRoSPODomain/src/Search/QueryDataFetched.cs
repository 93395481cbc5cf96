/*
 * Result of a query data fetch: the available query plans together with the common and
 * list-specific query fields, handed over in one message.
 */
namespace DalveRo.SPO.Domain.Search {
  using System.Collections.Generic;
  using DalveRo.SPO.Domain.Fields;
  using DalveRo.SPO.Domain.Messages;

  public sealed class QueryDataFetched : Message {
    public QueryDataFetched(Message src, IEnumerable<QueryPlan> plans, IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields) : base(src) {
      Plans = plans;
      CommonFields = commonFields;
      ListFields = listFields;
    }

    public IEnumerable<QueryPlan> Plans { get; }
    public IEnumerable<QueryField> CommonFields { get; }
    public IEnumerable<QueryField> ListFields { get; }
  }
}
