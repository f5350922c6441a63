/*
 * Finds IDataPlugin implementations with MEF and drives their initialize and uninitialize
 * lifecycle through one process-wide instance. GetInstance creates that instance lazily. Its
 * constructor fills Plugins from this assembly and from any *plugin.dll in the current directory.
 * LoadPlugins calls Initialize on each discovered plugin and keeps those that return true.
 * UnloadPlugins calls UnInitialize on the kept plugins and drops them from the list. Composition
 * failures are only logged.
 */
using Atlas.Infrastructure.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;

namespace Atlas.SoftwareConfiguration.DataServer.Shared
{
    public class DataPluginManager
    {
        private List<IDataPlugin> m_initializedPlugins;
        /// <summary>
        /// Volatile so the unlocked first check in GetInstance reads a fully published reference.
        /// </summary>
        private static volatile DataPluginManager instance;

        /// <summary>
        /// AllowRecomposition lets the container update this set if its catalogs change after
        /// composition.
        /// </summary>
        [ImportMany(AllowRecomposition = true)]
        public IEnumerable<IDataPlugin> Plugins { get; set; }

        public static DataPluginManager GetInstance()
        {
            if (instance == null)
            {
                lock (typeof(DataPluginManager))
                {
                    // The second check inside the lock makes sure that threads which both passed
                    // the first check create only one instance.
                    if (instance == null)
                    {
                        instance = new DataPluginManager();
                    }
                }
            }

            return instance;
        }

        ~DataPluginManager()
        {
            instance = null;
        }

        private DataPluginManager()
        {
            Compose();
            m_initializedPlugins = new List<IDataPlugin>();
        }

        private void Compose()
        {
            try
            {
                AggregateCatalog catalog = new AggregateCatalog();

                //Adds all the parts found in the same assembly as this class
                catalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));

                //Adds all the parts found in plugin assemblies in the current folder
                catalog.Catalogs.Add(new DirectoryCatalog(".", "*plugin.dll"));

                //Create the CompositionContainer with the parts in the catalog  
                CompositionContainer container = new CompositionContainer(catalog);

                //Fill the imports of this object  
                container.ComposeParts(this);
            }
            catch (ReflectionTypeLoadException ex)
            {
                // A type-load failure carries one loader exception per failing type, and each
                // message is logged separately.
                foreach (Exception exc in ex.LoaderExceptions)
                {
                    LoggerHelper.WriteDebugMessage(exc.Message);
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.WriteDebugMessage("Compose failed " + ex.Message);
            }
        }

        private void InitPlugins()
        {
            if (Plugins == null)
            {
                LoggerHelper.WriteDebugMessage("null plugins");
            }
            lock (m_initializedPlugins)
            {
                // Declared outside the loop so that the catch can name the plugin whose Initialize
                // threw.
                IDataPlugin plugin = null;
                try
                {
                    // When Plugins is null, this foreach throws inside the try and the catch logs
                    // it. Each call walks all Plugins again, so a second LoadPlugins without
                    // UnloadPlugins adds the same plugins again.
                    foreach (var p in Plugins)
                    {
                        plugin = p;
                        if (p.Initialize())
                        {
                            m_initializedPlugins.Add(p);
                        }
                        else
                        {
                            LoggerHelper.WriteMessage("Plugin not initialized", EventSeverity.Error);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // One exception ends the loop: plugins before it stay initialized in the list,
                    // and those after it are not tried.
                    LoggerHelper.WriteMessage("Plugin [" + plugin?.GetType().Name + "] initialization exception " + ex.Message, EventSeverity.Error);
                }
            }
        }

        private void DeinitPlugins()
        {
            // Successes are collected separately because the list cannot be modified while the
            // foreach is enumerating it.
            List<IDataPlugin> list = new List<IDataPlugin>();
            lock (m_initializedPlugins)
            {
                try
                {
                    foreach (var p in m_initializedPlugins)
                    {
                        p.UnInitialize();
                        list.Add(p);
                    }
                }
                catch (Exception ex)
                {
                    // A throwing plugin is not added to the removal list, so it and any later
                    // plugins stay in m_initializedPlugins, and the next UnloadPlugins tries them
                    // again.
                    LoggerHelper.WriteMessage("Plugin uninitialization exception " + ex.Message, EventSeverity.Error);
                }

                foreach (var p in list)
                {
                    m_initializedPlugins.Remove(p);
                }
            }
        }

        public void LoadPlugins()
        {
            InitPlugins();
        }

        public void UnloadPlugins()
        {
            DeinitPlugins();
        }
    }
}
