using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using DescriptionDataFunctions.i900.Contracts;
using DescriptionDataFunctions.i900.LdpMerge;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using DorsaVo;
using Lanrovel.Engineering.PackageBuilder;
using Lanrovel.Engineering.PackageBuilder.Contracts.Model;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;

namespace DescriptionDataFunctions.i900.PtaPackage
{
    /// <summary>
    /// Contains methods to merge a LDP and an LXD file for a PTA identified by its format version
    /// </summary>
    public static class PtaPackageFunctions
    {
        #region CreatePtaPackage(IDescriptionDataFunctionsLog log, PtaPackageData ptaPackageData)

        /// <summary>
        /// Creates a PTA package
        /// </summary>
        /// <param name="log">Log or null if no logging is desired; in the latter case the following applies: If no log is given messages are written to Trace with category "ERROR" in the event of an error and "WARNING" if data was not complete; all messasges are written to System.Diagnostics.Debug</param>
        /// <param name="ptaPackageData">An instance of PtaFolderDefinitionData with all data being known. All files referenced by it are assumed to exist!</param>
        /// <returns>FileInfo object that reference the newly created target package</returns>
        public static FileInfo CreatePtaPackage(IDescriptionDataFunctionsLog log, PtaPackageData ptaPackageData)
        {
            // A null log is replaced by a default log here, so every later step can write without
            // checking for null.
            IDescriptionDataFunctionsLog localLog = log ?? new DefaultDescriptionDataFunctionsLog(true, null);
            // The order matters: the arguments are checked first, then the merge fills the base
            // LXD, encoded type and target LDP path, then the config is read, and only after that
            // is the LPK built from all of them.
            CheckArgumentsAndPrepare(localLog, ptaPackageData);
            // The original log argument, which may be null, is passed here and not the local log;
            // the merge has to cope with a null log itself.
            LdpMergeFunctions.Merge(log, ptaPackageData);
            ReadLpkMergeConfigData(localLog, ptaPackageData);
            UpdateLpk(localLog, ptaPackageData);
            return ptaPackageData.TargetLpkFile;
        }

        #endregion

        #region CreatePtaPackage(IDescriptionDataFunctionsLog log, FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile, DirectoryInfo tempDirectory, FileInfo lpkTargetFile)

        /// <summary>
        /// Creates a PTA package
        /// </summary>
        /// <param name="log">Log or null if no logging is desired; in the latter case the following applies: If no log is given messages are written to Trace with category "ERROR" in the event of an error and "WARNING" if data was not complete; all messasges are written to System.Diagnostics.Debug</param>
        /// <param name="baseDeviceLdpFile">Full qualified name of the base device LDP file</param>
        /// <param name="taLdpFile">Full qualified name of the TA LDP file</param>
        /// <param name="taPackageConfigFile">Full qualified name of the TA package config file</param>
        /// <param name="tempDirectory">Full qualified name of a temporyry directory</param>
        /// <param name="lpkTargetFile">Full qualified name of the LPK target file or <c>null</c> if the target file shall be created in the same directory as the <paramref name="taLdpFile"/> is stored into</param>
        /// <returns>FileInfo object that reference the newly created target LPK</returns>
        public static FileInfo CreatePtaPackage(IDescriptionDataFunctionsLog log, FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile, DirectoryInfo tempDirectory, FileInfo lpkTargetFile)
        {
            PtaPackageData ptaPackageData = new PtaPackageData(baseDeviceLdpFile, taLdpFile, taPackageConfigFile, tempDirectory, lpkTargetFile);
            return CreatePtaPackage(log, ptaPackageData);
        }

        #endregion

        #region CreatePtaPackage(IDescriptionDataFunctionsLog log, FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile, FileInfo lxdSchemaFile, DirectoryInfo tempDirectory, FileInfo lpkTargetFile)

