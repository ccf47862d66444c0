using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Lanrovel.Engineering;
using System.Globalization;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;

namespace Lanrovel.Implementations.HelpManager.FileReading
{
    /// <summary>
    /// Helper-Class for CHM reading
    /// </summary>
    public class ChmFileReader
    {
        public const String LanrovelMainHelp = "Help";
        private const string HelpContentType = "Help";

        /// <summary>
        /// Ctor with singleton pattern
        /// </summary>
        private ChmFileReader()
        {
            SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Resolution order matters: the culture must be settled before the local folder is looked
        /// for in that language.
        /// </summary>
        public static ChmFileReader Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }

                instance = new ChmFileReader();
                // While this runs, isLocalHelpActive is still false, so the culture probe searches
                // the installed packages only.
                instance.SetCurrentHelpFileCulture();
                instance.localHelpPath = CheckForLocalHelp(instance.helpFileCulture);
                // A local help folder, when present, replaces the package search for every later
                // lookup.
                instance.isLocalHelpActive = !string.IsNullOrEmpty(instance.localHelpPath);
                
                return instance;
            }
        }

        /// <summary>
        /// Retireves the chm name by passing the productname
        /// </summary>
        /// <param name="productName"></param>
        /// <returns>CHMName with absolute path, otherwise empty string</returns>
        public string GetHelpFileNameBySoftwareProduct(string productName)
        {
            return GetFullHelpFileName(productName, MappingTag.Product);
        }

        /// <summary>
        ///  Retireves the chm name by passing the encodedtype
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns>CHMName with absolute path, otherwise empty string</returns>
        public string GetHelpFileByEncodedType(string encodedType)
        {
            return GetFullHelpFileName(encodedType, MappingTag.ClassName);
        }

        /// <summary>
        /// Retireves the chm name by passing the devicelib
        /// </summary>
        /// <param name="deviceLib"></param>
        /// <returns>CHMName with absolute path, otherwise empty string</returns>
        public string GetHelpFileByDeviceLib(string deviceLib)
        {
            return GetFullHelpFileName(deviceLib, MappingTag.DeviceLib);
        }

        /// <summary>
        /// Retireves the chm by passing the techapplicationid
        /// </summary>
        /// <param name="techApplicationId"></param>
        /// <returns>CHMName with absolute path, otherwise empty string</returns>
        public string GetHelpFileByTechApplicationId(string techApplicationId)
        {
            return GetFullHelpFileName(techApplicationId, MappingTag.TechnologicalApplicationId);
        }

        /// <summary>
        /// Retireves the chm by passing the commonToolName
        /// </summary>
        /// <param name="commonToolName"></param>
        /// <returns>CHMName with absolute path, otherwise empty string</returns>
        public string GetHelpFileNameByCommonModule(string commonToolName)
        {
            return GetFullHelpFileName(commonToolName, MappingTag.CommonModule);
        }

        /// <summary>
        /// Retireves the chm by passing the helpFileName
        /// </summary>
        /// <param name="helpFileName"></param>
        /// <returns>CHMName with absolute path, otherwise empty string</returns>
        public string GetHelpFileByHelpFileName(string helpFileName)
        {   
            // e.g. Navigator_Help.chm
            if (string.IsNullOrEmpty(helpFileName))
            {
                return String.Empty;
            }

            // get file name without extension
            string name = Path.GetFileNameWithoutExtension(helpFileName);
            // A name such as ".chm" has no part before the extension and is rejected here.
            if (String.IsNullOrEmpty(name))
            {
                return String.Empty;
            }

            return GetFullHelpFileName(name, MappingTag.HelpFileName);
        }

        /// <summary>
        /// Get Topic ID in _fbMap.XML for the given name
        /// </summary>
        /// <param name="fullFileName"></param>
        /// <param name="fbName"></param>
        /// <returns></returns>
        public int GetTopicIdFromFbMap(string fullFileName, string fbName)
        {
            if (string.IsNullOrEmpty(fullFileName) ||
                !File.Exists(fullFileName) ||
                string.IsNullOrEmpty(fbName))
            {
                return 0;
            }

            try
            {
                // Replace acts on every ".chm" in the path, so a folder name containing it would
                // also be rewritten.
                string mapFileFullName = fullFileName.Replace(".chm", "_fbMap.xml");

                if (!File.Exists(mapFileFullName))
                {
                    return 0;
                }

                var mapFile = new XmlDocument();
                mapFile.Load(mapFileFullName);
                
                // The name goes into the XPath unescaped; a quote in it makes the query invalid,
                // which is caught and yields 0.
                string path = string.Format(CultureInfo.InvariantCulture,
                    "/Root/Entry[@FBName='{0}']",
                    fbName);

                XmlNode node = mapFile.SelectSingleNode(path);

                if (node != null && node.Attributes != null && node.Attributes.Count > 0)
                {
                    int id;
                    // Indexer returns null when FirstId is absent, so .Value throws; the catch
                    // turns that into 0.
                    if (Int32.TryParse(node.Attributes["FirstId"].Value, out id))
                    {
                        return id;
                    }
                }
            }
            catch (Exception ex)
            {
                SystemManager.GetTracing(this).Exception(ex);
            }

            // 0 means not found or failed; callers cannot tell these apart.
            return 0;
        }

        /// <summary>
        /// Gets the topic Id from _DlgMap.xml for the given name.
        /// </summary>
        /// <param name="fullFileName">Full path and file name of the chm file</param>
        /// <param name="dialogName">Name of the dialog.</param>
        /// <returns>Topic id, in case of error or not found returns 0.</returns>
        public int GetTopicIdFromDialogMap(string fullFileName, string dialogName)
        {
            if (string.IsNullOrEmpty(fullFileName) ||
                !File.Exists(fullFileName) ||
                string.IsNullOrEmpty(dialogName))
            {
                return 0;
            }

            try
            {
                var mapFileFullName = fullFileName.Replace(".chm", "_DlgMap.xml");

                if (!File.Exists(mapFileFullName))
                {
                    return 0;
                }

                var mapFile = new XmlDocument();
                mapFile.Load(mapFileFullName);

                var path = string.Format(CultureInfo.InvariantCulture,
                    "/Root/Entry[@DialogRefName='{0}']",
                    dialogName);

                var node = mapFile.SelectSingleNode(path);

                if (node != null && node.Attributes != null && node.Attributes.Count > 0)
                {
                    int id;
                    if (Int32.TryParse(node.Attributes["TopicID"].Value, out id))
                    {
                        return id;
                    }
                }
            }
            catch (Exception ex)
            {
                SystemManager.GetTracing(this).Exception(ex);
            }

            return 0;
        }

        /// <summary>
        /// Set the Help file culture to the current culture. If not found in this culture the help
        /// culture is changed to en-US.
        /// </summary>
        public void SetCurrentHelpFileCulture()
        {
            this.helpFileCulture = CultureSettings.Language;
            // Falls back to en-US when no main help mapping exists in the user's language.
            if(string.IsNullOrEmpty(GetHelpFileNameBySoftwareProduct(LanrovelMainHelp)))
            {
                this.helpFileCulture = new CultureInfo("en-US");
            }
        }

        #region Private Methods

        /// <summary>
        /// Gets the help file.
        /// </summary>
        /// <param name="fileSystemInfo">The file system info DMap.xml - file or directory</param>
        /// <param name="searchString">The search string in package manifest data.</param>
        /// <returns>True if the search string is found in the mapping file, otherwise false.</returns>
        private static bool CheckFoundInDMap(FileSystemInfo fileSystemInfo, string searchString, MappingTag mappingTag)
        {
            // The XPath looks for a FileIdentification child named after the tag, e.g. Product
            // with text "Help".
            if (!File.Exists(fileSystemInfo.FullName) || string.IsNullOrEmpty(searchString))
            {
                return false;
            }

            // load the xml file from package data
            var chmMap = new XmlDocument();
            chmMap.Load(fileSystemInfo.FullName);

            // node xpath query
            var path = string.Format(CultureInfo.InvariantCulture,
                                     "/ChmHelp/FileIdentification/{0}[.='{1}']",
                                     mappingTag, searchString);

            // search for the node
            return  chmMap.SelectSingleNode(path) != null;
        }

        /// <summary>
        /// Filters the current language on a specific package.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <returns>True if the package has the same language as the language set in the current culture, otherwise false.</returns>
        private bool PackageDataLanguageFilter(PackageManifest packageManifest)
        {
            // Packages without a Language property are never used for help.
            if (!packageManifest.Properties.Contains("Language"))
            {
                return false;
            }

            // Compares only the language, so "de-DE" and "de-AT" both match a package tagged "de".
            return string.Equals(this.helpFileCulture.TwoLetterISOLanguageName,
                                 packageManifest.Properties["Language"],
                                 StringComparison.OrdinalIgnoreCase);
        }


     
        /// <summary>
        /// Gets the file path from approriate mapping xml
        /// </summary>
        /// <param name="searchString"></param>
        /// <param name="mapping"></param>
        /// <returns>Full File path and name of the chm file.</returns>
        private string GetFullHelpFileName(string searchString, MappingTag mapping)
        {
            string fullFileName = String.Empty;

            if (string.IsNullOrEmpty(searchString))
            {
                return string.Empty;
            }

            if (isLocalHelpActive)
            {
                try
                {
                    // No early exit: when several mapping files match, the last one enumerated
                    // wins.
                    foreach (var fsi in Directory.GetFileSystemEntries(localHelpPath, @"*_DMap.xml")
                                          .Select(file => new FileInfo(file))
                                          .Where(fsi => CheckFoundInDMap(fsi, searchString, mapping)))
                    {
                        // The CHM path is derived, not checked, so it may not exist in the local
                        // folder.
                        fullFileName = fsi.FullName.Replace("_DMap.xml", ".chm");
                    }

                    // Only help-file-name lookups fall back to a bare CHM without a mapping file.
                    if (mapping == MappingTag.HelpFileName && String.IsNullOrEmpty(fullFileName))
                    {
                        // When chm file has no mapping file in the same directory (e.g. Navigator-Help).
                        // Note: Standard chm file used to have no mapping file, e.g. LanrovelMainHelp.
                        var chmFilename = searchString + ".chm";
                        var path = Path.Combine(localHelpPath, chmFilename);
                        if (File.Exists(path))
                        {
                            fullFileName = path;
                        }
                    }

                    return fullFileName;
                }
                catch (Exception ex)
                {
                    SystemManager.GetTracing(typeof (ChmFileReader)).Exception(ex.Message, ex);
                    return fullFileName;
                }
            }
            else
            {
                try
                {
                    var repService = SystemManager.GetService<IModuleRepositoryAccess>();
                    // Only language-matching packages of the "Help" content type are searched.
                    var filenamesList = repService.GetModules("_DMap.xml", LanrovelMainHelp, PackageDataLanguageFilter);
                    foreach (var fileInfo in filenamesList)
                    {
                        if (CheckFoundInDMap(fileInfo, searchString, mapping))
                        {
                            string chmName = fileInfo.FullName.Replace("_DMap.xml", ".chm");
                            // Unlike the local branch, a match without its CHM is skipped and the
                            // search continues.
                            if (File.Exists(chmName))
                                return chmName;
                        }                       
                    }

                    if (mapping == MappingTag.HelpFileName)
                    {
                        // When chm file has no mapping file in the same package (e.g. Navigator-Help).
                        // Note: Standard chm file used to have no mapping file, e.g. LanrovelMainHelp.
                        filenamesList = repService.GetModules(searchString + ".chm", LanrovelMainHelp, PackageDataLanguageFilter);
                        if (filenamesList != null && filenamesList.Count > 0)
                        {
                            // Only the first matching package is used when several supply the same
                            // file.
                            string chmName = filenamesList[0].FullName;
                            if (File.Exists(chmName))
                            {
                                return chmName;
                            }
                        }
                    }

                    return fullFileName;
                }
                catch (Exception ex)
                {
                    SystemManager.GetTracing(typeof (ChmFileReader)).Exception(ex.Message, ex);
                    return fullFileName;
                }
            }
        }

        /// <summary>
        /// Checks for local help.
        /// </summary>
        /// <param name="helpculture"> </param>
        /// <returns></returns>
        private static string CheckForLocalHelp(CultureInfo helpculture)
        {
            // The entry assembly is null when hosted by unmanaged code; then there is no local help.
            var entryAssembly = Assembly.GetEntryAssembly();
            var fileInfo = entryAssembly != null ? new FileInfo(entryAssembly.Location) : null;
            if (string.IsNullOrEmpty(fileInfo?.DirectoryName))
            {
                return string.Empty;
            }

            // Expected layout: <exe folder>\Help\<two-letter language>, e.g. ...\Help\de.
            string testPathHelp = Path.Combine(fileInfo.DirectoryName, HelpContentType);
            testPathHelp = Path.Combine(testPathHelp, helpculture.TwoLetterISOLanguageName);
            if (string.IsNullOrEmpty(testPathHelp))
            {
                return string.Empty;
            }

            if(!Directory.Exists(testPathHelp))
            {
                return String.Empty;
            }

            SystemManager.GetTracing(typeof(ChmFileReader)).Info("HelpManager: Test help folder is active!");

            return testPathHelp;
        }

        /// <summary>
        /// Check Topics exsistense in the helpfile using them's TpMap.xml
        /// </summary>
        /// <param name="searchValue"></param>
        /// <param name="helpFileName"></param>
        /// <returns></returns>
        public bool CheckHelpTopicExists(string searchValue, string helpFileName)
        {
            if (string.IsNullOrEmpty(searchValue))
                return false;

            // A name without ".chm" is left unchanged and then matches the help file itself as its
            // own map.
            var topicMapFile = helpFileName.Replace(".chm", "_TpMap.xml");
            if (isLocalHelpActive)
            {
                try
                {
                    // The help file is looked up directly in the folder root, not through the
                    // mapping files.
                    if (!File.Exists(Path.Combine(localHelpPath, helpFileName)))
                        return false;

                    topicMapFile = Path.Combine(localHelpPath, topicMapFile);
                    if (File.Exists(topicMapFile))
                    {
                        var mapFile = new XmlDocument();
                        mapFile.Load(topicMapFile);
        
                        var path = string.Format(CultureInfo.InvariantCulture,
                                                 "/Root/Entry[@Topic='{0}']",
                                                 searchValue);

                        XmlNode node = mapFile.SelectSingleNode(path);
                        return node != null;
                    }
                    else
                    {   // No mapmapfile ==> no check possible
                        // A missing topic map means the topic cannot be checked, so it is assumed
                        // to exist.
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    SystemManager.GetTracing(typeof(ChmFileReader)).Exception(ex.Message, ex);
                    return false;
                }
            }
            else
            {
                try
                {
                    var repService = SystemManager.GetService<IModuleRepositoryAccess>();
                    var filenamesList = repService.GetModules(helpFileName);
                    if (filenamesList == null || filenamesList.Count == 0)
                        return false;

                    filenamesList = repService.GetModules(topicMapFile);
                    // Same rule for packages: no topic map means the topic is assumed present.
                    if (filenamesList == null || filenamesList.Count == 0)
                        return true;

                    var fullName = filenamesList[0].FullName;

                    var mapFile = new XmlDocument();
                    mapFile.Load(fullName);

                    var path = string.Format(CultureInfo.InvariantCulture,
                                             "/Root/Entry[@Topic='{0}']",
                                             searchValue);

                    XmlNode node = mapFile.SelectSingleNode(path);
                    if (node == null)
                        return false;
                }
                catch (Exception ex)
                {
                    SystemManager.GetTracing(typeof(ChmFileReader)).Exception(ex.Message, ex);
                    return false;
                }

                return true;
            }
        }

        #endregion Private Methods

        #region Fields

        private bool isLocalHelpActive;
        private string localHelpPath;
        private static ChmFileReader instance;
        private CultureInfo helpFileCulture = new CultureInfo("en-US");

	    #endregion Fields
    }
}
