/*
 * Runs the plugin manager once over the example plugins while capturing both Console output and
 * trace output. The test then checks that both plugins were asked to initialize and that the
 * refusal was logged under Error. It also checks that UnInitialize ran just once, for the ready
 * plugin, across two unloads.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Atlas.SoftwareConfiguration.DataServer.Shared.Tests
{
    /// <summary>
    /// The example's Example.plugin.dll, copied into the test run's working directory, holds one
    /// plugin that initializes and one that refuses; each prints what it is doing.
    /// </summary>
    public class DataPluginManagerTests
    {
        [Fact]
        public void LoadsThePluginsAndUnloadsOnlyTheKeptOnesOnce()
        {
            StringWriter log = new StringWriter();
            StringWriter output = new StringWriter();
            // Kept so the finally block can restore the real console for later tests.
            TextWriter console = Console.Out;
            TraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            Console.SetOut(output);
            try
            {
                DataPluginManager manager = DataPluginManager.GetInstance();
                // GetInstance returns the same object each time.
                Assert.Same(manager, DataPluginManager.GetInstance());
                manager.LoadPlugins();
                manager.UnloadPlugins();
                // A second unload must not call UnInitialize again; the single-match check below
                // proves it.
                manager.UnloadPlugins();
            }
            finally
            {
                Console.SetOut(console);
                Trace.Listeners.Remove(listener);
            }

            Assert.Contains("ReadyPlugin: Initialize", output.ToString());
            Assert.Contains("RefusingPlugin: Initialize", output.ToString());
            // A trace line written under the Error category reads as "Error: " followed by the
            // message.
            Assert.Contains("Error: Plugin not initialized", log.ToString());
            // One UnInitialize across both unloads means the refusing plugin never got one and the
            // ready one got exactly one.
            Assert.Single(Regex.Matches(output.ToString(), "UnInitialize"));
            Assert.Contains("ReadyPlugin: UnInitialize", output.ToString());
        }
    }
}
