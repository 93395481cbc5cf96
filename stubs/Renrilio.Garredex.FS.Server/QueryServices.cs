// Part of the document-server stand-in: the query, query store and search services. A DQL
// (passthrough) query runs as Dql.cs describes; a structured query filters by type, folder scopes,
// property and full-text expressions. Results are paged by the execution's starting index and
// maximum count.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.DataModel.Core.Schema;
using Renrilio.Garredex.FS.Services.Core;
using Search = Renrilio.Garredex.FS.Services.Search;

namespace Renrilio.Garredex.FS.Server
{
    public sealed partial class FsServices : QueryServicePort, QueryStoreServicePort, Search.SearchServicePort
    {
        executeResponse QueryServicePort.execute(executeRequest request)
        {
            return Call(user => new executeResponse(Execute(request.query, request.execution, request.options, user)));
        }

        /// <summary>
        /// What the search can't run comes back as a result whose status is Error.
        /// </summary>
        Search.executeResponse Search.SearchServicePort.execute(Search.executeRequest request)
        {
            return Call(user =>
            {
                try
                {
                    return new Search.executeResponse(Execute(request.query, request.execution, request.options, user));
                }
                catch (RepositoryException e)
                {
                    var status = new RepositoryStatusInfo { Name = repository.Name, Status = Status.Error, ErrorMessage = e.Message, ErrorTrace = e.StackTrace };
                    var result = new QueryResult(request.execution?.QueryId ?? Guid.NewGuid().ToString("N"), new DataPackage())
                    {
                        QueryStatus = new QueryStatus { IsCompleted = true }
                    };
                    result.QueryStatus.RepositoryStatusInfos.Add(status);
                    return new Search.executeResponse(result);
                }
            });
        }

        Search.getRepositoryListResponse Search.SearchServicePort.getRepositoryList(Search.getRepositoryListRequest request)
        {
            return Call(user => new Search.getRepositoryListResponse(Repositories()), login: false);
        }

        Search.getFacetsResponse Search.SearchServicePort.getFacets(Search.getFacetsRequest request) { throw NotServed("getFacets"); }
        Search.stopSearchResponse Search.SearchServicePort.stopSearch(Search.stopSearchRequest request) { throw NotServed("stopSearch"); }
        Search.getClustersResponse Search.SearchServicePort.getClusters(Search.getClustersRequest request) { throw NotServed("getClusters"); }
        Search.getSubclustersResponse Search.SearchServicePort.getSubclusters(Search.getSubclustersRequest request) { throw NotServed("getSubclusters"); }
        Search.getResultsPropertiesResponse Search.SearchServicePort.getResultsProperties(Search.getResultsPropertiesRequest request) { throw NotServed("getResultsProperties"); }

        /// <summary>
        /// The saved searches (dm_smart_list objects); OWNED keeps the caller's own.
        /// </summary>
        listSavedQueriesResponse QueryStoreServicePort.listSavedQueries(listSavedQueriesRequest request)
        {
            return Call(user => new listSavedQueriesResponse(Package(repository.Objects
                .Where(o => repository.IsA(o.Type, "dm_smart_list") && repository.IsCurrent(o))
                .Where(o => request.filter?.Accessibility != SavedQueryAccessibility.OWNED || o.Get("owner_name") == user)
                .Select(o => Out(o, request.options)).ToList())), serviceFault: true);
        }

        loadSavedQueryResponse QueryStoreServicePort.loadSavedQuery(loadSavedQueryRequest request)
        {
            return Call(user =>
            {
                var o = Resolve(request.savedQueryId, user);
                var saved = (SavedQuery)new XmlSerializer(typeof(SavedQuery)).Deserialize(new MemoryStream(repository.ReadContent(o)));
                return new loadSavedQueryResponse(saved);
            }, serviceFault: true);
        }

        saveQueryResponse QueryStoreServicePort.saveQuery(saveQueryRequest request)
        {
            throw Fault("E_NOT_SERVED: the document-server stand-in does not serve saveQuery", true);
        }

