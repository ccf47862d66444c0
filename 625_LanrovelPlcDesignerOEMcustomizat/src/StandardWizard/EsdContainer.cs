/*
 * Opens a password-protected ESD export archive, extracts it into a shared temporary folder,
 * verifies it against its CRC file and reads the package manifest into an EsdManifestContent.
 * ReadManifest and GetPythonScripts both begin by calling UnzipArchiveToTempFolder, which does
 * nothing once a password-based extraction has succeeded, so both methods work on the same
 * extracted files. ReadManifest runs ControlCheckSum before it parses ScriptContainer.manifest.
 * GetPythonScripts rewrites each top-level .py file in place. In each one it replaces the
 * DeviceID(type,'id','version') call with the identification of the highest installed matching
 * device description from the device repository.
 */
using Lanrovel.Engineering.PackageManagement.Contracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Text = Lanrovel.Engineering.Strings.Text;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    /// <summary>
    /// One instance serves one archive path; the extracted-state flag and the temp folder are
    /// reused across calls on it.
    /// </summary>
    public class EsdContainer
    {
        /// <summary>
        /// Result of extraction and verification: wrongPassword when no extraction attempt
        /// succeeded or the password prompt was cancelled, corrupted when the checksum check fails.
        /// </summary>
        public enum ESDimportErrorResult
        {
            ok,
            wrongPassword,
            corrupted
        }
        /// <summary>
        /// Leaves both paths null, so the extraction and manifest methods need an instance made
        /// with the path constructor.
        /// </summary>
        public EsdContainer()
        {
        }

        private readonly String pathContainer;

        /// <summary>
        /// Fixed folder named ESDArchive under the user's temp path, the same for every instance; a
        /// fresh extraction deletes it first.
        /// </summary>
        private readonly String pathTempFolder;

        /// <summary>
        /// Set only after an extraction with the default or a typed password succeeds; while true,
        /// UnzipArchiveToTempFolder returns ok at once and the existing extracted files, including
        /// scripts already rewritten, are reused.
        /// </summary>
        private bool isArchiveUnzipped;

        /// <summary>
        /// Both constants build the dashboard link when the manifest has no ProjectLink element.
        /// </summary>
        private const string projectDashboard = "project-dashboard";
        private const string projectVersionAppend = ".1";

        /// <summary>
        /// Holds the result of the last successful ReadManifest; stays null until then.
        /// </summary>
        public EsdManifestContent EsdManifestContent;

        public EsdContainer( String path )
        {
            this.pathContainer = path;
            this.pathTempFolder = Path.Combine( Path.GetTempPath(), "ESDArchive" );
        }


        /// <summary>
        /// Returns an empty EsdManifestContent with errorResult wrongPassword if extraction fails,
        /// or corrupted if the checksum check fails; otherwise fills it from
        /// ScriptContainer.manifest. For each single-valued element every matching node is visited
        /// and the last one wins; a missing element leaves its property at the default.
        /// </summary>
        public EsdManifestContent ReadManifest( out ESDimportErrorResult errorResult )
        {
            errorResult = ESDimportErrorResult.ok;
            // Set true by the extraction only when the built-in password worked; ControlCheckSum
            // needs it to let older exports without a CRC file pass.
            bool usedDefaultPassword = false;
            EsdManifestContent manifestContent = new EsdManifestContent();
            // unzip first
            if (UnzipArchiveToTempFolder( ref usedDefaultPassword ) != ESDimportErrorResult.ok
                )
            {
                    errorResult = ESDimportErrorResult.wrongPassword;
                    return manifestContent;
            }
            if (   ControlCheckSum(ref usedDefaultPassword) != ESDimportErrorResult.ok )
            {
                errorResult = ESDimportErrorResult.corrupted;
                return manifestContent;
            }

            XmlDocument doc = new XmlDocument();
            // ControlCheckSum has already loaded this file, so a missing or unreadable manifest
            // ends as corrupted before this point.
            doc.Load( Path.Combine( this.pathTempFolder, "ScriptContainer.manifest" ) );

            // Controller type name
            XmlNodeList nodes = doc.SelectNodes("PackageManifest/Description/TypeName");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    manifestContent.ControllerTypeName = node.InnerText;
                }
            }

            // Controller type
            nodes = doc.SelectNodes("PackageManifest/Description/Type");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    // Convert.ToInt32 throws FormatException on non-numeric text; nothing here
                    // catches it, so it leaves ReadManifest.
                    manifestContent.ControllerType = Convert.ToInt32(node.InnerText);
                }
            }
            // Controller Id
            nodes = doc.SelectNodes("PackageManifest/Description/Id");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    manifestContent.ControllerId = node.InnerText;
                }
            }
            // Controller Version
            nodes = doc.SelectNodes("PackageManifest/Description/ReleaseCode");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    manifestContent.ControllerVersion = node.InnerText;
                }
            }
            // Eqm name
            nodes = doc.SelectNodes("PackageManifest/Description/Name");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    manifestContent.ControllerName = node.InnerText;
                }
            }

            // Eqm date
            nodes = doc.SelectNodes("PackageManifest/History");
            if (nodes != null)
            {
                foreach (XmlNode item in nodes)
                {
                    foreach (XmlAttribute attr in item.Attributes)
                    {
                        if (attr.Name == "CreatedAt")
                        {
                            try
                            {
                                // The attribute is parsed with the invariant culture and shown as
                                // the current culture's short date; any parse failure leaves an
                                // empty string.
                                manifestContent.ControllerDate =
                                    DateTime.Parse( attr.Value, CultureInfo.InvariantCulture ).ToString( "d" );
                                // For non-English UI cultures, slashes in the formatted short date
                                // are turned into dots.
                                if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName != "en")
                                {
                                    manifestContent.ControllerDate = manifestContent.ControllerDate.Replace("/", ".");
                                }
                            }
                            catch (Exception)
                            {
                                manifestContent.ControllerDate = "";
                            }
                        }
                    }
                }
            }

            // Keeps the last URL found across all HistoryItem texts; it is used only when no
            // ProjectLink element exists.
            string Link = "";
            // URL
            nodes = doc.SelectNodes("PackageManifest/History/HistoryItem");
            if (nodes != null)
            {
                foreach (XmlNode item in nodes)
                {
                    string historyItem = item.InnerText;
                    try
                    {
                        // Matches http or https URLs; each match overwrites Link, so the final
                        // value is the last URL of the last item that has one.
                        foreach (Match match in Regex.Matches(historyItem, @"http(s)?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?"))
                        {
                            Link = match.ToString();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }


            // Eqm link
            XmlNode nodeLinkItem = doc.SelectSingleNode("PackageManifest/ProjectLink");
            if (nodeLinkItem != null)
            {
                manifestContent.ControllerLink = nodeLinkItem.InnerText;
            }
            else
            {
                string ProjectId = "";
                nodes = doc.SelectNodes("PackageManifest/ProjectId");
                if (nodes != null)
                {
                    foreach (XmlNode node in nodes)
                    {
                        ProjectId = node.InnerText;
                    }
                }

                // Example: with last history URL U and ProjectId 42 the link is U +
                // "project-dashboard/42.1"; without a URL or ProjectId those parts are empty.
                manifestContent.ControllerLink = Link + projectDashboard + "/" + ProjectId + projectVersionAppend;
            }


            // Eqm Owner
            nodes = doc.SelectNodes("PackageManifest/ProjectOwner");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    manifestContent.ControllerOwner = node.InnerText;
                }
            }

            // Python scritps / image file
            nodes = doc.SelectNodes("PackageManifest/Module");
            // Only the first attribute of each Module decides what it is, because every branch of
            // the inner loop ends with break after that attribute. Item=Image sets the image path,
            // Item=Script adds a script from Path and Order, and any other first attribute is
            // ignored.
            if (nodes != null)
            {
                foreach (XmlNode item in nodes)
                {
                    XmlAttributeCollection attrColl = item.Attributes;

                    foreach (XmlAttribute attr in attrColl)
                    {
                        if (attr.Name == "Item" && attr.Value == "Image")
                        {
                            // image 
                            foreach (XmlAttribute attrImg in attrColl)
                            {
                                if (attrImg.Name == "Path")
                                {
                                    // No separator is inserted, so the result depends on Path
                                    // starting with one.
                                    manifestContent.ControllerImagePath = pathTempFolder + attrImg.Value;
                                }
                            }

                            break;
                        }

                        if (attr.Name != "Item" || attr.Value != "Script") break;

                        // script file
                        foreach (XmlAttribute attrScr in attrColl)
                        {
                            if (attrScr.Name != "Path") continue;

                            // Drops the first character of Path and lowercases the rest, e.g.
                            // "/Init.py" gives key "init.py"; an empty Path makes Remove throw.
                            string fileName = attrScr.Value.Remove(0, 1).ToLower();

                            bool found = false;
                            foreach (XmlAttribute attrScr2 in attrColl)
                            {
                                if (attrScr2.Name != "Order") continue;

                                // Dictionary.Add throws ArgumentException if two scripts yield the
                                // same key, and Convert.ToInt32 throws if Order is not an integer.
                                manifestContent.PythonScripts.Add(fileName, Convert.ToInt32(attrScr2.Value));
                                found = true;
                                break;
                            }

                            if (!found)
                            {
                                // Scripts without an Order attribute get 99.
                                manifestContent.PythonScripts.Add(fileName, 99);
                            }
                        }

                        break;
                    }

                    // If Description gave no ReleaseCode, the Module's inner text becomes the
                    // version; after the first non-empty one it is not overwritten.
                    if (string.IsNullOrEmpty( manifestContent.ControllerVersion ))
                    {
                        manifestContent.ControllerVersion = item.InnerText;
                    }
                }
            }

            this.EsdManifestContent = manifestContent;

            return manifestContent;
        }

        /// <summary>
        /// Extracts the archive if needed and returns the full paths of the top-level .py files
        /// after their DeviceID calls are rewritten. On extraction failure, or when a DeviceID
        /// cannot be resolved, a message is shown and an empty list is returned; files rewritten
        /// before the failing one stay rewritten.
        /// </summary>
        public List<string> GetPythonScripts()
        {
            bool usedDefaultPassword = true;
            List<string> pythonFiles = new List<string>();
            // unzip first
            if (UnzipArchiveToTempFolder( ref usedDefaultPassword ) != ESDimportErrorResult.ok
                )
            {
                MessageBox.Show( "Error reading ESD export file.", Resources.Error );
                return pythonFiles;
            }

            // Directory.GetFiles is not recursive, so scripts in subfolders are not returned; the
            // _org backups do not end in .py and are never taken as scripts.
            string[] scripts = Directory.GetFiles( pathTempFolder );

            foreach (string file in scripts)
            {
                if (file.EndsWith( ".py" ))
                {
                    string retval = ReplaceWildcards( file );
                    if (retval != null)
                    {
                        pythonFiles.Clear();
                        string fileName = Path.GetFileName( file );
                        MessageBox.Show(
                            "Error resolve wildcards " + retval + " in " + fileName + ".\r\nAre all required device descriptions installed?",
                            Resources.Error );
                        return pythonFiles;
                    }
                    pythonFiles.Add( file );
                }
            }

            return pythonFiles;
        }

        // Returns error string if deviceID pattern cannot be resolved.
        private string ReplaceWildcards( string file )
        {
            string orgDeviceIdFile = file + "_org";
            // File.Copy without overwrite throws if the backup already exists, so each extracted
            // script can be processed once.
            File.Copy( file, orgDeviceIdFile );
            File.Delete( file );

            try
            {
                string line;
                StreamWriter newDeviceIdFile = new StreamWriter( file );
                StreamReader originalPythonFile = new StreamReader( orgDeviceIdFile );

                while ((line = originalPythonFile.ReadLine()) != null)
                {
                    // Detection looks for "DeviceID(", but parsing and rewriting both locate the
                    // last "DeviceID" on the line, so only that last call changes.
                    if (line.Contains( "DeviceID(" ))
                    {
                        EsdManifestContent content = GetDeviceId( line );

                        string deviceId = content.ControllerId;
                        if (deviceId.Contains( "*" ))
                        {
                            // Everything from the first '*' on is cut, leaving an ID prefix, e.g.
                            // '1234*' becomes '1234', later matched with StartsWith.
                            deviceId = deviceId.Remove(deviceId.IndexOf('*'));
                        }

                        IDeviceDescription devDesc = GetDevDescWithHighestVersion(content.ControllerType, deviceId, content.ControllerVersion );

                        if (devDesc == null)
                        {
                            originalPythonFile.Close();
                            newDeviceIdFile.Close();
                            return "Type: " + content.ControllerType + ", ID: " + content.ControllerId + ", Version: " +
                                   content.ControllerVersion;
                        }

                        string newLine = ReplaceWildcards( line, devDesc.DeviceIdentification );
                        newDeviceIdFile.WriteLine( newLine );
                    }
                    else
                    {
                        newDeviceIdFile.WriteLine( line );
                    }
                }

                originalPythonFile.Close();
                newDeviceIdFile.Close();
            }
            catch
            {
                MessageBox.Show( "Error processing python script '" + file + "'", Resources.Error );
                throw;
            }

            return null;
        }

        private string ReplaceWildcards( string line, IDeviceIdentification deviceIdInfo )
        {
            string newLine = string.Empty;

            int deviceIdIndex = line.LastIndexOf( "DeviceID" );
            if (deviceIdIndex == -1)
            {
                return line; // Check only path beginning with "DeviceID". Other python code remains unchanged. 
            }

            for (int i = 0; i < deviceIdIndex; i++)
            {
                newLine += line[i];
            }

            newLine = newLine + "DeviceID(" + Convert.ToString( deviceIdInfo.Type ) + ",'" + deviceIdInfo.Id + "','" +
                      deviceIdInfo.Version + "')";

            // Close Python "DeviceID" function identifier.
            bool fertig = false;
            // Starts right after the eight characters of "DeviceID"; characters are skipped until
            // the first ')', which is skipped too, and all later characters are copied.
            for (int i = deviceIdIndex + 8; i < line.Length; i++)
            {
                if (fertig)
                {
                    newLine += line[i];
                    continue;
                }
                if (line[i] == ')')
                {
                    fertig = true;
                }
            }

            return newLine;
        }

        /// <summary>
        /// Scans every device in the repository for an exact type, an ID starting with the prefix
        /// and a version that Version.TryParse accepts, keeping the highest version that also fits
        /// the pattern. Devices whose checks throw are skipped; returns null when nothing matches.
        /// </summary>
        private IDeviceDescription GetDevDescWithHighestVersion( int type, string id, string versionPattern )
        {
            var devRep = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>();
            Version devVersion = null;
            IDeviceDescription actDevdescription = null;

            foreach (IDeviceDescription devDesc in devRep.GetAllDevices())
            {
                try
                {
                    Version curVersion;
                    // Version.TryParse needs two to four numeric parts, so devices with other
                    // version texts are never chosen.
                    if (devDesc.DeviceIdentification.Type != type || !devDesc.DeviceIdentification.Id.StartsWith( id )
                        || !Version.TryParse( devDesc.DeviceIdentification.Version, out curVersion ))
                        continue;

                    // The pattern is tested only for candidates higher than the current best,
                    // since a lower version could not replace it anyway.
                    if (devVersion == null || devVersion < curVersion)
                    {
                        if (!VersionMatchesSearchPattern( curVersion, versionPattern ))
                            continue;

                        devVersion = curVersion;
                        actDevdescription = devDesc;
                    }
                }

                catch (Exception)
                {
                }
            }

            return actDevdescription;
        }

        private bool VersionMatchesSearchPattern( Version versionToCheck, string searchPattern )
        {
            if (searchPattern == "*")
                return true;

            string[] pattern = searchPattern.Split( '.' );

            for (var n = 0; n < pattern.Length; n++)
            {
                if (pattern[n] == "*")
                    continue;
                if (n == 0 && versionToCheck.Major != Convert.ToInt32( pattern[n] ))
                    return false;
                if (n == 1 && versionToCheck.Minor != Convert.ToInt32( pattern[n] ))
                    return false;
                // A two-part version has Build and Revision of -1, so a pattern that gives a Build
                // never matches it.
                if (n == 2 && versionToCheck.Build != Convert.ToInt32( pattern[n] ))
                    return false;
                if (n == 3 && versionToCheck.Revision != Convert.ToInt32( pattern[n] ))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Parses the arguments of the last DeviceID on the line and returns them in
        /// ControllerType, ControllerId and ControllerVersion of a fresh EsdManifestContent; other
        /// properties stay unset.
        /// </summary>
        private EsdManifestContent GetDeviceId( string line )
        {
            // States: 0 waits for '(', 1 collects type digits up to ',', 2 waits for the ID's
            // opening quote, 3 collects the ID up to the closing quote, 4 waits for ',', 5 waits
            // for the version's opening quote, 6 collects digits, dots and '*' until ')', and 99
            // stops.
            int state = 0;

            EsdManifestContent manifestContent = new EsdManifestContent();

            string Type = null;
            string Id = null;
            string FwVers = null;

            int deviceIdIndex = line.LastIndexOf( "DeviceID" );
            if (deviceIdIndex == -1)
            {
                state = 99;
            }
            else
            {
                deviceIdIndex = deviceIdIndex + 8;
            }

            for (int i = deviceIdIndex; i < line.Length && state != 99; i++)
            {
                if (state == 0 && line[i] == '(')
                {
                    state = 1;
                    continue;
                }

                if (state == 1)
                {
                    if (line[i] >= '0' && line[i] <= '9')
                        Type = Type + line[i];
                    else if (line[i] == ',')
                        state = 2;
                    continue;
                }

                if (state == 2)
                {
                    if (line[i] == '\'') state = 3;
                    continue;
                }

                if (state == 3)
                {
                    if (line[i] == '\'')
                        state = 4;
                    else
                        Id += line[i];
                    continue;
                }

                if (state == 4)
                {
                    if (line[i] == ',') state = 5;
                    continue;
                }

                if (state == 5)
                {
                    if (line[i] == '\'') state = 6;
                    continue;
                }

                if (state == 6)
                {
                    if (line[i] >= '0' && line[i] <= '9' || line[i] == '.' || line[i] == '*')
                        FwVers = FwVers + line[i];
                    if (line[i] == ')') state = 99;
                }
            }

            // Example: "DeviceID(4096, '1234*', '3.5.*')" gives type 4096, ID "1234*" and version
            // "3.5.*". Without a DeviceID, Type stays null, Convert.ToInt32 gives 0, and ID and
            // version stay null.
            manifestContent.ControllerType = Convert.ToInt32( Type );
            manifestContent.ControllerId = Id;
            manifestContent.ControllerVersion = FwVers;
            return manifestContent;
        }

        /// <summary>
        /// Extracts the archive into the temp folder after deleting its earlier contents. Tries no
        /// password first, then the built-in default password (setting usedDefaultPassword), then
        /// prompts the user until a typed password works or the dialog is cancelled. An exception
        /// outside the password attempts, such as a failing delete, gives wrongPassword.
        /// </summary>
        private ESDimportErrorResult UnzipArchiveToTempFolder( ref bool usedDefaultPassword)
        {
            if (isArchiveUnzipped) { return ESDimportErrorResult.ok; }

            try
            {
                if (Directory.Exists( pathTempFolder ))
                {
                    Directory.Delete( pathTempFolder, true );
                }

                var ZipArchive = new ZipArchive( new DiskFile( pathContainer ) );
                var ZipArchiveDiskFolder = new DiskFolder( pathTempFolder );

                try
                {
                    ZipArchive.CopyFilesTo( ZipArchiveDiskFolder, true, true );
                    return ESDimportErrorResult.wrongPassword;
                }
                catch (Exception)
                {
                    try
                    {
                        ZipArchive.DefaultDecryptionPassword = Text.EsdImport;
                        ZipArchive.CopyFilesTo( ZipArchiveDiskFolder, true, true );
                        this.isArchiveUnzipped = true;
                        usedDefaultPassword = true;

                        return ESDimportErrorResult.ok;
                    }
                    catch (Exception)
                    {
                        // A failed attempt with a typed password is caught below and the dialog is
                        // shown again; only Cancel or success leaves the loop.
                        do
                        {
                            var PasswordBox = new PasswordBox();
                            try
                            {
                                if (PasswordBox.ShowDialog( APEnvironment.FrameForm ) == DialogResult.OK)
                                {
                                    ZipArchive.DefaultDecryptionPassword = PasswordBox.Password;
                                    ZipArchive.CopyFilesTo( ZipArchiveDiskFolder, true, true );
                                    this.isArchiveUnzipped = true;
                                    return ESDimportErrorResult.ok;
                                }
                                else
                                {
                                    return ESDimportErrorResult.wrongPassword;
                                }
                            }
                            catch
                            {
                            }
                        } while (true);
                    }
                }
            }
            catch (Exception)
            {
                return ESDimportErrorResult.wrongPassword;
            }
            
        }

        /// <summary>
        /// Checks the extracted files against export.crc and returns ok or corrupted; any
        /// exception, including a missing CRC file or a missing Identification/Version element
        /// where it is read, gives corrupted.
        /// </summary>
        private ESDimportErrorResult ControlCheckSum( ref bool usedDefaultPassword)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Path.Combine(this.pathTempFolder, "ScriptContainer.manifest"));
                XmlNode versionElement = doc.SelectSingleNode("PackageManifest/Identification/Version");
                if ((!File.Exists(this.pathTempFolder + "/export.crc") && (versionElement.InnerText == "V1.0.0.1" || versionElement.InnerText == "V1.0.0.0")) & usedDefaultPassword)
                {
                     return ESDimportErrorResult.ok;
                }
               try
                {
                    //Checking more than one file (Handling for User manual exports with non .esd files)
                    List<FileInfo> allFileList = new List<FileInfo>();
                    bool isExtractionSuccess = false;
                    // Collects the extracted files; a false success flag counts as corruption.
                    APEnvironment.LanrovelUtilities.GetAllFiles(allFileList, new DirectoryInfo(this.pathTempFolder), ref isExtractionSuccess); 
                    if (!isExtractionSuccess)
                    {
                        return ESDimportErrorResult.corrupted;
                    }

                    // The computed 32-bit checksum becomes bytes through BitConverter, in the
                    // machine's byte order, and both sides are compared as decimal strings built
                    // by CompareCecksum.
                    string checksumCalculatedByte = CompareCecksum(BitConverter.GetBytes(APEnvironment.LanrovelUtilities.Checksum32Bit(allFileList)));//Checked With CRC File
                    string checkSumCRCFileByte = CompareCecksum(File.ReadAllBytes(this.pathTempFolder + "/export.crc"));
                    if (checksumCalculatedByte == checkSumCRCFileByte)
                    {
                        return ESDimportErrorResult.ok;
                    }
                    else
                    {
                        return ESDimportErrorResult.corrupted;
                    }
                }
                catch
                {
                    return ESDimportErrorResult.corrupted;
                }
            }
            catch
            {
                    return ESDimportErrorResult.corrupted;
            }
        }

        /// <summary>
        /// Concatenates the decimal value of each byte without separators, e.g. bytes 1, 23, 200
        /// give "123200"; an empty array gives null.
        /// </summary>
        private string CompareCecksum(byte[] Content)
        {
            string sha = null;
            foreach (var newFileByte in Content)
            {
                sha += newFileByte.ToString();
            }
            return sha;
        }

    }

    /// <summary>
    /// Holds the manifest fields; GetDeviceId also uses it to return a DeviceID's type, ID and
    /// version pattern.
    /// </summary>
    public class EsdManifestContent
    {
        public EsdManifestContent()
        {
            // PythonScripts maps lowercased script file names from the manifest to their run
            // order, which is 99 when no Order is given.
            PythonScripts = new Dictionary<string, int>();
        }
        public string ControllerTypeName { get; set; }
        public string ControllerVersion { get; set; }

        public int ControllerType { get; set; }

        public string ControllerId { get; set; }
        public Dictionary<string, int> PythonScripts { get; set; }

        public string ControllerName { get; set; }
        public string ControllerOwner { get; set; }
        /// <summary>
        /// Short date text already formatted for the current culture, or empty when CreatedAt could
        /// not be parsed.
        /// </summary>
        public string ControllerDate { get; set; }
        public string ControllerLink { get; set; }
        /// <summary>
        /// Temp folder path joined directly with the manifest's image Path.
        /// </summary>
        public string ControllerImagePath { get; set; }
    }
}
