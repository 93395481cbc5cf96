using System.IO;
using System.Linq;
using System.Threading;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.WorkSet;
using Xunit;

namespace SPO.Tests
{
    /// <summary>Search a library: a plan becomes CAML (CamlBuilder) and, with keywords, KQL, run by the search provider.</summary>
    public class QuerySearchTests
    {
        /// <summary>
        /// Returns each hit's path relative to the Docs library by cutting the /sites/s/Docs/
        /// prefix, so the site must live at /sites/s and the container must be Docs; a file in Sub
        /// comes back as Sub/a.xml.
        /// </summary>
        static string[] Search(QueryStandIn sp, Browsed docs, QueryPlan plan)
        {
            var pkg = new SearchPackage { Containers = new[] { docs.Library }, QueryPlan = plan };
            // A fresh token source that is never cancelled lets the search run to completion.
            var done = sp.Ask<SearchDone>(new ExecuteSearch("test", pkg, sp.Session(), new CancellationTokenSource()));
            return done.Result.AllObjects.Select(o => o.ServerRelativeUrl.Substring("/sites/s/Docs/".Length)).ToArray();
        }

        /// <summary>
        /// FileLeafRef serves as both the internal and display name; it is the file-name field that
        /// every condition and sort in these tests acts on.
        /// </summary>
        static QueryField Name => new QueryField { InternalName = "FileLeafRef", DisplayName = "FileLeafRef", FieldType = DalveRo.SPO.Domain.Metadata.FieldType.File };

        [Fact]
        public void KeywordSearch_KeepsTheFilesOfTheLibraryWhoseTextMatches()
        {
            using (var sp = new QueryStandIn(QueryBrowseTests.Seed))
            {
                var docs = Browsed.Web(sp, sp.Session());

                var found = Search(sp, docs, new QueryPlan { KQL = "alpha" });

                // Only the two files whose seeded text holds alpha are expected, and ordinal order
                // puts Sub/a.xml first because 'S' sorts before 'a'.
                Assert.Equal(new[] { "Sub/a.xml", "a.xml" }, found.OrderBy(f => f, System.StringComparer.Ordinal));
            }
        }

        [Fact]
        public void KeywordSearch_InALibraryWhoseUrlHasASpace_FindsItsMatchingFiles()
        {
            using (var sp = new QueryStandIn(site =>
            {
                Directory.CreateDirectory(Path.Combine(site, "Shared Docs"));
                File.WriteAllText(Path.Combine(site, "Shared Docs", "a.xml"), "<topic>alpha</topic>");
                File.WriteAllText(Path.Combine(site, "Shared Docs", "b.xml"), "<topic>gamma</topic>");
            }))
            {
                var session = sp.Session();
                var web = sp.Ask<WebUpdated>(new FetchEntry(null, session));
                // The library is picked by its name from the web's children, so the space travels
                // inside the container handed to the search.
                var lib = web.SyncResult.UpdatedChildren.Single(o => o.Name == "Shared Docs");
                var pkg = new SearchPackage { Containers = new[] { lib }, QueryPlan = new QueryPlan { KQL = "alpha OR gamma" } };

                var done = sp.Ask<SearchDone>(new ExecuteSearch("test", pkg, session, new CancellationTokenSource()));

                // Hits are compared by Name because their URLs hold the Shared Docs segment, which
                // the Search helper would not strip.
                Assert.Equal(new[] { "a.xml", "b.xml" }, done.Result.AllObjects.Select(o => o.Name).OrderBy(n => n, System.StringComparer.Ordinal));
            }
        }

        [Fact]
        public void CamlFromAPlan_OrsItsConditions_SortsAndLimitsRows_AndStaysInTheFolderUnlessRecursive()
        {
            using (var sp = new QueryStandIn(QueryBrowseTests.Seed))
            {
                var docs = Browsed.Web(sp, sp.Session());
                // Trace: b.xml begins with b and both a.xml files contain "a."; sorted descending,
                // b.xml leads, and the limit of 2 keeps one a.xml, whichever it is, which the
                // Replace below normalises.
                var plan = new QueryPlan { RowLimit = 2 };
                plan.Conditions.Add(new Condition { Field = Name, Selector = SelectorValue.BeginsWith, Value = "b" });
                // Binder on the second condition joins it to the first with Or.
                plan.Conditions.Add(new Condition { Binder = LogicGroupValue.Or, Field = Name, Selector = SelectorValue.Contains, Value = "a." });
                plan.SortableFields.Add(new SortableField(Name) { IsAscending = false });

                Assert.Equal(new[] { "b.xml", "a.xml" }, Search(sp, docs, plan).Select(f => f.Replace("Sub/", "")));

                // With Recursive off, only the library's top level is searched, so Sub/a.xml drops
                // out, and the ascending sort gives a.xml before b.xml.
                var flat = new QueryPlan { Recursive = false };
                flat.SortableFields.Add(new SortableField(Name));
                Assert.Equal(new[] { "a.xml", "b.xml" }, Search(sp, docs, flat));
            }
        }
    }
}