        private QueryResult Execute(Query query, QueryExecution execution, OperationOptions options, string user)
        {
            List<RepoObject> rows;
            List<string> columns = null;
            string type = null;
            StructuredSearch search = null;
            switch (query)
            {
                case PassthroughQuery passthrough:
                    var dql = DqlQuery.Parse(passthrough.QueryString ?? "");
                    rows = dql.Run(repository, user);
                    columns = dql.Columns;
                    type = dql.Type;
                    break;
                case StructuredQuery structured:
                    search = new StructuredSearch(repository, structured);
                    rows = search.Run().ToList();
                    break;
                default:
                    throw new RepositoryException("DM_QUERY_E_NO_QUERY: no query given");
            }
            int start = (int)Math.Min(Math.Max(execution?.StartingIndex ?? 0, 0), rows.Count);
            var limits = new[] { execution?.MaxResultCount ?? 0, execution?.MaxResultPerSource ?? 0 }.Where(n => n > 0).ToList();
            int count = limits.Count == 0 ? rows.Count - start : Math.Min(limits.Min(), rows.Count - start);
            var page = rows.Skip(start).Take(count).Select(o =>
            {
                var dob = Convert.ToDataObject(repository, o, Profile<PropertyProfile>(options), columns,
                    type: type != null && repository.IsA(o.Type, type) ? type : null);
                if (search != null) dob.Properties.Set(new StringProperty("score", search.Score(o)));
                return dob;
            }).ToList();
            bool more = start + count < rows.Count;
            var result = new QueryResult(execution?.QueryId ?? Guid.NewGuid().ToString("N"), Package(page))
            {
                QueryStatus = new QueryStatus { HasMoreResults = more, IsCompleted = true, GlobalResultsCount = rows.Count }
            };
            result.QueryStatus.RepositoryStatusInfos.Add(new RepositoryStatusInfo
            {
                Name = repository.Name, Status = Status.SUCCESS, HitCount = rows.Count, ResultsCount = page.Count, HasMoreResults = more
            });
            return result;
        }

        private sealed class StructuredSearch
        {
            private readonly Repository repository;
            private readonly StructuredQuery query;
            private readonly string type;

            public StructuredSearch(Repository repository, StructuredQuery query)
            {
                this.repository = repository;
                this.query = query;
                type = string.IsNullOrEmpty(query.ObjectType) ? "dm_sysobject" : query.ObjectType;
            }

            public IEnumerable<RepoObject> Run()
            {
                if (repository.Type(type) == null)
                {
                    throw new RepositoryException("DM_QUERY_E_BAD_TYPE: type " + type + " does not exist");
                }
                var included = query.Scopes.Where(s => !s.IsExcluded && !string.IsNullOrEmpty(s.LocationPath)).ToList();
                var excluded = query.Scopes.Where(s => s.IsExcluded && !string.IsNullOrEmpty(s.LocationPath)).ToList();
                var rows = repository.Objects.Where(o => repository.IsA(o.Type, type)
                    && (query.IsIncludeAllVersions || repository.IsCurrent(o))
                    && (query.IsIncludeHidden || Values.Bool(o.Get("a_is_hidden")) != true)
                    && (included.Count == 0 || included.Any(s => Within(o, s))) && !excluded.Any(s => Within(o, s))
                    && (query.RootExpressionSet == null || Test(query.RootExpressionSet, o))).ToList();
                IOrderedEnumerable<RepoObject> sorted = null;
                foreach (var order in query.OrderByClauses)
                {
                    var attr = repository.Attribute(type, order.Attribute) ?? new AttrDef(order.Attribute);
                    Func<RepoObject, string> key = o => Values.Of(repository, o, attr.Name, attr).FirstOrDefault();
                    var comparer = Comparer<string>.Create((a, b) => Values.Compare(a, b, attr.Type) ?? string.CompareOrdinal(a, b));
                    sorted = sorted == null
                        ? (order.IsAscending ? rows.OrderBy(key, comparer) : rows.OrderByDescending(key, comparer))
                        : (order.IsAscending ? sorted.ThenBy(key, comparer) : sorted.ThenByDescending(key, comparer));
                }
                return sorted ?? (IEnumerable<RepoObject>)rows;
            }

            private bool Within(RepoObject o, RepositoryScope scope)
            {
                var root = scope.LocationPath.TrimEnd('/');
                return o.GetAll("i_folder_id").Select(repository.ById).Where(f => f != null).Select(repository.FolderPath)
                    .Any(p => p == root || scope.IsDescend && p.StartsWith(root + "/", StringComparison.Ordinal));
            }

