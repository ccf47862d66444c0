namespace Lanrovel.SmartMotor.Model {
    using Lanrovel.Engineering.Customization.Contracts.Services;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    
    
    /// <summary>
    /// The ConfigurationManager class provides basic services to store and retrieve 
    /// configuration data.
    /// </summary>
    public static class ConfigurationManager {
        
        private static System.IO.FileInfo configurationFile;
        
        private static System.Xml.XmlDocument xmlDoc;
        
        private static System.Xml.XmlElement xmlRoot;
        
        /// <summary>
        /// Loads the configuration from file.
        /// </summary>
        public static void LoadConfiguration() {
            // Create new document instance
            xmlDoc = new System.Xml.XmlDocument();
            // With a null resolver, no external DTDs or entities are fetched while the file loads.
            xmlDoc.XmlResolver = null;
            // Test if source data exist
            if (System.IO.File.Exists(ConfigurationFile.FullName)) {
                // Load document
                xmlDoc.Load(ConfigurationFile.FullName);
                // Get root element
                xmlRoot = xmlDoc.DocumentElement;
                // Whatever root element the file has is used, and its name is not checked.
                return;
            }
            // Create new configuration element
            xmlRoot = xmlDoc.CreateElement("Configuration");
            // A new document starts with an empty Configuration root. Nothing reaches disk until
            // SaveConfiguration runs.
            xmlDoc.AppendChild(xmlRoot);
        }
        
        /// <summary>
        /// Gets a character string.
        /// </summary>
        /// 
        ///<param name="key">
        /// The key to the configuration item.
        ///</param>
        ///<param name="defaultValue">
        /// The value returned if the configuration value is not available.
        ///</param>
        public static string GetValue(string key, string defaultValue) {
            // Before LoadConfiguration has run, every getter returns its default and every setter
            // does nothing.
            if ((xmlRoot == null)) {
                return defaultValue;
            }
            // Get element from configuration definition
            System.Xml.XmlElement xmlElement = xmlRoot[key];
            // The indexer returns only the first direct child with this name. An element that
            // exists but is empty yields an empty string, not the default.
            if ((xmlElement == null)) {
                return defaultValue;
            }
            return xmlElement.InnerText;
        }
        
        /// <summary>
        /// Gets a Boolean value.
        /// </summary>
        /// 
        ///<param name="key">
        /// The key to the configuration item.
        ///</param>
        ///<param name="defaultValue">
        /// The value returned if the configuration value is not available.
        ///</param>
        public static bool GetValue(string key, bool defaultValue) {
            string strValue = GetValue(key, null);
            if ((strValue == null)) {
                return defaultValue;
            }
            // Boolean.Parse accepts "True" or "False" in any case. Any other stored text throws a
            // FormatException.
            return Boolean.Parse(strValue);
        }
        
        /// <summary>
        /// Gets an integer value.
        /// </summary>
        /// 
        ///<param name="key">
        /// The key to the configuration item.
        ///</param>
        ///<param name="defaultValue">
        /// The value returned if the configuration value is not available.
        ///</param>
        public static int GetValue(string key, int defaultValue) {
            string strValue = GetValue(key, null);
            if ((strValue == null)) {
                return defaultValue;
            }
            // The invariant culture matches the way SetValue writes integers, so a stored value
            // reads back the same under any user locale.
            return Int32.Parse(strValue, CultureInfo.InvariantCulture);
        }
        
        /// <summary>
        /// Gets the values given by the specified key.
        /// </summary>
        /// 
        ///<param name="key">
        /// The key to the configuration items.
        ///</param>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static List<string> GetList(string key) {
            if ((xmlRoot == null)) {
                return null;
            }
            // Get element from configuration definition
            System.Xml.XmlElement xmlElement = xmlRoot[key];
            if ((xmlElement == null)) {
                return null;
            }
            // Return all element
            System.Xml.XmlNodeList elementList = xmlElement.GetElementsByTagName("Entry");
            // GetElementsByTagName searches all descendants, not only direct children. A key with
            // no entries gives an empty list, while a missing key gives null.
            List<string> values = new List<string>(elementList.Count);
            foreach (System.Xml.XmlElement xmlCurrentElement in elementList) {
                values.Add(xmlCurrentElement.InnerText);
            }
            return values;
        }
        
        /// <summary>
        /// Persists all configuration Items to a configuration file.
        /// </summary>
        public static void SaveConfiguration() {
            // Test if directory does exist
            if (!ConfigurationFile.Directory.Exists) {
                ConfigurationFile.Directory.Create();
            }
            // LoadConfiguration must have run first, or xmlDoc is null. The directory is created
            // on demand, so the first save also works on a new machine.
            xmlDoc.Save(ConfigurationFile.FullName);
        }
        
        /// <summary>
        /// Configures a character string.
        /// </summary>
        /// 
        ///<param name="key">
        /// The key to the configuration item.
        ///</param>
        ///<param name="value">
        /// The value assigned to the configuration item. 
        /// <br/>If the configuration item does not exist, it is added to the configuration.
        ///</param>
        public static void SetValue(string key, string value) {
            if ((xmlRoot == null)) {
                return;
            }
            // Get element from configuration definition
            System.Xml.XmlElement xmlElement = xmlRoot[key];
            // Replacing the element rather than editing it moves the key to the end of the root.
            // The key must be a valid XML element name, or CreateElement throws.
            if ((xmlElement != null)) {
                // Delete existing tree
                xmlRoot.RemoveChild(xmlElement);
            }
            // Create new element
            xmlElement = xmlDoc.CreateElement(key);
            xmlRoot.AppendChild(xmlElement);
            // CDATA keeps the value's characters as written, so markup characters need no
            // escaping.
            System.Xml.XmlCDataSection xmlData = xmlDoc.CreateCDataSection(value);
            xmlElement.AppendChild(xmlData);
        }
        
        /// <summary>
        /// Configures a Boolean value.
        /// </summary>
        /// 
        ///<param name="key">
        /// The key to the configuration item.
        ///</param>
        ///<param name="value">
        /// The value assigned to the configuration item. 
        /// <br/>If the configuration item does not exist, it is added to the configuration.
        ///</param>
        public static void SetValue(string key, bool value) {
            SetValue(key, value.ToString(CultureInfo.InvariantCulture));
        }
        
        /// <summary>
        /// Configures an integer value.
        /// </summary>
        /// 
        ///<param name="key">
        /// The key to the configuration item.
        ///</param>
        ///<param name="value">
        /// The value assigned to the configuration item. 
        /// <br/>If the configuration item does not exist, it is added to the configuration.
        ///</param>
        public static void SetValue(string key, int value) {
            SetValue(key, value.ToString(CultureInfo.InvariantCulture));
        }
        
        /// <summary>
        /// Configures a list of character strings.
        /// </summary>
        /// 
        ///<param name="key">
        /// The key to the configuration items.
        ///</param>
        ///<param name="list">
        /// The values tp configure.
        ///</param>
        public static void SetList(string key, IEnumerable<string> list) {
            if ((xmlRoot == null)) {
                return;
            }
            // Get element from configuration definition
            System.Xml.XmlElement xmlElement = xmlRoot[key];
            // Old entries are removed first, so the stored list is replaced, never merged. An
            // empty sequence leaves an empty element, which GetList returns as an empty list.
            if ((xmlElement != null)) {
                // Delete existing tree
                xmlRoot.RemoveChild(xmlElement);
            }
            // Create new element
            xmlElement = xmlDoc.CreateElement(key);
            xmlRoot.AppendChild(xmlElement);
            foreach (string data in list) {
                System.Xml.XmlElement entryElement = xmlDoc.CreateElement("Entry");
                xmlElement.AppendChild(entryElement);
                System.Xml.XmlCDataSection xmlData = xmlDoc.CreateCDataSection(data);
                entryElement.AppendChild(xmlData);
            }
        }
        
        /// <summary>
        /// Gets or sets NFC beep setting.
        /// </summary>
        public static bool IsNfcBeepOn {
            get {
                // The beep stays on until the user turns it off, because the default applies when
                // the key is absent.
                return GetValue("NFCSound", true);
            }
            set {
                SetValue("NFCSound", value);
            }
        }
        
        private static FileInfo ConfigurationFile {
            get {
                if ((configurationFile == null)) {
                    // The path is built once and cached. Customization must be assigned before the
                    // first load or save. The file name has no extension.
                    configurationFile = new FileInfo(Path.Combine(Customization.CustomizedFolder.ApplicationDirectory.FullName, "Smart Motor\\OptionsApplicationUser"));
                }
                return configurationFile;
            }
        }
        
        /// <summary>
        /// Gets or sets the customization service instance.
        /// </summary>
        internal static ICustomization Customization {
            get;
            set;
        }
    }
}
