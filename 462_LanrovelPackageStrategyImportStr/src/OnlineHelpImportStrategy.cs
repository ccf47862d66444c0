using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.SystemManagement.Utilities;
using Lanrovel.Implementations.Packages.Model;
using System.Linq;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    /// <summary>
    /// Strategy that imports an online help package
    /// </summary>
    public class OnlineHelpImportStrategy : DefaultImportStrategy
    {
        #region Constants

        private const string DocumentElementName = "Changes";
        private const string IdAttributeName = "Guid";
        private const string VersionAttributeName = "Version";
        internal const string LanguagePropertyName = "Language";
        internal const string RevisionFileVersionPropertyName = "RevisionFileVersion";

        #endregion

        #region Fields

        /// <summary>
        /// Localized names for the root display node; the invariant culture entry gets the English
        /// text "Online Help" in GetDisplayNodes.
        /// </summary>
        private readonly Dictionary<CultureInfo, string> onlineHelpTexts = new Dictionary<CultureInfo, string>() 
        { 
            { new CultureInfo("de-DE"),  "Onlinehilfe" },
            { new CultureInfo("en-US"),  "Online help" }
        };
        /// <summary>
        /// Log service is needed fore console 
        /// </summary>
        private readonly ITracing tracing;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public OnlineHelpImportStrategy()
        {
            tracing = SystemManager.GetTracing(this);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Indicates whether the online help is supported
        /// </summary>
        /// <param name="import">The import's system info</param>
        /// <returns>True if the import system info contents a revision file, false otherwise</returns>
        public override bool IsSupported(FileInfo import)
        {
            return IsOnlineHelpRevisionFile(import);
        }

        /// <summary>
        /// The display name of this import 
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return Resources.OnlineHelpImportText;
            }
        }

        /// <summary>
        /// The import file selection text
        /// </summary>
        public override string ImportFileSelectText
        {
            get
            {
                return Resources.OnlineHelpSelectText;
            }
        }

        /// <summary>
        /// Imports the given system info file to the given package
        /// </summary>
        /// <param name="package">The package to import to</param>
        /// <param name="importInfo">The file to import</param>
        /// <param name="forceImport">Indicates whether the package shall be imported forced even if it is available with a newer revision</param>
        /// <returns>The result of the import</returns>
        public override IImportResult Import(LPK package, FileInfo importInfo,
            bool forceImport)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            // retrieve revision information from revision.xml
            FileInfo revisionFileInfo;
            if (importInfo != null)
            {
                revisionFileInfo = importInfo;
            }
            else
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failure, Resources.OnlineHelpRevisionFileNotValid);
            }

            // retrieve revision information from revision.xml
            RevisionInfo revisionInfo = GetRevision(revisionFileInfo);
            if (revisionInfo == null)
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failure, Resources.OnlineHelpRevisionFileNotValid);
            }

            // check whether the importing package and the given package are different
            if (package.Modules.Count() > 0 && package.PackageManifest.Id != revisionInfo.Id)
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failure, Resources.OnlineHelpInvalidPackageId);
            }

            #region Check revision

            int revisionValue = 0;
            // A missing or unparsable stored revision counts as 0, so any revision file with a
            // positive version is imported.
            if ((package.PackageManifest.Properties.Contains(RevisionFileVersionPropertyName)) &&
                !Int32.TryParse(package.PackageManifest.Properties[RevisionFileVersionPropertyName], out revisionValue))
            {
                revisionValue = 0;
            }
            // The comparison is strict. For example, stored "5" and file Version 5 give
            // NotRequired unless forceImport is set.
            if (revisionValue < revisionInfo.Version || forceImport)
            {
                #endregion

                IPackageManager packageManager = SystemManager.GetService<IPackageManager>();
                DirectoryInfo importDirectory = revisionFileInfo.Directory;
                if (importDirectory == null)
                {
                    return new ImportResultObject(importInfo, package, ImportResult.Failure, Resources.OnlineHelpRevisionFileNotValid);
                }

                // retrieve the product folder name from the parent directory
                string productFolderName = importDirectory.Parent != null ? importDirectory.Parent.Name : String.Empty;

                // retrieve the culture of the online help and display nodes
                DirectoryStructure displayNodes = GetDisplayNodes(importDirectory);
                if (displayNodes == null)
                {
                    return new ImportResultObject(importInfo, package, ImportResult.Failure, Resources.OnlineHelpDirectoryStructureInvalid);
                }

                package.PackageManifest.Id = revisionInfo.Id;
                package.PackageManifest.Content = "Help";
                package.PackageManifest.InstallStrategyName = "OnlineHelpInstallStrategy";

                string importFileName = null;
                // The name and the suggested file name are set only for a package with no name
                // yet, so a re-import keeps its name and returns a null file name.
                if (String.IsNullOrEmpty(package.PackageManifest.PackageName.Text))
                {
                    package.PackageManifest.PackageName.Text = String.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}",
                        productFolderName, importDirectory.Name, displayNodes.Language);
                    importFileName = String.Format(CultureInfo.InvariantCulture, "{0}{1}",
                        package.PackageManifest.PackageName.Text, packageManager.PackageFileExtension);
                }
                foreach (CultureInfo culture in displayNodes.Cultures)
                {
                    List<string> nodes = new List<string>(displayNodes.GetDisplayNodes(culture));
                    package.PackageManifest.SetDisplayNodes(nodes.ToArray(), culture);
                }

                package.PackageManifest.Properties[LanguagePropertyName] = displayNodes.Language;
                package.PackageManifest.Properties[RevisionFileVersionPropertyName] = revisionInfo.Version.ToString(CultureInfo.InvariantCulture);

                #region Add files to the package

                // we need to clear all modules and re-add all in order to ensure added removed files
                package.ClearModules();

                // Add synchron
                Version newVersion = new Version(revisionInfo.Version, 0);
                foreach (FileInfo file in importDirectory.GetFiles("*.chm"))
                {
                    packageManager.AddModule(package, file, newVersion);
                    // The map files are optional companions of each .chm and are added only if
                    // they exist next to it, named by the .chm base name plus the suffix.
                    foreach (string sourceMapFileName in new string[] { "_fbMap.xml", "_DMap.xml", "_TpMap.xml", "_dlgMap.xml" })
                    {
                        string fileNameSourceMap = String.Format(CultureInfo.InvariantCulture, "{0}{1}", Path.GetFileNameWithoutExtension(file.Name), sourceMapFileName);
                        FileInfo fileInfoMap = importDirectory.AddFileName(fileNameSourceMap);
                        if (fileInfoMap.Exists)
                        {
                            packageManager.AddModule(package, fileInfoMap, newVersion);
                        }
                    }
                }
                foreach (FileInfo file in importDirectory.GetFiles("*.pdf"))
                {
                    packageManager.AddModule(package, file, newVersion);
                }

                #endregion

                return new ImportResultObject(importInfo, package, ImportResult.Success, importFileName);
            }
            else
            {
                return new ImportResultObject(importInfo, package, ImportResult.NotRequired);
            }
        }

        public override bool ContainsModule(PackageManifest packageManifest, FileInfo moduleInfo)
        {
            if (packageManifest == null || moduleInfo == null)
            {
                return false;
            }
            FileInfo revisionInfoFile = moduleInfo;
            // The module counts as contained when it is a revision file with the same Guid as the
            // manifest; its version is not compared.
            RevisionInfo revisionInfo = GetRevision(revisionInfoFile);
            if (revisionInfo != null)
            {
                return revisionInfo.Id.Equals(packageManifest.Id);
            }
            return false;
        }

        public override bool ContainsImportFile
        {
            get
            {
                // The import takes a revision file; the modules are the help files of its folder
                return false;
            }
        }

        #endregion

        #region private Helpers

        /// <summary>
        /// Determines whether the given file is an 'revision.xml'
        /// </summary>
        /// <param name="importSystemInfo">The file to examine</param>
        /// <returns>True if it is an revision.xml, false otherwise</returns>
        private bool IsOnlineHelpRevisionFile(FileInfo importSystemInfo)
        {
            FileInfo revisionFile;
            if (importSystemInfo != null)
            {
                revisionFile = importSystemInfo;
            }
            else
            {
                return false;
            }

            if (!revisionFile.Exists)
            {
                return false;
            }

            RevisionInfo revisionInfo = GetRevision(revisionFile);

            return revisionInfo != null;
        }

        /// <summary>
        /// Gets the revision information from the given file
        /// </summary>
        /// <param name="revisionFile">The file to examine</param>
        /// <returns>The revision information or null</returns>
        private RevisionInfo GetRevision(FileInfo revisionFile)
        {
            XmlDocument document = new XmlDocument();
            // Without a resolver, external entities and DTDs in the revision file are not fetched.
            document.XmlResolver = null;
            try
            {
                // Open the file as XMLDocument
                document.Load(revisionFile.FullName);

                #region Check if the we have the right root element and all infomation we need for the further treating

                // The root element name must match exactly, case included, and both the Guid and
                // Version attributes must be non-empty.
                if (document.DocumentElement != null && string.CompareOrdinal(document.DocumentElement.Name, DocumentElementName) == 0)
                {
                    // Cancel here if any needed information not available.
                    string idValue = document.DocumentElement.GetAttribute(IdAttributeName);
                    string versionValue = document.DocumentElement.GetAttribute(VersionAttributeName);
                    if (!String.IsNullOrEmpty(idValue) && !String.IsNullOrEmpty(versionValue))
                    {
                        try
                        {
                            // A bad Guid throws and is traced; a bad version only fails TryParse.
                            // Both return null.
                            Guid guid = new Guid(idValue);
                            int version;
                            if (Int32.TryParse(versionValue, out version))
                            {
                                return new RevisionInfo(guid, version);
                            }
                        }
                        catch (Exception ex)
                        {
                            tracing.Exception(ex);
                        }
                    }
                }
                #endregion
                return null;
            }
            catch (Exception)
            {
                // No valid xml or id and version information not available
                return null;
            }
        }

        /// <summary>
        /// Gets the display nodes names for a given import directory
        /// </summary>
        /// <param name="importDirectory">The directory to import</param>
        /// <returns>The directory structure holding the language and the display nodes per culture, or null</returns>
        private DirectoryStructure GetDisplayNodes(DirectoryInfo importDirectory)
        {
            List<string> displayNodeSubstituteList = new List<string>();
            DirectoryInfo ancestor = importDirectory.Parent;
            
            // The walk goes up from the parent of the import folder to the first folder named de
            // or en, ignoring case; the folders in between become display nodes from top to
            // bottom.
            while ((ancestor != null) &&
                String.Compare("de", ancestor.Name, StringComparison.OrdinalIgnoreCase) != 0 &&
                String.Compare("en", ancestor.Name, StringComparison.OrdinalIgnoreCase) != 0)
            {
                // Do not add language directory i.e. 'en' or 'de' to the list of path elements
                displayNodeSubstituteList.Insert(0, ancestor.Name);
                ancestor = ancestor.Parent;
            }

            if (ancestor != null)
            {
                // The language node is written as a %name% placeholder. For example,
                // en/P/V1/revision.xml gives "Online Help", "%en%", "P".
                displayNodeSubstituteList.Insert(0, String.Format(CultureInfo.InvariantCulture, "%{0}%", ancestor.Name));
                displayNodeSubstituteList.Insert(0, "Online Help");

                // Language holds the folder name as found, so "EN" stays "EN".
                DirectoryStructure displayNodes = new DirectoryStructure(ancestor.Name);
                displayNodes.AddDisplayNodes(CultureInfo.InvariantCulture, displayNodeSubstituteList);
                foreach (KeyValuePair<CultureInfo, string> localizedOnlineHelp in onlineHelpTexts)
                {
                    // The first entry is replaced in place; AddDisplayNodes copies the list, so
                    // earlier cultures keep their own text.
                    displayNodeSubstituteList[0] = localizedOnlineHelp.Value;
                    displayNodes.AddDisplayNodes(localizedOnlineHelp.Key, displayNodeSubstituteList);
                }
                return displayNodes;
            }
            else
            {
                // Without a de or en ancestor the folder layout counts as invalid.
                return null;
            }
        }

        #endregion

        #region private Classes

        /// <summary>
        /// Revision information
        /// </summary>
        private class RevisionInfo
        {
            public RevisionInfo(Guid id, int version)
            {
                Id = id;
                Version = version;
            }

            public Guid Id { get; private set; }

            public int Version { get; private set; }
        }

        /// <summary>
        /// Directiory structure
        /// </summary>
        private class DirectoryStructure
        {
            private readonly Dictionary<CultureInfo, List<string>> displayNodeList = new Dictionary<CultureInfo, List<string>>();

            public DirectoryStructure(string language)
            {
                Language = language;
            }

            public void AddDisplayNodes(CultureInfo culture, IEnumerable<string> displayNodes)
            {
                displayNodeList[culture] = new List<string>(displayNodes);
            }

            public IEnumerable<CultureInfo> Cultures
            {
                get { return displayNodeList.Keys; }
            }

            public IEnumerable<string> GetDisplayNodes(CultureInfo culture)
            {
                // An unknown culture gives null, not an empty sequence.
                if (displayNodeList.ContainsKey(culture))
                {
                    return displayNodeList[culture];
                }
                else
                {
                    return null;
                }
            }

            public string Language { get; private set; }
        }

        #endregion
    }
}
