/*
 * Checks that messages published on the bus become calls on the editor's author object, and that
 * the author's return values and exceptions come back to the publisher. RecordingAuthor keeps
 * every call in order as a name and a JSON string, and Last parses the newest argument for a given
 * name so the tests can read its fields. Doc is a fixed ICmsObject whose only varying parts are
 * its id and IsCurrent, enough to wrap in checkout packages. Both tests build QueryParts over
 * StandIn.Start and read the author from parts.Author.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Packages;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DS.Tests
{
    /// <summary>
    /// The editor's author object as the port calls it: each call is recorded with its argument.
    /// </summary>
    public sealed class RecordingAuthor
    {
        /// <summary>
        /// Calls are appended in call order, so Last finds the newest entry for a name by searching
        /// from the end.
        /// </summary>
        public List<Tuple<string, string>> Calls { get; } = new List<Tuple<string, string>>();
        /// <summary>
        /// askViewOrEdit returns this unchanged; it stays null until a test sets it.
        /// </summary>
        public object Choice { get; set; }

        /// <summary>
        /// Enumerable.Last throws InvalidOperationException when no call has this name, and
        /// JObject.Parse throws unless the argument is a JSON object.
        /// </summary>
        public JObject Last(string name) => JObject.Parse(Calls.Last(c => c.Item1 == name).Item2);

        public void editDocFromRepository(string arg) => Calls.Add(Tuple.Create("editDocFromRepository", arg));
        public void startDrag(string arg) => Calls.Add(Tuple.Create("startDrag", arg));
        public void replaceViewedDocuments(string arg) => Calls.Add(Tuple.Create("replaceViewedDocuments", arg));
        public void closeDocumentsNotCached(string arg) => Calls.Add(Tuple.Create("closeDocumentsNotCached", arg));
        /// <summary>
        /// Nothing is recorded for askViewOrEdit, so Calls never contains it.
        /// </summary>
        public object askViewOrEdit(string arg) => Choice;
        /// <summary>
        /// This always throws, which lets the second test check that the port logs the failure
        /// rather than passing it on.
        /// </summary>
        public void closeViewedDocuments(string arg) => throw new InvalidOperationException("window gone");
    }

    /// <summary>
    /// 031 Port: the bus messages of the other parts become calls on the editor's author object
    /// that Author.Bootstrap takes from the app data.
    /// </summary>
    [Collection(QueryParts.Collection)]
    public class AuthorPortTests
    {
        private sealed class Doc : ICmsObject
        {
            /// <summary>
            /// The same oid fills the first three CmsId parts; only the oid and current differ
            /// between instances, and current is what the test reads back as bForLatest.
            /// </summary>
            public Doc(string oid, bool current) { Id = new CmsId(oid, oid, oid, "0"); IsCurrent = current; }
            public long Sid => 0;
            public CmsId Id { get; }
            public string Name => Id.Name;
            public CmsType BaseType => CmsType.Document;
            public bool IsCurrent { get; }
            public CmsLock Lock => CmsLock.NoLock;
            public string Version => "1.0";
            public string Type => "dm_document";
            public string Format => "xml";
            public bool IsContainer => false;
            public bool IsDocument => true;
            public bool IsFolder => false;
            public bool HasChild => false;
            /// <summary>
            /// Clone returns the same instance and Merge ignores its input, so a Doc never changes.
            /// </summary>
            public ICmsObject Clone => this;
            public IDictionary<string, object> Data => new Dictionary<string, object>();
            public ICmsObject Merge(ICmsData datum) => this;
        }

        [Fact]
        public void PortTurnsCommandsAndDoneEventsIntoEditorCalls()
        {
            using (var standIn = StandIn.Start())
            using (var parts = new QueryParts(standIn))
            {
                var author = parts.Author;
                var groups = new List<string>();
                // groups records the order in which StartOperationGroup and StopOperationGroup
                // arrive.
                parts.Bus.Subscribe<StartOperationGroup>(e => groups.Add("start")).Subscribe<StopOperationGroup>(e => groups.Add("stop"));
                // Adapter id 7 is published before any command and later appears as adapterId, so
                // the port keeps the last adapter id it was given.
                parts.Bus.Publish(new AdapterReady { AdapterId = 7 });

                // The non-current document is passed first, yet the assertions expect the current
                // one first with bForLatest true, so the port changes the order.
                parts.Bus.Publish(new EditDoc(new[] { new CheckoutPackage(new Doc("0900000000000002", false)), new CheckoutPackage(new Doc("0900000000000001", true)) }));
                var edit = author.Last("editDocFromRepository");
                Assert.Equal(7, (int)edit["adapterId"]);
                Assert.Equal(new[] { "0900000000000001", "0900000000000002" }, edit["packages"].Select(p => (string)p["docId"]));
                Assert.Equal(new[] { true, false }, edit["packages"].Select(p => (bool)p["bForLatest"]));
                // Exactly one start and one stop wrap the single edit.
                Assert.Equal(new[] { "start", "stop" }, groups);

                // Published as IPendingEvent so subscribers to that interface receive it; the
                // DfDoc FilePath becomes localPath of the first package.
                parts.Bus.Publish<IPendingEvent>(new CheckoutDone { Docs = new[] { new DfDoc { ObjectId = "0900000000000001", FilePath = "/tmp/a.xml" } } });
                Assert.Equal("/tmp/a.xml", (string)author.Last("replaceViewedDocuments")["packages"][0]["localPath"]);
                parts.Bus.Publish<IPendingEvent>(new CheckinDone());
                // Only the call is checked here, not its argument.
                Assert.Contains(author.Calls, c => c.Item1 == "closeDocumentsNotCached");

                parts.Bus.Publish(new StartDrag { ObjectId = "0900000000000001", IsVdm = true });
                Assert.True((bool)author.Last("startDrag")["isVdm"]);
            }
        }

        [Fact]
        public void EditorAnswersAndFailuresReachTheCaller()
        {
            using (var standIn = StandIn.Start())
            using (var parts = new QueryParts(standIn))
            {
                var author = parts.Author;
                // An ExpandoObject lets the port read isCancelled and openForEdit as dynamic
                // members.
                dynamic choice = new ExpandoObject();
                choice.isCancelled = false;
                choice.openForEdit = true;
                author.Choice = choice;
                var ask = new EditOrView();
                parts.Bus.Publish(ask);
                // isCancelled false with openForEdit true yields IsEditable true.
                Assert.True(ask.IsEditable);

                // The same expando stays in author.Choice, so this change is seen when the same
                // request is published again.
                choice.isCancelled = true;
                parts.Bus.Publish(ask);
                // After a cancel, IsEditable goes from true back to null, so the port overwrites
                // an earlier answer.
                Assert.Null(ask.IsEditable);

                // Closing viewed documents only logs what the editor throws.
                parts.Bus.Publish(new CloseViewedDoc("0900000000000001"));
                // The exception text from closeViewedDocuments ends up in the log.
                Assert.Contains("window gone", parts.LogText);
            }
        }
    }
}
