/*
 * Tests the SPO domain types directly, with no server, using FakeObject objects and a TempDir for
 * files. They cover link encoding for each reference mode, and Settings being read, sanitised,
 * cloned, updated and saved. They also cover the copy-on-find behaviour of CreateInput, a
 * QueryPlan's XML round trip and Where loading, and how CmsSite builds URLs and hashes. The rest
 * covers how a Session is derived and reconnected, bounded parallel execution of packages, and
 * values derived inside CopyHere, RenamePackage and CheckinPackage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Checkin;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Copy;
using DalveRo.SPO.Domain.Create;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Rename;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.Settings;
using Xunit;

namespace SPO.Tests
{
    public class DomainTests
    {
        /// <summary>
        /// The site's path /sites/s is the prefix that the link, session and package tests strip or
        /// keep.
        /// </summary>
        const string SiteUrl = "https://tenant.example/sites/s";

        /// <summary>
        /// With no mode the link is the server-relative path; idmode gives the absolute URL;
        /// absolutemode puts /SharePoint in place of the site path; nixmode keeps the path below
        /// the site; relativemode with parent /sites/s/Docs/sub/b.xml goes up one folder to get
        /// ../a.xml, and without a parent it falls back to the server-relative path.
        /// </summary>
        [Theory]
        [InlineData(null, null, "/sites/s/Docs/a.xml")]
        [InlineData("idmode", null, "https://tenant.example/sites/s/Docs/a.xml")]
        [InlineData("absolutemode", null, "/SharePoint/Docs/a.xml")]
        [InlineData("nixmode", null, "/Docs/a.xml")]
        [InlineData("relativemode", "/sites/s/Docs/sub/b.xml", "../a.xml")]
        [InlineData("relativemode", null, "/sites/s/Docs/a.xml")]
        public void LinkEncoder_FromSettings_EncodesAServerUrlPerReferenceMode(string mode, string parent, string expected)
        {
            var encoder = new Settings { ReferenceModeValue = mode }.LinkEncoder;

            Assert.Equal(expected, encoder.ToLinkValue("/sites/s/Docs/a.xml", new CmsSite(SiteUrl), parent));
        }

        [Fact]
        public void LinkEncoder_NixLinkOutsideTheSiteIsEmpty_AndConverterMakesAbsoluteUrls()
        {
            var site = new CmsSite(SiteUrl);

            // In nixmode, a path under another site (/sites/t) cannot be made relative to
            // /sites/s, so the link comes back empty.
            Assert.Equal(string.Empty, new Settings { ReferenceModeValue = "nixmode" }.LinkEncoder.ToLinkValue("/sites/t/a.xml", site));
            // ToAbsUrlValue joins the folder and the name onto the site's host and percent-encodes
            // the space as %20.
            Assert.Equal("https://tenant.example/sites/s/Docs/x%20y.xml",
                new DalveRo.SPO.Domain.Link.LinkConverter(new DalveRo.SPO.Domain.Link.NixLinkEncoder(), site).ToAbsUrlValue("/sites/s/Docs", "x y.xml"));
        }

        [Fact]
        public void AbsoluteLinks_OnARootSite_KeepThePathBelowTheSite()
        {
            var encoder = new Settings { ReferenceModeValue = "absolutemode" }.LinkEncoder;

            // On a root site there is no site path to drop, so absolutemode just puts /SharePoint
            // in front of the whole path.
            Assert.Equal("/SharePoint/Docs/sub/a.xml", encoder.ToLinkValue("/Docs/sub/a.xml", new CmsSite("https://tenant.example"), null));
        }

        [Fact]
        public void Settings_ReadFromFile_SanitizedOnSave_AndEditedThroughACloneThatUpdateCopiesBack()
        {
            using (var tmp = new TempDir())
            {
                var path = tmp.File("settings.json");
                // The values are chosen to be corrected: the row limit 9000 reads back as 500, the
                // version text "MAJOR" maps to CmsVersionMode.Major, and Export is excluded from
                // the actions.
                File.WriteAllText(path, "{\"search.rowlimit\": 9000, \"workset.recent_paths.max\": 40, \"actions.excluded\": [\"Export\"], \"checkin.version.default\": \"MAJOR\"}");

                var settings = path.Read<Settings>();
                settings.FilePath = path;
                Assert.Equal(500, settings.SearchRowLimit);
                Assert.Equal(CmsVersionMode.Major, settings.CheckinVersionDefault);
                // SelectActions keeps only the actions that are not in ActionsExcluded.
                Assert.Equal(new[] { "Edit" }, settings.SelectActions(new[] { "Edit", "Export" }));

                // The clone does not share its lists with the original: after the clone is edited,
                // settings still excludes only Export.
                var clone = (Settings)((ISettings)settings).Clone();
                clone.ActionsExcluded = new List<string> { "Rename" };
                clone.WorkSetRecentPathsMax = 0;
                Assert.Equal(new[] { "Export" }, settings.ActionsExcluded);

                settings.Update(clone);
                settings.Save();

                var saved = path.Read<Settings>();
                Assert.Equal(new[] { "Rename" }, saved.ActionsExcluded);
                // The 0 set on the clone is saved as 4, and the row limit stays at 500.
                Assert.Equal(4, saved.WorkSetRecentPathsMax);
                Assert.Equal(500, saved.SearchRowLimitValue);
                Assert.Equal(path, settings.FilePath);
            }
        }

        [Fact]
        public void CreateInput_EditsACopyUntilUpdate_AndStoresInputOfANewSite()
        {
            // One folder input exists, for SiteUrl; the list is passed in so the test can watch
            // what Update does to it.
            var folders = new List<CreateFolderInput> { new CreateFolderInput { SiteUrl = SiteUrl, ContentType = "Folder" } };
            var input = new CreateInput(folders, new List<CreateFileInput>());

            // The lookup matches even with a trailing slash, and it returns a copy: the list keeps
            // "Folder" until Update writes the change back.
            var found = input.FindFolderInput(new CmsSite(SiteUrl + "/"));
            found.ContentType = "Document Set";
            Assert.Equal("Folder", folders[0].ContentType);
            input.Update(found);
            Assert.Equal("Document Set", folders[0].ContentType);

            // A site with no stored input still yields an input; once its SiteUrl is set, Update
            // adds it as a second entry instead of replacing one.
            var other = input.FindFolderInput(new CmsSite("https://tenant.example/sites/t"));
            other.SiteUrl = "https://tenant.example/sites/t";
            input.Update(other);
            Assert.Equal(2, folders.Count);
        }

        [Fact]
        public void QueryPlan_SavedAsXml_ReadsBackWithItsSelectors_AndABadWhereFallsBackToEmpty()
        {
            using (var tmp = new TempDir())
            {
                // A Money field with two conditions, the second joined by Or and carrying an
                // EndValue, exercises the selector, the type and the range when saved.
                var field = new QueryField { InternalName = "Price", FieldType = DalveRo.SPO.Domain.Metadata.FieldType.Money };
                var plan = new QueryPlan { FilePath = tmp.File("plan.xml"), IsShared = false, ListId = "{6A0E2D4B-0000-0000-0000-000000000001}" };
                plan.Conditions.Add(new Condition { Field = field, Selector = SelectorValue.Matches, Value = "x" });
                plan.Conditions.Add(new Condition { Field = field, Selector = SelectorValue.Between, Value = "1", EndValue = "2", Binder = LogicGroupValue.Or });
                plan.Save();

                var xml = File.ReadAllText(plan.FilePath);
                // In the saved XML, the Matches selector is written as Equals and the Money field
                // as type Currency.
                Assert.Contains("<Selector>Equals</Selector>", xml);
                Assert.Contains("Type=\"Currency\"", xml);
                var read = plan.FilePath.XmlToObject<QueryPlan>();
                // When read back, the first selector is therefore Equals rather than Matches,
                // while Between and its end value "2" survive.
                Assert.Equal(new[] { SelectorValue.Equals, SelectorValue.Between }, read.Conditions.Select(c => c.Selector).ToArray());
                Assert.Equal("2", read.Conditions[1].EndValue);
                // The saved conditions count as user-defined CAML, but no Where has been loaded
                // yet.
                Assert.True(read.HasUserDefinedCaml);
                Assert.False(read.HasUserDefinedWhere);
                // Select compares list ids without regard to braces or letter case, and a
                // different id does not match.
                Assert.True(read.Select("6a0e2d4b-0000-0000-0000-000000000001"));
                Assert.False(read.Select("{6A0E2D4B-0000-0000-0000-000000000002}"));

                // A malformed Where sets Error and leaves the plan with no user-defined Where; a
                // well-formed one clears Error and sets it.
                read.LoadWhere("<Where><Eq>");
                Assert.NotNull(read.Error);
                Assert.False(read.HasUserDefinedWhere);
                read.LoadWhere("<Where><IsNull><FieldRef Name='Title'/></IsNull></Where>");
                Assert.Null(read.Error);
                Assert.True(read.HasUserDefinedWhere);
            }
        }

        [Fact]
        public void CmsSite_HostIsTheUrlBeforeTheSitePath_AndOneSiteOverHttpAndHttpsHashesAlike()
        {
            // ToUrl puts the site's host in front of the server-relative path and leaves an
            // already encoded %20 alone.
            Assert.Equal("https://tenant.example/sites/a%20b/Docs/a.xml", new CmsSite("https://tenant.example/sites/a%20b").ToUrl("/sites/a%20b/Docs/a.xml"));
            Assert.Equal("https://docs.example/docs/Shared/a.xml", new CmsSite("https://docs.example/docs").ToUrl("/docs/Shared/a.xml"));
            // The scheme does not take part in the hash, so the same site over http and over https
            // hashes alike.
            Assert.Equal(new CmsSite("http://tenant.example/sites/s").GetHashCode(), new CmsSite(SiteUrl).GetHashCode());
        }

        [Fact]
        public void Session_CreatedForAnObject_PointsAtItsWeb_AndTakesAPasswordOnlyForTheSameSiteAndUser()
        {
            var user = new CmsUser("7", "i:0#.f|membership|a@tenant.example", "A");
            var session = new Session { WebUrl = SiteUrl + "/sub", WebRelativeUrl = "/sites/s/sub", SiteRelativeUrl = "/sites/s", User = user };
            Assert.Equal(SiteUrl, session.SiteUrl);

            // A session created for a file points at the file's web (/sites/s/other), has no
            // ListId, and uses the file's FileRef as its folder path.
            var file = new FakeObject { WebRelativeUrl = "/sites/s/other", ServerRelativeUrl = "/sites/s/other/Docs/a.xml" };
            file.Data["FileRef"] = file.ServerRelativeUrl;
            var forFile = (Session)session.Create(file);
            Assert.Equal(SiteUrl + "/other", forFile.WebUrl);
            Assert.Null(forFile.ListId);
            Assert.Equal(file.ServerRelativeUrl, forFile.FolderRelativeUrl);
            // For a folder with a RootFolder path, the new session's ListId is the folder's
            // ChronicleId.
            var folder = new FakeObject { BaseType = CmsType.Folder, WebRelativeUrl = "/sites/s" };
            folder.Data["RootFolder.ServerRelativeUrl"] = "/sites/s/Docs";
            Assert.Equal(folder.ChronicleId, ((Session)session.Create(folder)).ListId);

            // Update brings the password in only when both site and user match: a different site,
            // then a different user, leave the session unconnected, and only the third call
            // connects it.
            session.Update(new Session { WebUrl = "https://tenant.example/sites/t", WebRelativeUrl = "/sites/t", SiteRelativeUrl = "/sites/t", User = user, Password = "p" }, user);
            Assert.False(session.IsConnected);
            session.Update(new Session { WebUrl = SiteUrl, WebRelativeUrl = "/sites/s", SiteRelativeUrl = "/sites/s", User = new CmsUser("8", "b", "B"), Password = "p" }, user);
            Assert.False(session.IsConnected);
            session.Update(new Session { WebUrl = SiteUrl, WebRelativeUrl = "/sites/s", SiteRelativeUrl = "/sites/s", User = user, Password = "p" }, user);
            Assert.True(session.IsConnected);
        }

        [Fact]
        public void ParallelExecute_RunsEveryPackageInItsOwnSession_AtMostFourAtOnce_AndSurfacesFailures()
        {
            var session = new Session { WebUrl = SiteUrl, WebRelativeUrl = "/sites/s", SiteRelativeUrl = "/sites/s" };
            // There are ten packages, each on its own web w0 to w9, so the session each action
            // receives shows which web it was given.
            var pkgs = Enumerable.Range(0, 10).Select(i => new RenamePackage(new FakeObject { Name = "f" + i, WebRelativeUrl = "/sites/s/w" + i })).ToArray();
            int running = 0, peak = 0;
            var seen = new System.Collections.Concurrent.ConcurrentBag<string>();

            // The sleep keeps the actions overlapping, so peak, which is updated under a lock,
            // records the real number running at the same time.
            pkgs.Execute(session, (pkg, sess) =>
            {
                var now = Interlocked.Increment(ref running);
                lock (seen) peak = Math.Max(peak, now);
                Thread.Sleep(30);
                seen.Add(((RenamePackage)pkg).Name + "@" + sess.WebRelativeUrl);
                Interlocked.Decrement(ref running);
            }).Wait();

            Assert.Equal(10, seen.Count);
            // f3 was run with a session for its own web, /sites/s/w3, rather than the shared
            // session's web.
            Assert.Contains("f3@/sites/s/w3", seen);
            // Ten packages never had more than four actions running at once.
            Assert.InRange(peak, 1, 4);

            // One package throwing is enough for the task's Wait to raise an AggregateException
            // whose inner exception is that error.
            var failed = Parallel.Execute(pkgs, session, (pkg, sess) => { if (((RenamePackage)pkg).Name == "f5") throw new InvalidOperationException("f5"); });
            Assert.Equal("f5", Assert.Throws<AggregateException>(() => failed.Wait()).InnerException.Message);
        }

        [Fact]
        public void Packages_NewNameOfASingleCopyReachesItsPackage_AndRenameTargetsTheSameFolder()
        {
            var container = new FakeObject { BaseType = CmsType.Folder, FolderRelativeUrl = "/sites/s/Docs/B" };
            var one = new CopyPackage(new FakeObject { Name = "a.xml" }, container);
            new CopyHere(null, new[] { one }, null, CopyInput.Default) { NewName = "c.xml" };
            Assert.Equal("c.xml", one.NewName);

            var many = new[] { new CopyPackage(new FakeObject(), container), new CopyPackage(new FakeObject(), container) };
            new CopyHere(null, many, null, CopyInput.Default) { NewName = "c.xml" };
            Assert.All(many, p => Assert.Null(p.NewName));

            var rename = new RenamePackage(new FakeObject { Name = "a.xml", ServerRelativeUrl = "/sites/s/Docs/a.xml" }) { NewName = "b.xml" };
            Assert.True(rename.IsValid);
            Assert.Equal("/sites/s/Docs/b.xml", rename.ToLocation);
            Assert.False(new RenamePackage(new FakeObject { Name = "a.xml" }) { NewName = "a.xml" }.IsValid);
        }

        /// <summary>
        /// The rows fix how the scheme and versions follow the object's version, for example an
        /// empty version gives scheme None, 0.1 and 1.0, while "3" gives Major, 3.1 and 4.0.
        /// </summary>
        [Theory]
        [InlineData("", CmsVersionScheme.None, "0.1", "1.0")]
        [InlineData("3", CmsVersionScheme.Major, "3.1", "4.0")]
        [InlineData("1.2", CmsVersionScheme.Minor, "1.1", "2.0")]
        [InlineData("2.1", CmsVersionScheme.Minor, "2.1", "3.0")]
        public void CheckinPackage_SchemeAndVersionsFollowTheObjectsVersion(string version, CmsVersionScheme scheme, string prevMinor, string nextMajor)
        {
            var pkg = new CheckinPackage(new FakeObject { Version = version }, "c:/edit/a.xml");

            Assert.Equal(scheme, pkg.VersionScheme);
            Assert.Equal(prevMinor, pkg.Version.PrevMinorVersion.ToString());
            Assert.Equal(nextMajor, pkg.Version.NextMajorVersion.ToString());
        }
    }
}
