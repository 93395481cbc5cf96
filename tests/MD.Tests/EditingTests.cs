/*
 * Tests the Markdown text-model rules: list marker detection, the context QueryRangeContext
 * reports around a caret, and reading link reference definitions from a parsed document.
 */
using DalveRo.MD;
using Xunit;

namespace MD.Tests
{
    /// <summary>
    /// The rules under the formatting commands, on the text model (the commands themselves take
    /// the WPF editor and cannot run here).
    /// </summary>
    public class EditingTests
    {
        [Theory]
        [InlineData("- [ ] task", ListType.Task, "- [ ] ")]
        [InlineData("  * item", ListType.Bulleted, "  * ")]
        [InlineData("12) item", ListType.Numbered, "12) ")]
        [InlineData("-item", ListType.None, "")]
        [InlineData("| a | b |", ListType.None, "")]
        [InlineData("| [x] | done |", ListType.None, "")]
        [InlineData("1| a | b", ListType.None, "")]
        public void ListMarker_TellsListTypeAndMarker(string line, ListType type, string marker)
        {
            Assert.Equal(type, ListMarker.GetListType(line));
            Assert.Equal(marker, ListMarker.GetMarkerText(line, type));
        }

        [Fact]
        public void RangeContext_FindsTheEmphasisHeadingAndListAroundTheCaret()
        {
            var doc = MarkdigDoc.Parse("## Head\n\na **bold** c\n\n- x\n- y\n");

            // The first pair of numbers bounds the line "a **bold** c" (offsets 9 to 21) and the
            // second pair is the caret: 14 falls on the o of bold, inside the emphasis, while 9 is
            // the line start, outside it.
            Assert.NotNull(doc.QueryRangeContext(9, 21, 14, 14).StrongEmphasis);
            Assert.Null(doc.QueryRangeContext(9, 21, 9, 9).StrongEmphasis);
            var heading = doc.QueryRangeContext(0, 7, 4, 4).Heading;
            Assert.Equal(MarkdownName.AtxHeading, heading.Name);
            Assert.Equal("## ", heading.Data);
            Assert.NotNull(doc.QueryRangeContext(23, 26, 25, 25).List);
            Assert.NotNull(MarkdigDoc.Parse("a ==mark== c\n").QueryRangeContext(0, 12, 5, 5).MarkedText);
            // A code span is not reported as marked text, unlike ==mark==.
            Assert.Null(MarkdigDoc.Parse("a `code` c\n").QueryRangeContext(0, 10, 4, 4).MarkedText);
        }

        [Fact]
        public void LinkDefinitions_AreReadFromTheDocument()
        {
            var doc = MarkdigDoc.Parse("See [home].\n\n[home]: http://example.org/ \"Start\"\n");

            // The label comes without brackets and the title without quotes.
            var def = Assert.Single(doc.LinkDefinitions);
            Assert.Equal("home", def.Label);
            Assert.Equal("http://example.org/", def.Uri);
            Assert.Equal("Start", def.Title);
        }
    }
}
