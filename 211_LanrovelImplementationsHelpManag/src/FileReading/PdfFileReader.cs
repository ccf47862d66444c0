using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk.Manifest;
using System.Globalization;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;

namespace Lanrovel.Implementations.HelpManager.FileReading
{
    /// <summary>
    /// Helper-Class for PDF reading
    /// </summary>
    public class PdfFileReader
    {
        /// <summary>
        /// Localhelp directory structure
        /// </summary>
        public const String LanrovelMainHelp = "Help";
        /// <summary>
        /// PDF help is looked up in a "PDFHelp" folder, unlike CHM help in "Help".
        /// </summary>
        private const string HelpContentType = "PDFHelp";

        /// <summary>
        /// Ctor with singleton pattern
        /// </summary>
        private PdfFileReader()
        {
            SystemManager.GetTracing(this);
        }

        public static PdfFileReader Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }
                    
                instance = new PdfFileReader();
                instance.SetCurrentPDFFileCulture();
                instance.localHelpPath = GetLocalPdfHelpPath(instance.pdfFileCulture);
                // Topic checks use the local folder only when one was found.
                instance.isLocalHelpActive = !string.IsNullOrEmpty(instance.localHelpPath);
                
                return instance;
            }
        }

        /// <summary>
        /// Retireves the PDF name by passing the productname
        /// </summary>
        /// <param name="productName"></param>
        /// <returns>PDFName with absolute path, otherwise empty string</returns>
        public string GetPDFFileNameBySoftwareProduct(String productName)
        {
            return GetFullPDFFileName(productName, MappingTag.Product);
        }

        /// <summary>
        ///  Retireves the PDF name by passing the encodedtype
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns>PDFName with absolute path, otherwise empty string</returns>
        public string GetPDFFileByEncodedType(string encodedType)
        {
            return GetFullPDFFileName(encodedType, MappingTag.ClassName);
        }

        /// <summary>
        /// Retireves the PDF name by passing the devicelib
        /// </summary>
        /// <param name="deviceLib"></param>
        /// <returns>PDFName with absolute path, otherwise empty string</returns>
        public string GetPDFFileByDeviceLib(string deviceLib)
        {
            return GetFullPDFFileName(deviceLib, MappingTag.DeviceLib);
        }

        /// <summary>
        /// Retireves the PDFName by passing the techapplicationid
        /// </summary>
        /// <param name="techApplicationId"></param>
        /// <returns>PDFName with absolute path, otherwise empty string</returns>
        public string GetPDFFileByTechApplicationId(string techApplicationId)
        {
            return GetFullPDFFileName(techApplicationId, MappingTag.TechnologicalApplicationId);
        }

        /// <summary>
        /// Retrieves the PDFName by passing the helpFileName.
        /// </summary>
        /// <param name="helpFileName"></param>
        /// <returns>HelpFileName.pdf with absolute path, otherwise empty string.</returns>
        public string GetPDFFileByHelpFileName(string helpFileName)
        {
            // e.g. Navigator_Help.chm
            if (string.IsNullOrEmpty(helpFileName))
            {
                return string.Empty;
            }

            // get file name without extension
            string name = Path.GetFileNameWithoutExtension(helpFileName);
            if (String.IsNullOrEmpty(name))
            {
                return String.Empty;
            }

            return GetFullPDFFileName(name, MappingTag.HelpFileName);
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
                // Replaces every ".pdf" in the path, including any in folder names.
                string mapFileFullName = fullFileName.Replace(".pdf", "_fbMap.xml");

                if (!File.Exists(mapFileFullName))
                {
                    return 0;
                }

                var mapFile = new XmlDocument();
                mapFile.Load(mapFileFullName);
                
                string path = string.Format(CultureInfo.InvariantCulture,
                    "/Root/Entry[@FBName='{0}']",
                    fbName);

                XmlNode node = mapFile.SelectSingleNode(path);

                if (node != null && node.Attributes != null && node.Attributes.Count > 0)
                {
                    int id;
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

            return 0;
        }

        /// <summary>
        /// Set the PDF file culture to the current culture.
        /// </summary>
        public void SetCurrentPDFFileCulture()
        {
            // No fallback here; the language fallback happens only when choosing the local folder.
            this.pdfFileCulture = Engineering.CultureSettings.Language;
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
            if (!File.Exists(fileSystemInfo.FullName) || string.IsNullOrEmpty(searchString))
            {
                return false;
            }

            // load the xml file from package data
            var pdfMap = new XmlDocument();
            pdfMap.Load(fileSystemInfo.FullName);

            // node xpath query
            var path = string.Format(CultureInfo.InvariantCulture,
                                     "/ChmHelp/FileIdentification/{0}[.='{1}']",
                                     mappingTag, searchString);

            // search for the node
            return  pdfMap.SelectSingleNode(path) != null;
        }

        /// <summary>
        /// Filters the current language on a specific package.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <returns>True if the package has the same language as the language set in the current culture, otherwise false.</returns>
        private bool PackageDataLanguageFilter(PackageManifest packageManifest)
        {
            if(!packageManifest.Properties.Contains("Language"))
            {
                return false;
            }

            return string.Equals(this.pdfFileCulture.TwoLetterISOLanguageName,
                                 packageManifest.Properties["Language"],
                                 StringComparison.OrdinalIgnoreCase);
        }


     
        /// <summary>
        /// Gets the file path from approriate mapping xml
        /// </summary>
        /// <param name="searchString"></param>
        /// <param name="mapping"></param>
        /// <returns>Full File path and name of the pdf file.</returns>
        private string GetFullPDFFileName(String searchString, MappingTag mapping)
        {
            var fullFileName = string.Empty;

            if (string.IsNullOrEmpty(searchString))
            {
                return string.Empty;
            }

            // Packages are searched first and a package match returns without checking that the
            // PDF exists.
            foreach (var fileInfo in SystemManager.GetService<IModuleRepositoryAccess>().GetModules("_DMap.xml", LanrovelMainHelp, PackageDataLanguageFilter))
            {
                if (CheckFoundInDMap(fileInfo, searchString, mapping)) 
                {
                    var pdfName = fileInfo.FullName.Replace("_DMap.xml", ".pdf");
                    return pdfName;
                }
            }

            try
            {
                // Throws if localHelpPath is empty; the catch then returns an empty string.
                foreach (var fsi in Directory.GetFileSystemEntries(localHelpPath, @"*_DMap.xml")
                                      .Select(file => new FileInfo(file))
                                      .Where(fsi => CheckFoundInDMap(fsi, searchString, mapping)))
                {
                    
                    // No early exit: the last matching local mapping file wins.
                    fullFileName = fsi.FullName.Replace("_DMap.xml", ".pdf");
                }

                if (mapping == MappingTag.HelpFileName && String.IsNullOrEmpty(fullFileName))
                {
                    // When pdf file has no mapping file in the same directory (e.g. Navigator-Help).
                    // Note: Standard chm file used to have no mapping file, e.g. LanrovelMainHelp.
                    var pdfFilename = searchString + ".pdf";
                    var path = Path.Combine(localHelpPath, pdfFilename);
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

        /// <summary>
        /// Gets the path to the local help. 
        /// </summary>
        /// <param name="helpculture">The help culture.</param>
        /// <returns>
        /// Path of the "PDFHelp" subfolder or an empty string in the case of error.
        /// </returns>
        private static string GetLocalPdfHelpPath(CultureInfo helpculture)
        {
            var fileInfo = new FileInfo(Assembly.GetEntryAssembly().Location);
            if (string.IsNullOrEmpty(fileInfo.DirectoryName))
            {
                return string.Empty;
            }

            string pdfRootPath = Path.Combine(fileInfo.DirectoryName, HelpContentType);
            string pdfHelpPath = Path.Combine(pdfRootPath, helpculture.TwoLetterISOLanguageName);
            if (string.IsNullOrEmpty(pdfHelpPath))
            {
                return string.Empty;
            }

            if (!Directory.Exists(pdfHelpPath))
            {
                // Format of helpculture e.g. "de-DE"
                pdfHelpPath = Path.Combine(pdfRootPath, new CultureInfo("en-US").TwoLetterISOLanguageName);
                if (!Directory.Exists(pdfHelpPath))
                {                    
                    return string.Empty;
                }
            }
            
            SystemManager.GetTracing(typeof(ChmFileReader)).Info("HelpManager: local PDFHelp folder is active!");

            return pdfHelpPath;
        }

        /// <summary>
        /// Check Topics exsistense in the helpfile using them's TpMap.xml
        /// </summary>
        /// <param name="searchValue"></param>
        /// <param name="helpFileName"></param>
        /// <returns></returns>
        public bool CheckPDFTopicExists(string searchValue, string helpFileName)
        {
            // helpFileName is not checked for null and would throw at the Replace below.
            if (string.IsNullOrEmpty(searchValue))
                return false;

            var topicMapFile = helpFileName.Replace(".pdf", "_TpMap.xml");
            if (isLocalHelpActive)
            {
                try
                {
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
                        // No topic map means the topic cannot be checked, so it is assumed
                        // present.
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
        private static PdfFileReader instance;
        private CultureInfo pdfFileCulture = new CultureInfo("en-US");

        #endregion Fields
    }
}
