/*
 * Tests the generic collection through DataSourceCollection loaded from a real config file. Each
 * test reads a fresh copy of the two-element section (orders, customers). The tests then check
 * reading, list operations that match elements by key, and the rejection of duplicate keys.
 */
using Atlas.SoftwareConfiguration.DataServer.Shared;
using ExampleServer;
using System.Configuration;
using System.IO;
using System.Linq;
using Xunit;

namespace Atlas.SoftwareConfiguration.DataServer.Shared.Tests
{
    /// <summary>
    /// Works on the example's own collection, read from its App.config, which the build copies here.
    /// Under Mono an insert at index 0 throws, so inserts and replacements go to index 1.
    /// </summary>
    public class BaseConfigurationElementCollectionTests
    {
        private static DataSourceCollection ReadExampleSources()
        {
            // Opens the config of ExampleServer.exe in the working directory, which holds the
            // copied App.config.
            Configuration config = ConfigurationManager.OpenExeConfiguration(Path.GetFullPath("ExampleServer.exe"));
            return ((DataSourcesSection)config.GetSection("dataSources")).Sources;
        }

        private static DataSourceElement Source(string name)
        {
            return new DataSourceElement { Name = name, Path = name + ".db" };
        }

        private static string[] Names(DataSourceCollection sources)
        {
            return sources.Select(x => x.Name).ToArray();
        }

        [Fact]
        public void ReadsTheSectionAsATypedList()
        {
            DataSourceCollection sources = ReadExampleSources();

            // File order is kept, and index 1 returns the second element with its path.
            Assert.Equal(new[] { "orders", "customers" }, Names(sources));
            Assert.Equal("customers.db", sources[1].Path);
        }

        [Fact]
        public void ListOperationsFindAndRemoveElementsByKey()
        {
            DataSourceCollection sources = ReadExampleSources();

            sources.Add(Source("events"));
            sources.Insert(1, Source("audit"));
            Assert.Equal(new[] { "orders", "audit", "customers", "events" }, Names(sources));
            // A new element built with the same name is found at index 2, so matching goes by key
            // and not by reference.
            Assert.Equal(2, sources.IndexOf(Source("customers")));

            // The setter replaces audit with metrics and leaves the other positions where they
            // are.
            sources[1] = Source("metrics");
            Assert.Equal(new[] { "orders", "metrics", "customers", "events" }, Names(sources));

            // After the removal the list is orders, metrics, events; RemoveAt(0) then leaves
            // metrics, events.
            Assert.True(sources.Remove(Source("customers")));
            sources.RemoveAt(0);
            Assert.Equal(new[] { "metrics", "events" }, Names(sources));
            Assert.False(sources.Contains(Source("customers")));
            Assert.True(sources.Contains(Source("events")));

            DataSourceElement[] copy = new DataSourceElement[3];
            // Copies from array index 1, so slot 0 stays null: { null, metrics, events }.
            sources.CopyTo(copy, 1);
            Assert.Equal(new[] { null, "metrics", "events" }, copy.Select(x => x?.Name));

            sources.Clear();
            Assert.Empty(Names(sources));
        }

        [Fact]
        public void AddingADuplicateKeyThrows()
        {
            DataSourceCollection sources = ReadExampleSources();

            // The name orders already exists, so the add throws even though the path differs.
            Assert.Throws<ConfigurationErrorsException>(() => sources.Add(new DataSourceElement { Name = "orders", Path = "other.db" }));
            // The failed add leaves the count at 2.
            Assert.Equal(2, sources.Count);
        }
    }
}
