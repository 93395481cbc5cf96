/*
 * Tests a DITA map migrator that turns title and navtitle attributes into elements. Migrate runs
 * one Migrator on a single source file and collects Notify and Warn messages in one list, with
 * warnings marked by a prefix. The tests write maps with a DOCTYPE into a TempDir. They check that
 * the output keeps the subfolder and the public identifier and places elements correctly, and that
 * a map needing no change is not written. The last test checks the assembly's compiled WPF
 * resources instead.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DitamapMigrator;
using Xunit;

namespace Foundation.Tests
{
    public class MigratorTests
    {
        /// <summary>
        /// Each seeded map starts with this declaration and DOCTYPE, so a test can check that the
        /// output keeps the public identifier.
        /// </summary>
        const string Doctype = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<!DOCTYPE map PUBLIC \"-//OASIS//DTD DITA Map//EN\" \"map.dtd\">\n";

        /// <summary>Runs each map the way MainWindow.Migrate does, with the picked source folder.</summary>
        static List<string> Migrate(string srcDir, string file, string tgtDir)
        {
            var log = new List<string>();
            // The "WARN " prefix lets a test tell warnings apart from Notify messages in the
            // shared list.
            new Migrator(srcDir, file, tgtDir) { Notify = log.Add, Warn = m => log.Add("WARN " + m) }.Run();
            return log;
        }

        [Fact]
        public void Migrate_MovesTitleAndNavtitlesIntoElements_KeepingSubfolders()
        {
            using (var src = new TempDir())
            using (var tgt = new TempDir())
            {
                // The attribute parses to " Guide &amp; Notes ", and the expected title is "Guide
                // & Notes", so the migrator must decode the entity once more and trim the spaces.
                var file = src.Write("sub/guide.ditamap", Doctype +
                    "<map title=' Guide &amp;amp; Notes '>" +
                    "<topicref href='t.dita' navtitle='Topic One' locktitle='yes'/>" +
                    "<ditavalref href='f.ditaval' navtitle='Filter'/></map>");

                var log = Migrate(src.Path, file, tgt.Path);

                // The source's relative folder "sub" must be recreated under the target.
                var outFile = Path.Combine(tgt.Path, "sub", "guide.ditamap");
                Assert.DoesNotContain(log, m => m.StartsWith("WARN"));
                var doc = XDocument.Load(outFile);
                Assert.Equal("-//OASIS//DTD DITA Map//EN", doc.DocumentType.PublicId);
                var map = doc.Root;
                Assert.Null(map.Attribute("title"));
                // The new title element must be the first child of map, not simply appended.
                Assert.Equal("title", map.Elements().First().Name);
                Assert.Equal("Guide & Notes", map.Element("title").Value);
                var topicref = map.Element("topicref");
                Assert.Empty(topicref.Attributes().Where(a => a.Name == "navtitle" || a.Name == "locktitle"));
                // A topicref's navtitle goes into a topicmeta child, while a ditavalref's goes
                // into ditavalmeta.
                Assert.Equal("Topic One", topicref.Element("topicmeta").Element("navtitle").Value);
                var ditavalref = map.Element("ditavalref");
                Assert.Null(ditavalref.Attribute("navtitle"));
                Assert.Equal("Filter", ditavalref.Element("ditavalmeta").Element("navtitle").Value);
            }
        }

        [Fact]
        public void MapWithoutTitleOrNavtitle_IsNotWritten()
        {
            using (var src = new TempDir())
            using (var tgt = new TempDir())
            {
                // locktitle without a navtitle or title does not count as something to migrate.
                var file = src.Write("plain.ditamap", Doctype + "<map><topicref href='t.dita' locktitle='yes'/></map>");

                var log = Migrate(src.Path, file, tgt.Path);

                Assert.Contains(log, m => m.StartsWith("no need to update"));
                // An empty target, with no file and no subfolder, shows that nothing was written.
                Assert.Empty(Directory.GetFileSystemEntries(tgt.Path));
            }
        }

        [Fact]
        public void ExistingTitleAndNavtitleElements_AreKept_AndAttributesDropped()
        {
            using (var src = new TempDir())
            using (var tgt = new TempDir())
            {
                // The map already has a title element, the first topicref already has a navtitle
                // element, and the second topicref's navtitle is whitespace only.
                var file = src.Write("m.ditamap", Doctype +
                    "<map title='Old'><title>Kept</title>" +
                    "<topicref href='t.dita' navtitle='Old'><topicmeta><navtitle>Kept</navtitle></topicmeta></topicref>" +
                    "<topicref href='u.dita' navtitle='  '/></map>");

                Migrate(src.Path, file, tgt.Path);

                var map = XDocument.Load(Path.Combine(tgt.Path, "m.ditamap")).Root;
                // Existing elements win over the attribute values, and the attributes are still
                // removed.
                Assert.Equal(new[] { "Kept" }, map.Elements("title").Select(e => e.Value));
                // The whitespace-only navtitle attribute produces no element, so "Kept" is the
                // only navtitle.
                Assert.Equal(new[] { "Kept" }, map.Descendants("navtitle").Select(e => e.Value));
                Assert.Empty(map.Descendants().Attributes().Where(a => a.Name == "title" || a.Name == "navtitle"));
            }
        }

        /// <summary>App.xaml's StartupUri="MainWindow.xaml" opens the page compiled at the assembly's root.</summary>
        [Fact]
        public void StartupUri_FindsTheMainWindowPage()
        {
            var asm = typeof(Migrator).Assembly;
            // WPF compiles XAML pages to BAML inside the "<assembly>.g.resources" manifest
            // resource, with lower-cased keys.
            using (var reader = new System.Resources.ResourceReader(asm.GetManifestResourceStream("DitamapMigrator.g.resources")))
            {
                Assert.Contains("mainwindow.baml", reader.Cast<System.Collections.DictionaryEntry>().Select(e => (string)e.Key));
            }
        }
    }
}
