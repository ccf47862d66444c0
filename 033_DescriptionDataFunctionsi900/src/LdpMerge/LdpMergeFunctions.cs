namespace DescriptionDataFunctions.i900.LdpMerge
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;

    using DescriptionDataFunctions.i900.Contracts;
    using DorsaVo;

    using Lanrovel.Engineering.Ldp;

    public static class LdpMergeFunctions
    {
        private const string KeyId = "i900.LdpMerge";

        private const string LdpMergeKey = "<RSAKeyValue>PLACEHOLDER_LDP_MERGE_PRIVATE_KEY</RSAKeyValue>";

        /// <summary>The key of the LDP signature.</summary>
        private static readonly RSACryptoServiceProvider Rsa = new RSACryptoServiceProvider();

        /// <summary>Merges the LXD of both LDP files together.</summary>
        /// <param name="log">The log.</param>
        /// <param name="baseDeviceLdpFile">The device LDP File (Base file).</param>
        /// <param name="taLdpFile">The TA package LDP file new generated.</param>
        /// <param name="taPackageConfigFile">The TA package config file.</param>
        /// <param name="tempDirectory">The temp directory created only to use on the LDP.</param>
        /// <param name="ldpTargetDirectory">The LDP target directory used to save the merged file.</param>
        /// <returns>A <see cref="FileInfo"/> of the new merged LDP file, if the merge was done. Returns the previous LDP file otherwise.</returns>
        /// <exception cref="DescriptionDataFunctionException">Thrown when one argument is invalid.</exception>
        public static FileInfo Merge(IDescriptionDataFunctionsLog log, FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile, DirectoryInfo tempDirectory, DirectoryInfo ldpTargetDirectory)
        {
            var data = new LdpMergeData(baseDeviceLdpFile, taLdpFile, taPackageConfigFile, ldpTargetDirectory, tempDirectory);

            return Merge(log, data);
        }

        /// <summary>Merges the LXD of both LDP files together, considering the LXD Schema file.</summary>
        /// <param name="log">The log.</param>
        /// <param name="baseDeviceLdpFile">The device LDP File (Base file).</param>
        /// <param name="taLdpFile">The TA package LDP file new generated.</param>
        /// <param name="taPackageConfigFile">The TA package config file.</param>
        /// <param name="lxdSchemaFile">The LXD schema file.</param>
        /// <param name="tempDirectory">The temp directory created only to use on the LDP.</param>
        /// <param name="ldpTargetDirectory">The LDP target directory used to save the merged file.</param>
        /// <returns>A <see cref="FileInfo"/> of the new merged LDP file, if the merge was done. Returns the previous LDP file otherwise.</returns>
        /// <exception cref="DescriptionDataFunctionException">Thrown when one argument is invalid.</exception>
        public static FileInfo Merge(IDescriptionDataFunctionsLog log, FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile, FileInfo lxdSchemaFile, DirectoryInfo tempDirectory, DirectoryInfo ldpTargetDirectory)
        {
            var data = new LdpMergeData(baseDeviceLdpFile, taLdpFile, taPackageConfigFile, ldpTargetDirectory, tempDirectory)
                           {
                               LxdSchemaFile = lxdSchemaFile
                           };

            return Merge(log, data);
        }

        /// <summary>Merges the LXD of both LDP files together, considering the LXD Schema file and about SlaveData</summary>
        /// <param name="log">The log.</param>
        /// <param name="baseDeviceLdpFile">The device LDP File (Base file).</param>
        /// <param name="taLdpFile">The TA package LDP file new generated.</param>
        /// <param name="taPackageConfigFile">The TA package config file.</param>
        /// <param name="slaveData">Data about Slave-Devices the master device communicates with.</param>
        /// <param name="lxdSchemaFile">The LXD schema file.</param>
        /// <param name="tempDirectory">The temp directory created only to use on the LDP.</param>
        /// <param name="ldpTargetDirectory">The LDP target directory used to save the merged file.</param>
        /// <returns>A <see cref="FileInfo"/> of the new merged LDP file, if the merge was done. Returns the previous LDP file otherwise.</returns>
        /// <exception cref="DescriptionDataFunctionException">Thrown when one argument is invalid.</exception>
        public static FileInfo Merge(IDescriptionDataFunctionsLog log, FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile, IList<SlaveLdpData> slaveData, FileInfo lxdSchemaFile, DirectoryInfo tempDirectory, DirectoryInfo ldpTargetDirectory)
        {
            var data = new LdpMergeData(baseDeviceLdpFile, taLdpFile, taPackageConfigFile, ldpTargetDirectory, tempDirectory)
                           {
                               LxdSchemaFile = lxdSchemaFile,
                               SlaveData = slaveData
                           };

            return Merge(log, data);
        }

        /// <summary>Merges the LXD of both LDP files together taking configuration data from
        /// a <see cref="LdpMergeData"/> object.</summary>
        /// <param name="log">The log.</param>
        /// <param name="ldpMergeData">The data needed to merge the two LDP files.</param>
        /// <returns>A <see cref="FileInfo"/> of the new merged LDP file, if the merge was done. Returns the previous LDP file otherwise.</returns>
        /// <exception cref="DescriptionDataFunctionException">Thrown when one argument is invalid.</exception>
        public static FileInfo Merge(IDescriptionDataFunctionsLog log, LdpMergeData ldpMergeData)
        {
            // A default log is used when none is given. Steps 5 and 7 below receive the original
            // log argument, not logToUse.
            var logToUse = log ?? new DefaultDescriptionDataFunctionsLog(true, null);

            // 1. Check arguments
            CheckArgumentsAndPrepare(logToUse, ldpMergeData);

            // 2. Read LDP Merge config data.
            ReadLdpMergeConfigData(logToUse, ldpMergeData);

            // 3. Extract LXD file structure from base device.
            ExtractBaseLxdFileStructure(logToUse, ldpMergeData);

            // 4. Extracts LXD file structure from TA package.
            ExtractTaLxdFileStructure(logToUse, ldpMergeData);

            // 5. Read LXD Merge config data.
            LxdMerge.LxdMergeFunctions.ReadLxdMergeConfigData(log, ldpMergeData);

            // 6. If TA place new Device file and config file in corresponding LXD part
            if (ldpMergeData.TaNumber < 100)
            {
                ldpMergeData.AdditionalFilesForLxdDefinedByCaller.Add(ldpMergeData.TaLdpFile);
                ldpMergeData.AdditionalFilesForLxdDefinedByCaller.Add(ldpMergeData.TaPackageConfigFile);
            }

            // 7. Merge LXD file structures.
            LxdMerge.LxdMergeFunctions.Merge(log, ldpMergeData);

            // 10. Update target LDP with target LXD file structure.
            UpdateLdp(logToUse, ldpMergeData);

            // 10. Return target LDP file.
            return string.IsNullOrEmpty(ldpMergeData.TargetLdpFilePath)
                       ? ldpMergeData.BaseDeviceLdpFile
                       : new FileInfo(ldpMergeData.TargetLdpFilePath);
        }

        #region 3. Check arguments

        /// <summary>Checks the arguments and prepare for finding files of not defined.</summary>
        /// <param name="log">The log.</param>
        /// <param name="ldpMergeData">The LDP Merge data.</param>
        /// <exception cref="DescriptionDataFunctionException">Thrown for DescriptionDataFunctionExceptions.</exception>
        private static void CheckArgumentsAndPrepare(IDescriptionDataFunctionsLog log, LdpMergeData ldpMergeData)
        {
            log.WriteLine(new string('-', 80));

            log.WriteLine("Checking arguments for LDP merge");

            // Determine execution directory.
            string executionDirectoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (string.IsNullOrEmpty(executionDirectoryName))
            {
                throw new DescriptionDataFunctionException("Error while determining execution directory.");
            }

            log.WriteLine("Execution directory name: {0}", executionDirectoryName);

            // Without an explicit key file, the first file in the assembly directory whose name
            // starts with "LdpSignature" and ends in "private" (case-insensitive) is used. If none
            // is found, UpdateLdp signs with the built-in key instead.
            if (ldpMergeData.SignatureKeyFile == null)
            {
                DirectoryInfo di = new DirectoryInfo(executionDirectoryName);
                foreach (FileInfo fi in di.GetFiles("LdpSignature*"))
                {
                    if (fi.Name.ToLowerInvariant().EndsWith("private", StringComparison.Ordinal))
                    {
                        ldpMergeData.SignatureKeyFile = fi;
                        break;
                    }
                }
            }

            if (ldpMergeData.SignatureKeyFile != null)
            {
                log.WriteLine("Signature key file: {0}", ldpMergeData.SignatureKeyFile);
            }
            else
            {
                log.WriteLine("Signature key file: missing.");
            }

            // Check LDP files.
            if (ldpMergeData.BaseDeviceLdpFile == null)
            {
                throw new DescriptionDataFunctionException("Invalid argument: BaseDeviceLdpFile");
            }

            // Refresh is called so that Exists reflects the file system now, not the state when
            // the FileInfo was created.
            ldpMergeData.BaseDeviceLdpFile.Refresh();
            if (!ldpMergeData.BaseDeviceLdpFile.Exists)
            {
                throw new DescriptionDataFunctionException("File not found: " + ldpMergeData.BaseDeviceLdpFile.FullName);
            }

            log.WriteLine("Base device LDP file: {0}", ldpMergeData.BaseDeviceLdpFile.FullName);

            if (ldpMergeData.TaLdpFile == null)
            {
                throw new DescriptionDataFunctionException("Invalid argument: TaLdpFile");
            }

            ldpMergeData.TaLdpFile.Refresh();
            if (!ldpMergeData.TaLdpFile.Exists)
            {
                throw new DescriptionDataFunctionException("File not found: " + ldpMergeData.TaLdpFile.FullName);
            }

            log.WriteLine("TA LDP file: {0}", ldpMergeData.TaLdpFile.FullName);

            // Check LdpTargetDirectory.
            if (ldpMergeData.LdpTargetDirectory != null)
            {
                ldpMergeData.LdpTargetDirectory.Refresh();
                if (!ldpMergeData.LdpTargetDirectory.Exists)
                {
                    throw new DescriptionDataFunctionException("Directory not found: " + ldpMergeData.LdpTargetDirectory.FullName);
                }

                log.WriteLine("LDP target directory: {0}", ldpMergeData.LdpTargetDirectory.FullName);
            }
            else
            {
                // Without a target directory, the merged LDP is written into the temp directory.
                // This means a caller must pass a non-null TempDirectory in that case, or the next
                // line fails.
                ldpMergeData.LdpTargetDirectory = ldpMergeData.TempDirectory;
                log.WriteLine("LDP target directory: automatically set to {0}", ldpMergeData.LdpTargetDirectory.FullName);
            }

            log.WriteLine("OK");
            log.WriteLine(string.Empty);
        }

        #endregion // 3. Check arguments

        #region 4. Extract LXD file structure from main description of base device.

        /// <summary>Extracts LXD file structure from main description of base device and store new values in <paramref name="data"/>.</summary>
        /// <param name="log">The log.</param>
        /// <param name="data">The LDP Merge data.</param>
        /// <exception cref="DescriptionDataFunctionException">Thrown for DescriptionDataFunctionExceptions.</exception>
        private static void ExtractBaseLxdFileStructure(IDescriptionDataFunctionsLog log, LdpMergeData data)
        {
            log.WriteLine(new string('-', 80));
            log.WriteLine("Extracting base device LXD file structure");

            LDP ldp = new LDP();

            try
            {
                ldp.Open(data.BaseDeviceLdpFile.FullName, FileAccess.Read);

                IList<LXD> allLxdsInLdp = ldp.GetPreviewList();

                foreach (LXD lxd in allLxdsInLdp)
                {
                    // The base LXD is the first device description whose software EncodedType ends
                    // with "Neutral". Other LXDs in the base LDP are ignored.
                    if (lxd.Device != null && lxd.Device.Identity != null && lxd.Device.Identity.LanrovelSoftwareIdentification != null
                        && lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType.EndsWith("Neutral", StringComparison.Ordinal))
                    {
                        // Folder B -> base device LXD
                        string baseLxdExtractDirectory = Path.Combine(data.TempDirectory.FullName, "B");
                        // Folder B is emptied before export so that files from an earlier run
                        // cannot leak into the base structure.
                        if (Directory.Exists(baseLxdExtractDirectory))
                        {
                            Directory.Delete(baseLxdExtractDirectory, true);
                        }

                        Directory.CreateDirectory(baseLxdExtractDirectory);

                        data.BaseLxdFileStructure = ldp.ExportLXDFileStructure(lxd.FileName, baseLxdExtractDirectory);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the base package, including a null EncodedType,
                // surfaces as a DescriptionDataFunctionException. The LDP is still closed in the
                // finally block.
                throw new DescriptionDataFunctionException("Error while extracting base device LDP", ex);
            }
            finally
            {
                // Make sure the resource is always freed.
                ldp.Close();
            }

            // A base LDP without a matching neutral LXD is rejected here.
            if (data.BaseLxdFileStructure == null)
            {
                throw new DescriptionDataFunctionException("No LXD file structure extracted for base device.");
            }

            data.BaseLxdFile = new FileInfo(data.BaseLxdFileStructure.MainDocumentPath);

            Common.ReportLxdFileStructureContent(log, data.BaseLxdFileStructure, string.Empty);

            log.WriteLine("OK");
            log.WriteLine(string.Empty);
        }

        #endregion // 4. Extract LXD file structure from main description of base device and store new values in <paramref name="data"/>.

        #region 5. Extract LXD file structure from main description of TA device.

        /// <summary>Extracts LXD file structure from main description of TA device and store new values in <paramref name="data"/>.</summary>
        /// <param name="log">The log.</param>
        /// <param name="data">The LDP Merge data.</param>
        /// <exception cref="DescriptionDataFunctionException">Thrown for DescriptionDataFunctionExceptions.</exception>
        private static void ExtractTaLxdFileStructure(IDescriptionDataFunctionsLog log, LdpMergeData data)
        {
            log.WriteLine(new string('-', 80));
            log.WriteLine("Extracting TA LXD file structure");

            LDP ldp = new LDP();

            try
            {
                ldp.Open(data.TaLdpFile.FullName, FileAccess.Read);

                IList<LXD> allLxdsInLdp = ldp.GetPreviewList();

                foreach (LXD lxd in allLxdsInLdp)
                {
                    // The TA LXD is the first LXD that has an Application element.
                    if (lxd.Application != null)
                    {
                        string taLxdExtractDirectory = Path.Combine(data.TempDirectory.FullName, "A");
                        // Folder A is cleared for the same reason as folder B.
                        if (Directory.Exists(taLxdExtractDirectory))
                        {
                            Directory.Delete(taLxdExtractDirectory, true);
                        }

                        Directory.CreateDirectory(taLxdExtractDirectory);

                        data.TaLxdFileStructure = ldp.ExportLXDFileStructure(lxd.FileName, taLxdExtractDirectory);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DescriptionDataFunctionException("Error while extracting TA LDP", ex);
            }
            finally
            {
                // Make sure the resource is always freed.
                ldp.Close();
            }

            if (data.TaLxdFileStructure == null)
            {
                throw new DescriptionDataFunctionException("No LXD file structure extracted for TA.");
            }

            data.TaLxdFile = new FileInfo(data.TaLxdFileStructure.MainDocumentPath);

            Common.ReportLxdFileStructureContent(log, data.TaLxdFileStructure, string.Empty);

            log.WriteLine("OK");
            log.WriteLine(string.Empty);
        }

        #endregion // 5. Extract LXD file structure from main description of TA device.

        /// <summary>Initialize signature key.</summary>
        private static void InitializeSignatureKey()
        {
            // The built-in key is loaded into the shared RSA instance on every signing. It is only
            // used when no key file is available.
            Rsa.FromXmlString(LdpMergeKey);
        }

        #region 10. Update LDP

        /// <summary>Store new LXD file structure in new target LDP.</summary>
        /// <param name="log">The log.</param>
        /// <param name="data">The LDP Merge data.</param>
        /// <exception cref="DescriptionDataFunctionException">Thrown for DescriptionDataFunctionExceptions.</exception>
        private static void UpdateLdp(IDescriptionDataFunctionsLog log, LdpMergeData data)
        {
            log.WriteLine(new string('-', 80));
            log.WriteLine("Updating LDP");

            log.WriteLine(string.Empty);

            // When the LXD merge produced no target structure, nothing is written. Merge then
            // returns the base device LDP file, because TargetLdpFilePath stays unset.
            if (data.TargetLxdFileStructure == null)
            {
                log.WriteLine("No LXD file structures to be managed for LDP update.");
                log.WriteLine("Updating LDP skipped.");
                log.WriteLine(string.Empty);

                return;
            }

            // 10.1 Build target LDP file name.
            StringBuilder ldpFileName = new StringBuilder("Lanrovel_");
            // "#" in the encoded type is replaced by "_" to keep the file name portable. The
            // version comes from the base LXD.
            ldpFileName.Append(data.TaEncodedType.Replace("#", "_") + "_");

            // For example, version 1.2 gives "0x00010002" in hexadecimal mode and "0102"
            // otherwise. Versions of 100 or more get more than two digits in decimal mode.
            if (Common.FileNameVersionFormatToBeUsed == Common.FileNameVersionFormat.HexdecimalWith8OverallCharsAndLeading0X)
            {
                ldpFileName.Append(
                    "0x"
                    + data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Major.ToString("X4", CultureInfo.InvariantCulture)
                    + data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Minor.ToString("X4", CultureInfo.InvariantCulture));
            }
            else
            {
                ldpFileName.Append(
                    data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Major.ToString("D2", CultureInfo.InvariantCulture)
                    + data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion.Minor.ToString("D2", CultureInfo.InvariantCulture));
            }

            ldpFileName.Append(".ldp");

            // Final target LDP.
            data.TargetLdpFilePath = Path.Combine(data.LdpTargetDirectory.FullName, ldpFileName.ToString());
            log.WriteLine(data.TargetLdpFilePath);

            // 10.2 Create temporary LDP file.
            LDP ldp = new LDP();
            bool ldpIsOpen = false;

            FileInfo targetLdpFileInfo = new FileInfo(data.TargetLdpFilePath);
            try
            {
                // The temporary LDP is built in a unique GUID subdirectory. It keeps the final
                // file name without colliding with the target, because the target may itself lie
                // in the temp directory.
                DirectoryInfo subDirectory = data.TempDirectory.CreateSubdirectory(System.Guid.NewGuid().ToString());
                FileInfo temporaryLdpFileFileInfo = new FileInfo(Path.Combine(subDirectory.FullName, Path.GetFileName(data.TargetLdpFilePath)));

                log.WriteLine("Creating temporary LDP file: {0}", temporaryLdpFileFileInfo.FullName);
                ldp.Create(temporaryLdpFileFileInfo.FullName, "LDP/Device", Environment.MachineName);
                // This flag keeps the finally block from closing an LDP whose Create failed.
                ldpIsOpen = true;

                // 10.3 Add new LXD file structure to temporary LDP.
                log.WriteLine("Adding file structure related to {0}", data.TargetLxdFileStructure.MainDocumentPath);
                // The slave descriptions must be added to TargetLxdFileStructure before the
                // structure itself is added to the package.
                AddSlaveDescriptions(log, data, ldp);
                ldp.Add(data.TargetLxdFileStructure);

                // 10.4 Sign contents of temporary LDP.
                log.WriteLine("Signing temporary LDP");

                // added option to run from Engineering and to take the key from file
                if (data.SignatureKeyFile != null && data.SignatureKeyFile.Exists)
                {
                    ReadSignatureKeyInfoFromXml(data);
                    // Signing happens after all content has been added, so every file is covered
                    // by the signature.
                    ldp.SignContent(data.SignaturePrivateKey, data.SignaturePrivateKeyId);
                }
                else
                {
                    // if no KeyFile is given use internal code
                    InitializeSignatureKey();
                    ldp.SignContent(Rsa.ExportParameters(true), KeyId);
                }

                // The base file name is recorded in the property bag, overwriting any existing
                // value, after signing.
                if (!ldp.PropertyBag.ContainsKey("BaseDeviceLdpFileName"))
                {
                    ldp.PropertyBag.Add("BaseDeviceLdpFileName", data.BaseDeviceLdpFile.Name);
                }
                else
                {
                    ldp.PropertyBag["BaseDeviceLdpFileName"] = data.BaseDeviceLdpFile.Name;
                }

                // 10.5 Close temporary LDP.
                log.WriteLine("Closing temporary LDP.");
                // The temporary LDP must be closed before it can be reported, compared or copied.
                ldp.Close();
                log.WriteLine(string.Empty);

                log.WriteLine("Data of saved temporary LDP:");
                Common.ReportLdpContent(log, temporaryLdpFileFileInfo, data.TempDirectory);
                log.WriteLine(string.Empty);

                /* 10.6 Compare temporary file with target file and update target LDP accordingly.
                 * If fingerprints are identical : no update of target LDP
                 * If fingerprints are different : new LDP file as target
                 *
                */
                if (File.Exists(data.TargetLdpFilePath))
                {
                    log.WriteLine("Target LDP file already exists: {0}", data.TargetLdpFilePath);

                    log.WriteLine("Current LDP data:");
                    Common.ReportLdpContent(log, new FileInfo(data.TargetLdpFilePath), data.TempDirectory);
                    log.WriteLine(string.Empty);

                    log.WriteLine("Comparing temporary and target LDP file content");
                    FileInfo updatedTargetFileInfo = LDPServiceProvider.CompareAndUpdateLdp(temporaryLdpFileFileInfo, targetLdpFileInfo, data.TempDirectory);
                    log.WriteLine(updatedTargetFileInfo != null ? "LDP file updated." : "No update of LDP file needed.");
                    log.WriteLine(string.Empty);
                }
                else
                {
                    log.WriteLine("Target LDP file does not exist and will be created newly.");
                    log.WriteLine("Copying temporary LDP file to: {0}", data.TargetLdpFilePath);
                    // The copy overwrites the target if it appeared after the existence check.
                    temporaryLdpFileFileInfo.CopyTo(targetLdpFileInfo.FullName, true);
                    log.WriteLine(string.Empty);
                }

                // 10.7 Report target LDP data.
                log.WriteLine("Final target LDP data:");
                Common.ReportLdpContent(log, targetLdpFileInfo, data.TempDirectory);

                // delete unused files from temp directory
                subDirectory.Delete(true);
            }
            catch (DescriptionDataFunctionException)
            {
                // Exceptions that are already domain exceptions are passed on unwrapped.
                // Everything else is wrapped below.
                throw;
            }
            catch (Exception ex)
            {
                throw new DescriptionDataFunctionException("Error while updating LDP", ex);
            }
            finally
            {
                if (ldpIsOpen)
                {
                    // Make sure the resource is always freed.
                    ldp.Close();
                }
            }

            log.WriteLine("OK");
            log.WriteLine(string.Empty);
        }

        #region SignatureKeyFile Read

        /// <summary>Reads signature key information from SignatureKey file, and feeds
        /// private key and private key ID into <paramref name="data"/>.</summary>
        /// <param name="data">The data.</param>
        private static void ReadSignatureKeyInfoFromXml(LdpMergeData data)
        {
            try
            {
                string privateKeyId;
                RSAParameters privateKey;

                LDPServiceProvider.ReadLdpSignatureKeyInfoFromXml(
                    data.SignatureKeyFile.FullName, out privateKeyId, out privateKey);

                data.SignaturePrivateKey = privateKey;
                data.SignaturePrivateKeyId = privateKeyId;
            }
            catch (Exception ex)
            {
                throw new DescriptionDataFunctionException("Error while reading signature key file", ex);
            }
        }

        #endregion // SignatureKeyFile Read

        #endregion // 9. Update LDP

        #region Config File Read

        /* Now, merge config data is hardcoded in a method for simplicity.
         * Instead, it could be read from a configuration file in Xml format.
        */

        #region 11. Read LDP Merge config data.

        /// <summary>Reads LDP Merge configuration data.</summary>
        /// <param name="log">The log.</param>
        /// <param name="data">The LDP Merge data.</param>
        private static void ReadLdpMergeConfigData(IDescriptionDataFunctionsLog log, LdpMergeData data)
        {
            log.WriteLine(new string('-', 80));
            log.WriteLine("Reading LDP merge configuration data from file:");
            log.WriteLine(data.TaPackageConfigFile.FullName);
            log.WriteLine(string.Empty);

            // Config data supplied in advance is kept and the file is not read. Even so,
            // TaPackageConfigFile must be non-null, because it is logged first.
            if (data.LdpMergeConfigData != null)
            {
                log.WriteLine("LDP merge configuration data already known.");
                log.WriteLine("Reading {0} skipped.", data.TaPackageConfigFile.FullName);
                log.WriteLine("OK");
                log.WriteLine(string.Empty);

                return;
            }
            else
            {
                if (!File.Exists(data.TaPackageConfigFile.FullName))
                {
                    throw new DescriptionDataFunctionException(
                        string.Format(CultureInfo.InvariantCulture, "File not found: {0}", data.TaPackageConfigFile.FullName));
                }

                XmlDocument xmlDocument = new XmlDocument();
                // Setting XmlResolver to null stops the loader from resolving external DTDs or
                // entities that the config file may reference.
                xmlDocument.XmlResolver = null;

                try
                {
                    xmlDocument.Load(data.TaPackageConfigFile.FullName);
                }
                catch (Exception ex)
                {
                    throw new DescriptionDataFunctionException(
                        string.Format(CultureInfo.InvariantCulture, "Error while loading {0}", data.TaPackageConfigFile.FullName),
                        ex);
                }

                ReadLdpMergeConfigData(log, data, xmlDocument);
            }

            log.WriteLine("OK");
            log.WriteLine(string.Empty);
        }

        /// <summary>Reads LDP Merge configuration data from a XML Document.</summary>
        /// <param name="log">The log.</param>
        /// <param name="data">The LDP Merge data.</param>
        /// <param name="xmlDocument">The XML document.</param>
        private static void ReadLdpMergeConfigData(IDescriptionDataFunctionsLog log, LdpMergeData data, XmlDocument xmlDocument)
        {
            if (data.LdpMergeConfigData != null)
            {
                log.WriteLine("LDP merge configuration data already known.");
                log.WriteLine("Reading skipped.");
                log.WriteLine("OK");
                log.WriteLine(string.Empty);

                return;
            }

            // Only the presence of a root element is checked. The resulting config data always
            // holds default values.
            if (xmlDocument.DocumentElement == null)
            {
                throw new DescriptionDataFunctionException(
                        string.Format(CultureInfo.InvariantCulture, "Missing root element in package configuration file"));
            }

            data.LdpMergeConfigData = new LdpMergeConfigData();
        }

        #endregion // 11. Read LDP Merge config data.

        #endregion // Config File Read

        #region Helpers

        /// <summary>
        /// Reports the LXD file structure content.
        /// </summary>
        /// <param name="log">The log.</param>
        /// <param name="lxdFileStructure">The LXD file structure.</param>
        /// <param name="prefix">The prefix used to log.</param>
        internal static void ReportLxdFileStructureContent(IDescriptionDataFunctionsLog log, LXDFileStructure lxdFileStructure, string prefix)
        {
            log.WriteLine("{0}Main document: '{1}'", prefix, lxdFileStructure.MainDocumentPath);
            
            if (0 < lxdFileStructure.StringTablePathList.Count)
            {
                foreach (KeyValuePair<CultureInfo, string> keyValuePair in lxdFileStructure.StringTablePathList)
                {
                    log.WriteLine("{0}String table '{1}': '{2}'", prefix, keyValuePair.Key, keyValuePair.Value);
                }
            }

            if (0 < lxdFileStructure.SimpleTxtStringTablePathList.Count)
            {
                foreach (KeyValuePair<CultureInfo, string> keyValuePair in lxdFileStructure.SimpleTxtStringTablePathList)
                {
                    log.WriteLine("{0}Simple text string table '{1}': '{2}'", prefix, keyValuePair.Key, keyValuePair.Value);
                }
            }

            if (0 < lxdFileStructure.DataFilePathList.Count)
            {
                foreach (string dataFilePath in lxdFileStructure.DataFilePathList)
                {
                    log.WriteLine("{0}Data file: '{1}'", prefix, dataFilePath);
                }
            }
        }

        internal static void AddSlaveDescriptions(IDescriptionDataFunctionsLog log, LdpMergeData data, LDP ldp)
        {
            // When there are no slaves, no reduced LDPs and no SlaveMapping.xml are added.
            if (data.SlaveData == null || data.SlaveData.Count == 0)
            {
                return;
            }

            log?.WriteLine(string.Empty);
            log?.WriteLine("Adding slave descriptions:");
            log?.WriteLine(string.Empty);

            log?.WriteLine("Creating reduced slave LDP files");
            Dictionary<SlaveLdpData, FileInfo> resultingFilesPerOriginalFile = new Dictionary<SlaveLdpData, FileInfo>();
            List<FileInfo> listOfResultingLdpFiles = new List<FileInfo>();
            foreach (SlaveLdpData entry in data.SlaveData)
            {
                log?.WriteLine(string.Empty);
                log?.WriteLine("Communication path: {0}, original LDP: {1}, original LXD: {2}", entry.CommunicationPath, entry.FullPathToOriginalLdpFile, entry.NameOfOriginalLxdFile);

                FileInfo reducedSlaveLdpFile = null;
                string alreadyOccursAsNewLdpFile = null;
                foreach (SlaveLdpData key in resultingFilesPerOriginalFile.Keys)
                {
                    // Slave entries that share an original LDP file are collected into one reduced
                    // LDP. The first earlier entry with the same file supplies that reduced file,
                    // so each later LXD from the same package is added to it rather than to a new
                    // package.
                    if (key.FullPathToOriginalLdpFile.Equals(entry.FullPathToOriginalLdpFile))
                    {
                        reducedSlaveLdpFile = resultingFilesPerOriginalFile[key];

                        // If the LXD name also matches, this exact pair was handled before. The
                        // reduced file is reused as is, without opening the original LDP again,
                        // and the search stops.
                        if (key.NameOfOriginalLxdFile.Equals(entry.NameOfOriginalLxdFile))
                        {
                            alreadyOccursAsNewLdpFile = entry.NameOfOriginalLxdFile;
                            break;
                        }
                    }
                }

                // Here reducedSlaveLdpFile is null when the original LDP file has not been seen
                // yet, so a new reduced LDP is created. Otherwise it is the earlier reduced LDP,
                // which is opened and given one more LXD.
                if (alreadyOccursAsNewLdpFile == null)
                {
                   reducedSlaveLdpFile = CreateOrEnrichReducedSlaveLdp(log, data, entry, reducedSlaveLdpFile, listOfResultingLdpFiles);
                }

                // Several entries can map to the same reduced file, so the file is listed only
                // once. Each listed file later becomes exactly one data file of the target LXD.
                if (!listOfResultingLdpFiles.Contains(reducedSlaveLdpFile))
                {
                    listOfResultingLdpFiles.Add(reducedSlaveLdpFile);
                }

                // Every entry gets a mapping, including repeated ones, because SlaveMapping.xml
                // needs one element per communication path. This Add throws on a duplicate key,
                // but only if SlaveLdpData compares by value, which is not shown here.
                resultingFilesPerOriginalFile.Add(entry, reducedSlaveLdpFile);
            }

            log?.WriteLine(string.Empty);
            log?.WriteLine("Creation of reduced slave LDP files finished.");

            log?.WriteLine("Adding reduced LDP to target file structure");
            foreach (FileInfo entry in listOfResultingLdpFiles)
            {
                // The reduced LDP was written after its FileInfo was created, so Refresh is called
                // before the path is recorded.
                entry.Refresh();
                data.TargetLxdFileStructure.DataFilePathList.Add(entry.FullName);
                log?.WriteLine(entry.FullName);
            }

            log?.WriteLine(string.Empty);
            log?.WriteLine("Creating and adding SlaveMapping.xml");

            // Creation of Configuration xml and add it to DataFilePathList
            FileInfo slaveMappingXmlFileInfo = CreateSlaveMappingXml(data, resultingFilesPerOriginalFile);
            // The mapping file is added after the reduced LDPs. All of these are attached to the
            // target LXD structure before UpdateLdp calls ldp.Add with that structure, which is
            // why AddSlaveDescriptions must run first.
            data.TargetLxdFileStructure.DataFilePathList.Add(slaveMappingXmlFileInfo.FullName);

            log?.WriteLine(string.Empty);
        }

        private static FileInfo CreateSlaveMappingXml(LdpMergeData data, Dictionary<SlaveLdpData, FileInfo> alreadyCreatedSlaveLdpFiles)
        {
            XmlDocument slaveMappingXml = new XmlDocument();

            XmlDeclaration xmlDeclaration = slaveMappingXml.CreateXmlDeclaration("1.0", "UTF-8", null);
            slaveMappingXml.AppendChild(xmlDeclaration);

            XmlElement rootElement = slaveMappingXml.CreateElement("SlaveMapping");
            slaveMappingXml.AppendChild(rootElement);

            XmlAttribute schemaVersionAttribute = slaveMappingXml.CreateAttribute("SchemaVersion"); 
            schemaVersionAttribute.Value = "1.0";
            rootElement.Attributes.Append(schemaVersionAttribute);

            // One SlaveDevice element is written per key, in the order the dictionary enumerates
            // them. LdpFile holds only the file name of the reduced LDP, because that file sits
            // next to the mapping inside the package.
            foreach (SlaveLdpData entry in alreadyCreatedSlaveLdpFiles.Keys)
            {
                XmlElement slaveDeviceElement = slaveMappingXml.CreateElement("SlaveDevice");
                rootElement.AppendChild(slaveDeviceElement);

                XmlElement communicationPathElement = slaveMappingXml.CreateElement("CommunicationPath");
                slaveDeviceElement.AppendChild(communicationPathElement);
                communicationPathElement.InnerText = entry.CommunicationPath;

                XmlElement ldpFileElement = slaveMappingXml.CreateElement("LdpFile");
                slaveDeviceElement.AppendChild(ldpFileElement);
                ldpFileElement.InnerText = alreadyCreatedSlaveLdpFiles[entry].Name;

                XmlElement lxdFileElement = slaveMappingXml.CreateElement("LxdFile");
                slaveDeviceElement.AppendChild(lxdFileElement);
                lxdFileElement.InnerText = entry.NameOfOriginalLxdFile;
            }

            // The mapping file is written into the root of the temp directory. Each call
            // overwrites the mapping from any previous merge that used the same directory.
            string slaveMappingXmlFileNameFilePath = Path.Combine(data.TempDirectory.FullName, "SlaveMapping.xml");
            slaveMappingXml.Save(slaveMappingXmlFileNameFilePath);

            return new FileInfo(slaveMappingXmlFileNameFilePath);
        }

        private static FileInfo CreateOrEnrichReducedSlaveLdp(IDescriptionDataFunctionsLog log, LdpMergeData data, SlaveLdpData slaveLdpData, FileInfo reducedSlaveLdpFile, IList<FileInfo> listOfResultingLdpFiles)
        {
            DirectoryInfo slaveSubDirectory;

            LDP reducedSlaveLdp = new LDP();
            // A new reduced LDP gets its own subdirectory named after the unique file name. This
            // lets the extracted LXD files of different slave packages sit side by side without
            // clashing.
            if (reducedSlaveLdpFile == null)
            {
                log?.WriteLine("Creating new slave LDP");
                string slaveLdpFileName = GetUniqueFileNameForReducedSlaveLdp(slaveLdpData.FullPathToOriginalLdpFile, listOfResultingLdpFiles);

                slaveSubDirectory = data.TempDirectory.CreateSubdirectory(Path.GetFileNameWithoutExtension(slaveLdpFileName));

                string resultingReducedSlaveLdpFilePath = Path.Combine(slaveSubDirectory.FullName, slaveLdpFileName);
                reducedSlaveLdp.Create(resultingReducedSlaveLdpFilePath, "LDP/Device");

                reducedSlaveLdpFile = new FileInfo(resultingReducedSlaveLdpFilePath);
            }
            else
            {
                log?.WriteLine("Opening already existing slave LDP");
                // When the reduced LDP is extended, further LXD files are written into the
                // directory it was created in.
                slaveSubDirectory = reducedSlaveLdpFile.Directory;

                if (slaveSubDirectory == null)
                {
                    log?.WriteLineError("Error while creating or extend slave LDP: sub directory for slave description is NULL");
                    return null;
                }

                // The existing reduced LDP is opened for writing so that the next LXD structure
                // can be added to it.
                reducedSlaveLdp.Open(reducedSlaveLdpFile.FullName, FileAccess.Write);
            }

            log?.WriteLine("Updating slave LDP: {0}", reducedSlaveLdpFile.FullName);
            LDP originalSlaveLdp = null;
            try
            {
                log?.WriteLine("Reading LXD data related to {0} from {1}", slaveLdpData.NameOfOriginalLxdFile, slaveLdpData.FullPathToOriginalLdpFile);

                originalSlaveLdp = new LDP();
                originalSlaveLdp.Open(slaveLdpData.FullPathToOriginalLdpFile, FileAccess.Read);
                // String tables are requested for every culture the original LXD provides, so the
                // reduced copy keeps all localizations.
                LXD originalSlaveLxd = originalSlaveLdp.GetLXD(slaveLdpData.NameOfOriginalLxdFile, originalSlaveLdp.GetCulturesOfStringTables(slaveLdpData.NameOfOriginalLxdFile), LDP.StringTableType.Standard);

                log?.WriteLine("Reducing LXD data");
                // This mutates the LXD object just read. It returns null for a document that is
                // not a device document.
                LXD reducedSlaveLxd = GetReducedLxdMainDocument(originalSlaveLxd);

                string lxdFileName = Path.Combine(slaveSubDirectory.FullName, slaveLdpData.NameOfOriginalLxdFile);
                LXDWriter lxdWriter = new LXDWriter();

                log?.WriteLine("Saving LXD data related to {0}", lxdFileName);
                // The reduced LXD is written with all localizations, and the resulting file set is
                // then identified from the main document path.
                lxdWriter.WriteWithAllLocalizations(reducedSlaveLxd, lxdFileName, true);

                LXDFileStructure resultingLxdFileStructure = LXDFileStructure.IdentifyLXDFileStructure(lxdFileName);
                log?.WriteLine("Adding reduced LXD file structure to: {0}", reducedSlaveLdpFile.FullName);
                reducedSlaveLdp.Add(resultingLxdFileStructure);
            }
            catch (Exception e)
            {
                log?.WriteException(e);
                throw;
            }
            finally
            {
               // The original LDP is closed only if it was actually opened. Open can fail, and
               // then it is never open.
               if (originalSlaveLdp != null && originalSlaveLdp.IsOpen)
                {
                    originalSlaveLdp.Close();
                }
               
               // The reduced LDP is always closed so its content is flushed to disk before the
               // file is added to the target structure.
               reducedSlaveLdp.Close();
            }

            reducedSlaveLdpFile.Refresh();
            return reducedSlaveLdpFile;
        }

        private static LXD GetReducedLxdMainDocument(LXD lxd)
        {
            if (!lxd.IsDeviceDocument)
            {
                return null;
            }

            // remove DescriptionInformation (uuid changes always)
            if (lxd.DescriptionInformation != null)
            {
                lxd.RemoveChild(lxd.DescriptionInformation);
            }

            // Children are collected first and removed afterwards, because removing them during
            // the index loop would shift ChildCount and skip elements. Only Identity and ErrorList
            // survive under Device.
            List<LXDElement> childsToRemove = new List<LXDElement>();
            for (int i = 0; i < lxd.Device.ChildCount; i++)
            {
                LXDElement child = lxd.Device.GetChild(i);
                if (!(child is LXDIdentity) && !(child is LXDErrorList))
                {
                    childsToRemove.Add(child);
                }
            }

            foreach (LXDElement entry in childsToRemove)
            {
                lxd.Device.RemoveChild(entry);
            }

            return lxd;
        }

        private static string GetUniqueFileNameForReducedSlaveLdp(string fullPathToOriginalLdpFile, IList<FileInfo> listOfResultingLdpFiles)
        {
            const char FillCharacterIfMultipleSlavesWithSameName = '#';

            // Reduced slave files are named after the original LDP with a "Slave." prefix.
            string reducedSlaveLdpFileName = "Slave." + Path.GetFileNameWithoutExtension(fullPathToOriginalLdpFile);
            string slaveLdpFileName = reducedSlaveLdpFileName + ".ldp";

            // With no earlier reduced files the base name cannot clash. For example,
            // "C:\x\Drive.ldp" becomes "Slave.Drive.ldp".
            if (listOfResultingLdpFiles == null || listOfResultingLdpFiles.Count == 0)
            {
                return slaveLdpFileName;
            }

            bool retry = true;
            int counter = 1;
            // The search repeats until no listed file has the candidate name. For example, if
            // "Slave.Drive.ldp" and "Slave.Drive#1.ldp" exist, the result is "Slave.Drive#2.ldp".
            // The name comparison is ordinal and case-sensitive.
            while (retry)
            {
                retry = false;
                foreach (FileInfo entry in listOfResultingLdpFiles)
                {
                    if (entry.Name.Equals(slaveLdpFileName))
                    {
                        retry = true;
                        break;
                    }
                }

                if (retry)
                {
                    // On each clash the counter suffix is replaced, not appended.
                    slaveLdpFileName = reducedSlaveLdpFileName + FillCharacterIfMultipleSlavesWithSameName + (counter++).ToString() + ".ldp";
                }
            }

            return slaveLdpFileName;
        }

        #endregion // Helpers
    }
}