        /// <summary>
        /// Creates a PTA package
        /// </summary>
        /// <param name="log">Log or null if no logging is desired; in the latter case the following applies: If no log is given messages are written to Trace with category "ERROR" in the event of an error and "WARNING" if data was not complete; all messasges are written to System.Diagnostics.Debug</param>
        /// <param name="baseDeviceLdpFile">Full qualified name of the base device LDP file</param>
        /// <param name="taLdpFile">Full qualified name of the TA LDP file</param>
        /// <param name="taPackageConfigFile">Full qualified name of the TA package config file</param>
        /// <param name="lxdSchemaFile">Full qualified name of the LXD schema file</param>
        /// <param name="tempDirectory">Full qualified name of a temporyry directory</param>
        /// <param name="lpkTargetFile">Full qualified name of the LPK target file or <c>null</c> if the target file shall be created in the same directory as the <paramref name="taLdpFile"/> is stored into</param>
        /// <returns>FileInfo object that reference the newly created target LPK</returns>
        public static FileInfo CreatePtaPackage(IDescriptionDataFunctionsLog log, FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile, FileInfo lxdSchemaFile, DirectoryInfo tempDirectory, FileInfo lpkTargetFile)
        {
            PtaPackageData ptaPackageData = new PtaPackageData(baseDeviceLdpFile, taLdpFile, taPackageConfigFile, tempDirectory, lpkTargetFile) { LxdSchemaFile = lxdSchemaFile };
            return CreatePtaPackage(log, ptaPackageData);
        }

        #endregion

        #region CreatePtaPackage(IDescriptionDataFunctionsLog log, FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile, IList<SlaveLdpData> slaveData, FileInfo lxdSchemaFile, DirectoryInfo tempDirectory, FileInfo lpkTargetFile)

        /// <summary>
        /// Creates a PTA package
        /// </summary>
        /// <param name="log">Log or null if no logging is desired; in the latter case the following applies: If no log is given messages are written to Trace with category "ERROR" in the event of an error and "WARNING" if data was not complete; all messasges are written to System.Diagnostics.Debug</param>
        /// <param name="baseDeviceLdpFile">Full qualified name of the base device LDP file</param>
        /// <param name="taLdpFile">Full qualified name of the TA LDP file</param>
        /// <param name="taPackageConfigFile">Full qualified name of the TA package config file</param>
        /// <param name="slaveData">Slave LDP data</param>
        /// <param name="lxdSchemaFile">Full qualified name of the LXD schema file</param>
        /// <param name="tempDirectory">Full qualified name of a temporyry directory</param>
        /// <param name="lpkTargetFile">Full qualified name of the LPK target file or <c>null</c> if the target file shall be created in the same directory as the <paramref name="taLdpFile"/> is stored into</param>
        /// <returns>FileInfo object that reference the newly created target LPK</returns>
        public static FileInfo CreatePtaPackage(IDescriptionDataFunctionsLog log, FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile, IList<SlaveLdpData> slaveData, FileInfo lxdSchemaFile, DirectoryInfo tempDirectory, FileInfo lpkTargetFile)
        {
            // Slave data and the schema file are set by initializer after the constructor, so the
            // constructor never sees them.
            PtaPackageData ptaPackageData = new PtaPackageData(baseDeviceLdpFile, taLdpFile, taPackageConfigFile, tempDirectory, lpkTargetFile) { LxdSchemaFile = lxdSchemaFile, SlaveData = slaveData };
            return CreatePtaPackage(log, ptaPackageData);
        }

        #endregion

        #region CheckArgumentsAndPrepare(IDescriptionDataFunctionsLog log, PtaPackageData data)

        /// <summary>
        /// Checks the argument for <see cref="CreatePtaPackage(IDescriptionDataFunctionsLog, PtaPackageData)"/>
        /// </summary>
        /// <param name="log">Log; must not be 'null'!</param>
        /// <param name="data">Data (including all arguments)</param>
        private static void CheckArgumentsAndPrepare(IDescriptionDataFunctionsLog log, PtaPackageData data)
        {
            log.WriteLine("--------------------------------------------------------------------------------", Array.Empty<object>());
            log.WriteLine("Checking arguments for creation of PTA package", Array.Empty<object>());
            if (data.TargetLpkFile != null)
            {
                // Refresh drops cached file state, so the directory and existence checks reflect
                // the file system at this moment and not the state when the FileInfo was created.
                data.TargetLpkFile.Refresh();
                // The Directory property is null for a root path, so such a target cannot be used.
                if (data.TargetLpkFile.Directory == null)
                {
                    throw new DescriptionDataFunctionException("Invalid argument: ptaPackageData.TargetLpkFile");
                }
                if (!data.TargetLpkFile.Directory.Exists)
                {
                    throw new DescriptionDataFunctionException("Directory not found: " + data.TargetLpkFile.Directory.FullName);
                }
                log.WriteLine("Target LPK file: {0}", new object[] { data.TargetLpkFile.FullName });
            }
            else
            {
                // With no explicit target file, the package is later named and placed in this
                // directory, so the directory has to exist already.
                if (data.LpkTargetDirectory == null)
                {
                    throw new DescriptionDataFunctionException("Invalid argument: ptaPackageData.LpkTargetDirectory");
                }
                data.LpkTargetDirectory.Refresh();
                if (!data.LpkTargetDirectory.Exists)
                {
                    throw new DescriptionDataFunctionException("Directory not found: " + data.LpkTargetDirectory.FullName);
                }
                log.WriteLine("Target LPK directory: {0}", new object[] { data.LpkTargetDirectory.FullName });
            }
            // Only the config file is checked here; the LDP files are assumed to exist, as the
            // public overload documents.
            if (data.TaPackageConfigFile == null)
            {
                throw new DescriptionDataFunctionException("Invalid argument: ptaPackageData.TaPackageConfigFile");
            }
            data.TaPackageConfigFile.Refresh();
            if (!data.TaPackageConfigFile.Exists)
            {
                throw new DescriptionDataFunctionException("File not found: " + data.TaPackageConfigFile.FullName);
            }
            log.WriteLine("Package configuration file: {0}", new object[] { data.TaPackageConfigFile.FullName });
            log.WriteLine("OK", Array.Empty<object>());
            log.WriteLine(string.Empty, Array.Empty<object>());
        }

