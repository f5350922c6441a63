/*
 * Supplies the string key that BaseConfigurationElementCollection uses to identify each element.
 */
namespace Atlas.SoftwareConfiguration.DataServer.Shared
{
    public interface IConfigurationElementCollectionElement
    {
        string ElementKey { get; }
    }
}
