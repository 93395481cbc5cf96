/*
 * Lists the query plans for a list id and finds a single plan by file path, which may be null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using DalveRo.SPO.Domain.Search;

namespace DalveRo.SPO.Query.Search
{
interface IQueryDataDepot
{
	[NotNull]
	[ItemNotNull]
	IEnumerable<IQueryPlan> SelectPlans([NotNull] string listId);

	[CanBeNull]
	IQueryPlan FindPlan([NotNull] string filepath);
}
}