        #endregion

        #region UpdateLpk(IDescriptionDataFunctionsLog log, PtaPackageData data)

        /// <summary>
        /// Updates the LPK for specified TA
        /// </summary>
        /// <param name="log">Log</param>
        /// <param name="data">PTA package data</param>
        private static void UpdateLpk(IDescriptionDataFunctionsLog log, PtaPackageData data)
        {
            log.WriteLine("--------------------------------------------------------------------------------", Array.Empty<object>());
            log.WriteLine("Updating target LPK", Array.Empty<object>());
            log.WriteLine(string.Empty, Array.Empty<object>());

            // A missing merged LDP path means nothing was produced to package, so the method
            // returns without building or touching any LPK.
            if (data.TargetLdpFilePath == null)
            {
                log.WriteLine("No LDP files to be managed for LPK update.", Array.Empty<object>());
                log.WriteLine("Updating LPK skipped.", Array.Empty<object>());
                log.WriteLine(string.Empty, Array.Empty<object>());
                return;
            }

            // The file name is built only when no explicit target file was given, for example
            // "Lanrovel_" plus the encoded type with each '#' replaced by '_', then "_", the
            // version and ".lpk".
            if (data.TargetLpkFile == null && data.LpkTargetDirectory != null && data.LpkTargetDirectory.Exists)
            {
                StringBuilder packageName = new StringBuilder("Lanrovel_");
                packageName.Append(data.TaEncodedType.Replace("#", "_") + "_");
                // In hex format, Major 1 and Minor 0x0500 give "0x00010500"; in decimal format,
                // Major 1 and Minor 5 give "0105". "D2" keeps at least two digits but does not cut
                // longer values.
                if (Common.FileNameVersionFormatToBeUsed == Common.FileNameVersionFormat.HexdecimalWith8OverallCharsAndLeading0X)
                {
                    packageName.Append("0x" + data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Major.ToString("X4", CultureInfo.InvariantCulture) + data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Minor.ToString("X4", CultureInfo.InvariantCulture));
                }
                else
                {
                    packageName.Append(data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Major.ToString("D2", CultureInfo.InvariantCulture) + data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Minor.ToString("D2", CultureInfo.InvariantCulture));
                }
                packageName.Append(".lpk");
                data.TargetLpkFile = new FileInfo(Path.Combine(data.LpkTargetDirectory.FullName, packageName.ToString()));
            }

            // This is reached when the target directory vanished after the argument check, or when
            // neither a target file nor a directory is known.
            if (data.TargetLpkFile == null)
            {
                throw new DescriptionDataFunctionException("Undefined target LPK file!");
            }
            log.WriteLine(data.TargetLpkFile.FullName, Array.Empty<object>());
            log.WriteLine(string.Empty, Array.Empty<object>());

            try
            {
                // The package is built in the temp directory first, so an existing target is
                // replaced only through CompareAndUpdate or a full copy and never while half
                // written.
                FileInfo localLpkFile = new FileInfo(Path.Combine(data.TempDirectory.FullName, data.TargetLpkFile.Name));
                log.WriteLine("Creating temporary LPK file: {0}", new object[] { localLpkFile.FullName });

                FileInfo targetLdpFile = new FileInfo(data.TargetLdpFilePath);
                IBuildupPackageStrategy buildupStrat = Les.PackageBuilder.GetStrategy(targetLdpFile);
                LPK package = Les.PackageBuilder.CreatePackage(targetLdpFile, buildupStrat).ResultObject;
                // The manifest names and display nodes must be set before saving, because Save
                // writes the package as it is at that moment.
                SetManifestData(package, data);
                AddAdditionalFiles(log, package, Les.PackageBuilder, data);
                log.WriteLine("Saving temporary LPK file: {0}", new object[] { localLpkFile.FullName });
                Les.PackageBuilder.Save(package, localLpkFile);
                log.WriteLine("Data of saved temporary LPK:", Array.Empty<object>());
                Common.ReportPackageContent(log, package, data.TempDirectory);
                log.WriteLine("OK", Array.Empty<object>());
                log.WriteLine(string.Empty, Array.Empty<object>());

                if (data.TargetLpkFile.Exists)
                {
                    log.WriteLine("Target LPK file already exists: {0}", new object[] { data.TargetLpkFile.FullName });
                    log.WriteLine("Opening: {0}", new object[] { data.TargetLpkFile.FullName });
                    // The existing target is opened first, so an unreadable target fails with a
                    // clear message before any compare or overwrite happens.
                    IResult<LPK> result = Les.PackageBuilder.OpenPackage(data.TargetLpkFile);
                    if (result.HasError)
                    {
                        throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Error while opening already existing target LPK {0}", data.TargetLpkFile.FullName));
                    }
                    log.WriteLine("Current package data:", Array.Empty<object>());
                    Common.ReportPackageContent(log, result.ResultObject, data.TempDirectory);
                    log.WriteLine(string.Empty, Array.Empty<object>());
                    log.WriteLine("Comparing temporary and target LPK file content", Array.Empty<object>());
                    // CompareAndUpdate writes the target only when the content differs, so an
                    // unchanged package keeps its file on disk.
                    IPackageUpdateResult compareResult = Les.PackageBuilder.CompareAndUpdate(localLpkFile, data.TargetLpkFile);
                    // A null result is treated as a failure, the same as a result that reports an
                    // error.
                    if (compareResult == null)
                    {
                        throw new DescriptionDataFunctionException("Error while comparing / updating package:");
                    }
                    if (compareResult.HasError)
                    {
                        throw new DescriptionDataFunctionException(string.Format("Error while comparing / updating package: {0}", compareResult.ErrorMessage));
                    }
                    if (compareResult.PackageUpdated)
                    {
                        log.WriteLine("LPK file updated.", Array.Empty<object>());
                        if (compareResult.Changes != null)
                        {
                            log.WriteLine("Changes:", Array.Empty<object>());
                            foreach (string change in compareResult.Changes)
                            {
                                log.WriteLine(change, Array.Empty<object>());
                            }
                            log.WriteLine(string.Empty, Array.Empty<object>());
                        }
                    }
                    else
                    {
                        log.WriteLine("No update of LPK file needed.", Array.Empty<object>());
                    }
                }
                else
                {
                    log.WriteLine("Target LPK file does not exist and will be created newly.", Array.Empty<object>());
                    log.WriteLine("Copying LPK file from {0} to {1}", new object[] { localLpkFile.FullName, data.TargetLpkFile.FullName });
                    // Overwrite is set to true in case the file is created between the Exists
                    // check and the copy.
                    localLpkFile.CopyTo(data.TargetLpkFile.FullName, true);
                }

                //// Refresh target LPK file information
                data.TargetLpkFile.Refresh();

                //// Reload target package to check whether its OK
                IResult<LPK> targetPackageCheck = Les.PackageBuilder.OpenPackage(data.TargetLpkFile);
                // The written target is opened again, so a copied or updated file that cannot be
                // read fails the whole call instead of passing quietly.
                if (targetPackageCheck.HasError)
                {
                    throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Error while re-opening saved target LPK file: {0}", data.TargetLpkFile.FullName));
                }
                log.WriteLine(string.Empty, Array.Empty<object>());
                log.WriteLine("Final target package data:", Array.Empty<object>());
                Common.ReportPackageContent(log, targetPackageCheck.ResultObject, data.TempDirectory);
            }
            catch (DescriptionDataFunctionException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new DescriptionDataFunctionException("Error while updating LPK", ex);
            }

            log.WriteLine("OK", Array.Empty<object>());
            log.WriteLine(string.Empty, Array.Empty<object>());
            log.WriteLine("-------------------------------------------------------------------------------", Array.Empty<object>());
            log.WriteLine(string.Empty, Array.Empty<object>());
        }
        #endregion

