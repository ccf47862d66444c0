using System;

namespace Lanrovel.Engineering.Lpk.Manifest
{
    /// <summary>Represents one module contained in a LPK file.</summary>
    public class PackageModule
    {
        /// <summary>Holds optional properties of this module, i.e. hash value</summary>
        private readonly PropertyCollection properties = new PropertyCollection();

        /// <summary>Initializes a new instance of the <see cref="PackageModule"/> class.</summary>
        /// <param name="path">The path.</param>
        /// <param name="name">The name.</param>
        /// <param name="version">The version.</param>
        public PackageModule(string path, string name, System.Version version)
        {
            Path = path;
            Version = version;
            Name = name;
        }

        /// <summary>Initializes a new instance of the <see cref="PackageModule"/> class.</summary>
        /// <param name="name">The name.</param>
        /// <param name="version">The version.</param>
        public PackageModule(string name, System.Version version)
        {
            // For example the name "Lib.dll" gives the path "\Lib.dll".
            Path = "\\" + name;
            Version = version;
            Name = name;
        }

        /// <summary>Gets the path of this module.</summary>
        /// <value>The path.</value>
        public string Path { get; internal set; }

        /// <summary>Gets the version of this module.</summary>
        /// <value>The version.</value>
        public Version Version { get; internal set; }

        /// <summary>Gets the name of this module.</summary>
        /// <value>The name.</value>
        public string Name { get; internal set; }

        /// <summary>Gets the properties.</summary>
        /// <value>The properties.</value>
        public PropertyCollection Properties
        {
            get
            {
                return properties; 
            }
        }
        
        /// <summary>Adds a key/value pair to the properties collection.</summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void AddProperty(string key, string value)
        {
            // The indexer overwrites an existing key instead of throwing like Add does.
            properties[key] = value;
        }
    } // class PackageModule
} // namespace Lanrovel.Engineering.Lpk.Manifest
