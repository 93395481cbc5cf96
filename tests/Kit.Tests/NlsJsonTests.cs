/*
 * Exercises Nls and the Json helpers against files in a temporary folder. Nls is built from a
 * folder of .txt files, and each file name becomes a prefix for its keys, so Dlg.txt gives
 * Dlg_Title. The Nls test covers lookups, placeholders, a missing key, per-prefix bundles and a
 * merged bundle. The Json test writes settings into a folder that does not exist yet and reads
 * them back, then reads a missing file and a JSON string.
 */
using System.Collections.Generic;
using System.IO;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using Xunit;

namespace Kit.Tests
{
    public class NlsJsonTests
    {
        [Fact]
        public void Nls_ReadsPrefixedStringsFromTextFiles_AndBuildsBundles()
        {
            using (var dir = new TempDir())
            {
                // Spaces around '=' are trimmed and the blank line is skipped. Msg keeps
                // everything after its first '=', so its value is "Hello {0}=1".
                dir.Write("Dlg.txt", "Title = Open\n\nOpen.Title=Open a file\nMsg=Hello {0}=1");
                dir.Write("Menu.txt", "Title=Menu\nSave=Save");

                var nls = new Nls(dir.Path);

                Assert.Equal("Open", nls["Dlg_Title"]);
                Assert.Equal("Hello x=1", nls.Emplace("Dlg_Msg", "x"));
                // A missing key yields the key wrapped in double underscores instead of an
                // exception.
                Assert.Equal("__Dlg_None__", nls["Dlg_None"]);
                Assert.Equal("Save", nls.MenuName("Save"));

                object top = nls.Create("Dlg");
                var dlg = (IDictionary<string, object>)top;
                // Create holds only the keys directly under Dlg, because Open.Title goes into its
                // own Dlg_Open bundle; the top level is just Msg and Title.
                Assert.Equal(new[] { "Msg", "Title" }, Sorted(dlg.Keys));

                object sub = nls.Create("Dlg_Open");
                Assert.Equal("Open a file", ((IDictionary<string, object>)sub)["Title"]);

                object bundle = nls.CreateBundle("Dlg", "Menu");
                var all = (IDictionary<string, object>)bundle;
                // Title is in both Dlg and Menu, and the merged bundle keeps Dlg's value, "Open".
                Assert.Equal("Open", all["Title"]);
                Assert.Equal("Save", all["Save"]);
            }
        }

        public sealed class Settings
        {
            public string Name { get; set; } = "default";
            public List<int> Sizes { get; set; } = new List<int>();
        }

        [Fact]
        public void Json_WritesIntoANewFolder_AndReadsBack()
        {
            using (var dir = new TempDir())
            {
                var path = dir.Combine("user", "settings.json");

                // Write returns null on success, and the user subfolder is created along the way.
                Assert.Null(Json.Write(path, new Settings { Name = "n", Sizes = { 1, 2 } }));
                var read = path.Read<Settings>();

                Assert.Equal("n", read.Name);
                Assert.Equal(new[] { 1, 2 }, read.Sizes);
                // A missing file gives a new Settings with its defaults, not null or an exception.
                Assert.Equal("default", dir.Combine("missing.json").Read<Settings>().Name);
                Assert.Equal("t", "{\"Name\":\"t\"}".ReadText<Settings>().Name);
            }
        }

        /// <summary>
        /// Ordinal sort, so the comparison does not depend on the dictionary's enumeration order.
        /// </summary>
        static string[] Sorted(IEnumerable<string> keys)
        {
            var list = new List<string>(keys);
            list.Sort(System.StringComparer.Ordinal);
            return list.ToArray();
        }
    }
}
