/*
 * Builds an in-memory package from a manifest XML element and the directory holding that manifest,
 * and exposes its metadata, target directory definitions and components through the package
 * interfaces. The constructor first checks that the directory is on a local drive and rejects
 * manifests that need a newer installer. It then reads the Strings, General,
 * TargetDirectoryDefinitions, PackageReferences and Components elements, along with side files in
 * the base directory such as origin.xml, Tags and the release notes. Each top-level component read
 * from the manifest is registered by id in a dictionary that backs lookup and enumeration, and a
 * separate array keeps the top-level list. MergeAdditionalPackages later copies components and
 * target directory definitions from additional packages into this one, assigning new ids where
 * needed and rewriting the component references that point at them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Linq;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    #region	Package

    /// <summary>
    /// This is the default implementation of the IPackage interface.
    /// </summary>
    internal class Package : IPackage10, IPackage9, IPackage8, IPackage7, IPackage6, IPackage5, IPackage4, IPackage3, IPackage2, IPackage, IPackageDesignEntity, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Drive type codes returned by the Windows GetDriveType call. The constructor refuses
        /// these four, so only removable, fixed and CD-ROM drives are accepted.
        /// </summary>
        private const uint DRIVE_UNKNOWN = 0u;
        private const uint DRIVE_NO_ROOT_DIR = 1u;
        private const uint DRIVE_REMOTE = 4u;
        private const uint DRIVE_RAMDISK = 6u;

        /// <summary>
        /// Native lookup of the kind of drive a root path such as C:\ belongs to. The result is
        /// compared with the DRIVE_ constants above.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetDriveType")]
        private static extern uint GetDriveType(string rootPathName);

        /// <summary>
        /// Initializes a new instance of the <see cref="Package"/> class.
        /// </summary>
        /// <param name="element">Root XmlElement of a manifest document.</param>
        /// <param name="stBaseDir">Specifies the base directory of this package. This is the
        /// directory the package manifest file is located in.</param>
        /// <param name="checkFileReferences">true if you want the references to be actually checks, otherwise false</param>
        /// <exception cref="T:System.InvalidOperationException">The required installer version is greater
        /// than the expected installer version. Or the file was to read from is not on a local drive.</exception>
        /// <exception cref="T:System.ArgumentNullException">The XmlElement to read from is null</exception>
        /// <exception cref="T:System.ArgumentNullException">The base directory is null</exception>
        internal Package(XmlElement element, string stBaseDir, bool checkFileReferences)
        {
            // Null is rejected for both arguments, but an empty base directory is allowed and only
            // skips the drive check below.
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (stBaseDir == null)
            {
                throw new ArgumentNullException("stBaseDir");
            }

            this._checkFileReferences = checkFileReferences;

            // The drive check runs before any file is read. A package on a network share, on a RAM
            // disk, or under a root that cannot be resolved fails with LocalDriveRequired before
            // origin.xml or any other side file is opened.
            if (!String.IsNullOrEmpty(stBaseDir))
            {
                uint driveType = GetDriveType(LongPath.GetPathRoot(stBaseDir));
                switch (driveType)
                {
                    case DRIVE_REMOTE:
                    case DRIVE_UNKNOWN:
                    case DRIVE_NO_ROOT_DIR:
                    case DRIVE_RAMDISK:
                        throw new InvalidOperationException(Properties.Resources.LocalDriveRequired);
                }
            }

            _stBaseDir = stBaseDir;

            // origin.xml is optional. ReadOrigin catches its own errors, so a missing or malformed
            // file never stops construction.
            ReadOrigin(stBaseDir);

            XmlElement generalElement = XmlHelper.GetRequiredSingleElement(
                element,
                "General");
            // A manifest without RequiredInstallerVersion gets 0.0.0.0. No assembly version is
            // below that, so the check that follows passes.
            this._requiredInstallerVersion = XmlHelper.GetOptionalVersionElement(generalElement,
                                                                                 "RequiredInstallerVersion",
                                                                                 new System.Version(0, 0, 0, 0));

            Version executingAssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            if (executingAssemblyVersion < _requiredInstallerVersion)
            {
                // Common.AssertPackageManagerOutOfDate may supply its own exception. When it
                // returns null, a generic InvalidOperationException naming both versions is thrown
                // instead.
                Exception ex = Common.AssertPackageManagerOutOfDate(executingAssemblyVersion, _requiredInstallerVersion);
                if (ex != null)
                    throw ex;
                else
                    throw new InvalidOperationException(String.Format(Properties.Resources.RequiredInstallerVersion,
                          _requiredInstallerVersion,
                          executingAssemblyVersion));
            }

            XmlHelper.CheckAllowedElementsNoAttributes(element,
                                                       "Strings",
                                                       "General",
                                                       "TargetDirectoryDefinitions",
                                                       "Components",
                                                       "PackageReferences");

            XmlElement stringsElement = XmlHelper.GetOptionalSingleElement(element, "Strings");
            if (stringsElement != null)
            {
                _stringTable.Parse(stringsElement);
            }

            XmlHelper.CheckAllowedElementsNoAttributes(generalElement,
                                                       "Id",
                                                       "Version",
                                                       "Name",
                                                       "Vendor",
                                                       "Copyright",
                                                       "Description",
                                                       "Icon",
                                                       "HTML",
                                                       "RequiredInstallerVersion",
                                                       "LicenseAgreement",
                                                       "ReadMe",
                                                       "Annotation",
                                                       "Build",
                                                       "Id2");

            this._id = XmlHelper.GetRequiredGuidElement(generalElement, "Id");
            this._version = XmlHelper.GetRequiredVersionElement(generalElement, "Version");
            this._lstName = XmlHelper.GetRequiredLocalizedStringElement(generalElement, "Name", _stringTable);
            this._lstVendor = XmlHelper.GetOptionalLocalizedStringElement(generalElement,
                                                                         "Vendor",
                                                                         String.Empty,
                                                                         _stringTable);
            this._lstCopyright = XmlHelper.GetOptionalLocalizedStringElement(generalElement,
                                                                            "Copyright",
                                                                            String.Empty,
                                                                            _stringTable);
            this._lstDescription = XmlHelper.GetOptionalLocalizedStringElement(generalElement,
                                                                              "Description",
                                                                              String.Empty,
                                                                              _stringTable);
            // The icon is kept as raw bytes here. The Icon property converts them only when it is
            // first read.
            this._iconBytes = XmlHelper.GetOptionalIconElement(generalElement, "Icon", stBaseDir);

            // The three localized paths have no default and receive the package itself, whose
            // BaseDirectory has already been set at this point.
            this._html = XmlHelper.GetOptionalLocalizedPathElement(
                generalElement,
                "HTML",
                null,
                this);
            this._licenseAgreement = XmlHelper.GetOptionalLocalizedPathElement(
                generalElement,
                "LicenseAgreement",
                null,
                this);
            this._readMe = XmlHelper.GetOptionalLocalizedPathElement(
                generalElement,
                "ReadMe",
                null,
                this);
            _stBuild = XmlHelper.GetOptionalStringElement(generalElement, "Build");
            // Plain files in the base directory act as flags or side data. 64BitCompatible and
            // ProhibitUninstallation count only by their existence, Tags is read line by line, and
            // LanguageModelVersion is read as raw text.
            _bIs64BitCompatible = LongPathFile.Exists(LongPath.Combine(stBaseDir, "64BitCompatible"));
            this.Tags = ReadTags(LongPath.Combine(stBaseDir, "Tags"));
            this.LanguageModelVersion = ReadLanguageModelVersion(LongPath.Combine(stBaseDir, "LanguageModelVersion"));

            this._prohibitUninstallation = LongPathFile.Exists(LongPath.Combine(stBaseDir, "ProhibitUninstallation"));

            // Id2 is optional. When it is absent, _stId stays null and the Id2 property falls back
            // to the lowercase GUID.
            _stId = XmlHelper.GetOptionalStringElement(generalElement, "Id2");

            // Target directory definitions are read before components, and both readers receive
            // the package itself.
            XmlElement tdds = XmlHelper.GetOptionalSingleElement(element,
                                                                 "TargetDirectoryDefinitions");
            this._targetDirectoryDefinitions =
                ReadManifestHelper.GetTargetDefinitions(tdds, this);

            // PackageReferences is optional, so GetReferencedPackages is given null when the
            // element is missing.
            XmlElement refs = XmlHelper.GetOptionalSingleElement(element, "PackageReferences");
            this.ReferencedPackages = ReadManifestHelper.GetReferencedPackages(refs);

            // Components is read with the required reader, unlike the other top-level sections.
            XmlElement ptr = XmlHelper.GetRequiredSingleElement(element, "Components");
            this._components = ReadManifestHelper.GetComponents(ptr, this);

            // Only the array returned by GetComponents is registered here. Registration treats a
            // repeated id as an XmlSchemaException, so two top-level components that share an id
            // abort construction.
            foreach (IComponent c in this._components)
            {
                RegisterComponent(c);
            }

            // These run last because Extract3rdPartyLicenses builds its file name from Name and
            // Version, which are only set above.
            ExtractReleaseNotes(stBaseDir);
            Extract3rdPartyLicenses(stBaseDir);
        }

        /// <summary>
        /// Returns one tag per line of the file, with any leftover carriage return removed. A
        /// missing file yields an empty array, so the constructor never leaves Tags null.
        /// </summary>
        string[] ReadTags(string fileName)
        {
            if (LongPathFile.Exists(fileName))
            {
                return LongPathFile.ReadAllLines(fileName)
                    .Select(r => r.Replace("\r", ""))
                    .ToArray();
            }
            return new string[] { };
        }

        /// <summary>
        /// Returns the whole file text untrimmed, so a trailing newline in the file stays part of
        /// the value. A missing file yields an empty string.
        /// </summary>
        string ReadLanguageModelVersion(string fileName)
        {
            if (LongPathFile.Exists(fileName))
            {
                return LongPathFile.ReadAllText(fileName);
            }
            return "";
        }

        void Extract3rdPartyLicenses(string stBaseDir)
        {
            string licenseDir = LongPath.Combine(stBaseDir, "License");
            if (LongPathDirectory.Exists(licenseDir))
            {
                string fileName = LongPath.Combine(licenseDir, string.Format("{0} {1}.zip", Name.NeutralString, Version));
                if (LongPathFile.Exists(fileName))
                {
                    ThirdPartyLicensePath = fileName;
                }
            }
        }

        /// <summary>
        /// Prefers a page for the current UI culture and falls back to the neutral page. Under
        /// de-DE it tries release_notes_de-DE.html and then release_notes.html. Under the invariant
        /// culture, whose Name is empty, the first attempt is release_notes_.html.
        /// </summary>
        void ExtractReleaseNotes(string stBaseDir)
        {
            string releaseNotesDir = LongPath.Combine(stBaseDir, "Release Notes");
            if (LongPathDirectory.Exists(releaseNotesDir))
            {
                string fileName = LongPath.Combine(releaseNotesDir, "release_notes_" + System.Threading.Thread.CurrentThread.CurrentUICulture.Name + ".html");
                if (!LongPathFile.Exists(fileName))
                {
                    fileName = LongPath.Combine(releaseNotesDir, "release_notes.html");
                }
                if (LongPathFile.Exists(fileName))
                {
                    ReleaseNotesPath = fileName;
                }
            }
        }

        /// <summary>
        /// Reads only the first URL element and the first SKUNumber element found anywhere in
        /// origin.xml. Later matches are ignored because each loop breaks after one item.
        /// </summary>
        void ReadOrigin(string stBaseDir)
        {
            try
            {
                // Any failure to load the document, such as a missing file, lands in the outer
                // catch, which clears both the origin URL and the store info.
                var doc = XDocument.Load(LongPath.Combine(stBaseDir, "origin.xml"));
                try
                {
                    // If the document has no URL element, the loop body never runs and _originURL
                    // keeps its previous value, which is null for a new package.
                    foreach (var origin in doc.Descendants("URL").Select(origin => origin))
                    {
                        this._originURL = origin.Value;
                        break;
                    }
                }
                catch (Exception)
                {
                    this._originURL = String.Empty;
                }
                try
                {
                    foreach (var origin in doc.Descendants("SKUNumber").Select(origin => origin))
                    {
                        // The SKU text is handed to StoreInfo as it is. When no SKUNumber element
                        // exists, _storeInfo stays null.
                        this._storeInfo = new StoreInfo(origin.Value);
                        break;
                    }
                }
                catch (Exception)
                {
                    this._originURL = String.Empty;
                }
            }
            catch (Exception)
            {
                this._originURL = String.Empty;
                this._storeInfo = null;
            }

        
        }





        #region	IPackage
        
        /// <summary>
        /// Reflects the constructor argument. The field's initial value of true is always
        /// overwritten there.
        /// </summary>
        public bool CheckFileReferences
        {
            get
            {
                return _checkFileReferences;
            }
        }

        /// <summary>
        /// Gets or sets the unique ID of the package.
        /// </summary>
        public Guid Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Returns the explicit Id2 from the manifest when present. Otherwise it returns the GUID
        /// in its default hyphenated form, forced to lowercase. Setting null restores that
        /// fallback.
        /// </summary>
        public string Id2
        {
            get 
            {
                if (_stId == null)
                    return Id.ToString().ToLower();
                else
                    return _stId;   
            }
            set { _stId = value; }
        }

        /// <summary>
        /// Gets or sets the package version.
        /// </summary>
        public Version Version
        {
            get { return this._version; }
            set { this._version = value; }
        }

        /// <summary>
        /// Gets or sets the localized package name.
        /// </summary>
        public ILocalizedString Name
        {
            get { return this._lstName; }
            set { this._lstName = value; }
        }

        /// <summary>
        /// Gets or sets the localized vendor name.
        /// </summary>
        public ILocalizedString Vendor
        {
            get { return this._lstVendor; }
            set { this._lstVendor = value; }
        }

        /// <summary>
        /// Gets or sets the localized vendor copyright string.
        /// </summary>
        public ILocalizedString Copyright
        {
            get { return this._lstCopyright; }
            set { this._lstCopyright = value; }
        }

        /// <summary>
        /// Gets or sets the localized description string.
        /// </summary>
        public ILocalizedString Description
        {
            get { return this._lstDescription; }
            set { this._lstDescription = value; }
        }

        /// <summary>
        /// Gets or sets the icon used to represent the package.
        /// </summary>
        public Icon Icon
        {
            // Builds the Icon lazily from the stored bytes and caches it. The setter updates the
            // bytes and the cached icon together so the two stay in step, and assigning null
            // clears both.
            get {
                if (this._icon == null)
                {
                    this._icon = this._iconBytes == null ? null : this._iconBytes.ToIcon();
                }
                return this._icon; 
            }
            set {
                this._iconBytes = value == null ? null : value.ToBytes();
                this._icon = value; 
            }
        }

         /// <summary>
        /// Gets or sets the html page of the package.
        /// </summary>
        public ILocalizedPath Html
        {
            get { return this._html; }
            set { this._html = value; }
        }
       
        /// <summary>
        /// Gets or sets the license agreement.
        /// </summary>
        public ILocalizedPath LicenseAgreement
        {
            get { return this._licenseAgreement; }
            set { this._licenseAgreement = value; }
        }

        /// <summary>
        /// Gets or sets the required version of the installer. In order to handle
        /// manifests which do not contain a version number for this attribute,
        /// the version {0,0,0,0} will be used as the default value.
        /// </summary>
        public Version RequiredInstallerVersion
        {
            get { return this._requiredInstallerVersion; }
            set { this._requiredInstallerVersion = value; }
        }

        /// <summary>
        /// Gets or sets the html page to be displayed after package installation.
        /// </summary>
        public ILocalizedPath ReadMe
        {
            get { return this._readMe; }
            set { this._readMe = value; }
        }
        /// <summary>
        /// Returns all target directory definitions in the form of an array.
        /// </summary>
        /// <returns>All target directory definitions in the form of an array.
        /// The size of this array might be 0. 
        /// The array contains the root TargetDirectoryDefinition to. This ensures that the array contains at least one element.
        /// </returns>
        public ITargetDirectoryDefinition[] GetTargetDirectoryDefinitions()
        {
            // Returns the internal array itself rather than a copy, so changes made to its
            // elements affect this package.
            ITargetDirectoryDefinition[] targetDirectoryDefinitions = _targetDirectoryDefinitions;
            return targetDirectoryDefinitions;
        }

        /// <summary>
        /// Linear scan that returns the first definition with the given id, or null when none
        /// matches.
        /// </summary>
        public ITargetDirectoryDefinition FindTargetDirectoryDefinition(int nId)
        {
            foreach (ITargetDirectoryDefinition tdd in _targetDirectoryDefinitions)
            {
                if (tdd.Id == nId)
                    return tdd;
            }

            return null;
        }

        /// <summary>
        /// Gets or sets the components within the package. 
        /// </summary>
        public IComponent[] Components
        {
            // Only the top-level components are returned. Nested or merged components are reached
            // through GetComponentsRecursively and FindComponent.
            get
            {
                return _components;
            }
            set
            {
                // The value must actually be a Component[] array, otherwise the cast throws
                // InvalidCastException. The registration dictionary is not changed here, so
                // FindComponent and GetComponentsRecursively keep answering from the components
                // registered earlier.
                _components = (Component[])value;
            }
        }

        /// <summary>
        /// Gets all components within the package in the form of an array regardless of the level of nesting.
        /// </summary>
        /// <returns>An array containing all components within the package regardless of the level of nesting.</returns>
        /// <seealso cref="Components"/>
        public IComponent[] GetComponentsRecursively()
        {
            // Returns a fresh array of every registered component, including those added by
            // MergeAdditionalPackages. Their order follows the dictionary's enumeration rather
            // than manifest order.
            var comps = new List<Component>(_allComponents.Values).ToArray();
            return comps;
        }

        public IComponent FindComponent(int nId)
        {
            // TryGetValue leaves comp null when the id is unknown, so a miss returns null rather
            // than throwing.
            Component comp;
            _allComponents.TryGetValue(nId, out comp);
            return comp;
        }

        /// <summary>
        /// This method triggers the IComponent implementation of all components to check the component in question for consistency, i.e. the component exists, 
        /// it is not a recursive reference.
        /// </summary>
        /// <exception cref="T:System.Xml.Schema.XmlSchemaException">Wrong component IDs in RequiredComponents list</exception>
        /// <exception cref="T:System.Xml.Schema.XmlSchemaException">Component references itself in RequiredComponents</exception>
        public void AssertValidComponentReferences()
        {
            // Only reads RequiredComponents on every registered component and discards the result.
            // Any exception that getter raises propagates to the caller.
            foreach (IComponent c in GetComponentsRecursively())
            {
                var requiredComponents = c.RequiredComponents;
            }
        }

        #endregion

        #region	IPackageDesignEntity

        /// <summary>
        /// Adds a component to the id lookup only, not to the top-level Components array. It
        /// accepts only the concrete Component type and treats an id that is already registered as
        /// a manifest error.
        /// </summary>
        internal void RegisterComponent(IComponent component)
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }

            if (!(component is Component))
            {
                throw new ArgumentException("Can not handle an external component");
            }

            if (_allComponents.ContainsKey(component.Id))
            {
                throw new XmlSchemaException(String.Format(Properties.Resources.DuplicateComponent, component.Id));
            }

            _allComponents[component.Id] = (Component)component;
        }

        /// <summary>
        /// Adds an IComponent.
        /// </summary>
        /// <param name="component">IComponent to be added.</param>
        private void AddComponent(IComponent component)
        {
            // Appends to the top-level array by copying it into a list and back, so each call
            // allocates a new array. A null array is treated as empty. The component is not
            // registered in the id lookup here.
            List<IComponent> components;

            if (_components != null)
            {
                components = _components.ToList();
            }
            else
            {
                components = new List<IComponent>();
            }

            components.Add(component);
            _components = components.ToArray();
        }

        /// <summary>
        /// Uses the same copy-and-append pattern for target directory definitions, with a null
        /// array starting as empty.
        /// </summary>
        private void AddTargetDirectoryDefinition(TargetDirectoryDefinition targetDirectoryDefinition)
        {
            List<TargetDirectoryDefinition> tdds;
            if (_targetDirectoryDefinitions != null)
            {
                tdds = _targetDirectoryDefinitions.ToList();
            }
            else
            {
                tdds = new List<TargetDirectoryDefinition>();
            }

            tdds.Add(targetDirectoryDefinition);
            _targetDirectoryDefinitions = tdds.ToArray();
        }

        #endregion

        #region	Private

        internal StringTable StringTable
        {
            get
            {
                return _stringTable;
            }
            set
            {
                _stringTable = value;
            }
        }

        /// <summary>
        /// Gets or sets the directory in which the package is located.
        /// </summary>
        public string BaseDirectory { 
            get
            {
                return this._stBaseDir; 
            }
            // Setting a new directory does not repeat the constructor's local-drive check and does
            // not re-read any of the side files.
            set
            {
                _stBaseDir = value;
            }
        }
        #endregion
        private StringTable _stringTable = new StringTable();
        /// <summary>
        /// Id lookup of every registered component, filled only by RegisterComponent. It backs
        /// FindComponent and GetComponentsRecursively and seeds the taken ids in
        /// MergeAdditionalPackages.
        /// </summary>
        private readonly Dictionary<int, Component> _allComponents = new Dictionary<int, Component>();
        string _stBaseDir;
        Guid _id;
        string _stId;
        private bool _checkFileReferences = true;
        Version _version;
        ILocalizedString _lstName;
        ILocalizedString _lstVendor;
        ILocalizedString _lstCopyright;
        ILocalizedString _lstDescription;
        Icon _icon;
        byte[] _iconBytes;
        ILocalizedPath _html;
        ILocalizedPath _licenseAgreement;
        Version _requiredInstallerVersion;
        TargetDirectoryDefinition[] _targetDirectoryDefinitions;
        /// <summary>
        /// Holds the top-level components only. It is maintained separately from _allComponents by
        /// AddComponent and the Components setter.
        /// </summary>
        IComponent[] _components;
        ILocalizedPath _readMe;
        StoreInfo _storeInfo;
        string _originURL;
        string _stBuild;

        /// <summary>
        /// Gets the Origin URL where the package was installed from.
        /// </summary>
        public string OriginURL
        {
            get
            {
                return _originURL;
            }
        }

        /// <summary>
        /// Gets the Store information for the current package.
        /// </summary>
        public IStoreInfo StoreInfo
        {
            get
            {
                return _storeInfo;
            }
            // Only the concrete StoreInfo type or null can be assigned. Any other IStoreInfo
            // implementation fails the cast.
            set
            {
                _storeInfo = (StoreInfo)value;
            }
        }

        /// <summary>
        /// Returns the ids in array order, or an empty list when no definitions exist.
        /// MergeAdditionalPackages uses it to seed its map of taken definition ids.
        /// </summary>
        internal List<int> GetTargetDirectoryDefinitionIds()
        {
            List<int> l = new List<int>();
            if (_targetDirectoryDefinitions != null)
            {
                for (int i = 0; i < _targetDirectoryDefinitions.Count(); i++)
                {
                    l.Add(_targetDirectoryDefinitions[i].Id);
                }
            }
            return l;
        }

        #region IRootNode Members

        /// <summary>
        /// Determines whether the specified child can be added to the package.
        /// </summary>
        /// <param name="child">The child object to be added to the package.</param>
        /// <returns>Returns <see langword="true"/> if the specified child can and <see langword="false"/> if not.</returns>
        public bool AcceptsChild(object child)
        {
            // Accepts exactly the two kinds of child that AddObject knows how to store.
            if (child is IComponent || child is ITargetDirectoryDefinition)
                return true;
            return false;
        }

        /// <summary>
        /// Adds the specified child to the package.
        /// </summary>
        /// <param name="obj">The child object to be added to the package.</param>
        public void AddObject(object obj)
        {
            // Components are appended to the top-level array without being registered. Definitions
            // must be the concrete TargetDirectoryDefinition type or the cast throws. Any other
            // object is ignored silently.
            if (obj is IComponent)
            {
                AddComponent((IComponent)obj);
            }
            else if (obj is ITargetDirectoryDefinition)
            {
                AddTargetDirectoryDefinition((TargetDirectoryDefinition)obj);
            }
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic

        /// <summary>
        /// No keyword is provided. Help is located through the fixed page path returned by
        /// GetOnlineHelpUrl.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_Overview.htm";
        }

        #endregion


        #region IPackage6 Members

        /// <summary>
        /// Gets or sets the build modifier of the package.
        /// </summary>
        public string Build 
        {
            get
            {
                return _stBuild;
            }
            set
            {
                _stBuild = value;
            }
        }

        /// <summary>
        /// Set by the constructor from the presence of the 64BitCompatible marker file.
        /// </summary>
        private bool _bIs64BitCompatible = false;
        public bool Is64BitCompatible 
        {
            get
            {
                return _bIs64BitCompatible;
            }
            set
            {
                _bIs64BitCompatible = value;
            }
        }



        #endregion

        #region IPackage8 Members

        /// <summary>
        /// Get the GUID, version and all available languages of all libraries referenced
        /// by this package.
        /// </summary>
        public IEnumerable<IReferenceInformation> ReferencedPackages { get; set; }
        #endregion

        #region IPackage7 Members

        /// <summary>
        /// Assigned only from within the assembly. It may be null, which the recursive walk treats
        /// as having no additional packages.
        /// </summary>
        private IEnumerable<IPackage> _additionalPackages;
        /// <summary>
        /// Gets additional package that contain complements this package
        /// </summary>
        public IEnumerable<IPackage> AdditionalPackages
        {
            get
            {
                return _additionalPackages;
            }
            internal set
            {
                _additionalPackages = value;
            }
        }

        /// <summary>
        /// <see cref="IPackage7.AdditionalPackagesRecursively"/>
        /// </summary>
        public IEnumerable<IPackage> AdditionalPackagesRecursively
        {
            // Flattens the additional packages depth first, with each package followed by its own
            // additional packages. If A lists B and C, and B lists D, the result is B, D, C.
            // Entries that are not IPackage7 contribute nothing, not even themselves.
            get
            {
                IList<IPackage> result = new LList<IPackage>();
                if (this.AdditionalPackages != null)
                {
                    foreach (IPackage p in this.AdditionalPackages)
                    {
                        result.AddRange(this
                                        .GetAdditionalPackagesRecursively(p as IPackage7));
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Set by the constructor when the ProhibitUninstallation marker file exists.
        /// </summary>
        bool _prohibitUninstallation;
        public bool ProhibitUninstallation
        {
            get
            {
                return _prohibitUninstallation;
            }
            internal set
            {
                _prohibitUninstallation = value;
            }
        }

        /// <summary>
        /// Left null by the constructor unless ExtractReleaseNotes found a page.
        /// </summary>
        public string ReleaseNotesPath { get; set; }

        public string ThirdPartyLicensePath { get; set; }

        #endregion

        #region GetPAdditionalPackagesRescursively
        /// <summary>
        /// Recursive helper that returns the package followed by everything reachable through
        /// AdditionalPackages. No visited packages are recorded, so the graph of additional
        /// packages must not contain a cycle.
        /// </summary>
        private IEnumerable<IPackage> GetAdditionalPackagesRecursively(IPackage7 package)
        {
            if (package == null)
            {
                return Enumerable.Empty<IPackage>();
            }
            IList<IPackage> result = new LList<IPackage>();
            result.Add(package);
            if (package.AdditionalPackages != null)
            {
                foreach (IPackage p in package.AdditionalPackages)
                {
                    result.AddRange(this
                                    .GetAdditionalPackagesRecursively(p as IPackage7));
                }
            }
            return result;
        }
        #endregion

        #region IPackage9 members

        public string[] Tags { get; set; }

        public string LanguageModelVersion { get; set; }

        #endregion

        #region IPackage10 members
        public void MergeAdditionalPackages(bool bRecursively = false)
        {
            // Seeds a map keyed by package GUID, version and component id with this package's own
            // components, each mapped to itself. Every id already in use therefore counts as taken
            // before any additional package is merged.
            IDictionary<GuidAndVersionAndId, int> mappedComponentIds = new LDictionary<GuidAndVersionAndId, int>();
            
            // To exclude the same components and tdds
            foreach (int id in _allComponents.Keys)
            {
                mappedComponentIds.Add(new GuidAndVersionAndId(this.Id, this.Version, id), id);
            }

            // Seeds a map the same way for target directory definitions. Its values feed Next when
            // new definition ids are chosen.
            IDictionary<GuidAndVersionAndId, int> mappedTDDIds = new LDictionary<GuidAndVersionAndId, int>();
            
            // To exclude the same components and tdds
            foreach (int id in this.GetTargetDirectoryDefinitionIds())
            {
                mappedTDDIds.Add(new GuidAndVersionAndId(this.Id, this.Version, id), id);
            }

            // Uses the direct additional packages by default, or the depth-first flattened list
            // when bRecursively is true. If the result is null, nothing is merged.
            IEnumerable<IPackage> additionalPackages = bRecursively  ?
                this.AdditionalPackagesRecursively : this.AdditionalPackages;

            if (additionalPackages != null)
            {
                foreach (IPackage p in additionalPackages)
                {
                    // First pass: every component of p is added to this package. It keeps its id
                    // when that id is free and otherwise receives a new one, and the old-to-new
                    // mapping is recorded under p's GUID and version.
                    IComponent[] components = p.GetComponentsRecursively();
                    foreach (IComponent component in components)
                    {
                        GuidAndVersionAndId newKey = new GuidAndVersionAndId(p.Id, p.Version, component.Id);
                        // An id counts as taken when it appears as the original id in any key or
                        // as any assigned id in the map. Only a free id is kept unchanged and
                        // mapped to itself.
                        if (!mappedComponentIds.Keys.Any(tuple => tuple.ID == component.Id) &&
                            !mappedComponentIds.Values.Any(id => id == component.Id))
                        { // ID isn't used at all
                            this.AddComponent(component);
                            this.RegisterComponent(component);
                            mappedComponentIds.Add(
                                newKey,
                                component.Id);
                        }
                        else
                        {
                            // Only the concrete Component type can be renumbered. The replacement
                            // id comes from Next over the ids already assigned and the ids of p's
                            // components. A component of any other type is not renumbered, and
                            // RegisterComponent then throws ArgumentException for it.
                            if (component as Component != null)
                            {
                                int newId = mappedComponentIds.Values.Next(components.Select(x => x.Id));
                                mappedComponentIds.Add(newKey, newId);
                                (component as Component).Id = newId;
                            }
                            this.AddComponent(component);
                            this.RegisterComponent(component);
                        }
                    } // Now all components the additional package will have.
                    // Check all references to new components
                    foreach (IComponent refComp in p.GetComponentsRecursively())
                    {
                        // Second pass, run only after every component of p has its final id, so a
                        // reference to a component later in the list is still rewritten. Example:
                        // this package holds ids 1 and 2, and p holds 2 and 3, where its 3
                        // requires 2. Component 3 stays 3, p's 2 becomes a new id N, and the
                        // requirements of 3 change from [2] to [N].
                        Component comp = refComp as Component;
                        if (comp != null)
                        {
                            IList<int> newRequiredIds = new List<int>();
                            foreach (int id in comp.RequiredComponentIds)
                            {
                                int newId;
                                GuidAndVersionAndId newKey = new GuidAndVersionAndId(p.Id, p.Version, id);
                                // Ids with no entry under p's GUID and version, such as references
                                // to components outside p, are copied unchanged.
                                if (mappedComponentIds.TryGetValue(newKey, out newId)
                                    && newId >= 0)
                                {
                                    newRequiredIds.Add(newId);
                                }
                                else
                                {
                                    newRequiredIds.Add(id);
                                }
                            }
                            comp.RequiredComponentIds = newRequiredIds.ToArray();
                        }
                    }
                    // Definitions of p are renumbered only when p is a concrete Package; otherwise
                    // they are appended with their original ids. A definition that is not the
                    // concrete TargetDirectoryDefinition type aborts the merge with an
                    // ApplicationException, and any components already merged stay in place.
                    ITargetDirectoryDefinition[] tdds = p.GetTargetDirectoryDefinitions();
                    foreach (ITargetDirectoryDefinition tdd in tdds)
                    {
                        GuidAndVersionAndId newKey = new GuidAndVersionAndId(p.Id, p.Version, tdd.Id);
                        if (tdd is TargetDirectoryDefinition)
                        {
                            TargetDirectoryDefinition currTdd = tdd as TargetDirectoryDefinition;
                            if (p is Package)
                            {
                                // The items pointing at this definition are collected with ToList
                                // before its id changes. GetItems is lazy, so without ToList the
                                // predicate would run after the change and match nothing.
                                var items = (p as Package).
                                    GetItems((item) => item is IItemRequiresTargetDirectory &&
                                        (item as IItemRequiresTargetDirectory).TargetDirectoryId == currTdd.Id)
                                    .ToList();
                                // Unlike components, every definition of a Package gets a new id
                                // from Next, whether or not its old id collides.
                                int newId = mappedTDDIds.Values.Next(tdds.Select(x => x.Id));
                                mappedTDDIds.Add(newKey, newId);
                                currTdd.Id = newId;


                                foreach (IItem item in items)
                                {
                                    try
                                    {
                                        // TargetDirectoryId is set through reflection on the
                                        // item's runtime type. An item without that property is
                                        // skipped, and any exception from the assignment is
                                        // ignored, which leaves that item with its old id.
                                        PropertyInfo pi = item.GetType().GetProperty("TargetDirectoryId");
                                        if (pi != null)
                                            pi.SetValue(item, newId);
                                    }
                                    catch { }
                                }
                            }
                            // Appended through AddObject, which stores the same object whose Id
                            // was just changed.
                            this.AddObject(tdd);
                        }
                        else
                        {
                            throw new ApplicationException("Can not update TargetDirectoryDefinition");
                        }
                    }
                }
            }
        }

        #endregion

        #region GetItems
        /// <summary>
        /// Lazy iterator over the items of every registered component, filtered by the predicate.
        /// Nothing runs until the result is enumerated, and components whose Items is null are
        /// skipped. The null-component assertion only fires in debug builds.
        /// </summary>
        internal IEnumerable<IItem> GetItems(Predicate<IItem> predicate)
        {
            foreach (IComponent comp in this.GetComponentsRecursively())
            {
                Debug.Assert(comp != null);
                if (comp.Items != null)
                {
                    foreach (IItem item in comp.Items)
                    {
                        if (predicate(item))
                        {
                            yield return item;
                        }
                    }
                }
            }
        }
        #endregion
    }
    #endregion

}
