/*
 * Checks the local document cache through SpTestSite. Fetched and checked-out copies land in a
 * view cache or an edit cache and survive a logout and login. They can be discarded together with
 * their files, are pruned when their folder is deleted, and can be zipped. The last test writes
 * records in the old adapter's binary format, using reflection and BinaryFormatter, and checks
 * that login converts them and removes the old file.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using DalveRo.Library.Model;
using DalveRo.SP;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data;
using Ionic.Zip;
using Xunit;

namespace SP.Tests
{
    /// <summary>The local cache: kept across sessions, discarded on request, backed up, and read from the old adapter's records.</summary>
    public class SpDataCacheTests
    {
        [Fact]
        public void Cache_IsSavedAndReloadedWithTheNextLogin()
        {
            using (var site = new SpTestSite())
            {
                site.Seed("Documents/a.xml");
                site.Login();
                site.Resource(ActionKeys.FetchContent, "Documents/a.xml");

                // Logging out through the bus ends the session, so the next login has to read the
                // cache back from disk.
                site.Bus.Publish(new LogoutRequestedEvent());
                site.Login();

                Assert.Equal("a.xml", Assert.Single(site.Cached(OpenMode.View)).Name);
            }
        }

        [Fact]
        public void Discard_RemovesTheCopiesAndTheirFiles()
        {
            using (var site = new SpTestSite())
            {
                site.Seed("Documents/a.xml");
                site.Login();
                site.Resource(ActionKeys.FetchContent, "Documents/a.xml");
                // The file path is taken before removal, because the cache entry that names it is
                // gone afterwards.
                var file = site.CachedFile(OpenMode.View);

                site.Resolve<ISpCacheProvider>().RemoveItems(site.Cached(OpenMode.View), OpenMode.View);

                Assert.Empty(site.Cached(OpenMode.View));
                Assert.False(File.Exists(file));
            }
        }

        [Fact]
        public void DeletedFolder_TakesOnlyTheCopiesInsideIt()
        {
            using (var site = new SpTestSite())
            {
                site.Seed("Documents/A/a.xml");
                site.Seed("Documents/AB/b.xml");
                site.Login();
                // Expanding the root and the library loads the tree nodes that the folder delete
                // command looks up.
                site.Expand("");
                site.Expand("Documents");
                site.Resource(ActionKeys.FetchContent, "Documents/A/a.xml");
                // AB starts with the same letter as the deleted folder A, so its edit copy
                // surviving shows that copies are matched by whole folder path, not by string
                // prefix.
                site.Resource(ActionKeys.CheckoutContent, "Documents/AB/b.xml");

                var response = site.Command(ActionKeys.DeleteFolder, "Documents/A");

                Assert.False(response.HasError, response.Exception?.ToString());
                Assert.Empty(site.Cached(OpenMode.View));
                Assert.Equal("b.xml", Assert.Single(site.Cached(OpenMode.Edit)).Name);
            }
        }

        [Fact]
        public void Backup_ZipsTheUsersCache()
        {
            using (var site = new SpTestSite())
            {
                site.Seed("Documents/a.xml");
                site.Login();
                site.Resource(ActionKeys.FetchContent, "Documents/a.xml");

                // Backup returns the path of the archive it wrote.
                var zip = site.Resolve<ISpCacheProvider>().Backup();

                using (var archive = ZipFile.Read(zip))
                    Assert.Contains(archive.EntryFileNames, n => n.EndsWith("cache.json"));
            }
        }

        [Fact]
        public void OldAdapterRecords_BecomeEditCopiesAtLogin()
        {
            using (var site = new SpTestSite())
            {
                site.Seed("Documents/a.xml");
                var oldCopy = Path.Combine(site.Root, "a.xml");
                File.WriteAllText(oldCopy, "<topic>edited offline</topic>");
                // The old records live in a folder named after the lowercased Windows user name,
                // under the cache directory.
                var userDir = Directory.CreateDirectory(site.CacheDir + @"\" + Environment.UserName.ToLower()).FullName;
                // The first record is a checked-out copy whose file holds offline edits; the
                // second is a read copy whose file was never written.
                WriteOldRecords(Path.Combine(userDir, "cache.data"),
                    Record(true, site.Url + "/Documents/a.xml", oldCopy, "1.0"),
                    Record(false, site.Url + "/Documents/a.xml", Path.Combine(site.Root, "a_v.xml"), "1.0"));

                site.Login();

                // Only the checked-out record becomes a copy, in the edit cache. Its id is turned
                // into the site-relative path and its offline content is kept.
                var edit = Assert.Single(site.Cached(OpenMode.Edit));
                Assert.Equal("/Documents/a.xml", edit.NixPath);
                Assert.Equal("<topic>edited offline</topic>", File.ReadAllText(site.CachedFile(OpenMode.Edit)));
                // The old record file must be gone after login.
                Assert.False(File.Exists(Path.Combine(userDir, "cache.data")));
            }
        }

        /// <summary>An old adapter record (050's internal CacheRecord), as the adapter made them.</summary>
        static object Record(bool checkedOut, string latestId, string filePath, string version) =>
            Activator.CreateInstance(typeof(DalveRo.IAdapterHooks).Assembly.GetType("DalveRo.CacheRecord", true),
                checkedOut, latestId, latestId, filePath, DateTime.Now.ToString(), version);

        /// <summary>
        /// Builds the old record store by reflection, because its type is not public, fills its
        /// Records list, and serializes it with BinaryFormatter into the given path. GetType with
        /// true throws if the type cannot be found, so a missing type fails the test at once.
        /// </summary>
        static void WriteOldRecords(string path, params object[] records)
        {
            var store = Activator.CreateInstance(typeof(DalveRo.IAdapterHooks).Assembly.GetType("DalveRo.CacheRecordStore", true));
            var list = (ArrayList)store.GetType().GetProperty("Records").GetValue(store);
            list.AddRange(records);
            using (var stream = File.Create(path))
                new BinaryFormatter().Serialize(stream, store);
        }
    }
}
