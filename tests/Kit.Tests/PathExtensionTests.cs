/*
 * Pins the path and URL string extensions and PathAnalyzer by example. Inputs are Windows-style,
 * while expected relative paths are built with the platform separator.
 */
using System.IO;
using DalveRo.Kit.Extensions;
using Xunit;

namespace Kit.Tests
{
    public class PathExtensionTests
    {
        /// <summary>
        /// MakeRelativePath answers with the platform separator whatever its inputs use, so the
        /// expected results are built with it.
        /// </summary>
        static readonly string S = Path.DirectorySeparatorChar.ToString();

        [Fact]
        public void RelativePaths_FromFoldersAndFiles()
        {
            Assert.Equal("top" + S + "a.xml", @"C:\x\".MakeRelativePath(@"C:\x\top\a.xml"));
            Assert.Equal("a.xml", @"C:\x\doc.xml".MakeRelativePath(@"C:\x\a.xml"));
            Assert.Equal(".." + S + "b" + S + "c.xml", @"C:\x\a\".MakeRelativePath(@"C:\x\b\c.xml"));
            Assert.Equal("top" + S, @"C:\x\".MakeRelativePath(@"C:\x\top\"));
            // The base folder itself, without its trailing separator, gives an empty path; a
            // target on another drive comes back unchanged.
            Assert.Equal("", @"C:\x\".MakeRelativePath(@"C:\x"));
            Assert.Equal(@"D:\y.xml", @"C:\x\".MakeRelativePath(@"D:\y.xml"));

            var src = Path.Combine(Path.GetTempPath(), "doc");
            // Read against src and rewritten against src/out, the link gains ../ and keeps its
            // escapes and fragment; a link with a scheme gives null.
            Assert.Equal("../img/p%20q.png#f", "img/p%20q.png#f".RebaseLocalPathUri(src, Path.Combine(src, "out")));
            Assert.Null("https://h/p.png".RebaseLocalPathUri(src, src));
            Assert.Equal(new System.Uri(Path.Combine(src, "p.png")).AbsoluteUri, "p.png".FixLocalPathUri(src, src));
        }

        [Fact]
        public void PathPrefixesAndParents()
        {
            Assert.True(@"C:\a\b.xml".HasPathPrefix(@"C:\a\"));
            Assert.True("C:/a".HasPathPrefix(@"C:\A"));
            // Case and separator kind are ignored, but a prefix must end at a segment boundary, so
            // C:\a does not match C:\ab.
            Assert.False(@"C:\ab\c.xml".HasPathPrefix(@"C:\a"));
            Assert.True("/sites/a/doc".HasUrlPrefix("/"));
            Assert.False("/sites/a".HasUrlPrefix(""));

            // ParentPath keeps the trailing separator and ignores one on its input.
            Assert.Equal(@"C:\x\", @"C:\x\top".ParentPath());
            Assert.Equal(@"C:\x\", @"C:\x\top\".ParentPath());
            Assert.Equal("", "top".ParentPath());
            Assert.True("a.xml".IsSingleSegment());
            Assert.False("top/a.xml".IsSingleSegment());
            Assert.True(@"C:\A\b\".MatchPath("c:/a/b"));
        }

        [Fact]
        public void UrlSegmentsAndQueries()
        {
            // A segment that already starts with the base's path is not doubled.
            Assert.Equal("https://h/sites/a/x.xml", "https://h/sites/a".ConcatUrlSegment("/sites/a/x.xml"));
            Assert.Equal("https://h/sites/a/doc/x.xml", "https://h/sites/a".ConcatUrlSegment("doc/x.xml"));
            Assert.Equal("/images/a.png", "a.png".MakeAbsoluteUriPath("/images"));
            Assert.Equal("/a.png", "../a.png".MakeAbsoluteUriPath("/images"));
            Assert.Equal("https://h/sites/A", "https://h/sites/A/sub".ReplaceSuffixInvariant("/sites/a/sub", "/sites/A"));

            const string id = "SharePoint://h/a%20b.xml?x=1&PID=D%201#top";
            // The key matches without regard to case and the value is unescaped; text after # is
            // the fragment, so pid there is not found.
            Assert.Equal("D 1", UriExtensions.GetQueryValue(id, "pid"));
            Assert.Null(UriExtensions.GetQueryValue("a.xml#pid=1", "pid"));
            Assert.Equal("SharePoint://h/a%20b.xml", id.RemoveQueryStringAndFragment());
            Assert.True("/sites/A%20B/".MatchUrl("/sites/a b"));
        }

        [Fact]
        public void PathAnalyzer_DropsALinkedInput_WhateverItsPlace()
        {
            using (var dir = new TempDir())
            {
                var topic = dir.Write("a.dita", "<topic/>");
                var map = dir.Write("m.ditamap", "<map><topicref href=\"a.dita\"/></map>");
                var analyzer = new DalveRo.Kit.Utils.PathAnalyzer();
                analyzer.SetRefAttrNames(new[] { "href" });

                // The map links a.dita through href, so the topic is dropped whichever order the
                // inputs come in.
                Assert.Equal(new[] { map }, analyzer.Consolidate(new[] { map, topic }));
                Assert.Equal(new[] { map }, analyzer.Consolidate(new[] { topic, map }));
            }
        }
    }
}
