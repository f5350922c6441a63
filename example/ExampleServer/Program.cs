/*
 * Runs each library feature in turn from a console. It first lists the data sources read from the
 * app config. It then writes two settings to a config file and reopens the file to print them.
 * Next it loads and unloads the plugins with trace output sent to the console. Finally it hosts
 * the echo service with all three markers, calls it once and prints the reply.
 */
using Atlas.SoftwareConfiguration.DataServer.Shared;
using System;
using System.Configuration;
using System.Diagnostics;
using System.ServiceModel;

namespace ExampleServer
{
    /// <summary>
    /// Does a data server's part for each job of the library, printing what comes back.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            // Reads the dataSources section of this program's own config file through the section
            // types.
            DataSourcesSection section = (DataSourcesSection)ConfigurationManager.GetSection("dataSources");
            foreach (DataSourceElement source in section.Sources)
            {
                Console.WriteLine("Data source {0}: {1}", source.Name, source.Path);
            }

            // The file goes in the shared data files folder; the ProcessId int is stored as its
            // string form.
            ConfigFileWriter writer = new ConfigFileWriter(Constants.GetDataFilesFolderPath(), "ExampleServer.config");
            writer.WriteOrUpdateAppSetting("ServerName", Environment.MachineName);
            writer.WriteOrUpdateAppSetting("ProcessId", Process.GetCurrentProcess().Id);
            // A second writer opens the same file, so the printout shows what was saved rather
            // than what one instance holds in memory.
            Configuration settings = new ConfigFileWriter(Constants.GetDataFilesFolderPath(), "ExampleServer.config").ConfigurationInstance;
            Console.WriteLine("Settings file {0}:", settings.FilePath);
            foreach (KeyValueConfigurationElement setting in settings.AppSettings.Settings)
            {
                Console.WriteLine("  {0} = {1}", setting.Key, setting.Value);
            }

            // Added before the plugins load so the manager's trace messages, such as a plugin that
            // refuses, appear on the console.
            Trace.Listeners.Add(new ConsoleTraceListener());
            DataPluginManager plugins = DataPluginManager.GetInstance();
            // Load before unload: only plugins kept by the load get UnInitialize.
            plugins.LoadPlugins();
            plugins.UnloadPlugins();

            Uri address = new Uri("http://localhost:8733/echo");
            ServiceHost host = new ServiceHost(typeof(EchoService), address);
            host.AddServiceEndpoint(typeof(IEchoService), new BasicHttpBinding(), "");
            // Wired after the endpoint is added and before Open, because the behaviours act on the
            // described endpoints and take effect when the host opens.
            host.WireEndpointBehavior(new MarkingEndpointBehavior())
                .WireOperationBehavior(new MarkingOperationBehavior())
                .WireDataContractSurrogate(new MarkingSurrogate());
            host.Open();
            ChannelFactory<IEchoService> factory = new ChannelFactory<IEchoService>(new BasicHttpBinding(), address.ToString());
            // The reply here should be "Hello data server [endpoint behaviour] [operation
            // behaviour] [surrogate]".
            Console.WriteLine("Service replied: {0}", factory.CreateChannel().Echo("data server").Text);
            factory.Close();
            host.Close();
        }
    }
}
