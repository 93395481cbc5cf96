/*
 * Runs the Workbench Api's Package over two temp folders, one with a space in its name. It then
 * checks that the zip holds each file under its folder's name. Package returns before the zip
 * program finishes, so the test polls the program's log for "Done: " before reading the archive.
 */
using System;
using System.Dynamic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using DalveRo.Workbench;
using Xunit;

namespace Workbench.Tests
{
    public class PackageTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own root folder, which xUnit removes through Dispose after
        /// the test.
        /// </summary>
        private readonly string fRoot = Path.Combine(Path.GetTempPath(), "wb-" + Guid.NewGuid().ToString("N"));

        public void Dispose() => Directory.Delete(fRoot, true);

        /// <summary>
        /// Package hands "dirs;log;zip" to the zip program, which packs each folder under its
        /// name; a folder name with a space stays one path.
        /// </summary>
        [Fact]
        public void Package_runs_the_zip_program_over_the_chosen_folders()
        {
            var a = _Folder("alpha", "a.txt");
            var b = _Folder("beta gamma", "b.txt");
            var outDir = Directory.CreateDirectory(Path.Combine(fRoot, "out")).FullName;
            var zip = Path.Combine(outDir, "result.zip");
            var log = Path.Combine(outDir, "zip.log");

            dynamic cfg = new ExpandoObject();
            cfg.ownerHandle = IntPtr.Zero;
            // The zip program is looked for next to the test assembly.
            cfg.zipExePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalveRo.Zip.exe");
            cfg.logPath = log;
            var api = new Api();
            api.Initialize(cfg);

            // Both folders go in one string joined by ';', with the space in "beta gamma" left as
            // it is.
            api.Package(a + ";" + b, zip);

            // Package does not wait for the program; its log ends with "Done" once the zip is saved.
            for (var i = 0; i < 300 && !(File.Exists(log) && _Read(log).Contains("Done: ")); i++)
            {
                // At most 300 waits of 100 ms, about 30 s. After that the loop gives up and the
                // archive is opened regardless.
                Thread.Sleep(100);
            }
            using (var archive = ZipFile.OpenRead(zip))
            {
                var names = archive.Entries.Select(e => e.FullName).ToArray();
                Assert.Contains("alpha/a.txt", names);
                Assert.Contains("beta gamma/b.txt", names);
            }
        }

        private string _Folder(string name, string file)
        {
            var dir = Directory.CreateDirectory(Path.Combine(fRoot, name)).FullName;
            // The file's text is just its folder's name; only its path inside the archive is
            // checked.
            File.WriteAllText(Path.Combine(dir, file), name);
            return dir;
        }

        private static string _Read(string path)
        {
            // FileShare.ReadWrite lets the log be read while the zip program may still have it
            // open for writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
