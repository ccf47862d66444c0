/*
 * Describes a new-project template read from an XML file. CreateProjectTemplate validates the file
 * against an XSD embedded in the assembly, loads it, reads the localized texts and icon, and
 * returns a path-based or wizard-based subclass, or null when the wizard type is not available.
 * The properties fill in defaults for values the file left out. Subclasses implement Execute and
 * can use GetPath to build the target file name from a name and location.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FileCommands
{
    abstract class ProjectTemplate
    {
        /// <summary>
        /// Schema text read from the embedded resource on the first CreateProjectTemplate call and
        /// reused after that.
        /// </summary>
        static string s_stXsd;

        /// <summary>
        /// Filled from Properties.Resources.General the first time Folder needs a default.
        /// </summary>
        static string s_stGeneral;

        private readonly string _stPath;
        private readonly string _stName;
        private readonly string _stFolder;
        private readonly string _stDescription;
        /// <summary>
        /// Protected so subclasses can back the abstract Icon property with it.
        /// </summary>
        protected Icon _icon;
        private readonly string _stDefaultFileName;
        private readonly string _stExtension;
        private readonly string _versionUpdateFlags;

        public abstract Icon Icon
        {
            get;
        }

        public abstract IProject Execute(string stName, string stLocation);

        protected ProjectTemplate(string stPath, string stName, string stFolder, string stDescription,
            Icon icon, string stDefaultFileName, string stExtension, string versionUpdateFlags)
        {
            if (stPath == null)
            {
                throw new ArgumentNullException("stPath");
            }
            this._stPath = stPath;
            this._stName = stName;
            this._stFolder = stFolder;
            this._stDescription = stDescription;
            this._icon = icon;
            this._stDefaultFileName = stDefaultFileName;
            this._stExtension = stExtension;
            this._versionUpdateFlags = versionUpdateFlags;
        }

        public string Path
        {
            get
            {
                return this._stPath;
            }
        }

        /// <summary>
        /// With no Name in the file, the template file name is used; for example, a file named
        /// Basic.projecttemplate gives "Basic".
        /// </summary>
        public string Name
        {
            get
            {
                if (this._stName == null)
                {
                    return System.IO.Path.GetFileNameWithoutExtension(this._stPath);
                }
                return this._stName;
            }
        }

        public string Description
        {
            get
            {
                if (this._stDescription == null)
                {
                    return String.Empty;
                }
                return this._stDescription;
            }
        }

        public string Folder
        {
            get
            {
                if (this._stFolder == null)
                {
                    if (s_stGeneral == null)
                    {
                        s_stGeneral = Properties.Resources.General;
                    }
                    return s_stGeneral;
                }
                return this._stFolder;
            }
        }

        public string DefaultFileName
        {
            get
            {
                if (this._stDefaultFileName == null)
                {
                    return this.Name;
                }
                return this._stDefaultFileName;
            }
        }

        /// <summary>
        /// Defaults to ".project"; GetPath relies on this value when it appends or swaps
        /// extensions.
        /// </summary>
        public string Extension
        {
            get
            {
                if (this._stExtension == null)
                {
                    return ".project";
                }
                return this._stExtension;
            }
        }

        public string VersionUpdateFlags
        {
            get
            {
                if (this._versionUpdateFlags == null)
                {
                    return "";
                }
                return this._versionUpdateFlags;
            }
        }

        /// <summary>
        /// Reads the file twice: once through a validating reader that only checks it, and once
        /// into an XmlDocument for the values. A schema error, malformed XML or a bad wizard GUID
        /// surfaces as an exception.
        /// </summary>
        public static ProjectTemplate CreateProjectTemplate(string stPath)
        {
            if (stPath == null)
            {
                throw new ArgumentNullException("stPath");
            }

            if (s_stXsd == null)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                System.Diagnostics.Debug.Assert(assembly != null);

                Stream stream = assembly.GetManifestResourceStream("PELTELOR.ElreVia.FileCommands.Resources.ProjectTemplate.xsd");
                StreamReader reader = new StreamReader(stream);
                s_stXsd = reader.ReadToEnd();
                reader.Close();
            }

            XmlSchema schema;
            using (StringReader sr = new StringReader(s_stXsd))
            {
                schema = XmlSchema.Read(new StringReader(s_stXsd), null);
            }

            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.Schemas = new XmlSchemaSet();
            xmlReaderSettings.Schemas.Add(schema);
            // Only errors throw, from inside the handler; warnings are ignored.
            xmlReaderSettings.ValidationEventHandler += OnValidatingEventHandler;
            xmlReaderSettings.ValidationType = ValidationType.Schema;

            using (AuthFileStream s = AuthFile.OpenRead(stPath))
            using (StreamReader sr = new StreamReader(s))
            using (XmlReader xmlReader = XmlReader.Create(sr, xmlReaderSettings))
            {
                // Reading every node is what runs the validation; nothing is kept from this pass.
                while (xmlReader.Read())
                {
                }
            }

            XmlDocument document = new XmlDocument();
            // A null resolver stops the document load from fetching external resources.
            document.XmlResolver = null;
            using (AuthFileStream s = AuthFile.OpenRead(stPath))
            {
                document.Load(s);
            }

            string stName = GetLocalizedString(document.DocumentElement["Name"]);
            string stFolder = GetLocalizedString(document.DocumentElement["Folder"]);
            string stDescription = GetLocalizedString(document.DocumentElement["Description"]);
            string stDefaultFileName = GetLocalizedString(document.DocumentElement["DefaultFileName"]);
            Icon icon = GetIcon(document.DocumentElement["Icon"], stPath);
            XmlElement pathElement = document.DocumentElement["TemplatePath"];
            XmlElement wizardElement = document.DocumentElement["Wizard"];
            System.Diagnostics.Debug.Assert(pathElement != null || wizardElement != null);
            XmlElement extensionElement = document.DocumentElement["Extension"];
            string stExtension = extensionElement != null ? extensionElement.InnerText : null;
            XmlElement versionUpdateFlagsElement = document.DocumentElement["VersionUpdateFlags"];
            string versionUpdateFlags = versionUpdateFlagsElement != null ? versionUpdateFlagsElement.InnerText : null;
            // TemplatePath wins if both elements are present.
            if (pathElement != null)
            {
                return new PathProjectTemplate(stPath, stName, stFolder, stDescription, icon, stDefaultFileName, stExtension, pathElement.InnerText, versionUpdateFlags);
            }
            else
            {
                Guid guidWizard = new Guid(wizardElement.InnerText);
                // A wizard GUID whose type cannot be resolved yields null rather than a template,
                // so callers must handle a null return.
                if (APEnvironment.TryGetType(guidWizard) != null)
                {
                    return new WizardProjectTemplate(stPath, stName, stFolder, stDescription, icon, stDefaultFileName, stExtension, guidWizard, versionUpdateFlags);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null when the element is absent, which lets the property defaults apply. The
        /// first LocalizedString whose Culture is a prefix of the current UI culture name wins; for
        /// example, Culture "de" matches "de-DE". Otherwise the DefaultString child is used.
        /// </summary>
        private static string GetLocalizedString(XmlElement xmlel)
        {
            CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
            System.Diagnostics.Debug.Assert(currentUICulture != null);
            if (xmlel != null)
            {
                // GetElementsByTagName matches descendants at any depth, not only direct children.
                XmlNodeList list = xmlel.GetElementsByTagName("LocalizedString");
                if (list != null)
                {
                    foreach (XmlElement localized in list)
                    {
                        string culture = localized.Attributes["Culture"].Value;
                        System.Diagnostics.Debug.Assert(culture != null);
                        if (currentUICulture.Name.StartsWith(culture))
                        {
                            return localized.InnerText;
                        }
                    }
                }
                XmlElement defaultString = xmlel["DefaultString"];
                System.Diagnostics.Debug.Assert(defaultString != null);
                return defaultString.InnerText;
            }
            return null;
        }

        /// <summary>
        /// The icon comes either from a file path relative to the template file or from Base64 data
        /// inline in the XML; null means the file has no Icon element.
        /// </summary>
        private static Icon GetIcon(XmlElement xmlel, string stTemplatePath)
        {
            System.Diagnostics.Debug.Assert(stTemplatePath != null);
            if (xmlel != null)
            {
                XmlElement pathElement = xmlel["Path"];
                XmlElement dataElement = xmlel["Data"];
                System.Diagnostics.Debug.Assert(pathElement != null || dataElement != null);
                if (pathElement != null)
                {
                    string stPath = pathElement.InnerText;
                    string stCurrentDirectory = Environment.CurrentDirectory;
                    try
                    {
                        // The process-wide current directory is switched to the template's folder
                        // so that a relative icon path resolves there.
                        Environment.CurrentDirectory = System.IO.Path.GetDirectoryName(stTemplatePath);
                        return new Icon(stPath);
                    }
                    finally
                    {
                        // Restored even when loading the icon throws.
                        Environment.CurrentDirectory = stCurrentDirectory;
                    }
                }
                else if (dataElement != null)
                {
                    string stData = dataElement.InnerText;
                    byte[] rgData = Convert.FromBase64String(stData);
                    MemoryStream memstream = new MemoryStream(rgData);
                    Icon icon = new Icon(memstream);
                    memstream.Close();
                    return icon;
                }
            }
            return null;
        }

        /// <summary>
        /// Raising the validation error ends the read loop in CreateProjectTemplate with that
        /// exception.
        /// </summary>
        private static void OnValidatingEventHandler(object sender, ValidationEventArgs e)
        {
            if (e.Severity == XmlSeverityType.Error)
            {
                throw e.Exception;
            }
        }

        /// <summary>
        /// Joins location and name, then makes sure the result ends in Extension.
        /// </summary>
        protected string GetPath(string stName, string stLocation)
        {
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }
            if (stLocation == null)
            {
                throw new ArgumentNullException("stLocation");
            }
            string stPath = System.IO.Path.Combine(stLocation, stName);
            string stExtension = System.IO.Path.GetExtension(stPath);
            // With no extension, one is set: "Plant" in "Projects" becomes Projects/Plant.project.
            if (stExtension == null || stExtension.Trim().Length == 0)
            {
                stPath = System.IO.Path.ChangeExtension(stPath, this.Extension);
            }
            else if (stExtension != this.Extension)
            {
                // A different extension is kept and Extension is appended. The comparison is
                // case-sensitive, so "Plant.v2" becomes "Plant.v2.project" and "Plant.PROJECT"
                // becomes "Plant.PROJECT.project".
                stPath += this.Extension;
            }
            return stPath;
        }
    }
}
