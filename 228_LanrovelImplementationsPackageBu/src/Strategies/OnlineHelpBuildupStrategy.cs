/*
 * Packages online help: a revision file read through RevisionInfo, together with the .chm files,
 * their map files and the .pdf files in the same folder. CreatePackage takes the package Id and
 * revision number from the revision file, and the language and display nodes from
 * DirectoryStructure. It adds every module at version revision.0. UpdatePackage reopens a package
 * and checks that its Id matches the revision file. When the revision is higher than the major
 * version of the module for that file, it replaces all modules with the folder's current contents.
 * The revision number is also kept as the RevisionFileVersion property.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Implementations.PackageBuilder.Strategies.OnlineHelp;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;
using Lanrovel.Implementations.PackageBuilder.Properties;
using Lanrovel.SystemManagement.Utilities;

namespace Lanrovel.Implementations.PackageBuilder.Strategies
{
    internal class OnlineHelpBuildupStrategy : IBuildupPackageStrategy
    {
        #region Public constants
        /// <summary>
        /// Gets the name of the package locale.
        /// </summary>
        internal const string LanguagePropertyName = "Language";

        /// <summary>
        /// Gets the name of property string representing the current revisionFile's version value.
        /// </summary>
        internal const string RevisionFileVersionPropertyName = "RevisionFileVersion";
        #endregion Public constants

        #region Public Methods

        public LPK CreatePackage(FileInfo moduleFile)
        {
            // A revision file that cannot be read makes this call throw, whereas UpdatePackage
            // turns the same failure into null.
            var revisionInfo = RevisionInfo.Read(moduleFile);

            LPK package = new LPK();

            int revisionFileVersion = 0;
            // The property is looked up on the freshly created manifest; if it is absent,
            // revisionFileVersion stays 0, so any revision above 0 builds the package.
            if (package.PackageManifest.Properties.Contains(RevisionFileVersionPropertyName))
            {
                if (!Int32.TryParse(package.PackageManifest.Properties[RevisionFileVersionPropertyName], out revisionFileVersion))
                {
                    revisionFileVersion = 0;
                }
            }

            // A revision of 0 or less returns the new package without modules or manifest
            // settings.
            if (revisionFileVersion < revisionInfo.Version) // Create package
            {
                DirectoryInfo importDirectory = moduleFile.Directory;
                if (importDirectory == null)
                {
                    throw new BuildPackageException(Resources.OnlineHelpRevisionFileNotValid);
                }

                // The product name is the revision folder's parent name, or empty when the folder
                // has no parent.
                string productName = importDirectory.Parent != null ? 
                    importDirectory.Parent.Name : string.Empty;

                DirectoryStructure directoryStructure = DirectoryStructure.Create(importDirectory);
                if (directoryStructure == null)
                {
                    throw new BuildPackageException(Resources.OnlineHelpDirectoryStructureInvalid);
                }

                package.PackageManifest.Id = revisionInfo.Id;
                package.PackageManifest.Content = "Help";
                package.PackageManifest.InstallStrategyName = "OnlineHelpInstallStrategy";

                // An existing name is kept; otherwise, continuing the DirectoryStructure example,
                // the name becomes "Motors_Import_en".
                if (String.IsNullOrEmpty(package.PackageManifest.PackageName.Text))
                {
                    package.PackageManifest.PackageName.Text = String.Format(
                        CultureInfo.InvariantCulture, "{0}_{1}_{2}", 
                        productName, 
                        importDirectory.Name, 
                        directoryStructure.Language);
                }

                foreach (CultureInfo culture in directoryStructure.Cultures)
                {
                    // Each culture's nodes are copied to an array for the manifest, giving one
                    // display path per culture.
                    List<string> displayNodeList = new List<string>(directoryStructure.GetDisplayNodes(culture));
                    package.PackageManifest.SetDisplayNodes(displayNodeList.ToArray(), culture);
                }

                // Convert to string, because property's values are only tring. 
                package.PackageManifest.Properties[LanguagePropertyName] = directoryStructure.Language;
                package.PackageManifest.Properties[RevisionFileVersionPropertyName] = revisionInfo.Version.ToString(CultureInfo.InvariantCulture);
                
                // The revision number becomes the major version, for example revision 7 gives 7.0;
                // UpdatePackage compares later revisions against this major part.
                Version version = new Version(revisionInfo.Version, 0);

                // Add help revisions file as module to lpk
                package.AddModule(moduleFile, moduleFile.Name, version);

                // The revision file is added first, followed by the help files that GetModuleFiles
                // finds in the same folder.
                foreach (FileInfo moduleFileInfo in this.GetModuleFiles(importDirectory))
                {
                    package.AddModule(moduleFileInfo, moduleFileInfo.Name, version);
                }
            }

            return package;
        }


        public LPK UpdatePackage(FileInfo packageFile, FileInfo moduleFile)
        {
            if (moduleFile == null) 
            {
                // A null module file yields null here, unlike CreatePackage.
                return null;
            }

            LPK package = LPK.Open(packageFile, FileAccess.ReadWrite);

            RevisionInfo revisionInfo;
            try
            {
                revisionInfo = RevisionInfo.Read(moduleFile);
            } 
            catch
            {
                // Any failure to read the revision file means there is nothing to update, so null
                // is returned.
                return null;
            }

            PackageModule packageModule = package.GetModule(moduleFile);

            // The package Id comes from the revision file, so a revision file belonging to another
            // help package is rejected.
            if (package.PackageManifest.Id != revisionInfo.Id)
            {
                throw new BuildPackageException(Resources.OnlineHelpInvalidPackageId);
            }

            // For example, a module added at 7.0 is rebuilt for revision 8 and left alone for
            // revision 7.
            if (revisionInfo.Version > packageModule.Version.Major)
            {
                DirectoryInfo importDirectory = moduleFile.Directory;
                if (importDirectory == null)
                {
                    return null;
                }

                package.PackageManifest.Properties[RevisionFileVersionPropertyName] = revisionInfo.Version.ToString(CultureInfo.InvariantCulture);

                // All modules are cleared before re-adding, so files no longer in the folder also
                // leave the package.
                Version version = new Version(revisionInfo.Version, 0);                

                // Add help revisions file as module to lpk
                package.ClearModules();
                package.AddModule(moduleFile, moduleFile.Name, version);

                foreach (FileInfo moduleFileInfo in this.GetModuleFiles(importDirectory))
                {
                    package.AddModule(moduleFileInfo, moduleFileInfo.Name, version);
                }

                return package;
            }

            // Null signals that the package was not changed.
            return null;
        }

        /// <summary>
        /// Returns, if package content (file) is supported by the build medium.
        /// </summary>        
        /// <returns>true if the package content is supported, false otherwise</returns>
        public bool IsSupported(FileInfo moduleFile)
        {
            return RevisionInfo.IsSupported(moduleFile);
        }
        #endregion Public Methods

        /// <summary>
        /// Not supported for help content; callers must use UpdatePackage.
        /// </summary>
        public PackageModule UpdatePackageModule(LPK package, FileInfo moduleFile)
        {
            throw new NotSupportedException();
        }

        #region Private Methods
       
        /// <summary>
        /// Reads and returns the module files specified in the supplied
        /// revisions file.
        /// </summary>
        /// <param name="importDirectory">The directory containing the revisions file</param>
        /// <returns>An enumeration of module files</returns>
        private IEnumerable<FileInfo> GetModuleFiles(DirectoryInfo importDirectory)
        {
            // Only the top level of the folder is searched, and .chm files with their map files
            // come before the .pdf files.
            List<FileInfo> moduleFiles = new List<FileInfo>();

            foreach (FileInfo chmFile in importDirectory.GetFiles("*.chm"))
            {
                moduleFiles.Add(chmFile);

                // For example, Help.chm pulls in Help_fbMap.xml, Help_DMap.xml, Help_TpMap.xml and
                // Help_dlgMap.xml when those files exist in the folder.
                foreach (string fileAppending in new[] { "_fbMap.xml", "_DMap.xml", "_TpMap.xml", "_dlgMap.xml" })
                {
                    string fileName = Path.GetFileNameWithoutExtension(chmFile.Name) + fileAppending;
                    FileInfo additionalFile = importDirectory.AddFileName(fileName);
                    if (additionalFile.Exists)
                    {
                        moduleFiles.Add(additionalFile);
                    }
                }
            }

            // Every .pdf file is added, whether or not it is related to a .chm file.
            foreach (FileInfo pdfFile in importDirectory.GetFiles("*.pdf"))
            {
                moduleFiles.Add(pdfFile);
            }

            return moduleFiles;
        }

        #endregion Private Methods


    }
}
