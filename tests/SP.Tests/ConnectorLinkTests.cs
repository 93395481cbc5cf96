using System;
using System.IO;
using Xunit;

namespace SP.Tests
{
    /// <summary>The connector's link rules (010's encoders): links are written in the configured reference mode and read in any.</summary>
    public class ConnectorLinkTests
    {
        [Fact]
        public void Links_AreWrittenInTheConfiguredMode_AndReadBackAsResourceIds()
        {
            using (var app = new AppHarness())
            {
                var id = app.Id("Documents/a.xml");
                var document = app.Id("Documents/map.ditamap");
                var config = File.ReadAllText(app.ConfigFile);
                Func<string, string> write = mode =>
                {
                    File.WriteAllText(app.ConfigFile, config.Replace("</CustomProperties>", "<Property name='referenceMode' value='" + mode + "'/></CustomProperties>"));
                    app.Connector.Reconfig(null);
                    return app.Connector.InternalizeResourceId(id + "#t1", document);
                };
                Func<string, string> read = link => ((CoreStandIn.Locator)app.Connector.ConvertDocResourceIdIntoResourceLocator(link, document)).resourceId;

                Assert.Equal(id + "#t1", write("idMode"));
                Assert.Equal("/Documents/a.xml#t1", write("nixMode"));
                Assert.Equal("/SharePoint/Documents/a.xml#t1", write("absoluteMode"));

                // (server-relative links are read by their own encoders on Windows; Mono's Uri takes
                // "/a/b.xml" for an absolute file URI, so only the other forms are read here)
                Assert.Equal(id + "#t1", read(id + "#t1"));
                Assert.Equal("b.xml", read("b.xml"));
                // with no document to resolve it against, a link stays as it is
                Assert.Equal("/Documents/a.xml", ((CoreStandIn.Locator)app.Connector.ConvertDocResourceIdIntoResourceLocator("/Documents/a.xml", "")).resourceId);
                Assert.Throws<ArgumentException>(() => app.Connector.InternalizeResourceId(id + "#t1#t2", document));
            }
        }
    }
}
