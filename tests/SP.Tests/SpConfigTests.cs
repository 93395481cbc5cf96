/*
 * Tests that SpConfig reads sharepoint.xml, saves changed settings back to it and reloads them,
 * including the case where the site location must come from a file in an older settings folder.
 * Each test gets its own temporary app-data folder, and the helper writes a minimal settings file
 * into a named subfolder of it; the "v1" and "v2" subfolders stand for an older and the current
 * settings file.
 */
using System;
using System.IO;
using DalveRo.SP.Common.Model;
using Xunit;

namespace SP.Tests
{
    /// <summary>
    /// The settings file (sharepoint.xml) the Settings page saves and the program reloads.
    /// </summary>
    public class SpConfigTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, created in
        /// the constructor and removed in Dispose.
        /// </summary>
        readonly string fAppData = Path.Combine(Path.GetTempPath(), "spcfg_" + Guid.NewGuid().ToString("N"));

        public SpConfigTests() { Directory.CreateDirectory(fAppData); }

        /// <summary>
        /// Cleanup errors are swallowed so that a file still held open cannot fail a test that has
        /// already passed.
        /// </summary>
        public void Dispose() { try { Directory.Delete(fAppData, true); } catch { } }

        string Write(string folder, string location, params string[] properties)
        {
            var dir = Path.Combine(fAppData, folder);
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, "sharepoint.xml");
            // Each property is given as "name=value"; the text before the first '=' is the name
            // and the text between the first and second '=' is the value.
            var props = string.Concat(Array.ConvertAll(properties, p =>
                string.Format("<Property name='{0}' value='{1}'/>", p.Split('=')[0], p.Split('=')[1])));
            File.WriteAllText(path, "<CRCLConfiguration><AdapterInstance><Location>" + location +
                "</Location><CustomProperties>" + props + "</CustomProperties></AdapterInstance></CRCLConfiguration>");
            return path;
        }

        [Fact]
        public void Settings_AreReadSavedAndReadBack()
        {
            // The values are chosen to check how each is read: a trailing slash on the location, a
            // batch size that is not a number, and a check-in mode given as text.
            var path = Write("v2", "http://localhost/sites/docs/", "debugLoggingEnabled=false",
                "referenceMode=nixMode", "listBatchSize=many", "silentCheckinMode=Major");

            var config = new SpConfig(fAppData, path);

            Assert.Equal("http://localhost/sites/docs", config.SiteLocation);
            Assert.Equal("nixMode", config.ReferenceMode);
            // "many" is not a number, so the batch size reads as 5000.
            Assert.Equal(5000, config.ListBatchSize);
            Assert.True(config.SilentCheckinMajor);
            Assert.False(config.DebugLoggingEnabled);

            config.DebugLoggingEnabled = true;
            config.SaveProperties();

            // A new SpConfig on the same path reads the saved file again, so this checks what
            // SaveProperties wrote rather than the value held in memory.
            Assert.True(new SpConfig(fAppData, path).DebugLoggingEnabled);
        }

        [Fact]
        public void OutdatedSettings_TakeTheLocationAndUserValuesOfTheLastOldFile()
        {
            Write("v1", "http://localhost/sites/old", "remoteLockWarningEnabled=true", "listBatchSize=100");
            // The current file has an empty location, so the location has to come from the v1
            // file.
            var path = Write("v2", "", "remoteLockWarningEnabled=false", "listBatchSize=200");

            var config = new SpConfig(fAppData, path);

            Assert.Equal("http://localhost/sites/old", config.SiteLocation);
            // A value still at its default takes the old one; one changed from it stays.
            Assert.True(config.RemoteLockWarningEnabled);
            Assert.Equal(200, config.ListBatchSize);
        }

        [Fact]
        public void ReloadedSettingsWithoutASite_AreRefusedAndTheLoadedOnesKept()
        {
            var path = Write("v2", "http://localhost/sites/docs", "listBatchSize=100");
            var config = new SpConfig(fAppData, path);

            // The same file is overwritten with an empty location before Reload, so both of the
            // loaded values have to survive.
            Write("v2", "", "listBatchSize=200");
            config.Reload();

            Assert.Equal("http://localhost/sites/docs", config.SiteLocation);
            Assert.Equal(100, config.ListBatchSize);
        }
    }
}
