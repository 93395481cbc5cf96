/*
 * Tests the document actions that bring files into a site (new from a template, upload, import of
 * a folder tree) and take them out of it (export of a folder or a chosen document), each run as a
 * command on a fresh test site. Every seeded file holds "<topic>" plus its own file name, so each
 * assertion can tell which source a copy was made from. Browse logs in and expands the root web
 * and the Documents library before any command, because commands find their nodes in the tree the
 * session has already fetched.
 */
using System.IO;
using System.Linq;
using DalveRo.SP;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Domain.Template;
using Xunit;

namespace SP.Tests
{
    /// <summary>Documents that come into the site (from a template, uploaded, imported) and go out of it (exported).</summary>
    public class SpDataDocumentTests
    {
        /// <summary>
        /// Expanding "" fetches the root web's children, which makes the Documents library a known
        /// node that can then be expanded in turn.
        /// </summary>
        static SpTestSite Browse(params string[] files)
        {
            var site = new SpTestSite();
            foreach (var file in files) site.Seed(file, "<topic>" + Path.GetFileName(file) + "</topic>");
            site.Login();
            site.Expand("");
            site.Expand("Documents");
            return site;
        }

        /// <summary>
        /// The exception text becomes the assertion message, so a failed command shows why it
        /// failed and not only that it failed.
        /// </summary>
        static void Succeeded(DalveRo.SP.Common.Message.IExecuteNodeActionResponse response) =>
            Assert.False(response.HasError, response.Exception?.ToString());

        [Fact]
        public void NewDocument_IsMadeFromTheTemplateTheTemplateListNames()
        {
            using (var site = Browse("Documents/a.xml", "Templates/topic.xml"))
            {
                // The template list names the template file by its server-relative URL, and
                // publishing the site location afterwards loads that list into the template
                // domain.
                site.SeedData("template.xml", "<Templates><Category Name='DITA'><Item Name='Topic'><ServerRelativeUrl>" +
                                              site.ServerUrl("Templates/topic.xml") + "</ServerRelativeUrl></Item></Category></Templates>");
                site.AcquireSiteLocation();
                var template = site.Resolve<ITemplateDomain>().FirstCategory.Items.Single();

                Succeeded(site.Command(ActionKeys.CreateDoc, new SpActionInfo
                {
                    NewName = "new.xml", FromLocation = template.ServerRelativeUrl, ToLocation = site.ServerUrl("Documents")
                }));

                // The new document is a copy of the template file, so it holds the template's own
                // marker text rather than anything based on the new name.
                Assert.Equal("<topic>topic.xml</topic>", File.ReadAllText(site.SiteFile("Documents/new.xml")));
            }
        }

        [Fact]
        public void Upload_AddsTheLocalFileAndCachesItsServerCopy()
        {
            using (var site = Browse("Documents/a.xml"))
            {
                var local = Path.Combine(site.Root, "local.xml");
                File.WriteAllText(local, "<topic>local</topic>");

                Succeeded(site.Command(ActionKeys.UploadDoc, new SpActionInfo
                {
                    NewName = "up.xml", FromLocation = local, ToLocation = site.ServerUrl("Documents")
                }));

                Assert.Equal("<topic>local</topic>", File.ReadAllText(site.SiteFile("Documents/up.xml")));
                // A single view-mode entry shows that the uploaded file's server copy was cached
                // for reading, not checked out.
                Assert.Single(site.Cached(DalveRo.Library.Model.OpenMode.View));
            }
        }

        [Fact]
        public void Import_CopiesAFolderTreeIntoTheLibrary()
        {
            using (var site = Browse("Documents/a.xml"))
            {
                // a folder as the Windows folder picker names it (Mono maps the separators)
                var tree = site.Root + @"\book";
                // The images subfolder checks that nested folders are copied as well as top-level
                // files.
                Directory.CreateDirectory(tree + @"\images");
                File.WriteAllText(tree + @"\map.ditamap", "<map/>");
                File.WriteAllText(tree + @"\images\logo.png", "png");

                Succeeded(site.Command(ActionKeys.ImportXml, "Documents", new SpActionInfo { LocalItems = new[] { tree } }));

                // The imported folder keeps its own name, "book", under the target library.
                Assert.Equal("<map/>", File.ReadAllText(site.SiteFile("Documents/book/map.ditamap")));
                Assert.True(File.Exists(site.SiteFile("Documents/book/images/logo.png")));
            }
        }

        [Fact]
        public void Export_WritesAFolderOrChosenDocumentsToDisk()
        {
            using (var site = Browse("Documents/a.xml", "Documents/Guides/intro.xml"))
            {
                // Guides is expanded so that its children are known nodes before the folder is
                // exported.
                site.Expand("Documents/Guides");
                // The target path ends with a directory separator.
                var target = Path.Combine(site.Root, "out") + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(target);

                Succeeded(site.Command(ActionKeys.ExportXml, "Documents/Guides", new SpActionInfo { ToLocation = target }));
                Succeeded(site.Command(ActionKeys.ExportDocuments, "Documents/a.xml", new SpActionInfo { ToLocation = target }));

                // Exporting a folder writes a subfolder named after it, while exporting a document
                // writes the file directly into the target folder.
                Assert.Equal("<topic>intro.xml</topic>", File.ReadAllText(Path.Combine(target, "Guides", "intro.xml")));
                Assert.Equal("<topic>a.xml</topic>", File.ReadAllText(Path.Combine(target, "a.xml")));
            }
        }
    }
}
