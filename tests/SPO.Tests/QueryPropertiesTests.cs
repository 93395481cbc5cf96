/*
 * Extends the browse seed with a .sp/site.json that defines the library's fields, a lookup target
 * list, item values and a term set. The test then asks for a.xml's properties, the lookup's
 * choices and the term set, and checks each one against that JSON.
 */
using System;
using System.IO;
using System.Linq;
using DalveRo.SPO.Domain.Metadata;
using Xunit;

namespace SPO.Tests
{
    /// <summary>Properties read: the item's fields with their values, then a lookup's choices and a term set.</summary>
    public class QueryPropertiesTests
    {
        /// <summary>
        /// Static, so the seed and the assertions share the same ids; each test run gets new ones.
        /// </summary>
        static readonly Guid Colors = Guid.NewGuid(), Store = Guid.NewGuid(), Tags = Guid.NewGuid(), Alpha = Guid.NewGuid(), AlphaOne = Guid.NewGuid();

        /// <summary>The library with a lookup (to the list Colors), a taxonomy and a number field, and a.xml's values.</summary>
        static void Seed(string site)
        {
            QueryBrowseTests.Seed(site);
            // The taxonomy field points at the term store Store and the term set Tags through its
            // SspId and TermSetId properties.
            var tags = "<Field Type='TaxonomyFieldType' Name='Tags' DisplayName='Tags' ShowField='Term1033'><Customization><ArrayOfProperty>"
                + $"<Property><Name>SspId</Name><Value>{Store}</Value></Property><Property><Name>TermSetId</Name><Value>{Tags}</Value></Property>"
                + "</ArrayOfProperty></Customization></Field>";
            // Serialized as is, so property names become the JSON keys. The lookup's List
            // attribute is the braced form of Colors, which is the id given to the Colors list.
            // Items are keyed as list/file.
            var json = new
            {
                Id = Store,
                Lists = new object[]
                {
                    new { Path = "Docs", Title = "Docs", NextId = 10, Fields = new[] { $"<Field Type='Lookup' Name='Topic' DisplayName='Topic' List='{Colors:B}' ShowField='Title' />", tags, "<Field Type='Number' Name='Weight' DisplayName='Weight' Min='0.5' Max='12.25' Decimals='2' />" } },
                    new { Path = "Colors", Title = "Colors", Id = Colors, BaseTemplate = 100, NextId = 3 },
                },
                Items = new System.Collections.Generic.Dictionary<string, object>
                {
                    ["Colors/1"] = new { UniqueId = Guid.NewGuid(), Id = 1, Values = new { Title = "Red" } },
                    ["Colors/2"] = new { UniqueId = Guid.NewGuid(), Id = 2, Values = new { Title = "Blue" } },
                    ["Docs/a.xml"] = new
                    {
                        UniqueId = Guid.NewGuid(), Id = 1,
                        Values = new { Topic = new { _t = "Lookup", LookupId = 2 }, Tags = new[] { new { _t = "Tax", Label = "Alpha", TermGuid = Alpha.ToString() } } },
                    },
                },
                TermSets = new[]
                {
                    new { Id = Tags, Name = "Tags", Terms = new object[]
                    {
                        new { Id = Alpha, Name = "Alpha", Terms = new[] { new { Id = AlphaOne, Name = "Alpha One" } } },
                        new { Id = Guid.NewGuid(), Name = "Retired", Tagging = false },
                    } },
                },
            };
            // The .sp folder sits beside Docs inside the site folder.
            Directory.CreateDirectory(Path.Combine(site, ".sp"));
            File.WriteAllText(Path.Combine(site, ".sp", "site.json"), Newtonsoft.Json.JsonConvert.SerializeObject(json));
        }

        [Fact]
        public void FetchProperties_ThenLookupItemsAndTermSet_ReadWhatTheListDefines()
        {
            using (var sp = new QueryStandIn(Seed))
            {
                var session = sp.Session();
                var a = Browsed.Docs(sp, session)["a.xml"];

                // Each property pairs a field with its value on a.xml.
                var props = sp.Ask<PropertiesFetched>(new FetchProperties(null, a, session)).Properties.AllProperties.ToArray();

                var topic = props.Single(p => p.InternalName == "Topic");
                var tags = props.Single(p => p.InternalName == "Tags");
                // LookupId 2 resolves through ShowField='Title' to Colors/2, whose Title is Blue.
                Assert.Equal("Blue", topic.DisplayValue);
                Assert.Equal(FieldType.Taxonomy, tags.BaseType);
                Assert.Equal("Alpha", tags.DisplayValue);
                // The file name comes back as FileLeafRef even though the seed sets no value for
                // it.
                Assert.Equal("a.xml", props.Single(p => p.InternalName == "FileLeafRef").DisplayValue);
                // The schema's bounds are invariant text, read alike where the decimal mark is a comma.
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                // Under de-DE, parsing 0.5 with the current culture would not give 0.5; the
                // culture is restored in finally whether or not the assert fails.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                try
                {
                    var bounds = props.Single(p => p.InternalName == "Weight").Field.NumberSource;
                    Assert.Equal((0.5m, 12.25m), (bounds.Minimum, bounds.Maximum));
                }
                finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

                var choices = sp.Ask<LookupItemsFetched>(new FetchLookupItems(null, topic, session)).Items;
                // The choices come as id:title pairs in item order.
                Assert.Equal(new[] { "1:Red", "2:Blue" }, choices.Select(c => c.Name + ":" + c.Value));

                var termSet = sp.Ask<TermSetFetched>(new FetchTermSet(null, tags, session)).TermSet;
                Assert.Equal("Tags", termSet.TermSet);
                // Single holds because Retired is seeded with Tagging false and does not come
                // back.
                var alpha = termSet.Terms.Single();
                Assert.Equal(Alpha, alpha.Id);
                // The child's PathValue joins its parent's name and its own with a colon.
                Assert.Equal("Alpha:Alpha One", alpha.Children.Single().PathValue);
            }
        }
    }
}
