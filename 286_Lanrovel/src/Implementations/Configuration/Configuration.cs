/*
 * Stores and reads application options in four key/value configuration files, two kept in the
 * common application directory and two in the application directory, plus any other file a caller
 * opens by path. Each of the four files is opened on first use through OpenConfiguration and
 * wrapped in a ConfigurationValues, which keeps strings in the file's appSettings section. The
 * typed getters and setters turn ints and bools into those strings and back. Reads search the four
 * files in a fixed order and take the first one that holds the key, writes go to the file the
 * caller names, and nothing reaches disk until Save is called. FolderBrowserConfiguration uses
 * this service to keep a capped list of recently used folders and the last selected one.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Services;

namespace Lanrovel.Implementations.Configuration
{
    /// <summary>
    /// <see cref="IConfiguration"/> implementation.
    /// </summary>
    [Component]
    public class Configuration : IConfiguration
    {
        #region Variables

        /// <summary>
        /// Tracing sink taken from SystemManager in the constructor; most public methods bracket
        /// their work with Enter and Leave calls on it.
        /// </summary>
        private readonly ITracing tracing;
        /// <summary>
        /// Set by the four-argument bool SetValue and read by the string SetValue, which raises
        /// ConfigurationValueChanged while it is true and clears it only after a handler has been
        /// called. With no handler attached it stays true, so a later write through any setter
        /// raises the event at that time.
        /// </summary>
        private bool ViewSettingsModified;

        /// <summary>
        /// Cached wrappers for the four files. Each stays null until its property below opens it,
        /// which lets Save skip files that were never touched.
        /// </summary>
        private ConfigurationValues valuesGlobalAllUsers;
        private ConfigurationValues valuesGlobalUser;
        private ConfigurationValues valuesApplicationAllUsers;
        private ConfigurationValues valuesApplicationUser;

        /// <summary>
        /// Raised from SetValue(IConfigurationValues, string, string) with the written key, and
        /// only while ViewSettingsModified is true; ordinary writes do not raise it.
        /// </summary>
        public event EventHandler<SetConfigEventArgs> ConfigurationValueChanged;

        /// <summary>
        /// Builds a new helper bound to this service on each call. The helper's constructor reads
        /// the stored last folder, and a non-null lastSelectedFolder then replaces it in memory
        /// only; nothing is written until StoreFolders runs.
        /// </summary>
        public IFolderBrowserConfiguration GetFolderBrowserConfiguration(string folderListOptionName, string lastSelectedFolderOptionName, string lastSelectedFolder = null)
        {
            FolderBrowserConfiguration folderBrowserConfiguration = new FolderBrowserConfiguration(folderListOptionName, lastSelectedFolderOptionName, this);
            if (lastSelectedFolder != null)
            {
                folderBrowserConfiguration.LastSelectedFolder = lastSelectedFolder;
            }
            return folderBrowserConfiguration;
        }

        /// <summary>
        /// Cache for Open, keyed by the hash code of the file's full path, so repeated opens of one
        /// path share one ConfigurationValues. These entries are separate from the four fields
        /// above and are not written by the parameterless Save.
        /// </summary>
        private readonly Dictionary<int, IConfigurationValues> configurationFiles = new Dictionary<int, IConfigurationValues>();
        #endregion

        #region Constructor

        /// <summary>
        /// default constructor
        /// </summary>
        public Configuration()
        {
            // Only tracing is set up here; the four files are opened later on demand, so
            // constructing the service touches no files.
            tracing = SystemManager.GetTracing(this);
        }
        #endregion
        #region Methods - Public

        /// <summary>
        /// Saves the configuration values.
        /// </summary>
        public void Save()
        {
            // Writes only the files already opened, in the order global all users, global user,
            // application all users, application user. An exception from one Save ends the
            // sequence, so files later in that order are not saved in that call.
            tracing.EnterService();
            try
            {
                if (valuesGlobalAllUsers != null)
                {
                    valuesGlobalAllUsers.Save();
                }
                if (valuesGlobalUser != null)
                {
                    valuesGlobalUser.Save();
                }
                if (valuesApplicationAllUsers != null)
                {
                    valuesApplicationAllUsers.Save();
                }
                if (valuesApplicationUser != null)
                {
                    valuesApplicationUser.Save();
                }
            }
            catch (Exception exception)
            {
                // The exception is traced and not rethrown, so callers cannot tell from Save
                // whether every file was written.
                tracing.Exception(@"Error while trying to save configuration.", exception);
            }
            tracing.LeaveService();
        }

        /// <summary>
        /// Gets a value
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public string GetValue(string key, string defaultValue)
        {
            tracing.EnterService(key, defaultValue);
            // GetValues picks the first file that contains the key, so a value stored in a global
            // file hides one with the same key in an application file. When no file has the key,
            // the default is returned unchanged.
            ConfigurationValues values = GetValues(key);
            string result = defaultValue;
            if (values != null)
            {
                result = GetValue(values, key, defaultValue);
            }
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Sets a value
        /// </summary>
        /// <param name="storageOptions"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>        
        public void SetValue(StorageOption storageOptions, string key, string value)
        {
            tracing.EnterService(storageOptions, key, value);
            // Only an undefined StorageOption yields null here, because the properties open their
            // file on demand; in that case the write is dropped without an error.
            IConfigurationValues values = GetConfigurationValues(storageOptions);
            if (values != null)
            {
                SetValue(values, key, value);
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Gets a value
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public bool GetValue(string key, bool defaultValue)
        {
            tracing.EnterService(key, defaultValue);
            ConfigurationValues values = GetValues(key);
            bool result = defaultValue;
            if (values != null)
            {
                result = GetValue(values, key, defaultValue);
            }
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Sets a value
        /// </summary>
        /// <param name="storageOptions"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>        
        public void SetValue(StorageOption storageOptions, string key, bool value)
        {
            tracing.EnterService(storageOptions, key, value);
            IConfigurationValues values = GetConfigurationValues(storageOptions);
            if (values != null)
            {
                SetValue(values, key, value);
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Sets a value
        /// </summary>
        /// <param name="storageOptions"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>        
        public void SetValue(StorageOption storageOptions, string key, bool value, bool modifiedValue)
        {
            // The flag is set before the write so that the string SetValue, reached through the
            // bool overload, sees it and can raise ConfigurationValueChanged for this key.
            ViewSettingsModified = modifiedValue;
            tracing.EnterService(storageOptions, key, value);
            IConfigurationValues values = GetConfigurationValues(storageOptions);
            if (values != null)
            {
                SetValue(values, key, value);
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Gets a value
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public int GetValue(string key, int defaultValue)
        {
            tracing.EnterService(key, defaultValue);
            ConfigurationValues values = GetValues(key);
            int result = defaultValue;
            if (values != null)
            {
                result = GetValue(values, key, defaultValue);
            }
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Sets a value
        /// </summary>
        /// <param name="storageOptions"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>        
        public void SetValue(StorageOption storageOptions, string key, int value)
        {
            tracing.EnterService(storageOptions, key, value);
            IConfigurationValues values = GetConfigurationValues(storageOptions);
            if (values != null)
            {
                SetValue(values, key, value);
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Gets a list of values defined by a single key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public IList<string> GetList(string key)
        {
            tracing.EnterService(key);
            ConfigurationValues values = GetValues(key);
            // Starts as an empty list rather than null, so callers can enumerate the result
            // without a null check when no file holds the key.
            IList<string> result = new List<string>();
            if (values != null)
            {
                result = values.GetList(key);
            }
            tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Sets a list of values over a single key
        /// </summary>
        /// <param name="storageOptions"></param>
        /// <param name="key"></param>
        /// <param name="listOfValues"></param>
        public void SetList(StorageOption storageOptions, string key, IEnumerable<string> listOfValues)
        {
            tracing.EnterService(storageOptions, key, listOfValues);
            // Checked before the file is resolved; the inner SetList rejects null as well.
            if (listOfValues == null)
            {
                throw new ArgumentNullException(@"listOfValues");
            }
            IConfigurationValues values = GetConfigurationValues(storageOptions);
            if (values != null)
            {
                SetList(values, key, listOfValues);
            }
            tracing.LeaveService();
        }

        /// <summary>
        /// Opens the specified configuration file.
        /// </summary>
        /// <param name="configurationFile">The configuration file info.</param>
        /// <returns>The values of the specified configuration file.</returns>
        /// <example>
        /// Open the Application Designer configuration.
        /// <code>
        /// string applicationDesignerConfigurationFile = 
        ///     Path.Combine(
        ///     Path.GetDirectoryName(SystemManager.ApplicationLocation), 
        ///     @"ApplicationDesigner.exe.config";
        /// 
        /// FileInfo configurationFileInfo = new FileInfo(applicationDesignerConfigurationFile);
        /// 
        /// IConfigurationValues configuration = configurationService.Open(configurationFileInfo);
        /// 
        /// </code>
        /// </example>
        public IConfigurationValues Open(FileInfo configurationFile)
        {
            // Files are matched only by this hash, so two FileInfo objects for the same full path
            // return the cached instance on the second call.
            int hash = configurationFile.FullName.GetHashCode();
            if (configurationFiles.ContainsKey(hash))
            {
                return configurationFiles[hash];
            }
            // If OpenConfiguration throws, nothing is added to the cache, so the next Open for
            // that path tries the file again.
            ConfigurationValues values = new ConfigurationValues(OpenConfiguration(configurationFile));
            configurationFiles.Add(hash, values);
            return values;
        }

        /// <summary>
        /// Sets a value.
        /// </summary>
        /// <param name="configurationValues">The configuration values.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetValue(IConfigurationValues configurationValues, string key, string value)
        {
            tracing.EnterService(configurationValues, key, value);
            if (configurationValues == null)
            {
                throw new ArgumentNullException(@"configurationValues");
            }
            ConfigurationValues values = configurationValues as ConfigurationValues;
            if (values != null)
            {
                values.SetValue(key, value);
                // The value is already written at this point; the event only reports the key to
                // listeners.
                if(ViewSettingsModified == true)
                {
                    SetConfigEventArgs setConfigEventArgs = new SetConfigEventArgs(key);
                    // The reset sits inside this check, so without a subscriber the flag is left
                    // set.
                    if (this.ConfigurationValueChanged != null)
                    {
                        this.ConfigurationValueChanged(this, setConfigEventArgs);
                        // Reset after the handlers return, so a handler that writes through a
                        // string setter while the flag is still true raises the event again.
                        ViewSettingsModified = false;
                    }
                }
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Sets a value.
        /// </summary>
        /// <param name="configurationValues">The configuration values.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetValue(IConfigurationValues configurationValues, string key, int value)
        {
            tracing.EnterMethod(configurationValues, key, value);
            // Numbers are written with the invariant culture, so 1500 becomes "1500" with no group
            // separator, which the int getter then parses.
            SetValue(configurationValues, key, value.ToString(CultureInfo.InvariantCulture));
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Sets a value.
        /// </summary>
        /// <param name="configurationValues">The configuration values.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetValue(IConfigurationValues configurationValues, string key, bool value)
        {
            tracing.EnterMethod(configurationValues, key, value);
            // Booleans are stored as "True" or "False", the text that Boolean.Parse reads back in
            // the bool getter.
            SetValue(configurationValues, key, value.ToString(CultureInfo.InvariantCulture));
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Gets a value.
        /// </summary>
        /// <param name="configurationValues">The configuration values.</param>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The value.</returns>
        public string GetValue(IConfigurationValues configurationValues, string key, string defaultValue)
        {
            tracing.EnterService(configurationValues, key, defaultValue);
            // A missing key and a key whose stored value is null both give null here, and both
            // fall back to defaultValue.
            string result = GetValue(configurationValues, key);
            if (result == null)
            {
                result = defaultValue;
            }
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Gets a value.
        /// </summary>
        /// <param name="configurationValues">The configuration values.</param>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The value.</returns>
        public int GetValue(IConfigurationValues configurationValues, string key, int defaultValue)
        {
            tracing.EnterService(configurationValues, key, defaultValue);
            if (configurationValues == null)
            {
                throw new ArgumentNullException(@"configurationValues");
            }
            int result = defaultValue;
            string value = GetValue(configurationValues, key);
            if (value != null)
            {
                // Text that is not an integer, or that falls outside the Int32 range, throws here
                // instead of returning defaultValue.
                result = Int32.Parse(value);
            }
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Gets a value.
        /// </summary>
        /// <param name="configurationValues">The configuration values.</param>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The value.</returns>
        public bool GetValue(IConfigurationValues configurationValues, string key, bool defaultValue)
        {
            tracing.EnterService(configurationValues, key, defaultValue);
            if (configurationValues == null)
            {
                throw new ArgumentNullException(@"configurationValues");
            }
            bool result = defaultValue;
            string value = GetValue(configurationValues, key);
            if (value != null)
            {
                // Boolean.Parse accepts True or False in any letter case; any other text throws
                // FormatException instead of falling back to defaultValue.
                result = Boolean.Parse(value);
            }
            tracing.LeaveMethod(result);
            return result;
        }
        
        /// <summary>
        /// Gets the list of strings belonging to the given key,
        /// saved in the given configuration.
        /// </summary>
        /// <param name="configurationValues">The configuration values.</param>
        /// <param name="key">The key.</param>
        /// <returns>A list of strings.</returns>
        public IList<string> GetList(IConfigurationValues configurationValues, string key)
        {
            tracing.EnterService(configurationValues, key);
            if (configurationValues == null)
            {
                throw new ArgumentNullException(@"configurationValues");
            }
            ConfigurationValues values = configurationValues as ConfigurationValues;
            IList<string> result = null;
            if (values != null)
            {
                result = values.GetList(key);
            }
            // Also covers a configurationValues that is not a ConfigurationValues, which yields an
            // empty list instead of null.
            if (result == null)
            {
                result = new List<string>();
            }
            tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Replace or add a list of values under the given key to the given configuration.
        /// </summary>
        /// <param name="configurationValues">The configuration values.</param>
        /// <param name="key">The key.</param>
        /// <param name="listOfValues">The list of values.</param>
        public void SetList(IConfigurationValues configurationValues, string key, IEnumerable<string> listOfValues)
        {
            tracing.EnterService(configurationValues, key, listOfValues);
            if (configurationValues == null)
            {
                throw new ArgumentNullException(@"configurationValues");
            }
            ConfigurationValues values = configurationValues as ConfigurationValues;
            if (values != null)
            {
                values.SetList(key, listOfValues);
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Saves the specified configuration.
        /// </summary>
        /// <param name="configurationValues">The configuration values.</param>
        public void Save(IConfigurationValues configurationValues)
        {
            tracing.EnterMethod(configurationValues);
            if (configurationValues == null)
            {
                throw new ArgumentNullException(@"configurationValues");
            }
            ConfigurationValues values = configurationValues as ConfigurationValues;
            if (values != null)
            {
                // Other IConfigurationValues implementations are ignored. Files obtained from Open
                // are written only through this method, never by the parameterless Save.
                values.Save();
            }
        }

        /// <summary>
        /// Gets configuration values.
        /// </summary>
        /// <param name="storageOptions">The StorageOption.</param>
        /// <returns>Configuration values.</returns>
        public IConfigurationValues GetConfigurationValues(StorageOption storageOptions)
        {
            ConfigurationValues values = null;
            // Each case goes through the lazy property, so asking for a file opens it if it is not
            // open yet.
            switch (storageOptions)
            {
                case StorageOption.GlobalAllUsers:
                    values = this.ValuesGlobalAllUsers;
                    break;
                case StorageOption.GlobalUser:
                    values = this.ValuesGlobalUser;
                    break;
                case StorageOption.ApplicationAllUsers:
                    values = this.ValuesApplicationAllUsers;
                    break;
                case StorageOption.ApplicationUser:
                    values = this.ValuesApplicationUser;
                    break;
            }
            // Null only for a value outside the four cases.
            return values;
        }
        #endregion

        #region Properties - Internal

        /// <summary>
        /// Creates the common application directory when it is missing, so a later Save has a
        /// folder to write into. The directory comes from the ICustomization service.
        /// </summary>
        private static string CommonApplicationFolder
        {
            get
            {
                DirectoryInfo directory = Customization.CustomizedFolder.CommonApplicationDirectory;
                if (!directory.Exists)
                {
                    directory.Create();
                }
                return directory.FullName;
            }
        }

        /// <summary>
        /// Same as above for the application directory, which holds the two user files.
        /// </summary>
        private static string UserApplicationFolder
        {
            get
            {
                DirectoryInfo directory = Customization.CustomizedFolder.ApplicationDirectory;
                if (!directory.Exists)
                {
                    directory.Create();
                }
                return directory.FullName;
            }
        }

        /// <summary>
        /// Resolved from SystemManager on every access, with no caching.
        /// </summary>
        private static ICustomization Customization
        {
            get { return SystemManager.GetService<ICustomization>(); }
        }

        /// <summary>
        /// The four file properties share one pattern: on first access they build the path, open
        /// the file through OpenConfiguration and keep the wrapper in the backing field, and later
        /// accesses return that same instance.
        /// </summary>
        private ConfigurationValues ValuesGlobalAllUsers
        {
            get
            {
                if (valuesGlobalAllUsers == null)
                {
                    tracing.Debug("Opening configuration GlobalAllUsers.");
                    // The two all-users files go into CommonApplicationFolder; the file names have
                    // no extension.
                    FileInfo configurationFile = new FileInfo(Path.Combine(CommonApplicationFolder, @"OptionsGlobalAllUsers"));
                    System.Configuration.Configuration configuration = OpenConfiguration(configurationFile);
                    valuesGlobalAllUsers = new ConfigurationValues(configuration);
                    tracing.Debug("Configuration open.");
                }
                return valuesGlobalAllUsers;
            }
        }

        public ConfigurationValues ValuesGlobalUser
        {
            get
            {
                if (valuesGlobalUser == null)
                {
                    tracing.Debug("Opening configuration GlobalUser.");
                    FileInfo configurationFile = new FileInfo(Path.Combine(UserApplicationFolder, @"OptionsGlobalUser"));
                    System.Configuration.Configuration configuration = OpenConfiguration(configurationFile);
                    valuesGlobalUser = new ConfigurationValues(configuration);
                    tracing.Debug("Configuration open.");
                }
                return valuesGlobalUser;
            }
        }

        public ConfigurationValues ValuesApplicationAllUsers
        {
            get
            {
                if (valuesApplicationAllUsers == null)
                {
                    tracing.Debug("Opening configuration ApplicationAllUsers.");
                    FileInfo configurationFile = new FileInfo(Path.Combine(CommonApplicationFolder, @"OptionsApplicationAllUsers"));
                    System.Configuration.Configuration configuration = OpenConfiguration(configurationFile);
                    valuesApplicationAllUsers = new ConfigurationValues(configuration);
                    tracing.Debug("Configuration open.");
                }
                return valuesApplicationAllUsers;
            }
        }

        public ConfigurationValues ValuesApplicationUser
        {
            get
            {
                if (valuesApplicationUser == null)
                {
                    tracing.Debug("Opening configuration ApplicationUser.");
                    FileInfo configurationFile = new FileInfo(Path.Combine(UserApplicationFolder, @"OptionsApplicationUser"));
                    System.Configuration.Configuration configuration = OpenConfiguration(configurationFile);
                    valuesApplicationUser = new ConfigurationValues(configuration);
                    tracing.Debug("Configuration open.");
                }
                return valuesApplicationUser;
            }
        }

        #endregion

        #region Methods - Internal

        /// <summary>
        /// Maps the given file as an exe configuration so that System.Configuration reads and
        /// writes it directly. If the first open throws, the file is made deletable, deleted and
        /// opened again without it, which discards every value the file held. An exception on the
        /// second open reaches the caller.
        /// </summary>
        private System.Configuration.Configuration OpenConfiguration(FileInfo configurationFile)
        {
            System.Configuration.Configuration configuration;
            // ConfigurationUserLevel.None below means no roaming or local user file is layered on
            // top of the mapped file.
            ExeConfigurationFileMap configurationMap = new ExeConfigurationFileMap { ExeConfigFilename = configurationFile.FullName };
            try
            {
                configuration = ConfigurationManager.OpenMappedExeConfiguration(configurationMap, ConfigurationUserLevel.None);
            }
            catch (Exception exception)
            {
                tracing.Exception(exception);
                if (configurationFile.Exists)
                {
                    // Attributes are reset first because a read-only file cannot be deleted.
                    configurationFile.Attributes = System.IO.FileAttributes.Normal;
                    configurationFile.Delete();

                }
                configuration = ConfigurationManager.OpenMappedExeConfiguration(configurationMap, ConfigurationUserLevel.None);
            }
            return configuration;
        }

        /// <summary>
        /// The search order is fixed: GlobalAllUsers, GlobalUser, ApplicationAllUsers,
        /// ApplicationUser. Each miss moves on to the next property, so a key found nowhere opens
        /// all four files, and the result is null.
        /// </summary>
        private ConfigurationValues GetValues(string key)
        {
            if (ValuesGlobalAllUsers.Contains(key))
            {
                return ValuesGlobalAllUsers;
            }
            else if (ValuesGlobalUser.Contains(key))
            {
                return ValuesGlobalUser;
            }
            else if (ValuesApplicationAllUsers.Contains(key))
            {
                return ValuesApplicationAllUsers;
            }
            else if (ValuesApplicationUser.Contains(key))
            {
                return ValuesApplicationUser;
            }
            return null;
        }

        /// <summary>
        /// Raw lookup shared by the public getters. It returns null when the key is absent or when
        /// configurationValues is not a ConfigurationValues, and throws ArgumentNullException for a
        /// null configurationValues.
        /// </summary>
        private string GetValue(IConfigurationValues configurationValues, string key)
        {
            tracing.EnterService(configurationValues, key);
            if (configurationValues == null)
            {
                throw new ArgumentNullException(@"configurationValues");
            }
            ConfigurationValues values = configurationValues as ConfigurationValues;
            string result = null;
            if (values != null)
            {
                result = values.GetValue(key);
            }
            tracing.LeaveMethod(result);
            return result;
        }

        #endregion
    }

    /// <summary>
    /// FolderBrowser Configuration
    /// </summary>
    internal class FolderBrowserConfiguration : IFolderBrowserConfiguration
    {
        #region Variables

        /// <summary>
        /// In-memory copy of the last selected folder; StoreFolders is what writes it to
        /// configuration.
        /// </summary>
        private string lastSelectedFolder;

        #endregion

        #region Constructor

        public FolderBrowserConfiguration(string folderListOptionName, string lastSelectedFolderOptionName, IConfiguration configuration)
        {
            FolderListOptionName = folderListOptionName;
            LastSelectedFolderOptionName = lastSelectedFolderOptionName;
            Configuration = configuration;
            // Default cap used by both ConfiguredFolders and StoreFolders; callers may change it
            // after construction.
            MaxNumberOfConfiguredFolders = 10;

            // Read through the file search, so the value comes from whichever file holds the
            // option, while StoreFolders always writes to ApplicationAllUsers. An unset option
            // gives an empty string.
            lastSelectedFolder = Configuration.GetValue(LastSelectedFolderOptionName, String.Empty);
        }

        #endregion

        #region Properties - Public

        /// <summary>
        /// Gets the OptionName of the saved folder list.
        /// </summary>
        /// <value>The OptionName of the saved folder list.</value>
        public string FolderListOptionName { get; }

        /// <summary>
        /// Gets the OptionName of the saved last selected folder.
        /// </summary>
        /// <value>The OptionName of the saved last selected folder.</value>
        public string LastSelectedFolderOptionName { get; }

        /// <summary>
        /// Gets or sets the maximum number of configured folders.
        /// Default is 10.
        /// </summary>
        /// <value>The maximum number of configured folders.</value>
        public int MaxNumberOfConfiguredFolders { get; set; }

        /// <summary>
        /// Gets the configured folders.
        /// Only existing folders of the maximum amount stored in configuration are taken.
        /// </summary>
        /// <value>The configured folders.</value>
        public System.Collections.ObjectModel.ObservableCollection<string> ConfiguredFolders
        {
            // Rebuilt from configuration on each access, so the collection is a snapshot and
            // changes made to it are not stored.
            get
            {
                var obsFolders = new System.Collections.ObjectModel.ObservableCollection<string>();

                // Stored folders that no longer exist on disk are skipped and do not count toward
                // the cap.
                IList<string> folders = Configuration.GetList(FolderListOptionName);

                int n = 0;
                foreach (string folder in folders)
                {
                    if (System.IO.Directory.Exists(folder))
                    {
                        // n is compared before it is incremented. With the default of 10, existing
                        // folders 0 through 9 are added and the eleventh existing one ends the
                        // loop; a cap of 0 or less gives an empty collection.
                        if (n++ >= MaxNumberOfConfiguredFolders)
                            break;

                        obsFolders.Add(folder);
                    }
                }
                return obsFolders;
            }
        }

        /// <summary>
        /// Gets or sets the last selected folder.
        /// </summary>
        /// <value>The last selected folder.</value>
        public string LastSelectedFolder
        {
            get
            {
                return lastSelectedFolder;
            }
            set
            {
                lastSelectedFolder = value;
            }
        }
        #endregion

        #region Methods - Public

        /// <summary>
        /// Stores the given folders in the configuration.
        /// This method automatically reduces the number of stored folders
        /// to the configured maximum number of folders.
        /// The given selected folder is stored to be a part of the folders lists and
        /// as the last selected folder.
        /// </summary>
        /// <param name="folders">The folders which are included in the stored list.</param>
        /// <param name="selectedFolder">The selected folder which is the last chosen folder as such.</param>
        public void StoreFolders(IEnumerable<string> folders, string selectedFolder)
        {

            // The selected folder always comes first, even if it is not among the given folders or
            // does not exist.
            List<string> foldersToStore = new List<string> { selectedFolder };

            int n = 0;
            // The sequence is turned into a list once so that Contains below does not enumerate it
            // again. A null folders argument throws ArgumentNullException from the List
            // constructor.
            IList<string> existingFolders = folders as IList<string> ?? new List<string>(folders);

            // Only folders already in the stored list are kept, in their stored order. A folder in
            // the given list that was never stored is not added by this method.
            foreach (string folder in ConfiguredFolders)
            {
                // We only store existing folders into the folder list using
                // the maximum configured folder number as the maximum number
                // which just have to be tested.
                if (!folder.Equals(selectedFolder) && existingFolders.Contains(folder))
                {
                    // The pre-increment lets through MaxNumberOfConfiguredFolders other folders,
                    // so with the default of 10 up to 11 entries are stored, counting the selected
                    // one. The next read of ConfiguredFolders returns at most 10 of them.
                    if (++n > MaxNumberOfConfiguredFolders)
                    {
                        break;
                    }
                    foldersToStore.Add(folder);
                }
            }

            // The setter changes only the field, which the SetValue call below then stores.
            LastSelectedFolder = selectedFolder;

            // Both writes go to the ApplicationAllUsers file in memory; they reach disk only when
            // Save is called on the configuration service.
            Configuration.SetList(StorageOption.ApplicationAllUsers, FolderListOptionName, foldersToStore);
            Configuration.SetValue(StorageOption.ApplicationAllUsers, LastSelectedFolderOptionName, lastSelectedFolder);
        }
        #endregion

        #region Properties - Internal

        /// <summary>
        /// The service passed to the constructor; every read and write this helper makes goes
        /// through it.
        /// </summary>
        private IConfiguration Configuration { get; }
        #endregion
    }
}
