using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DS.Tests
{
    /// <summary>
    /// The client's files as the build lays them out beside the parts, and the connector's
    /// settings for a stand-in.
    /// </summary>
    public static class ClientParts
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// The shipped dalvero_dfs.xml, as the build copies it beside the connector.
        /// </summary>
        public static string ShippedConfig => Path.Combine(Bin, "config", "dalvero_dfs.xml");

        /// <summary>
        /// A config folder for the stand-in from the shipped file, with a one-minute timeout and
        /// the given custom property's content added.
        /// </summary>
        public static string ConfigFolder(StandIn standIn, string property = null, params XElement[] content)
        {
            var folder = standIn.ConfigFolder(ShippedConfig);
            var file = Path.Combine(folder, "dalvero_dfs.xml");
            var doc = XDocument.Load(file);
            Func<string, XElement> prop = name => doc.Descendants("Property").Single(p => (string)p.Attribute("name") == name);
            prop("XMDS_Timeout").SetAttributeValue("value", "1");
            if (property != null) prop(property).Add(content);
            doc.Save(file);
            return folder;
        }
    }
}
