using Atlas.SoftwareConfiguration.DataServer.Shared;
using System;
using System.ComponentModel.Composition;

namespace Example.Plugin
{
    /// <summary>
    /// Initializes, so the plugin manager keeps it and uninitializes it on unload.
    /// </summary>
    [Export(typeof(IDataPlugin))]
    public class ReadyPlugin : IDataPlugin
    {
        public bool Initialize()
        {
            Console.WriteLine("ReadyPlugin: Initialize, returning true");
            return true;
        }

        public void UnInitialize()
        {
            Console.WriteLine("ReadyPlugin: UnInitialize");
        }
    }
}
