/*
 * Typed collection of dataSources elements; all its list operations come from the base class.
 */
using Atlas.SoftwareConfiguration.DataServer.Shared;

namespace ExampleServer
{
    public class DataSourceCollection : BaseConfigurationElementCollection<DataSourceElement>
    {
    }
}
