using Atlas.SoftwareConfiguration.DataServer.Shared;
using System;
using System.ComponentModel.Composition;

namespace Example.Plugin
{
    /// <summary>
    /// Refuses to initialize, so the plugin manager logs it and never uninitializes it.
    /// </summary>
    [Export(typeof(IDataPlugin))]
    public class RefusingPlugin : IDataPlugin
    {
        public bool Initialize()
        {
            Console.WriteLine("RefusingPlugin: Initialize, returning false");
            return false;
        }

        public void UnInitialize()
        {
            Console.WriteLine("RefusingPlugin: UnInitialize");
        }
    }
}
