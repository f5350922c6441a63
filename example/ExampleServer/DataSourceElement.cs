/*
 * Maps one dataSources element's name and path attributes to properties. Name is also the
 * element's key, so a collection treats two elements with the same name as the same element.
 */
using Atlas.SoftwareConfiguration.DataServer.Shared;
using System.Configuration;

namespace ExampleServer
{
    /// <summary>
    /// One data source of the dataSources section, keyed by its name.
    /// </summary>
    public class DataSourceElement : ConfigurationElement, IConfigurationElementCollectionElement
    {
        /// <summary>
        /// Required and the key, so adding a second element with an existing name throws instead of
        /// adding it.
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        [ConfigurationProperty("path")]
        public string Path
        {
            get { return (string)this["path"]; }
            set { this["path"] = value; }
        }

        /// <summary>
        /// Returns Name unchanged, so a lookup by key is a lookup by name.
        /// </summary>
        public string ElementKey
        {
            get { return Name; }
        }
    }
}
