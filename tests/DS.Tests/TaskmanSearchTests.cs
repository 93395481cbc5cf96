using System.Linq;
using System.Threading;
using DalveRo.DS.Command;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Taskman;
using Xunit;

namespace DS.Tests
{
    /// <summary>
    /// 012's search pane below its views. Its view models can't be made under Mono (their menus
    /// hold WPF images), so the test sends what ShellViewModel sends for a RequestAdvSearch
    /// (ExecuteAdvSearch with the package and a token source) to 033's Search on the stand-in,
    /// takes the reply by the package's trigger as ShellViewModel does, and keeps its rows as
    /// ResultsPageModel keeps them: ResultItems that ObjectsChanged syncs.
    /// </summary>
    [Collection(QueryParts.Collection)]
    public class TaskmanSearchTests
    {
        [Fact]
        public void AResultRowFollowsACheckoutMadeElsewhere()
        {
            using (var standIn = StandIn.Start(r =>
            {
                r.AddDocument("/Docs", "intro.xml", "<topic>welcome aboard</topic>");
                r.AddDocument("/Docs", "other.xml", "<topic>goodbye</topic>");
            }))
            using (var parts = new QueryParts(standIn))
            {
                parts.Login();
                var pkg = new AdvSearchPackage
                {
                    Trigger = "Taskman_1", Text = "welcome", Where = "/Docs", ObjectType = "dm_document", Conditions = new ConditionPackage[0]
                };
                var done = parts.Await<QueryExecuted>(() => parts.Bus.Publish(new ExecuteAdvSearch(pkg, new CancellationTokenSource())),
                    e => e.Trigger == pkg.Trigger);
                var row = new ResultItem(done.Objects.Single(), null);
                // The summary line shows the text and the place searched.
                Assert.Equal("welcome", done.Data.Text);
                Assert.Equal("/Docs", done.Data.Where);
                Assert.Equal("xml", row.Format);
                Assert.Equal(0.5, row.Score);
                Assert.False(row.IsEditable);

                // The row's Checkout (the pane hands the row's object on with ExecuteAction2).
                var changed = parts.Await<ObjectsChanged>(() => parts.Resolve<ICheckout>().Process("t", new[] { new CheckoutPackage(row.Object) }));
                changed.UpdatedDocs.ToList().ForEach(row.Sync);

                Assert.True(row.IsEditable);
                Assert.Equal(CmsLock.CheckedOut, row.Object.Lock);
            }
        }

        [Fact]
        public void ASearchTheServerCannotAnswerFails()
        {
            using (var standIn = StandIn.Start(r => r.AddDocument("/Docs", "intro.xml", "<topic>welcome aboard</topic>")))
            using (var parts = new QueryParts(standIn))
            {
                parts.Login();
                var pkg = new AdvSearchPackage
                {
                    Trigger = "Taskman_1", Text = "welcome", Where = "/Docs", ObjectType = "dm_document", Conditions = new ConditionPackage[0]
                };
                QueryExecuted executed = null;
                parts.Bus.Subscribe<QueryExecuted>(e => executed = e);
                standIn.Server.Dispose();

                var failed = parts.Await<QueryFailed>(() => parts.Bus.Publish(new ExecuteAdvSearch(pkg, new CancellationTokenSource())),
                    e => e.Trigger == pkg.Trigger, 30);

                Assert.NotEmpty(failed.Message);
                Assert.Null(executed);
            }
        }
    }
}
