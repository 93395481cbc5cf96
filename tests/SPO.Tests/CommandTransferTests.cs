using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DalveRo.SPO.App.Create;
using DalveRo.SPO.App.Export;
using DalveRo.SPO.App.Import;
using DalveRo.SPO.App.Metadata;
using DalveRo.SPO.App.Upload;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Create;
using DalveRo.SPO.Domain.Export;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Import;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.Settings;
using DalveRo.SPO.Domain.Upload;
using DalveRo.SPO.Query.Template;
using Autofac;
using Microsoft.SharePoint.Client;
using Xunit;

namespace SPO.Tests
{
    /// <summary>The operations that create, upload, import, export and save properties (043).</summary>
    public class CommandTransferTests
    {
        [Fact]
        public void Create_NestedFoldersAndADocumentFromALocalTemplate()
        {
            using (var sp = new CommandStandIn())
            {
                // FolderPath "x/y" asks for two levels in one package, and the inner folder can
                // only exist on disk if the outer one was made too.
                var done = sp.Await<CreationDone>(() => sp.Op<ICreate>().StartProcess(new Cmd(),
                    new CreateFolderPackage(sp.Library, CmsType.Folder) { FolderPath = "x/y" }, sp.Session));
                Assert.Empty(done.Errors);
                Assert.True(Directory.Exists(Path.Combine(sp.Sp.SiteDir, "Docs", "x", "y")));

                var template = Path.Combine(sp.Sp.AppDir, "template.xml");
                System.IO.File.WriteAllText(template, "<topic>template</topic>");
                // The template is a local file, so the new document's text is the template's text
                // unchanged.
                var pkg = new CreateFilePackage(sp.Library, null, true) { FileName = "new.xml", Template = new Template { FilePath = template }, Site = sp.Session.Site };
                var file = sp.Await<CreationDone>(() => sp.Op<ICreate>().StartProcess(new Cmd(), pkg, sp.Session));
                Assert.Equal("new.xml", file.DataMap.Single().Name);
                Assert.Equal("<topic>template</topic>", sp.Text("new.xml"));
                var created = sp.File("new.xml");
                // Version "1.0" with no check-out shows the new document lands checked in as a
                // first major version.
                Assert.Equal((CheckOutType.None, "1.0"), (created.CheckOutType, (string)created.ListItemAllFields["_UIVersionString"]));
            }
        }

        [Fact]
        public void Upload_SavesANewDocumentAndFetchesItForEditing_ButNotOverAnExistingOne()
        {
            using (var sp = new CommandStandIn())
            {
                var sub = sp.Children(sp.Library)["Sub"];
                var local = Path.Combine(sp.Sp.AppDir, "new.xml");
                System.IO.File.WriteAllText(local, "<topic>from the editor</topic>");
                // Both uploads share the same local source and the Sub folder and differ only by
                // name: up.xml is new there, c.xml is already seeded.
                UploadDone Upload(string name) => sp.Await<UploadDone>(() =>
                    sp.Op<IUpload>().StartProcess(new Cmd(), new UploadPackage { Template = local, FileName = name, Container = sub }, sp.Session));

                ContentFetched fetched = null;
                Action<ContentFetched> onFetched = e => fetched = e;
                // The subscription is made before the upload starts, so the fetch for editing that
                // follows a successful upload is caught.
                sp.Sp.Bus.SubscribeOne(onFetched);
                var done = Upload("up.xml");
                Assert.Empty(done.Errors);
                Assert.Equal("/sites/s/Docs/Sub/up.xml", done.DataMap.Single().ServerRelativeUrl);
                Assert.Equal("<topic>from the editor</topic>", sp.Text("Sub/up.xml"));
                Assert.True(fetched.IsEditing);
                Assert.Equal("<topic>from the editor</topic>", System.IO.File.ReadAllText(fetched.Items.Single().FilePath));

                // Uploading onto the existing c.xml is reported in Errors, and the seeded text of
                // c.xml is still what the server has.
                Assert.NotEmpty(Upload("c.xml").Errors);
                Assert.Equal("<topic>alpha</topic>", sp.Text("Sub/c.xml"));
            }
        }

        [Fact]
        public void Metadata_SavesAnEditedPropertyOnTheItem()
        {
            using (var sp = new CommandStandIn())
            {
                var a = sp.Children(sp.Library)["a.xml"];
                var props = sp.Sp.Ask<PropertiesFetched>(new FetchProperties(null, a, sp.Session)).Properties;
                // Only the Title value is edited; the rest of the fetched property set goes back
                // unchanged.
                props.AllProperties.Single(p => p.InternalName == "Title").InputValue = "Alpha";

                var done = sp.Await<PropertiesUpdated>(() => sp.Op<IMetadata>().StartProcess(new Cmd(), a, null, props, sp.Session));
                Assert.Empty(done.Errors);
                Assert.Equal("Alpha", sp.File("a.xml").ListItemAllFields["Title"]);
            }
        }

