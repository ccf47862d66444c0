using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering.Configuration.Contracts.Model;

namespace Lanrovel.Engineering.Configuration.Contracts.Services
{
    /// <summary>
    /// Provides access to configuration values of the Engineering Suite
    /// </summary>
    [Service]
    public interface IConfiguration
    {
        /// <summary>
        /// Persists the current configuration on disk.
        /// </summary>
        void Save();


        /// <summary>
        /// Gets a configuration value. If it is defined in multiple scopes,
        /// the most specific will be returned.
        /// </summary>
        string GetValue(string key, string defaultValue);

        /// <summary>
        /// Sets a configuration value in the specified scope.
        /// </summary>
        void SetValue(StorageOption storageOptions, string key, string value);

        /// <summary>
        /// Gets a configuration boolean value. If it is defined in multiple scopes,
        /// the most specific will be returned.
        /// </summary>
        bool GetValue(string key, bool defaultValue);

        /// <summary>
        /// Sets a configuration boolean in the specified scope.
        /// </summary>
        void SetValue(StorageOption storageOptions, string key, bool value);

        /// <summary>
        /// Gets a configuration value. If it is defined in multiple scopes,
        /// the most specific will be returned.
        /// </summary>
        int GetValue(string key, int defaultValue);

        /// <summary>
        /// Sets a configuration value in the specified scope.
        /// </summary>
        void SetValue(StorageOption storageOptions, string key, int value);

        /// <summary>
        /// Gets a configuration list value. If it is defined in multiple scopes,
        /// the most specific will be returned.
        /// </summary>
        IList<string> GetList(string key);

        /// <summary>
        /// Sets a configuration value in the specified scope.
        /// </summary>
        void SetList(StorageOption storageOptions, string key, IEnumerable<string> listOfValues);

        /// <summary>
        /// Open the specified configuration file, note: all values are defined as user-scope
        /// 
        /// The passed in configuration file has a higher priority than any other configuration from ProgramData and user data.
        /// </summary>
        /// <param name="configurationFile">The configuration file to open</param>
        IConfigurationValues Open(FileInfo configurationFile);

        /// <summary>
        /// Sets a configuration value in the specified configurationValues file.
        /// </summary>
        void SetValue(IConfigurationValues configurationValues, string key, string value);

        /// <summary>
        /// Sets a configuration value in the specified configurationValues file.
        /// </summary>
        void SetValue(IConfigurationValues configurationValues, string key, int value);

        /// <summary>
        /// Sets a configuration value in the specified configurationValues file.
        /// </summary>
        void SetValue(IConfigurationValues configurationValues, string key, bool value);

        /// <summary>
        /// Boolean setter with an extra modifiedValue flag alongside the value; unlike the other
        /// setters it has no summary describing that flag.
        /// </summary>
        void SetValue(StorageOption storageOptions, string key, bool value, bool modifiedValue);

        /// <summary>
        /// Gets a configuration value from the specified configurationValues file, the configuration scheme rules still apply
        /// if the configuration value is defined in multiple scopes the most specific will be returned.
        /// </summary>
        /// <param name="configurationValues">The configurationValues where the value should be read from</param>
        /// <param name="key">The key to read</param>
        /// <param name="defaultValue">The default value to use if the key is not found</param>
        string GetValue(IConfigurationValues configurationValues, string key, string defaultValue);

        /// <summary>
        /// Gets a configuration value from the specified configurationValues file, the configuration scheme rules still apply
        /// if the configuration value is defined in multiple scopes the most specific will be returned.
        /// </summary>
        /// <param name="configurationValues">The configurationValues where the value should be read from</param>
        /// <param name="key">The key to read</param>
        /// <param name="defaultValue">The default value to use if the key is not found</param>
        int GetValue(IConfigurationValues configurationValues, string key, int defaultValue);

        /// <summary>
        /// Gets a configuration value from the specified configurationValues file, the configuration scheme rules still apply
        /// if the configuration value is defined in multiple scopes the most specific will be returned.
        /// </summary>
        /// <param name="configurationValues">The configurationValues where the value should be read from</param>
        /// <param name="key">The key to read</param>
        /// <param name="defaultValue">The default value to use if the key is not found</param>
        bool GetValue(IConfigurationValues configurationValues, string key, bool defaultValue);

        /// <summary>
        /// Gets a list of configuration value from the specified configurationValues file, the configuration scheme rules still apply
        /// if the configuration value is defined in multiple scopes the most specific will be returned.
        /// </summary>
        /// <param name="configurationValues">The configurationValues where the value should be read from</param>
        /// <param name="key">The key to read</param>
        IList<string> GetList(IConfigurationValues configurationValues, string key);

        /// <summary>
        /// Sets a list of values into the configuration file
        /// </summary>
        /// <param name="listOfValues">The list of values that should be set for the key</param>
        void SetList(IConfigurationValues configurationValues, string key, IEnumerable<string> listOfValues);

        /// <summary>
        /// Saves the values configurations for the specified configurationValues
        /// </summary>
        /// <param name="configurationValues">The configurationValues that should be saved</param>
        void Save(IConfigurationValues configurationValues);

        /// <summary>
        /// Creates a concret ConfigurationScheme that reads and writes from and to the provided confguration storageOptions.
        /// 
        /// It takes all provided configuration storageOptions into concideration, for Get calls the configuration settings, if defined in more than
        /// one storageOptions, will be used by the prority 
        /// (1) Highest => Application-User-Settings
        /// (2) Application-AllUser-Settings
        /// (3) Global-User-Settings
        /// (4) Global-AllUser-Settings (Lowest)
        ///  
        /// </summary>
        IConfigurationValues GetConfigurationValues(StorageOption storageOptions);

        /// <summary>
        /// An event that is triggered every time a configuration value is changed. 
        /// The EventArgs SetConfigEventArgs contains the key for the changed value.
        /// </summary>
        event EventHandler<SetConfigEventArgs> ConfigurationValueChanged;

        /// <summary>
        /// Factory method to create a configuration to handle the configuration for a folder browser.
        /// </summary>
        /// <param name="folderListOptionName">Identifier for the option of the configured folders list</param>
        /// <param name="lastSelectedFolderOptionName">Identifier for the last selected folder</param>
        /// <param name="lastSelectedFolder">Path to the default folder</param>
        IFolderBrowserConfiguration GetFolderBrowserConfiguration(string folderListOptionName, string lastSelectedFolderOptionName,
            string lastSelectedFolder = null);
    }
}
