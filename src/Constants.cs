/*
 * Builds the path of a fixed data-files subfolder under the machine-wide common application data
 * folder.
 */
using System;

namespace Atlas.SoftwareConfiguration.DataServer.Shared
{
    public class Constants
    {
        public static string GetDataFilesFolderPath()
        {
            return string.Format("{0}\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ExampleVendor\\ConfigurationDataFiles");
        }
    }
}
