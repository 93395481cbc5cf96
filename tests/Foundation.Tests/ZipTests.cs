/*
 * Tests the DalveRo.Zip.exe program by starting it from the test's base directory with one
 * semicolon-joined argument. The argument lists the source folders, then the log path, then the
 * archive path. The archive is read back with Ionic.Zip, and each file entry is extracted as UTF-8
 * text. A missing source folder must leave a log naming it and no archive.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Foundation.Tests
{
    public class ZipTests
    {
        /// <summary>Starts the exe the way 007's Api.Package does: one argument "dirs;log;zip".</summary>
        static void RunZip(string arg)
        {
            var startInfo = new ProcessStartInfo
            {
                FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalveRo.Zip.exe"),
                Arguments = arg,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(startInfo))
            {
                // Reading all of standard output before waiting keeps the child from blocking on a
                // full pipe buffer.
                process.StandardOutput.ReadToEnd();
                // WaitForExit returns false after 60 seconds, so a hung program fails the test
                // instead of stalling it.
                Assert.True(process.WaitForExit(60000));
            }
        }

        [Fact]
        public void ZipsFolders_SameLeafNamesKeepTheirFullPath()
        {
            using (var tmp = new TempDir())
            {
                tmp.Write("one/data/a.txt", "A");
                tmp.Write("two/data/b.txt", "B");
                tmp.Write("solo/c.txt", "C");
                string P(string rel) => Path.Combine(tmp.Path, rel);
                var log = P("run.log");
                var zip = P("out.zip");

                // The folders "one/data" and "two/data" share the leaf name "data", which is the
                // case under test.
                RunZip(string.Join(";", P("one/data"), P("two/data"), P("solo"), log, zip));

                using (var archive = Ionic.Zip.ZipFile.Read(zip))
                {
                    var files = archive.Entries.Where(e => !e.IsDirectory).ToDictionary(e => e.FileName, e =>
                    {
                        using (var ms = new MemoryStream()) { e.Extract(ms); return System.Text.Encoding.UTF8.GetString(ms.ToArray()); }
                    });
                    Assert.Equal(3, files.Count);
                    // A folder with a unique leaf is stored as leaf/file. The two "data" folders
                    // are matched only by suffix, because their entry names carry a longer path
                    // whose start depends on the temp folder.
                    Assert.Equal("C", files["solo/c.txt"]);
                    Assert.Equal("A", files.Single(f => f.Key.EndsWith("one/data/a.txt")).Value);
                    Assert.Equal("B", files.Single(f => f.Key.EndsWith("two/data/b.txt")).Value);
                }
                // The log ends with a "Done: " line when the run succeeds.
                Assert.Contains("Done: ", File.ReadAllText(log));
            }
        }

        [Fact]
        public void MissingFolder_IsLoggedAndNoArchiveIsWritten()
        {
            using (var tmp = new TempDir())
            {
                var log = Path.Combine(tmp.Path, "run.log");
                var zip = Path.Combine(tmp.Path, "out.zip");

                RunZip(string.Join(";", Path.Combine(tmp.Path, "nowhere"), log, zip));

                // With the only source folder missing, no archive file may be created at all.
                Assert.False(File.Exists(zip));
                Assert.Contains("nowhere", File.ReadAllText(log));
            }
        }
    }
}