            private bool Test(Expression expression, RepoObject o)
            {
                switch (expression)
                {
                    case ExpressionSet set:
                        return set.Operator == ExpressionSetOperator.OR
                            ? set.Expressions.Count == 0 || set.Expressions.Any(e => Test(e, o))
                            : set.Expressions.All(e => Test(e, o));
                    case FullTextExpression text:
                        return FullText(text.Value, o);
                    case PropertyExpression property:
                        return Test(property, o);
                    default:
                        return true;
                }
            }

            /// <summary>
            /// A search hit's relevance (0..1, invariant culture): the share of the searched words
            /// found in its name or title, each word counting half when only its content holds it.
            /// </summary>
            public string Score(RepoObject o)
            {
                var words = Texts(query.RootExpressionSet).SelectMany(Words).ToList();
                var label = o.Name + "\n" + o.Get("title");
                double score = words.Count == 0 ? 1 : words.Sum(w => label.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0 ? 1 : 0.5) / words.Count;
                return score.ToString(CultureInfo.InvariantCulture);
            }

            private static IEnumerable<string> Texts(Expression expression)
            {
                return expression is FullTextExpression text ? new[] { text.Value }
                    : expression is ExpressionSet set ? set.Expressions.SelectMany(Texts) : Enumerable.Empty<string>();
            }

            /// <summary>
            /// Every word of the text occurs (ignoring case) in the name, title or content.
            /// </summary>
            private bool FullText(string text, RepoObject o)
            {
                var content = o.ContentFile == null ? "" : Encoding.UTF8.GetString(repository.ReadContent(o));
                var haystack = string.Join("\n", o.Name, o.Get("title"), content);
                return Words(text).All(word => haystack.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0);
            }

            private static string[] Words(string text) => (text ?? "").Split(new[] { ' ', '"' }, StringSplitOptions.RemoveEmptyEntries);

            private bool Test(PropertyExpression e, RepoObject o)
            {
                var attr = repository.Attribute(type, e.Property)
                    ?? throw new RepositoryException("DM_QUERY_E_NOT_ATTRIBUTE: " + e.Property + " is not an attribute of " + type);
                var dataType = e.dataTypeSpecified ? e.DataType : attr.Type;
                var values = Values.Of(repository, o, attr.Name, attr);
                bool ignoreCase = !e.IsCaseSensitive;
                string single = (e.Value as SimpleValue)?.Value;
                Func<Func<int, bool>, bool> any = test => values.Any(v => Values.Compare(v, single, dataType, ignoreCase) is int c && test(c));
                var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                switch (e.Condition)
                {
                    case Condition.EQUAL: return any(c => c == 0);
                    case Condition.NOT_EQUAL: return !any(c => c == 0);
                    case Condition.GREATER_THAN: return any(c => c > 0);
                    case Condition.LESS_THAN: return any(c => c < 0);
                    case Condition.GREATER_EQUAL: return any(c => c >= 0);
                    case Condition.LESS_EQUAL: return any(c => c <= 0);
                    case Condition.BEGINS_WITH: return values.Any(v => v.StartsWith(single ?? "", comparison));
                    case Condition.ENDS_WITH: return values.Any(v => v.EndsWith(single ?? "", comparison));
                    case Condition.CONTAINS: return values.Any(v => v.IndexOf(single ?? "", comparison) >= 0);
                    case Condition.DOES_NOT_CONTAIN: return !values.Any(v => v.IndexOf(single ?? "", comparison) >= 0);
                    case Condition.IN:
                    case Condition.NOT_IN:
                        var list = (e.Value as ValueList)?.Values ?? new List<string>();
                        bool found = values.Any(v => list.Any(l => Values.Compare(v, l, dataType, ignoreCase) == 0));
                        return found == (e.Condition == Condition.IN);
                    case Condition.BETWEEN:
                        var range = e.Value as RangeValue;
                        return values.Any(v => Values.Compare(v, range?.FromValue, dataType, ignoreCase) >= 0
                                            && Values.Compare(v, range?.ToValue, dataType, ignoreCase) <= 0);
                    case Condition.IS_NULL: return values.All(string.IsNullOrEmpty);
                    case Condition.IS_NOT_NULL: return !values.All(string.IsNullOrEmpty);
                    default: return true;
                }
            }
        }
    }
}
