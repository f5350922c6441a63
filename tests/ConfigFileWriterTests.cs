/*
 * Tests the settings file writer against a fresh temporary folder. The tests show the writer
 * creating the file and adding and updating keys, and ignoring an empty key. They also show writes
 * that fail with InvalidOperationException, a malformed file yielding no Configuration, and the
 * data files folder path.
 */
using System;
using System.Configuration;
using System.IO;
using Xunit;

namespace Atlas.SoftwareConfiguration.DataServer.Shared.Tests
{
    public class ConfigFileWriterTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own unused folder. The
        /// settings subfolder does not exist until the writer creates it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "settings");

        [Fact]
        public void CreatesTheFileThenAddsAndUpdatesSettings()
        {
            ConfigFileWriter writer = new ConfigFileWriter(_folder, "server.config");
            writer.WriteOrUpdateAppSetting("Name", "first");
            writer.WriteOrUpdateAppSetting("Port", 8080);
            writer.WriteOrUpdateAppSetting("Name", "second");
            // An empty key is skipped, so only Name and Port end up in the file.
            writer.WriteOrUpdateAppSetting(string.Empty, "ignored");

            // Reading through a second writer proves the values were saved to disk.
            KeyValueConfigurationCollection settings = new ConfigFileWriter(_folder, "server.config").ConfigurationInstance.AppSettings.Settings;
            // Updating Name keeps its first position, and the int 8080 reads back as "8080".
            Assert.Equal(new[] { "Name", "Port" }, settings.AllKeys);
            Assert.Equal("second", settings["Name"].Value);
            Assert.Equal("8080", settings["Port"].Value);
        }

        [Fact]
        public void AnEmptyFolderOrFileNameOrALockedFileMakesWritesThrow()
        {
            // An empty folder or file name fails on write, not on construction.
            Assert.Throws<InvalidOperationException>(() => new ConfigFileWriter(string.Empty, "server.config").WriteOrUpdateAppSetting("Name", "x"));
            Assert.Throws<InvalidOperationException>(() => new ConfigFileWriter(_folder, string.Empty).WriteOrUpdateAppSetting("Name", "x"));

            ConfigFileWriter writer = new ConfigFileWriter(_folder, "server.config");
            // FileMode.Open needs the file to exist, so this relies on the constructor above
            // having created it. FileShare.None then keeps the writer from saving.
            using (new FileStream(Path.Combine(_folder, "server.config"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.Throws<InvalidOperationException>(() => writer.WriteOrUpdateAppSetting("Name", "lost"));
            }
        }

        [Fact]
        public void AMalformedFileLeavesNoConfiguration()
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "server.config"), "<configuration><appSettings>");

            // Unreadable XML gives null instead of an exception.
            Assert.Null(new ConfigFileWriter(_folder, "server.config").ConfigurationInstance);
        }

        [Fact]
        public void DataFilesFolderIsTheVendorFolderInCommonApplicationData()
        {
            string common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // The expected path is joined with backslashes, so it holds only where that is the
            // separator.
            Assert.Equal(common + "\\ExampleVendor\\ConfigurationDataFiles", Constants.GetDataFilesFolderPath());
        }
    }
}
