/*
 * Runs the transfer Analyzer over overlapping inputs in a temp folder and checks two things:
 * nested inputs fold into their top folder, and one Analyzer instance can run twice.
 */
using System.IO;
using System.Linq;
using DalveRo.Kit.Transfer;
using Xunit;

namespace Kit.Tests
{
    public class TransferTests
    {
        [Fact]
        public void Analyzer_KeepsTopFolders_AndListsEachFileOnce()
        {
            using (var dir = new TempDir())
            {
                var x = dir.Write(Path.Combine("a", "sub", "x.xml"), "x");
                var y = dir.Write(Path.Combine("a", "y.xml"), "y");
                var b = dir.Write("b.xml", "b");
                var a = dir.Combine("a");
                var sub = dir.Combine("a", "sub");

                var analyzer = new Analyzer();
                // sub and y both lie inside a, so only a stays a root folder, and x is found by
                // walking a rather than listed twice.
                var result = analyzer.Run(new[] { sub, a, b, y });

                Assert.Equal(new[] { a }, result.RootFolderPaths);
                Assert.Equal(new[] { b, x, y }.OrderBy(p => p), result.FilePaths.OrderBy(p => p));
                Assert.Equal(new[] { "b.xml", "x.xml", "y.xml" }, result.FileNames.OrderBy(n => n));

                var basePath = dir.Path + Path.DirectorySeparatorChar;
                // There are two base paths, both the temp folder with a trailing separator, which
                // is where a and b sit.
                Assert.Equal(new[] { basePath, basePath }, result.BasePaths);

                var folders = result.FolderItems.ToArray();
                Assert.Equal(new[] { "a", Path.Combine("a", "sub") }, folders.Select(f => f.RelativePath));
                // Only a, a direct input, is at the root; a/sub is reached through it.
                Assert.Equal(new[] { true, false }, folders.Select(f => f.IsAtRoot));

                // a second run lists its own input alone and leaves the first result as it was
                var again = analyzer.Run(new[] { b });
                Assert.Empty(again.RootFolderPaths);
                Assert.Empty(again.FolderItems);
                Assert.Equal(new[] { b }, again.FilePaths);
                Assert.Equal(2, result.FolderItems.Count());
            }
        }
    }
}
