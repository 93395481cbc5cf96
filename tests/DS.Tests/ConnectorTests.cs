/*
 * Checks the connector as the editor drives it: reading settings from a config folder, writing a
 * later docbase location back into the same file, and opening a document fetched from the
 * repository. EditorCore returns Locator objects, and its location builder returns a two-element
 * array of the resource locator and the file locator, which the open test unpacks by position.
 * Each test starts StandIn, builds QueryParts over it, and reads results from ConnectorConfigured
 * events, the saved XML or the returned objects.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using DalveRo.DS.Common.Events;
using Xunit;

namespace DS.Tests
{
    /// <summary>
    /// The editor's connector core: the locators it makes for the connector.
    /// </summary>
    public sealed class EditorCore
    {
        /// <summary>
        /// Each Locator keeps the resourceId and instanceId exactly as passed in.
        /// </summary>
        public object createCRresourceLocator(string resourceId, int instanceId) => new Locator { resourceId = resourceId, instanceId = instanceId };
        /// <summary>
        /// The flag is ignored; the element order locator then fileLocator is what the open test
        /// indexes on.
        /// </summary>
        public object createTotalResourceLocation(object locator, object fileLocator, bool flag) => new[] { locator, fileLocator };

        /// <summary>
        /// Public fields, set through object initialisers and read directly by the open test.
        /// </summary>
        public sealed class Locator { public string resourceId; public int instanceId; }
    }

    /// <summary>
    /// 009 Connector as the editor calls it: ConfigureAdapter reads dalvero_dfs.xml in the
    /// editor's config folder and tells the other parts through ConnectorConfigured; a document
    /// the editor opens is fetched and found in the cache file the runtime keeps.
    /// </summary>
    [Collection(QueryParts.Collection)]
    public class ConnectorTests
    {
        [Fact]
        public void ConfigureAdapterReadsTheShippedSettingsAndPublishesThem()
        {
            using (var standIn = StandIn.Start())
            using (var parts = new QueryParts(standIn))
            {
                // Holds the last ConnectorConfigured published; if none arrives it stays null and
                // the next assertions throw.
                ConnectorConfigured configured = null;
                parts.Bus.Subscribe<ConnectorConfigured>(e => configured = e);
                // Path of the folder holding dalvero_dfs.xml, which the connector both reads and
                // later rewrites.
                var folder = standIn.ConfigFolder(ClientParts.ShippedConfig);
                var connector = parts.Connect();

                // ConfigureAdapter returns true and publishes before returning, since configured
                // is read on the next line.
                Assert.True(connector.ConfigureAdapter(folder));

                // The location from the file is compared lowercased.
                Assert.Equal(standIn.Location.ToLowerInvariant(), configured.DocbaseLocation);
                Assert.Equal(10, configured.Timeout);
                Assert.Equal(5000, configured.MaxResultCount);
                Assert.Equal("DfsDefaultService", configured.BindingName);
                Assert.Equal(new[] { "object_name", "title", "r_version_label", "r_lock_owner", "r_modify_date" },
                    configured.ResmanObjectListFields.Select(f => f.Name));
                // Exactly one link attribute group is expected, holding href and conref.
                Assert.Equal(new[] { "href", "conref" }, configured.LinkAttrNames.Single().Fields.Select(f => f.Name));
                Assert.True(configured.UIConfig.CheckoutConfig.RootOnly);
                Assert.Null(configured.AddinInfo);

                // A location chosen later is written back to the same file.
                parts.Bus.Publish(new DocbaseFetched { Location = "http://localhost:1/services" });
                var saved = XElement.Load(Path.Combine(folder, "dalvero_dfs.xml"));
                Assert.Equal("http://localhost:1/services", saved.XPathSelectElement("//Location").Value);

                // The editor may configure the adapter again: the connector keeps its bus.
                Assert.True(connector.ConfigureAdapter(folder));
                // The second configure publishes again, now with the location written at the
                // previous step.
                Assert.Equal("http://localhost:1/services", configured.DocbaseLocation);
            }
        }

        [Fact]
        public void ASettingsFileWithoutALocationKeepsTheAddinAssemblies()
        {
            using (var standIn = StandIn.Start())
            using (var parts = new QueryParts(standIn))
            {
                ConnectorConfigured configured = null;
                parts.Bus.Subscribe<ConnectorConfigured>(e => configured = e);
                var folder = standIn.ConfigFolder(ClientParts.ShippedConfig);
                var file = Path.Combine(folder, "dalvero_dfs.xml");
                // No server chosen yet; the add-in names an assembly it depends on.
                var doc = XElement.Load(file);
                // Element finds only a direct child, so this removes the top-level Location and
                // leaves other Location elements alone.
                doc.Element("Location").Remove();
                // Single throws unless exactly one XMDS_Addin property exists; the added
                // DependentAssemblies brings a nested Location that must survive the rewrite.
                doc.Descendants("Property").Single(p => (string)p.Attribute("name") == "XMDS_Addin")
                    .Add(new XElement("DependentAssemblies", new XElement("Location", "helper.dll")));
                doc.Save(file);

                Assert.True(parts.Connect().ConfigureAdapter(folder));
                // A file with no top-level Location yields an empty string, not null.
                Assert.Equal("", configured.DocbaseLocation);

                parts.Bus.Publish(new DocbaseFetched { Location = "http://localhost:1/services" });
                var saved = XElement.Load(file);
                // The written location becomes the root's first child element, not the nested
                // Location under DependentAssemblies.
                Assert.Equal("http://localhost:1/services", saved.Elements().First().Value);
                // The nested assembly Location is still present after the rewrite.
                Assert.Equal("helper.dll", saved.XPathSelectElement("//DependentAssemblies/Location").Value);
            }
        }

        [Fact]
        public void TheEditorOpensTheFileItFetched()
        {
            using (var standIn = StandIn.Start(r => r.AddDocument("/Docs", "intro.xml", "<topic>v1</topic>")))
            using (var parts = new QueryParts(standIn))
            {
                parts.Login();
                var id = parts.Browse("/Docs").Single().Id.ObjectId;
                // The adapter instance id and the core must be set before PrepareToOpenResource,
                // whose returned locators are built through this core.
                parts.Connector.SetAdapterInstanceId(1);
                parts.Connector.SetCoreInstance(new EditorCore());
                // The fetch dialog starts the fetch once it is loaded.
                parts.Dialogs.User = model =>
                {
                    (model as DalveRo.DS.Fetch.FetchViewModel)?.StartFetch();
                    return true;
                };

                var opened = (object[])parts.Connector.PrepareToOpenResource(new EditorCore.Locator { resourceId = id }, true, false, 0);

                // The file locator's resourceId holds the local path of the fetched copy.
                var file = ((EditorCore.Locator)opened[1]).resourceId;
                Assert.Equal(id, ((EditorCore.Locator)opened[0]).resourceId);
                Assert.Equal("<topic>v1</topic>", File.ReadAllText(file));
                // The path returned on open is the one the cache lookup gives for the same id.
                Assert.Equal(file, parts.Connector.GetCachedFilePath(id, false));
            }
        }
    }
}
