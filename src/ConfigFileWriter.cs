/*
 * Opens an XML .config file at folder\file, creating it if needed, and writes appSettings entries
 * into it. The constructor builds the path and calls OpenFile straight away. An empty folder or
 * file name marks the writer invalid and leaves the Configuration null, so any later write throws.
 * OpenFile creates a missing folder and a minimal configuration skeleton, then opens the file
 * through ConfigurationManager as a mapped exe configuration.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;

namespace Atlas.SoftwareConfiguration.DataServer.Shared
{
    public class ConfigFileWriter
    {
        private Configuration _config = null;
        private string _folder = string.Empty;
        private string _file = string.Empty;
        private string _fullPath = string.Empty;
        /// <summary>
        /// Becomes false only when the folder or file name is empty; OpenFile then returns without
        /// touching disk.
        /// </summary>
        private bool _valid = true;

        public ConfigFileWriter(string folder, string configFileName)
        {
            _folder = folder;
            _file = configFileName;

            if (_folder != string.Empty && _file != string.Empty)
            {
                // Example: folder "C:\Data" and name "app.config" give "C:\Data\app.config".
                _fullPath = string.Format("{0}\\{1}", folder, configFileName);
            }
            else
            {
                _valid = false;
            }

            OpenFile();
        }

        public Configuration ConfigurationInstance
        {
            get { return _config; }
        }

        public void OpenFile()
        {
            if (!_valid )
            {
                return;
            }

            try
            {
                if (!Directory.Exists(_folder))
                {
                    Directory.CreateDirectory(_folder);
                }

                // A new file gets a minimal skeleton with an empty appSettings section, so the
                // mapped open below has a valid configuration root.
                if (!File.Exists(_fullPath))
                {
                    var lines = new List<string>();
                    lines.Add("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                    lines.Add("<configuration>");
                    lines.Add("<appSettings>");
                    lines.Add("</appSettings>");
                    lines.Add("</configuration>");
                    File.WriteAllLines(_fullPath, lines.ToArray());
                }
            }
            catch (IOException)
            {
                // Creation errors are swallowed here; the mapped open below still runs and decides
                // the final state of _config.
                _config = null;
            }
            try
            {
                ExeConfigurationFileMap mapping = new ExeConfigurationFileMap();
                mapping.ExeConfigFilename = _fullPath;
                _config = ConfigurationManager.OpenMappedExeConfiguration(mapping, ConfigurationUserLevel.None);
            }
            catch (ConfigurationErrorsException)
            {
                // A malformed file leaves _config null, which makes WriteOrUpdateAppSetting throw
                // InvalidOperationException.
                _config = null;
            }
        }

        /// <summary>
        /// Throws when the file could not be opened or saved, and an empty key writes nothing.
        /// </summary>
        public void WriteOrUpdateAppSetting(string key, string value)
        {
            if( _config == null)
            {
                throw new InvalidOperationException("Configuration object is uninitialized");
            }

            try
            {
                //only write to file if the key is distinct and didn't previously exist, or didn't exist with the same value
                if (key != string.Empty)
                {
                    // The indexer returns null for an absent key, which selects the add branch.
                    if (_config.AppSettings.Settings[key] == null)
                    {
                        _config.AppSettings.Settings.Add(key, value);
                    }
                    else
                    {
                        if (_config.AppSettings.Settings[key].Value != value)
                        {
                            _config.AppSettings.Settings[key].Value = value;
                        }
                    }
                    // Save runs for every non-empty key, including when the stored value already
                    // matched.
                    _config.Save(ConfigurationSaveMode.Modified);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a save error, is rethrown as InvalidOperationException
                // with the original as the inner exception.
                throw new InvalidOperationException("Configuration could not be saved", ex);
            }
        }

        public void WriteOrUpdateAppSetting(string key, int value)
        {
            // The integer is stored as its ToString text, formatted with the current culture.
            this.WriteOrUpdateAppSetting(key, value.ToString());
        }
    }
}
