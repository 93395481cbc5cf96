using System.Linq;
using System.Threading;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Search;
using Xunit;

namespace SPO.Tests
{
    /// <summary>Search a library: a plan becomes CAML (CamlBuilder) and, with keywords, KQL, run by the search provider.</summary>
    public class QuerySearchTests
    {
        static string[] Search(QueryStandIn sp, Browsed docs, QueryPlan plan)
        {
            var pkg = new SearchPackage { Containers = new[] { docs.Library }, QueryPlan = plan };
            var done = sp.Ask<SearchDone>(new ExecuteSearch("test", pkg, sp.Session(), new CancellationTokenSource()));
            // Stripping the library prefix leaves "Sub/" on files found in the subfolder.
            return done.Result.AllObjects.Select(o => o.ServerRelativeUrl.Substring("/sites/s/Docs/".Length)).ToArray();
        }

        static QueryField Name => new QueryField { InternalName = "FileLeafRef", DisplayName = "FileLeafRef", FieldType = DalveRo.SPO.Domain.Metadata.FieldType.File };

        [Fact]
        public void KeywordSearch_KeepsTheFilesOfTheLibraryWhoseTextMatches()
        {
            using (var sp = new QueryStandIn(QueryBrowseTests.Seed))
            {
                var docs = Browsed.Web(sp, sp.Session());

                var found = Search(sp, docs, new QueryPlan { KQL = "alpha" });

                // Ordinal order puts 'S' before 'a', so "Sub/a.xml" comes first.
                Assert.Equal(new[] { "Sub/a.xml", "a.xml" }, found.OrderBy(f => f, System.StringComparer.Ordinal));
            }
        }

        [Fact]
        public void CamlFromAPlan_OrsItsConditions_SortsAndLimitsRows_AndStaysInTheFolderUnlessRecursive()
        {
            using (var sp = new QueryStandIn(QueryBrowseTests.Seed))
            {
                var docs = Browsed.Web(sp, sp.Session());
                var plan = new QueryPlan { RowLimit = 2 };
                plan.Conditions.Add(new Condition { Field = Name, Selector = SelectorValue.BeginsWith, Value = "b" });
                // Or-bound: b.xml begins with "b" and both a.xml files contain "a.", giving three
                // rows.
                plan.Conditions.Add(new Condition { Binder = LogicGroupValue.Or, Field = Name, Selector = SelectorValue.Contains, Value = "a." });
                plan.SortableFields.Add(new SortableField(Name) { IsAscending = false });

                // Descending by name gives b.xml, a.xml, a.xml; RowLimit 2 keeps one a.xml, and
                // which one is not fixed, so "Sub/" is dropped.
                Assert.Equal(new[] { "b.xml", "a.xml" }, Search(sp, docs, plan).Select(f => f.Replace("Sub/", "")));

                // Non-recursive keeps the library's root files only, so Sub/a.xml is absent; the
                // sort is ascending by default.
                var flat = new QueryPlan { Recursive = false };
                flat.SortableFields.Add(new SortableField(Name));
                Assert.Equal(new[] { "a.xml", "b.xml" }, Search(sp, docs, flat));
            }
        }
    }
}
