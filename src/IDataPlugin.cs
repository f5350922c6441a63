/*
 * Lifecycle contract for discovered plugins: Initialize reports success, and UnInitialize releases
 * the plugin.
 */
namespace Atlas.SoftwareConfiguration.DataServer.Shared
{
    public interface IDataPlugin
    {
        bool Initialize();

        void UnInitialize();
    }
}
