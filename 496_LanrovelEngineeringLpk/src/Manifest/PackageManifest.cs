using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Lanrovel.Engineering.Lpk.Manifest
{
    /// <summary>Represents a package manifest of a LPK file.</summary>
    public class PackageManifest
    {
        /// <summary>Holds the package identifier.</summary>
        private readonly PackageIdentifier packageIdentifier;
        /// <summary>Holds the content for the view of this package.</summary>
        private string contentForView;

        /// <summary>Holds one or more references to modules contained in the LPK file.</summary>
        private readonly SortedDictionary<string, PackageModule> modules = new SortedDictionary<string, PackageModule>();

        /// <summary>Holds the name of this package.</summary>
        private readonly LocalizedText packageName = new LocalizedText();

        /// <summary>Holds the display node.</summary>
        private readonly LocalizedText displayNodes = new LocalizedText();

        /// <summary>Holds the content text.</summary>
        private readonly LocalizedText contentText = new LocalizedText();

        /// <summary>Holds optional properties of this package, i.e. last release date</summary>
        private readonly PropertyCollection properties = new PropertyCollection();

        /// <summary>Package history</summary>
        private PackageHistory packageHistory = new PackageHistory();

        /// <summary>Initializes a new instance of the <see cref="PackageManifest"/> class.</summary>
        public PackageManifest()
        {
            packageIdentifier = new PackageIdentifier();
        }

        /// <summary>Initializes a new instance of the <see cref="PackageManifest"/> class with the given ID.</summary>
        /// <param name="id">The ID.</param>
        /// <param name="version">The version of this package.</param>
        public PackageManifest(Guid id, Version version)
        {
            packageIdentifier = new PackageIdentifier(id, version);
        }

        /// <summary>Initializes a new instance of the <see cref="PackageManifest"/> class.
        /// Creates a deep copy of the original package.</summary>
        /// <remarks>The cloned package will have no PublicKeyToken set.</remarks>
        /// <param name="original">The original.</param>
        public PackageManifest(PackageManifest original)
        {
            if (original == null)
            {
                throw new ArgumentNullException("original");
            }

            // The identifier is copied rather than shared, so changing the clone's id, version or
            // company leaves the original untouched.
            packageIdentifier = new PackageIdentifier(original.packageIdentifier);
            IsPrivate = original.IsPrivate;

            // Copy all text fields
            packageName = new LocalizedText(original.packageName);
            // Content is copied before ContentForView; the ContentForView getter falls back to
            // Content, so an unset view value is copied as the Content value and then stored
            // explicitly on the clone.
            Content = original.Content;
            contentText = new LocalizedText(original.contentText);
            ContentForView = original.ContentForView;
            InstallStrategyName = original.InstallStrategyName;
            displayNodes = new LocalizedText(original.displayNodes);

            // Copy custom properties
            foreach (string key in original.Properties.Keys)
            {
                // Add throws on a duplicate key, which cannot happen here because the new
                // collection starts empty and the source keys are unique.
                Properties.Add(key, original.Properties[key]);
            }

            ReleaseCode = original.ReleaseCode;

            // Copy package history.
            packageHistory.CreatedAt = original.PackageHistory.CreatedAt;
            // The history items are re-added one by one so the clone gets its own list; the
            // timestamps are value types and copy directly.
            packageHistory.UpdatedAt = original.PackageHistory.UpdatedAt;
            foreach (HistoryItem history in original.PackageHistory.HistoryItems)
            {
                packageHistory.AddHistoryItem(history.DateTime, history.Text);
            }

            // Copy modules
            foreach (var m in original.Modules)
            {
                // Each module is rebuilt from path, name and version only, so module properties
                // are not carried over to the clone.
                AddModule(new PackageModule(m.Path, m.Name, m.Version));
            }
        }

        #region Properties

        /// <summary>Gets or sets the id of this instance.</summary>
        /// <value>The id.</value>
        public Guid Id
        {
            get
            {
                return packageIdentifier.Id;
            }
            set
            {
                packageIdentifier.Id = value;
            }
        }

        /// <summary>Converts the package manifest id to a well defined string.</summary>
        /// <returns>String representation of the id.</returns>
        public string IdString
        {
            get
            {
                return packageIdentifier.IdString;
            }
        }


        /// <summary>Gets or sets the company of this instance.</summary>
        /// <value>The company.</value>
        public string Company
        {
            get
            {
                return packageIdentifier.Company;
            }
            set
            {
                packageIdentifier.Company = value;
            }
        }

        /// <summary>Gets the specified module from <see cref="Modules" /> collection.</summary>
        /// <param name="moduleName">Name of the module.</param>
        /// <returns>The module if exists, otherwise <c>null</c> .</returns>
        public PackageModule GetModule(string moduleName)
        {
            // Matching is ordinal and case-sensitive; a module with a null name throws here. The
            // lookup walks a fresh copy of the module list on every call.
            return Modules.FirstOrDefault(module => module.Name.Equals(moduleName));
        }

        /// <summary>Gets or sets a value indicating whether this package is private.</summary>
        /// <value><c>true</c> if this package is private; otherwise, <c>false</c>.</value>
        public bool IsPrivate { get; set; }

        /// <summary>Gets or sets the version of this package.</summary>
        /// <value>The version.</value>
        public Version Version
        {
            get
            {
                return packageIdentifier.Version;
            }
            set
            {
                packageIdentifier.Version = value;
            }
        }

        /// <summary>Gets the package name.</summary>
        /// <value>The package name.</value>
        public LocalizedText PackageName
        {
            get
            {
                return packageName;
            }
        }
      
        /// <summary>Gets or sets the content.
        /// The content defines the content node name in the project structure.</summary>
        /// <value>The content.</value>
        public string Content { get; set; }
     
        /// <summary>
        /// Gets or sets the content for view. 
        /// If this property isn't set, <see cref="Content"/> is used to create the view.
        /// </summary>
        /// <value>The content for view.</value>
        public string ContentForView
        {
            get
            {
                // An empty string counts as unset, so setting ContentForView to "" makes the
                // getter return Content again.
                return string.IsNullOrEmpty(contentForView) ? Content : contentForView;
            }
            set
            {
                contentForView = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the install strategy.
        /// </summary>
        /// <value>The name of the install strategy.</value>
        public string InstallStrategyName { get; set; }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>The properties.</value>
        public PropertyCollection Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// Gets the package history.
        /// </summary>
        /// <value>
        /// The package history.
        /// </value>
        public PackageHistory PackageHistory
        {
            get { return packageHistory; }
            // The reader swaps in a fresh history when the manifest holds a history element; the
            // setter is internal so outside code can only change the existing instance.
            internal set { packageHistory = value; }
        }

        /// <summary>Gets the installation information of this package. 
        /// May be <c>null</c>, if this package is not installed.</summary>
        /// <value>The package installation info.</value>
        public PackageInstallationInfo InstallationInfo { get; internal set; }

        /// <summary>Sets the data related to the installation into the internal fields.
        /// This method is intended to be used only by LPK package installers.</summary>
        /// <param name="time">The time of install.</param>
        /// <param name="source">The source.</param>
        /// <param name="sizeOfModules">Size of the modules.</param>
        public void SetInstallationInfo(DateTime time, string source, long sizeOfModules)
        {
            // Any earlier installation info is replaced, not merged.
            InstallationInfo = new PackageInstallationInfo(time, source, sizeOfModules);
        }

        /// <summary>
        /// Gets or sets the release code.
        /// </summary>
        /// <value>The release code.</value>
        public int ReleaseCode { get; set; }

        /// <summary>
        /// Returns the property value with the given name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The property value.</returns>
        [Obsolete("Use the property collection.")]
        public string GetPropertyValue(string name)
        {
            if (Properties.Contains(name))
            {
                return Properties[name];
            }

            return null;
        }

        /// <summary>
        /// Sets the property to a value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        [Obsolete("Use the property collection.")]
        public void SetProperty(string name, string value)
        {
            Properties[name] = value;
        }

        /// <summary>Display nodes.
        /// The display nodes define the path in the index view</summary>
        /// <value>The display nodes.</value>
        public LocalizedText DisplayNodesText
        {
            get
            {
                return displayNodes;
            }
        }

        /// <summary>Splits the given display nodes.
        /// Display nodes separated by @.</summary>
        /// <param name="displayNodesText">The display nodes.</param>
        /// <returns>Separated display nodes.</returns>
        public static ReadOnlyCollection<string> SplitDisplayNodes(string displayNodesText)
        {
            if (string.IsNullOrEmpty(displayNodesText))
            {
                // return an empty collection
                return new ReadOnlyCollection<string>(new string[] { });
            }

            // Empty segments are kept, so "A@@B" yields three parts with an empty middle entry,
            // and a trailing "@" yields a trailing empty part.
            string[] parts = displayNodesText.Split(new[] { '@' });
            return new ReadOnlyCollection<string>(parts);
        }

        /// <summary>Joins the given array to a display node string.</summary>
        /// <param name="displayNodes">The display nodes.</param>
        /// <returns>Joined string of the display nodes.</returns>
        public static string JoinDisplayNodes(string[] displayNodes)
        {
            // No escaping is done, so a node name that itself contains "@" splits into extra nodes
            // when read back.
            return string.Join("@", displayNodes);
        }

        /// <summary>Sets the display nodes names to the value of the <see cref="DisplayNodesText"/>.</summary>
        /// <param name="values">The display nodes.</param>
        /// <param name="culture">The culture.</param>
        public void SetDisplayNodes(string[] values, CultureInfo culture)
        {
            // A null culture and the invariant culture both write the neutral Text; any other
            // culture gets its own localized entry.
            if (culture == null ||
                culture.Equals(CultureInfo.InvariantCulture))
            {
                displayNodes.Text = string.Join("@", values);
            }
            else
            {
                displayNodes.SetLocalizedText(culture, string.Join("@", values));
            }
        }

        /// <summary>
        /// Sets the package name text to a value for the <see cref="PackageName"/> property.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="culture">The culture.</param>
        public void SetPackageName(string name, CultureInfo culture)
        {
            if (culture == null ||
                culture.Equals(CultureInfo.InvariantCulture))
            {
                packageName.Text = name;
            }
            else
            {
                packageName.SetLocalizedText(culture, name);
            }
        }


        /// <summary>
        /// Sets the content text.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="culture">The culture.</param>
        public void SetContentText(string name, CultureInfo culture)
        {
            if (culture == null ||
                culture.Equals(CultureInfo.InvariantCulture))
            {
                contentText.Text = name;
            }
            else
            {
                contentText.SetLocalizedText(culture, name);
            }
        }

        /// <summary>Gets the content text.</summary>
        /// <value>The content text.</value>
        public LocalizedText ContentText
        {
            get
            {
                return contentText;
            }
        }

        /// <summary>Gets a collection of one or more modules contained in this package.</summary>
        /// <value>The modules.</value>
        public ReadOnlyCollection<PackageModule> Modules
        {
            get
            {
                // Copy all modules
                return new ReadOnlyCollection<PackageModule>(modules.Values.ToList());
            }
        }

        /// <summary>Adds a singe module to the package.</summary>
        /// <param name="module">The module.</param>
        public void AddModule(PackageModule module)
        {
            // Modules are keyed by name: adding a second module with the same name replaces the
            // first, and a null name throws.
            modules[module.Name] = module;
        }

        /// <summary>Removes the module from the <see cref="Modules"/> collection.</summary>
        /// <param name="packageModule">The package module.</param>
        internal void RemoveModule(PackageModule packageModule)
        {
            if (modules.ContainsKey(packageModule.Name))
            {
                modules.Remove(packageModule.Name);
            }
        }

        /// <summary>Removes all modules from the <see cref="Modules"/> collection.</summary>
        internal void ClearModules()
        {
            modules.Clear();
        }

        /// <summary>Gets all different cultures for this package.</summary>
        /// <value>The cultures.</value>
        public IEnumerable<CultureInfo> Cultures
        {
            get
            {
                List<CultureInfo> cultures = new List<CultureInfo>();
                // Only package name and display node cultures are collected; content text cultures
                // are not included. Order follows first appearance, package name cultures first.
                foreach (CultureInfo culture in packageName.Cultures)
                {
                    if (!cultures.Contains(culture) &&
                        !culture.Equals(CultureInfo.InvariantCulture))
                    {
                        cultures.Add(culture);
                    }
                }

                foreach (CultureInfo culture in displayNodes.Cultures)
                {
                    if (!cultures.Contains(culture) &&
                        !culture.Equals(CultureInfo.InvariantCulture))
                    {
                        cultures.Add(culture);
                    }
                }

                return cultures;
            }
        }

        #endregion

        #region Methods

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            if (Version != null)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} ({1} V{2})", PackageName.Text, IdString, Version);
            }

            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", PackageName.Text, IdString);
        }

        /// <summary>Indicates whether the current object is equal to another object of the same type. </summary>
        /// <returns>true if the current object is equal to the <paramref name="obj"/> parameter; otherwise, false.</returns>
        /// <param name="obj">An object to compare with this object.</param>
        public override bool Equals(object obj)
        {
            PackageManifest other = obj as PackageManifest;
            if (other != null)
            {
                // Equality covers id, version and company only; names, modules and properties do
                // not take part.
                if (!other.Id.Equals(Id))
                {
                    return false;
                }

                bool sameVersion = true;
                if (other.Version != null)
                {
                    sameVersion = other.Version.Equals(Version);
                }
                else
                {
                    sameVersion = Version == null;
                }

                bool sameCompany = true;
                if (other.Company != null)
                {
                    sameCompany = other.Company.Equals(Company);
                }
                else
                {
                    sameCompany = Company == null;
                }

                return sameVersion && sameCompany;
            }

            return false;
        }

        /// <summary>Serves as a hash function for a particular type.</summary>
        /// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
        public override int GetHashCode()
        {
            if (Version == null)
            {
                return Id.GetHashCode();
            }

            // Company is left out of the hash, which stays consistent with Equals because equal
            // objects still share id and version.
            return Id.GetHashCode() + Version.GetHashCode(); 
        }

        /// <summary>
        /// Creates a clone for the <see cref="PackageContentHashExtension.ComputeContentHash"/> method.
        /// This clone has a normed id, version and package history.
        /// </summary>
        /// <returns>An normed id, version and package history clone of this object.</returns>
        internal PackageManifest GetCloneForContentHashCalculation()
        {
            // Id, version and timestamps are fixed to constants so two manifests that differ only
            // in these values produce the same content hash.
            PackageManifest clone = new PackageManifest(this) { 
                Id = new Guid("00000000-0000-0000-0000-000000000000"),
                Version = new Version(0, 0, 0, 0), 
                packageHistory = new PackageHistory
                {
                    CreatedAt = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Unspecified),
                    UpdatedAt = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Unspecified),
                }
            };

            foreach (var module in clone.Modules)
            {
                // The clone's modules are new objects from the copy constructor, so zeroing their
                // versions leaves the original modules unchanged.
                module.Version = new Version(0, 0, 0, 0);
            }

            // The stored hash is removed so that the hash does not depend on its own previous
            // value.
            if (clone.Properties.ContainsKey("ContentHash"))
            {
                clone.Properties.Remove("ContentHash");
            }

            return clone;
        }

        #endregion
    }
}