        [Fact]
        public void Import_UploadsALocalTreeWithItsXmlAndMarkdownLinksFixed_AndTheFileItLinksOutsideIt()
        {
            using (var sp = new CommandStandIn())
            using (var tmp = new TempDir())
            {
                // dir is lib/in, the folder imported. The "../../ext.xml" link in its a.xml
                // resolves to tmp/ext.xml, outside the imported tree.
                var dir = Directory.CreateDirectory(Path.Combine(tmp.Path, "lib", "in", "sub")).Parent.FullName;
                System.IO.File.WriteAllText(Path.Combine(dir, "a.xml"), "<topic><xref href=\"sub/c.xml#t1\"/><xref href=\"../../ext.xml\"/></topic>");
                System.IO.File.WriteAllText(Path.Combine(dir, "sub", "c.xml"), "<topic id=\"t1\"/>");
                System.IO.File.WriteAllText(Path.Combine(dir, "readme.md"), "See [a](a.xml#top).\n");
                System.IO.File.WriteAllText(Path.Combine(tmp.Path, "ext.xml"), "<topic/>");
                // Links as absolute URLs (the settings dialog's "idmode"), so Markdown links are fixed too.
                ((Settings)sp.Scope.Resolve<ISettings>()).ReferenceModeValue = "idmode";
                // The bus is told of the settings change after the mode is set, so parts that read
                // the reference mode on that message see "idmode".
                sp.Sp.Bus.Publish(new SettingsUpdated());
                // Only href attributes count as links in the XML files.
                sp.Scope.Resolve<ImportScheme>().XmlLinkAttNames = new[] { "href" };
                var pkg = new ImportPackage(sp.Library, sp.Session) { Paths = new[] { dir }, VersionEnabled = true };

                var done = sp.Await<ImportDone>(() => sp.Op<IImport>().StartProcess(new Cmd(), pkg, r => { }));

                // web is the site URL without "/sites/s". For example, "sub/c.xml#t1" in in/a.xml
                // becomes web + "/sites/s/Docs/in/sub/c.xml#t1", with the fragment kept.
                var web = sp.Sp.SiteUrl.Replace("/sites/s", "");
                Assert.Equal(new[] { web + "/sites/s/Docs/in/sub/c.xml#t1", web + "/sites/s/Docs/ext.xml" },
                    XDocument.Parse(sp.Text("in/a.xml")).Descendants("xref").Select(x => (string)x.Attribute("href")));
                // The Markdown link "a.xml#top" in in/readme.md resolves beside it to in/a.xml,
                // keeping "#top".
                Assert.Equal($"See [a]({web}/sites/s/Docs/in/a.xml#top).\n", sp.Text("in/readme.md"));
                Assert.Equal("<topic id=\"t1\"/>", sp.Text("in/sub/c.xml"));
                Assert.Equal("<topic/>", sp.Text("ext.xml"));
                // The file linked from outside the tree is uploaded to the library root and listed
                // among the import's target ids by its UniqueId.
                Assert.Contains(sp.File("ext.xml").ListItemAllFields["UniqueId"].ToString(), done.TargetChildIds);
            }
        }

        [Fact]
        public void Export_WritesAFolderTreeAndAFile_AndKeepsLocalFilesUnlessOverwritable()
        {
            using (var sp = new CommandStandIn())
            using (var tmp = new TempDir())
            {
                var docs = sp.Children(sp.Library);
                // One package exports the Sub folder and a.xml to tmp: the folder keeps its tree
                // and the file lands at the top.
                ExportDone Export(bool overwrite) => sp.Await<ExportDone>(() => sp.Op<IExport>().StartProcess(new Cmd(),
                    new ExportPackage(new[] { docs["Sub"], docs["a.xml"] }, sp.Library) { FolderPath = tmp.Path, Overwritable = overwrite }, sp.Session));

                Assert.Empty(Export(false).Errors);
                Assert.Equal("<topic>alpha</topic>", System.IO.File.ReadAllText(Path.Combine(tmp.Path, "Sub", "c.xml")));
                Assert.Equal("<topic>alpha beta</topic>", System.IO.File.ReadAllText(tmp.File("a.xml")));

                // After the local copy is edited, an export without Overwritable leaves it alone,
                // and only the overwriting export restores the server text.
                System.IO.File.WriteAllText(tmp.File("a.xml"), "local");
                Export(false);
                Assert.Equal("local", System.IO.File.ReadAllText(tmp.File("a.xml")));
                Export(true);
                Assert.Equal("<topic>alpha beta</topic>", System.IO.File.ReadAllText(tmp.File("a.xml")));
            }
        }
    }
}
