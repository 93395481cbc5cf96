using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using DalveRo.DS.Common.Events;
using Xunit;

namespace DS.Tests
{
    /// <summary>
    /// 009 Connector.ConfigureAdapter: the editor hands over its config folder, the connector reads
    /// dalvero_dfs.xml there and tells the other parts through ConnectorConfigured.
    /// </summary>
    public class ConnectorTests
    {
        [Fact]
        public void ConfigureAdapterReadsTheShippedSettingsAndPublishesThem()
        {
            using (var standIn = StandIn.Start())
            using (var parts = new ClientParts())
            {
                ConnectorConfigured configured = null;
                parts.Bus.Subscribe<ConnectorConfigured>(e => configured = e);
                var folder = standIn.ConfigFolder(ClientParts.ShippedConfig);

                Assert.True(parts.Connector.ConfigureAdapter(folder));

                Assert.Equal(standIn.Location.ToLowerInvariant(), configured.DocbaseLocation);
                Assert.Equal(10, configured.Timeout);
                Assert.Equal(5000, configured.MaxResultCount);
                Assert.Equal("DfsDefaultService", configured.BindingName);
                Assert.Equal(new[] { "object_name", "title", "r_version_label", "r_lock_owner", "r_modify_date" },
                    configured.ResmanObjectListFields.Select(f => f.Name));
                Assert.Equal(new[] { "href", "conref" }, configured.LinkAttrNames.Single().Fields.Select(f => f.Name));
                Assert.True(configured.UIConfig.CheckoutConfig.RootOnly);
                Assert.Null(configured.AddinInfo);

                // A location chosen later is written back to the same file.
                parts.Bus.Publish(new DocbaseFetched { Location = "http://localhost:1/services" });
                var saved = XElement.Load(Path.Combine(folder, "dalvero_dfs.xml"));
                Assert.Equal("http://localhost:1/services", saved.XPathSelectElement("//Location").Value);
            }
        }
    }
}