        #region ReadLpkMergeConfigData
        /// <summary>
        /// Reads lpk merge configuration data from a specified path and stores the data in the provided data instance
        /// </summary>
        /// <param name="log">Log</param>
        /// <param name="data">Data holding the target to store config data into; config data is also kept in context of data so that some operations can return container as well as config data</param>
        public static void ReadLpkMergeConfigData(IDescriptionDataFunctionsLog log, PtaPackageData data)
        {
            log.WriteLine("--------------------------------------------------------------------------------", Array.Empty<object>());
            log.WriteLine("Reading LPK merge configuration data from file:", Array.Empty<object>());
            log.WriteLine(data.TaPackageConfigFile.FullName, Array.Empty<object>());
            log.WriteLine(string.Empty, Array.Empty<object>());
            // Config data that is already present, for example set by the caller, is kept and the
            // file is not read.
            if (data.LpkMergeConfigData != null)
            {
                log.WriteLine("LPK merge configuration data already known.", Array.Empty<object>());
                log.WriteLine("Reading {0} skipped.", new object[] { data.TaPackageConfigFile.FullName });
                log.WriteLine("OK", Array.Empty<object>());
                log.WriteLine(string.Empty, Array.Empty<object>());
                return;
            }
            if (!File.Exists(data.TaPackageConfigFile.FullName))
            {
                throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "File not found: {0}", data.TaPackageConfigFile.FullName));
            }
            // Setting XmlResolver to null stops the document from loading external entities or
            // DTDs while parsing.
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            try
            {
                doc.Load(data.TaPackageConfigFile.FullName);
            }
            catch (Exception ex)
            {
                throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Error while loading {0}", data.TaPackageConfigFile.FullName), ex);
            }
            ReadLpkMergeConfigData(log, data, doc);
            log.WriteLine("OK", Array.Empty<object>());
            log.WriteLine(string.Empty, Array.Empty<object>());
        }

        /// <summary>
        /// Reads lpk merge configuration data from a XML document and stores the data in the provided data instance
        /// </summary>
        /// <param name="log">Log</param>
        /// <param name="data">Data holding the target to store config data into; config data is also kept in context of data so that some operations can return container as well as config data</param>
        /// <param name="xmlDocument">XML document to read config data from</param>
        private static void ReadLpkMergeConfigData(IDescriptionDataFunctionsLog log, PtaPackageData data, XmlDocument xmlDocument)
        {
            if (data.LpkMergeConfigData != null)
            {
                log.WriteLine("LPK merge configuration data already known.", Array.Empty<object>());
                log.WriteLine("Reading skipped.", Array.Empty<object>());
                log.WriteLine("OK", Array.Empty<object>());
                log.WriteLine(string.Empty, Array.Empty<object>());
                return;
            }
            if (xmlDocument.DocumentElement == null)
            {
                throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Missing root element in package configuration file"));
            }

            data.LpkMergeConfigData = new LpkMergeConfigData();

            // The arguments fill the {n} placeholders in element text. With arguments "i950" and
            // "2750", the text "{0} TA {1}" becomes "i950 TA 2750".
            var stringArguments = ReadStringArguments(xmlDocument);

            XmlElement lpkElement = xmlDocument.DocumentElement.SelectSingleNode("Lpk") as XmlElement;
            if (lpkElement == null)
            {
                throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Missing Lpk element in package configuration file"));
            }

            XmlNodeList nodeList = lpkElement.SelectNodes("PackageName");
            if (nodeList != null)
            {
                foreach (object o in nodeList)
                {
                    XmlElement element = o as XmlElement;
                    if (element == null)
                    {
                        throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Invalid PackageName in package configuration file"));
                    }
                    string culture = element.GetAttribute("Culture");
                    if (string.IsNullOrEmpty(culture))
                    {
                        throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Invalid or missing Culture attribute for PackageName element in package configuration file"));
                    }
                    // An unknown culture name makes the CultureInfo constructor throw. The false
                    // argument ignores user overrides of the culture settings.
                    var key = new CultureInfo(culture, false);
                    string value = element.InnerText;
                    // Formatting happens only when arguments exist, so text holding literal braces
                    // is left as is when there are none. When arguments exist, a placeholder index
                    // beyond them throws FormatException.
                    if (stringArguments.Length > 0)
                    {
                        value = string.Format(CultureInfo.InvariantCulture, element.InnerText, stringArguments);
                    }
                    // Dictionary.Add throws when a culture appears twice, so each culture may be
                    // defined only once per element kind.
                    data.LpkMergeConfigData.PackageNameList.Add(key, value);
                    log.WriteLine(string.Format(CultureInfo.InvariantCulture, "PackageName {0}: {1}", key, value), Array.Empty<object>());
                }
            }

            nodeList = lpkElement.SelectNodes("PackageNameSuffix");
            if (nodeList != null)
            {
                foreach (object o in nodeList)
                {
                    XmlElement element = o as XmlElement;
                    if (element == null)
                    {
                        throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Invalid PackageNameSuffix in package configuration file"));
                    }
                    string culture = element.GetAttribute("Culture");
                    if (string.IsNullOrEmpty(culture))
                    {
                        throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Invalid or missing Culture attribute for PackageNameSuffix element in package configuration file"));
                    }
                    var key = new CultureInfo(culture, false);
                    string value = element.InnerText;
                    if (stringArguments.Length > 0)
                    {
                        value = string.Format(CultureInfo.InvariantCulture, element.InnerText, stringArguments);
                    }
                    data.LpkMergeConfigData.PackageNameSuffixList.Add(key, value);
                    log.WriteLine(string.Format(CultureInfo.InvariantCulture, "PackageNameSuffix {0}: {1}", key, value), Array.Empty<object>());
                }
            }

            bool foundDisplayNodesForUsCulture = false;
            nodeList = lpkElement.SelectNodes("DisplayNodes");
            if (nodeList != null)
            {
                foreach (object o in nodeList)
                {
                    XmlElement element = o as XmlElement;
                    if (element == null)
                    {
                        throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Invalid DisplayNodes in package configuration file"));
                    }
                    string culture = element.GetAttribute("Culture");
                    if (string.IsNullOrEmpty(culture))
                    {
                        throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Invalid or missing Culture attribute for DisplayNodes element in package configuration file"));
                    }
                    var key = new CultureInfo(culture, false);
                    if (key.Equals(LXD.CiEnUs))
                    {
                        foundDisplayNodesForUsCulture = true;
                    }
                    string value = element.InnerText;
                    if (stringArguments.Length > 0)
                    {
                        value = string.Format(CultureInfo.InvariantCulture, element.InnerText, stringArguments);
                    }
                    data.LpkMergeConfigData.DisplayNodesList.Add(key, value);
                    log.WriteLine(string.Format(CultureInfo.InvariantCulture, "DisplayNodes {0}: {1}", key, value), Array.Empty<object>());
                }
            }

            // en-US display nodes are required because that culture also supplies the neutral
            // fallback text in the manifest.
            if (!foundDisplayNodesForUsCulture)
            {
                throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Package configuration file does not contain a definition how to set fallback display nodes for culture {0}!", LXD.CiEnUs));
            }

            nodeList = lpkElement.SelectNodes("AdditionalFile");
            if (nodeList != null)
            {
                foreach (object o in nodeList)
                {
                    XmlElement element = o as XmlElement;
                    if (element == null)
                    {
                        throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Invalid AdditionalFile in package configration file"));
                    }
                    string path = element.GetAttribute("Path");
                    // An AdditionalFile without a Path attribute is skipped without any message,
                    // and its Property children are not read.
                    if (!string.IsNullOrEmpty(path))
                    {
                        // A relative path is resolved against the process's current directory, not
                        // against the config file's location.
                        AdditionalPackageFile apf = new AdditionalPackageFile(new FileInfo(path));
                        data.LpkMergeConfigData.AdditionalFilesForLpk.Add(apf);
                        log.WriteLine(string.Format(CultureInfo.InvariantCulture, "Additional file for LPK: {0}", apf.FileInfo.FullName), Array.Empty<object>());
                        XmlNodeList nl2 = element.SelectNodes("Property");
                        if (nl2 != null)
                        {
                            foreach (object o2 in nl2)
                            {
                                XmlElement el2 = o2 as XmlElement;
                                if (el2 == null)
                                {
                                    throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Invalid Property in package configuration file"));
                                }
                                string name = el2.GetAttribute("Name");
                                if (string.IsNullOrEmpty(name))
                                {
                                    throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Invalid Property name in package configuration file"));
                                }
                                string value = el2.GetAttribute("Value");
                                if (string.IsNullOrEmpty(value))
                                {
                                    throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Invalid Property value in package configuration file"));
                                }
                                if (apf.Properties.ContainsKey(name))
                                {
                                    throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Ambiguous property definition for additional file {0}", apf.FileInfo.Name));
                                }
                                apf.Properties.Add(name, value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads string arguments for use in strings of <paramref name="xmlDocument"/> (e.g. PackageName element values)
        /// </summary>
        /// <param name="xmlDocument">XML document</param>
        /// <returns>Array of object, may be empty if there are no string arguments</returns>
        private static object[] ReadStringArguments(XmlDocument xmlDocument)
        {
            if (xmlDocument == null || xmlDocument.DocumentElement == null)
            {
                return new object[] { };
            }
            Dictionary<int, string> stringArgumentsDict = new Dictionary<int, string>();
            XmlNodeList stringArgumentNodes = xmlDocument.DocumentElement.SelectNodes("StringArgument");
            if (stringArgumentNodes == null || stringArgumentNodes.Count == 0)
            {
                return new object[] { };
            }
            int maxIndex = -1;
            foreach (var node in stringArgumentNodes)
            {
                var stringArgumentElement = node as XmlElement;
                if (stringArgumentElement == null)
                {
                    // Non-element nodes are skipped, but a StringArgument element without a
                    // parseable Index throws.
                    continue;
                }
                if (!int.TryParse(stringArgumentElement.GetAttribute("Index"), out int idx))
                {
                    throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Error while parsing StringArgument in package configuration data file."));
                }
                if (stringArgumentsDict.ContainsKey(idx))
                {
                    throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Package configuration file contains multiple string arguments with index {0}.", idx));
                }
                stringArgumentsDict.Add(idx, stringArgumentElement.InnerText);
                if (idx > maxIndex)
                {
                    maxIndex = idx;
                }
            }
            // The indexes must be exactly 0 to n-1. For example {0,1,2} passes, while {0,2} fails
            // because the maximum 2 plus 1 differs from the count 2. A negative index also fails
            // this check.
            if (maxIndex + 1 != stringArgumentsDict.Count)
            {
                throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Inconsistent string argument definition in package configuration file."));
            }
            object[] stringArguments = new object[] { };
            if (0 < stringArgumentsDict.Count)
            {
                stringArguments = new object[stringArgumentsDict.Count];
                foreach (int i in stringArgumentsDict.Keys)
                {
                    stringArguments[i] = stringArgumentsDict[i];
                }
            }
            return stringArguments;
        }

        /// <summary>
        /// Adds additional files to the specified package
        /// </summary>
        /// <param name="log">Log</param>
        /// <param name="package">Package to add additional files to</param>
        /// <param name="packageBuilder">Package builder to use</param>
        /// <param name="data">PTA pachage data</param>
        private static void AddAdditionalFiles(IDescriptionDataFunctionsLog log, LPK package, IPackageBuilder packageBuilder, PtaPackageData data)
        {
            if (data.LpkMergeConfigData == null)
            {
                throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Missing LpkConfigData"));
            }
            if (data.LpkMergeConfigData.AdditionalFilesForLpk == null || data.LpkMergeConfigData.AdditionalFilesForLpk.Count == 0)
            {
                log.WriteLine("There are no additional files to be added to LPK.", Array.Empty<object>());
                return;
            }
            foreach (AdditionalPackageFile apf in data.LpkMergeConfigData.AdditionalFilesForLpk)
            {
                // Existence is checked only here, when the package is built, and not when the
                // config file is read.
                if (!apf.FileInfo.Exists)
                {
                    throw new DescriptionDataFunctionException(string.Format("Adding file to package failed because file not found: {0}", apf.FileInfo.FullName));
                }
                IBuildupPackageStrategy strat = packageBuilder.GetStrategy(apf.FileInfo);
                IResult<PackageModule> pm;
                if (strat != null)
                {
                    pm = packageBuilder.UpdatePackageModule(package, apf.FileInfo, strat, false);
                }
                else
                {
                    pm = packageBuilder.UpdatePackageModule(package, apf.FileInfo, new Version(1, 0, 0, 0), apf.FileInfo.Name, false);
                }
                if (pm == null || pm.HasError)
                {
                    throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Error while adding file {0} to package", apf.FileInfo.Name));
                }
                // Properties are attached after the module has been added, so a module whose add
                // failed never receives properties.
                if (apf.Properties != null && apf.Properties.Count > 0)
                {
                    foreach (string key in apf.Properties.Keys)
                    {
                        pm.ResultObject.AddProperty(key, apf.Properties[key]);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets manifest data (package name and display nodes per culture) as given in the LPK merge configuration data
        /// </summary>
        /// <param name="package">Respective package (LPK)</param>
        /// <param name="data">Data instance holding LPK merge configuration data</param>
        private static void SetManifestData(LPK package, PtaPackageData data)
        {
            // The name suffixes are applied first, and the full PackageName entries below
            // overwrite any culture that appears in both lists.
            foreach (CultureInfo key in data.LpkMergeConfigData.PackageNameSuffixList.Keys)
            {
                string value = data.LpkMergeConfigData.PackageNameSuffixList[key];
                string deviceTypeAndModel = data.BaseLxd.Device.Identity.ProductName;
                
                const char firmwarePackageNameSeparator = '-';
                // Only the part before the first " - " in the product name is kept. "i950 - Drive"
                // becomes "i950".
                if (deviceTypeAndModel.Contains(" " + firmwarePackageNameSeparator + " "))
                {
                    int separatorIndex = deviceTypeAndModel.IndexOf(" " + firmwarePackageNameSeparator + " ", StringComparison.Ordinal);
                    deviceTypeAndModel = deviceTypeAndModel.Substring(0, separatorIndex).Trim();
                }

                const string firmwareNameSuffix = " FW V";
                // The firmware version is appended only when the name does not already contain "
                // FW V".
                if (!deviceTypeAndModel.Contains(firmwareNameSuffix))
                {
                    if (data.BaseLxd?.Device?.Identity?.LanrovelSoftwareIdentification?.TypedVersion != null)
                    {
                        int fwVersionHigh = data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Major;
                        // Only bits 8 to 11 of Minor are used. With Minor 0x0503 the result is 5,
                        // giving a suffix such as " FW V01.05" for Major 1.
                        int fwVersionLow = (data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Minor >> 8) & 0x0F;
                        deviceTypeAndModel += firmwareNameSuffix + fwVersionHigh.ToString().PadLeft(2, '0') + '.' + fwVersionLow.ToString().PadLeft(2, '0');
                    }
                }

                string packageName = deviceTypeAndModel + " " + firmwarePackageNameSeparator + " " + value + " (" + data.TaNumber.ToString(CultureInfo.InvariantCulture) + ")" + " V" + data.TaVersion.ToString(CultureInfo.InvariantCulture); // e.g. "i950 FW V01.05 - Positioning (2750) V1.0"
                package.PackageManifest.PackageName.SetLocalizedText(key, packageName);
                // The en-US text is also written to the neutral Text, which serves as the fallback
                // for cultures without their own entry.
                if (key.Equals(LXD.CiEnUs))
                {
                    package.PackageManifest.PackageName.Text = packageName;
                }
            }

            foreach (CultureInfo key in data.LpkMergeConfigData.PackageNameList.Keys)
            {
                string value = data.LpkMergeConfigData.PackageNameList[key];
                package.PackageManifest.PackageName.SetLocalizedText(key, value);
                if (key.Equals(LXD.CiEnUs))
                {
                    package.PackageManifest.PackageName.Text = value;
                }
            }

            foreach (CultureInfo key in data.LpkMergeConfigData.DisplayNodesList.Keys)
            {
                string value = data.LpkMergeConfigData.DisplayNodesList[key];
                // Path levels are separated by '#' in the config. "Drives#i950#TA" gives three
                // nodes, which are then joined in the manifest's own format.
                var displayNodes = value.Split(DisplayNodesSplitter);
                string[] manifestDisplayNodes = new string[displayNodes.Length];
                for (int i = 0; i < displayNodes.Length; i++)
                {
                    manifestDisplayNodes[i] = displayNodes[i];
                }
                package.PackageManifest.DisplayNodesText.SetLocalizedText(key, PackageManifest.JoinDisplayNodes(manifestDisplayNodes));
                if (key.Equals(LXD.CiEnUs))
                {
                    package.PackageManifest.DisplayNodesText.Text = PackageManifest.JoinDisplayNodes(manifestDisplayNodes);
                }
            }
        }

        /// <summary>
        /// Separator of display nodes in the package configuration file
        /// </summary>
        private static readonly char[] DisplayNodesSplitter = new char[] { '#' };
    }
}
