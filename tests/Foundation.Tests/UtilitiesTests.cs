/*
 * Checks three helpers against files written to a temporary folder or strings built inline:
 * reading the public entries of an XML catalog into JSON, reading the text before a document's
 * root element, and turning a clipboard HTML table into rows and cells whose element names come
 * from a JSON settings object. Each test makes its own Utilities or ExcelHandler, so the tests
 * share no state.
 */
using System.Dynamic;
using System.IO;
using DalveRo;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Foundation.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void CatalogToJson_ListsPublicEntriesWithPathsBesideTheCatalog()
        {
            using (var tmp = new TempDir())
            {
                // The second public entry sits inside a group and must still be listed. The system
                // entry is not a public entry and must be left out, which is why exactly two items
                // are expected.
                var catalog = tmp.Write("catalog.xml",
                    "<catalog xmlns='urn:oasis:names:tc:entity:xmlns:xml:catalog'>" +
                    "<public publicId='-//OASIS//DTD DITA Map//EN' uri='dtd/map.dtd'/>" +
                    "<group><public publicId='-//OASIS//DTD DITA Topic//EN' uri='dtd/topic.dtd'/></group>" +
                    "<system systemId='x.dtd' uri='x.dtd'/></catalog>");

                var json = JObject.Parse(new Utilities().CatalogToJson(catalog));

                var items = (JArray)json["public_items"];
                Assert.Equal(2, items.Count);
                Assert.Equal("-//OASIS//DTD DITA Map//EN", (string)items[0]["pub_id"]);
                // The relative uri is resolved against the folder holding the catalog, so
                // "dtd/map.dtd" becomes a path under the temporary folder.
                Assert.Equal(Path.Combine(tmp.Path, "dtd/map.dtd"), (string)items[0]["file_path"]);
                Assert.Equal("-//OASIS//DTD DITA Topic//EN", (string)items[1]["pub_id"]);
            }
        }

        [Fact]
        public void XmlProlog_IsTheTextBeforeTheRoot_WithOrWithoutAttributes()
        {
            using (var tmp = new TempDir())
            {
                const string prolog = "<?xml version=\"1.0\"?>\n<!DOCTYPE topic PUBLIC \"-//OASIS//DTD DITA Topic//EN\" \"topic.dtd\">\n";
                var bare = tmp.Write("bare.dita", prolog + "<topic><title>T</title></topic>");
                // The same prolog comes before a root with an attribute and before one without, so
                // the root has to be found by its name whether a space or a closing bracket
                // follows it.
                var withId = tmp.Write("id.dita", prolog + "<topic id=\"t\"><title>T</title></topic>");

                Assert.Equal(prolog, new Utilities().ReadXmlProlog(bare, "topic"));
                Assert.Equal(prolog, new Utilities().ReadXmlProlog(withId, "topic"));
            }
        }

        /// <summary>
        /// Builds the settings object that ExcelHandler takes: a format tag plus JSON text naming
        /// the row, cell and optional cell_root elements.
        /// </summary>
        static dynamic JsonCfg(string data)
        {
            dynamic cfg = new ExpandoObject();
            cfg.fmt = "json";
            cfg.data = data;
            return cfg;
        }

        /// <summary>
        /// Every HTML input in these tests starts with this Windows HTML clipboard header.
        /// </summary>
        const string Header = "Version:0.9\r\nStartHTML:0000000105\r\nEndHTML:0000000400\r\nStartFragment:0000000140\r\nEndFragment:0000000360\r\n";

        [Fact]
        public void ExcelHtmlTable_BecomesRowsAndCellsNamedByTheSettings()
        {
            // The col element and the line breaks between tags must produce no rows or cells; only
            // tr and td become output.
            var html = Header + "<html><body><!--StartFragment--><table>\r\n<col width=64>\r\n" +
                "<tr height=20>\r\n<td>Name</td>\r\n<td>Qty</td>\r\n</tr>\r\n<tr><td>Bolt</td><td>4</td></tr>\r\n" +
                "</table><!--EndFragment--></body></html>";

            var handler = new ExcelHandler(JsonCfg("{\"row\":\"row\",\"cell\":\"entry\",\"cell_root\":\"p\"}"));

            var nl = System.Environment.NewLine;
            Assert.Equal("<row><entry><p>Name</p></entry><entry><p>Qty</p></entry></row>" + nl +
                         "<row><entry><p>Bolt</p></entry><entry><p>4</p></entry></row>" + nl, handler.FromHtml(html));
            // Without a cell_root setting, the cell text goes straight into the cell element.
            Assert.Equal("<strow><stentry>4</stentry></strow>" + nl,
                new ExcelHandler(JsonCfg("{\"row\":\"strow\",\"cell\":\"stentry\"}")).FromHtml(Header + "<html><table><tr><td>4</td></tr></table></html>"));
        }

        [Fact]
        public void ExcelHtml_WithoutMarkupOrTable_GivesNull()
        {
            var handler = new ExcelHandler(JsonCfg("{\"row\":\"row\",\"cell\":\"entry\"}"));

            // A header alone gives null, and so does markup that has no table.
            Assert.Null(handler.FromHtml(Header));
            Assert.Null(handler.FromHtml(Header + "<html><body><p>text</p></body></html>"));
        }
    }
}
