/*
 * Checks the rules the jobs rely on: a document locked by another user is view-only and refuses
 * checkout, a part of a virtual document is not offered for deletion, a wrong password is refused,
 * DQL templates quote values and spread many ids over several queries, and a new session starts
 * from the docbase saved by the last login. Most steps go through parts.Await<T>, which runs an
 * action and returns the T event that follows it, so each check reads the event the job publishes.
 */
using System.Linq;
using DalveRo.DS.Command;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Dfs;
using DalveRo.DS.Query;
using DalveRo.DS.Query.Docbase;
using Xunit;

namespace DS.Tests
{
    /// <summary>
    /// The rules the jobs rest on: locks held by others, a refused login, the DQL the templates
    /// give, and the docbase the connect dialog starts from.
    /// </summary>
    [Collection(QueryParts.Collection)]
    public class QueryRuleTests
    {
        [Fact]
        public void ADocumentCheckedOutByAnotherUserCanOnlyBeViewed()
        {
            using (var standIn = StandIn.Start(r =>
            {
                // A second user is added and holds the checkout, so the lock owner differs from
                // the user who logs in.
                r.AddUser("other", "pw");
                r.AddDocument("/Docs", "intro.xml", "<topic/>");
                r.CheckOut("/Docs/intro.xml", "other");
            }))
            using (var parts = new QueryParts(standIn))
            {
                parts.Login();
                var doc = parts.Browse("/Docs").Single();
                // Browse already reports the lock before any action is requested.
                Assert.Equal(CmsLock.Locked, doc.Lock);

                var actions = parts.Await<ActionsFetched>(() => parts.Bus.Publish(new FetchActions { Ids = new[] { doc.Id } })).Actions;
                Assert.Contains("View", actions);
                Assert.DoesNotContain("Checkout", actions);
                Assert.DoesNotContain("Edit", actions);
                Assert.DoesNotContain("Delete", actions);

                // Checkout is refused with exactly one error, which names the user holding the
                // lock.
                var failed = parts.Await<OperationFailed>(() => parts.Resolve<ICheckout>().Process("t", new[] { new CheckoutPackage(doc) }));
                Assert.Contains("other", failed.Errors.Single());
                // The lock owner in the repository is unchanged, so the refused checkout took
                // nothing over.
                Assert.Equal("other", standIn.Repository.ByPath("/Docs/intro.xml").Get("r_lock_owner"));
            }
        }

        [Fact]
        public void APartOfAVirtualDocumentIsNotOfferedForDeletion()
        {
            using (var standIn = StandIn.Start(r =>
            {
                r.AddDocument("/Docs", "book.xml", "<map/>");
                r.AddDocument("/Docs", "a.xml", "<topic/>");
                // book.xml gets a.xml as a child, making it a virtual document.
                r.AddVdmChild("/Docs/book.xml", "/Docs/a.xml");
            }))
            using (var parts = new QueryParts(standIn))
            {
                parts.Login();
                var book = parts.Browse("/Docs").Single(o => o.Name == "book.xml");
                // The child is taken from the VDM sync result so its id is the one the tree would
                // hold.
                var child = parts.Await<VdmUpdated>(() => parts.Bus.Publish(new FetchVdm { VdmId = book.Id, IsCurrent = true, Trigger = "v" }))
                    .SyncResult.UpdatedChildren.Single();

                // The tree asks for the actions of an item under a virtual document.
                var actions = parts.Await<ActionsFetched>(() => parts.Bus.Publish(new FetchActions { Ids = new[] { child.Id }, InsideVdm = true })).Actions;

                Assert.Contains("Checkout", actions);
                // Checkout stays offered because the child is unlocked; only Delete is withheld.
                Assert.DoesNotContain("Delete", actions);
            }
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            // Null passes no setup action to StandIn.Start.
            using (var standIn = StandIn.Start(null))
            using (var parts = new QueryParts(standIn))
            {
                var refused = parts.Await<RepositoryUnauthorized>(() => parts.StartLogin("wrong"));

                // The refusal message must contain the AUTHENTICATION text.
                Assert.Contains("AUTHENTICATION", refused.Message);
            }
        }

        [Fact]
        public void TheTemplatesTakeTheirValuesQuotedAndTheIdsInParts()
        {
            // The apostrophe in the user name tests quoting.
            using (var standIn = StandIn.Start(r => r.AddUser("o'neil", "pw", "/Home")))
            using (var parts = new QueryParts(standIn))
            {
                parts.Login();
                var dql = parts.Resolve<Dql>();

                var user = dql.UserQuery("o'neil");
                // The apostrophe is doubled inside the quoted literal, so o'neil becomes
                // 'o''neil'.
                Assert.Contains("'o''neil'", user.QueryString);
                // Running the escaped query shows it still finds exactly one user.
                var found = parts.Resolve<IFactory>().QueryService.Execute(user, dql.QueryExecution, null).DataObjects.Single();
                // CreateUser builds the user from the found data object, and Match compares
                // against the unescaped name.
                Assert.True(dql.CreateUser("o'neil", found).Match("o'neil"));

                // Many ids go out over several queries, each id in one of them.
                var ids = Enumerable.Range(0, 250).Select(n => "09" + n.ToString("d14")).ToArray();
                var queries = dql.CurrentDocumentQuery(ids).ToArray();
                // More than one query means fewer than 250 ids go into each.
                Assert.True(queries.Length > 1);
                // Every id appears quoted in exactly one query, so none are dropped or repeated
                // across the batches.
                Assert.All(ids, id => Assert.Single(queries, q => q.QueryString.Contains("'" + id + "'")));
                // Each query names only the repository under test.
                Assert.All(queries, q => Assert.Equal(StandIn.RepositoryName, q.Repositories.Single()));
            }
        }

        [Fact]
        public void TheNextSessionStartsFromTheDocbaseOfTheLastLogin()
        {
            using (var standIn = StandIn.Start(null))
            using (var first = new QueryParts(standIn))
            {
                // The first login stores the docbase data in folders that the next QueryParts
                // reads.
                first.Login();

                // A new start of the program over the same folders.
                using (var next = new QueryParts(standIn))
                {
                    var docbase = next.Resolve<IDocbaseData>();

                    Assert.Equal(standIn.Location, docbase.Location);
                    Assert.Equal(StandIn.RepositoryName, docbase.RepoName);
                    Assert.Equal(StandIn.User, docbase.UserName);
                    // The stored password is Base64 of its UTF-8 bytes and is decoded before
                    // comparing.
                    Assert.Equal(StandIn.Password, System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(docbase.Password)));
                }
            }
        }
    }
}
