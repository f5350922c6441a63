using System.Configuration;

namespace ExampleServer
{
    /// <summary>
    /// The dataSources section: its add elements form the typed collection.
    /// </summary>
    public class DataSourcesSection : ConfigurationSection
    {
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public DataSourceCollection Sources
        {
            get { return (DataSourceCollection)base[""]; }
        }
    }
}
