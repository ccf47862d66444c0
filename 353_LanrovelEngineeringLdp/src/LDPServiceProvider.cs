/*
 * Decides whether a target LDP package matches a source and, if not, replaces the target with the
 * source while keeping the target's own metadata. The comparison runs from cheap to costly:
 * property bags first, then the extracted LXD main documents, string tables and data files by CRC,
 * then signatures. Each later step runs only when every earlier one found no difference. A second
 * path compares an LXD file structure with a target directory and rebuilds the expected target
 * paths, passing each file to a per-file compare-and-update. A third reads an RSA key pair from
 * one of two XML layouts.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Schema;
using DorsaVo;

namespace Lanrovel.Engineering.Ldp
{
	/// <summary>
	/// Holds only static members, so callers use it without creating an instance.
	/// </summary>
	public class LDPServiceProvider
	{
        /// <summary>
        /// Snapshot of the target package's metadata, taken before the target file is overwritten,
        /// so that UpdateLdp can write it back into the copied source.
        /// </summary>
        internal class LdpUpdateData
        {
            internal string Creator;
            /// <summary>
            /// Created and Modified stay nullable here; UpdateLdp turns a null into
            /// default(DateTime) through GetValueOrDefault before writing it.
            /// </summary>
            internal DateTime? Created;
            internal string LastModifiedBy;
            internal DateTime? Modified;
            internal Version Version;
        }

        #region CompareAndUpdate LDP (from 2.0.1.0)

        
        /// <summary>
        /// Compares a source LDP file with a target LDP file and optionally updates the target LDP file
        /// </summary>
        /// <param name="sourceLdpFile">Source LDP file</param>
        /// <param name="targetLdpFile">LDP file that is compared with the source LDP and (optionally) updated from source</param>
        /// <param name="tempDirectory">Temporary subdirectory will be created for storing extracted files</param>
        /// <returns>the updated target LDP file if something was changed, null otherwise</returns>
        public static FileInfo CompareAndUpdateLdp(FileInfo sourceLdpFile, FileInfo targetLdpFile, DirectoryInfo tempDirectory)
        {
            // Both files must exist before anything is opened; tempDirectory is only used later,
            // when the property bags match.
            if (sourceLdpFile == null)
                throw new ArgumentNullException(nameof(sourceLdpFile));
            if (targetLdpFile == null)
                throw new ArgumentNullException(nameof(targetLdpFile));
            if (!sourceLdpFile.Exists)
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "File not found: {0}", sourceLdpFile.FullName));
            if (!targetLdpFile.Exists)
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "File not found: {0}", targetLdpFile.FullName));

            LDP sourceLdp = new LDP();
            LDP targetLdp = new LDP();

            try
            {
                sourceLdp.Open(sourceLdpFile.FullName, FileAccess.Read);
            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Error while opening source LDP file: {0}", sourceLdpFile.FullName), ex);
            }
            // If the target fails to open, the already opened source is closed before the wrapping
            // exception is thrown, so no open handle is left behind.
            try
            {
                targetLdp.Open(targetLdpFile.FullName, FileAccess.Read);
            }
            catch (Exception ex) 
            {
                sourceLdp.Close();
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Error while opening target LDP file: {0}", targetLdpFile.FullName), ex);
            }

            // Packages of different content types are never compared or copied; both are closed
            // first and the call throws instead of returning null.
            if (!sourceLdp.ContentType.Equals(targetLdp.ContentType))
            {
                sourceLdp.Close();
                targetLdp.Close();
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Source and target LDP have different content types"));
            }

            // The differs flag is set once and only ever moves from false to true; each later,
            // costlier check is skipped once a difference is found.
            bool differs = PropertyBagDiffers(sourceLdp.PropertyBag, targetLdp.PropertyBag);

            if (!differs)
            {         
                // Each package extracts into its own GUID-named subdirectory, so LXDs with the
                // same names in source and target can't overwrite each other. Both folders are
                // removed recursively afterwards.
                DirectoryInfo sourceSubDir = tempDirectory.CreateSubdirectory(Guid.NewGuid().ToString());
                DirectoryInfo targetSubDir = tempDirectory.CreateSubdirectory(Guid.NewGuid().ToString());
                differs = LxdFileStructuresDiffers(sourceLdp, targetLdp, sourceSubDir, targetSubDir);
                sourceSubDir.Delete(true);
                targetSubDir.Delete(true);
            }
                
            // Signatures are compared last, so they decide the result only when the bags and all
            // extracted files match.
            if (!differs)
                differs = SignaturesDiffers(sourceLdp.Signatures, targetLdp.Signatures);

            // The metadata is read while the target is still open, because the copy in UpdateLdp
            // replaces the file it comes from.
            var updateData = GetUpdateData(targetLdp);

            // Both packages are closed before any copy, so the target file is no longer held open
            // when UpdateLdp overwrites it.
            sourceLdp.Close();
            targetLdp.Close();

            if (differs)
            {
                UpdateLdp(sourceLdpFile, targetLdpFile, updateData);
                return targetLdpFile;
            }
            
            // Null tells the caller that the target was left untouched.
            return null;
        }

        private static LdpUpdateData GetUpdateData(LDP targetLdp)
        {
            LdpUpdateData ludpd = new LdpUpdateData
            {
                Creator = targetLdp.Creator,
                Created = targetLdp.Created,
                Modified = targetLdp.Modified,
                LastModifiedBy = targetLdp.LastModifiedBy,
                Version = targetLdp.Version
            };
            return ludpd;
        }

        /// <summary>
        /// Overwrites the target with the source, reopens it for writing and restores the target's
        /// creator, dates, last editor and version. It then raises the revision by one, so the
        /// result carries the source content under the old target identity with a newer version.
        /// </summary>
        private static void UpdateLdp(FileInfo sourceLdpFile, FileInfo targetLdpFile, LdpUpdateData ldpUpdateData)
        {
            //replace target LDP file entirely by source LDP file
            sourceLdpFile.CopyTo(targetLdpFile.FullName, true);

            // open updated LDP file to set version, lastmodifiedby and modified
            LDP openedLdp = new LDP();
            openedLdp.Open(targetLdpFile.FullName, FileAccess.Write);
            openedLdp.ResetMetaData(ldpUpdateData.Creator, ldpUpdateData.Created.GetValueOrDefault(), ldpUpdateData.LastModifiedBy, ldpUpdateData.Modified.GetValueOrDefault(), ldpUpdateData.Version);
            openedLdp.SetPackageVersion(new Version(openedLdp.Version.Major, openedLdp.Version.Minor, openedLdp.Version.Build, openedLdp.Version.Revision + 1));
            openedLdp.Close();
        }

        /// <summary>
        /// Returns true at the first difference. It checks that both packages hold the same set of
        /// main document names, exports every LXD from both to disk, and then, per name, compares
        /// the main document, the three culture-keyed string table maps and the data files. Missing
        /// entries are checked in both directions.
        /// </summary>
        private static bool LxdFileStructuresDiffers(LDP sourceLdp, LDP targetLdp, DirectoryInfo sourceExtractionDirectory, DirectoryInfo targetExtractionDirectory)
        {
            var sourceLxdNames = sourceLdp.GetMainDocumentNames();
            var targetLxdNames = targetLdp.GetMainDocumentNames();
            
            foreach (string sourceLxdName in sourceLxdNames)
            {
                // Two opposite passes check set equality, so a name present in only one package
                // counts as a difference before anything is extracted.
                if(!targetLxdNames.Contains(sourceLxdName))
                    return true;
            }

            foreach (string targetLxdName in targetLxdNames)
            {
                if (!sourceLxdNames.Contains(targetLxdName))
                    return true;
            }

            // Every LXD of both packages is exported before any comparison, so a difference in the
            // first LXD still costs the full extraction.
            var sourceLxdFileStructures = new System.Collections.Generic.Dictionary<string, LXDFileStructure>();

            foreach (var sourceLxdName in sourceLxdNames)
            {
                var tempLxdFileStructure = sourceLdp.ExportLXDFileStructure(sourceLxdName, sourceExtractionDirectory.FullName);
                // A main document name listed twice would make Dictionary.Add throw
                // ArgumentException here.
                sourceLxdFileStructures.Add(sourceLxdName, tempLxdFileStructure);
            }

            var targetLxdFileStructures = new System.Collections.Generic.Dictionary<string, LXDFileStructure>();

            foreach (var targetLxdName in targetLxdNames)
            {
                var tempLxdFileStructure = targetLdp.ExportLXDFileStructure(targetLxdName, targetExtractionDirectory.FullName);
                targetLxdFileStructures.Add(targetLxdName, tempLxdFileStructure);
            }

            foreach (var sourceLxdName in sourceLxdFileStructures.Keys)
            {
                var sourceLxdFileStructure = sourceLxdFileStructures[sourceLxdName];
                // This lookup finds an entry because the earlier loops proved that both packages
                // list the same names.
                var targetLxdFileStructure = targetLxdFileStructures[sourceLxdName];
                
                if(FileDiffers(sourceLxdFileStructure.MainDocumentPath, targetLxdFileStructure.MainDocumentPath))
                    return true;

                // String tables are matched by culture key, and only files of the same culture are
                // compared. Their paths may differ because each side was extracted into its own
                // directory.
                foreach (var sourceLoc in sourceLxdFileStructure.StringTablePathList.Keys)
                {
                    if (!targetLxdFileStructure.StringTablePathList.ContainsKey(sourceLoc))
                        return true;

                    string sourceLocFilePath = sourceLxdFileStructure.StringTablePathList[sourceLoc];
                    string targetLocFilePath = targetLxdFileStructure.StringTablePathList[sourceLoc];

                    if(FileDiffers(sourceLocFilePath, targetLocFilePath))
                       return true;
                } // foreach (var sourceLoc in sourceLxdFileStructure.StringTablePathList.Keys)

                // The reverse pass only looks for cultures missing from the source; the contents
                // of shared cultures were already compared above.
                foreach (var targetLoc in targetLxdFileStructure.StringTablePathList.Keys)
                {
                    if (!sourceLxdFileStructure.StringTablePathList.ContainsKey(targetLoc))
                        return true;
                } // foreach (var targetLoc in targetLxdFileStructure.StringTablePathList.Keys)

                foreach (var sourceLoc in sourceLxdFileStructure.SimpleTxtStringTablePathList.Keys)
                {
                    if (!targetLxdFileStructure.SimpleTxtStringTablePathList.ContainsKey(sourceLoc))
                        return true;

                    string sourceLocFilePath = sourceLxdFileStructure.SimpleTxtStringTablePathList[sourceLoc];
                    string targetLocFilePath = targetLxdFileStructure.SimpleTxtStringTablePathList[sourceLoc];

                    if (FileDiffers(sourceLocFilePath, targetLocFilePath))
                        return true;
                } // foreach (var sourceLoc in sourceLxdFileStructure.SimpleTxtStringTablePathList.Keys)

                foreach (var targetLoc in targetLxdFileStructure.SimpleTxtStringTablePathList.Keys)
                {
                    if (!sourceLxdFileStructure.SimpleTxtStringTablePathList.ContainsKey(targetLoc))
                        return true;
                } // foreach (var targetLoc in targetLxdFileStructure.SimpleTxtStringTablePathList.Keys)


                foreach (var sourceLoc in sourceLxdFileStructure.ShortTxtStringTablePathList.Keys)
                {
                    if (!targetLxdFileStructure.ShortTxtStringTablePathList.ContainsKey(sourceLoc))
                        return true;

                    string sourceLocFilePath = sourceLxdFileStructure.ShortTxtStringTablePathList[sourceLoc];
                    string targetLocFilePath = targetLxdFileStructure.ShortTxtStringTablePathList[sourceLoc];

                    if (FileDiffers(sourceLocFilePath, targetLocFilePath))
                        return true;
                } // foreach (var sourceLoc in sourceLxdFileStructure.ShortTxtStringTablePathList.Keys)

                foreach (var targetLoc in targetLxdFileStructure.ShortTxtStringTablePathList.Keys)
                {
                    if (!sourceLxdFileStructure.ShortTxtStringTablePathList.ContainsKey(targetLoc))
                        return true;
                } // foreach (var targetLoc in targetLxdFileStructure.ShortTxtStringTablePathList.Keys)


                // Data files are matched by bare file name, ignoring their directories, with a
                // linear search through the target list. For example, source .../A/img.png pairs
                // with target .../B/img.png.
                foreach (string sourceDataFilePath in sourceLxdFileStructure.DataFilePathList)
                {
                    string sourceDataFileName = Path.GetFileName(sourceDataFilePath);
                    string targetDataFilePath = null;

                    foreach (string curFilePath in targetLxdFileStructure.DataFilePathList)
                    {
                        string curFileName = Path.GetFileName(curFilePath);
                        // Path.GetFileName returns null only for a null path, so a null entry in
                        // the list aborts the comparison with an exception.
                        if (curFileName == null)
                            throw new ApplicationException("Error while determining target data file name");
                        if (curFileName.Equals(sourceDataFileName))
                        {
                            targetDataFilePath = curFilePath;
                            break;
                        }
                    }

                    // No target file with the same name means the source has a data file the
                    // target lacks.
                    if (string.IsNullOrEmpty(targetDataFilePath))
                        return true;
                    
                    if (FileDiffers(sourceDataFilePath, targetDataFilePath))
                        return true;
                } // foreach (string sourceDataFilePath in sourceLxdFileStructure.DataFilePathList)

                // The reverse pass only checks that each target data file name also exists in the
                // source; the contents were compared in the forward pass.
                foreach (string targetDataFilePath in targetLxdFileStructure.DataFilePathList)
                {
                    string targetDataFileName = Path.GetFileName(targetDataFilePath);
                    // Starts as string.Empty, unlike the forward pass which starts at null;
                    // IsNullOrEmpty treats both as "not found".
                    string sourceDataFilePath = string.Empty;
                    
                    foreach (string curFilePath in sourceLxdFileStructure.DataFilePathList)
                    {
                        string curFileName = Path.GetFileName(curFilePath);
                        if (curFileName == null) 
                            throw new ApplicationException("Error while determining source data file name");
                        if (curFileName.Equals(targetDataFileName))
                        {
                            sourceDataFilePath = curFilePath;
                            break;
                        }    
                    }

                    if (string.IsNullOrEmpty(sourceDataFilePath))
                        return true;
                } // foreach (string targetDataFilePath in targetLxdFileStructure.DataFilePathList)
            } // foreach (var sourceLxdName in sourceLxdFileStructures.Keys)
            
            return false;
        }

        /// <summary>
        /// Files count as equal when their CRC checksums match. Sizes and bytes are not compared,
        /// so two different files with the same CRC are treated as identical.
        /// </summary>
        private static bool FileDiffers(string sourceFile, string targetFile)
        {
            uint sourceCrc = Checksum.GetCRCChecksum(new FileInfo(sourceFile));
            uint targetCrc = Checksum.GetCRCChecksum(new FileInfo(targetFile));

            if (sourceCrc == targetCrc)
                return false;

            return true;
        }
        /// <summary>
        /// Two-pass dictionary comparison. The first pass finds keys missing from the target or
        /// values that differ, using case-sensitive ordinal string equality. The second finds keys
        /// present only in the target. Example: {a=1} against {a=1, b=2} passes the first loop and
        /// returns true in the second.
        /// </summary>
        private static bool PropertyBagDiffers(System.Collections.Generic.IDictionary<string, string> sourcePropertyBag,
            System.Collections.Generic.IDictionary<string, string> targetPropertyBag)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, string> sourceEntry in sourcePropertyBag)
            {
                if (!targetPropertyBag.ContainsKey(sourceEntry.Key))
                    return true;
                
                if (!sourceEntry.Value.Equals(targetPropertyBag[sourceEntry.Key]))
                    return true;
            }

            foreach (System.Collections.Generic.KeyValuePair<string, string> targetEntry in targetPropertyBag)
            {
                if (!sourcePropertyBag.ContainsKey(targetEntry.Key))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Same two-pass logic as PropertyBagDiffers, applied to the signature maps.
        /// </summary>
        private static bool SignaturesDiffers(System.Collections.Generic.IDictionary<string, string> sourceSignatures,
            System.Collections.Generic.IDictionary<string, string> targetSignatures)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, string> sourceEntry in sourceSignatures)
            {
                if (!targetSignatures.ContainsKey(sourceEntry.Key))
                    return true;
                if (!sourceEntry.Value.Equals(targetSignatures[sourceEntry.Key]))
                    return true;
            }

            foreach (System.Collections.Generic.KeyValuePair<string, string> targetEntry in targetSignatures)
            {
                if (!sourceSignatures.ContainsKey(targetEntry.Key))
                    return true;
            }

            return false;
        }

        #endregion


        #region CompareAndUpdate LXD (from 2.0.1.0)

        
        /// <summary>
        /// Compares a source LXD file structure with the LXD file structure in a target directory and optionally updates the target LXD file structure
        /// </summary>
        /// <param name="sourceFileStructure">Source LXD file structure</param>
        /// <param name="targetDirectory">Directory of LXD file structure that is compared with the source LXD file structure and (optionally) updated from source</param>
        /// <returns>Returns null if nothing has changed. Returns target file structure otherwise</returns>
        public static LXDFileStructure CompareAndUpdateLXDFileStructure(LXDFileStructure sourceFileStructure, string targetDirectory,
            LXDServiceProvider.LXDCompareMode compareMode, LXDServiceProvider.LXDUpdateMode updateMode, XmlSchema lxdSchema, LxdValidationOptions lxdValidationOptions)
        {
            // The target directory must already exist. Only the per-culture and data
            // subdirectories below it may be created later.
            if (sourceFileStructure == null)
                throw new ArgumentNullException(nameof(sourceFileStructure));
            if (string.IsNullOrEmpty(targetDirectory))
                throw new ArgumentException(@"Invalid targetDirectory", nameof(targetDirectory));
            if (!Directory.Exists(targetDirectory))
                throw new ApplicationException("Target directory not found:\n" + targetDirectory);

            // Only the count of this collection is used: any entry makes the method return the
            // target structure instead of null.
            StringCollection changedFiles = new StringCollection();
            // The target main document keeps the source's file name, placed directly in the target
            // directory.
            string mainDocumentPath = Path.Combine(targetDirectory, sourceFileStructure.MainDocumentName);
            LXDFileStructure targetFileStructure = new LXDFileStructure(mainDocumentPath);

            if (LXDServiceProvider.CompareAndUpdateLXDFile(new FileInfo(sourceFileStructure.MainDocumentPath), new FileInfo(mainDocumentPath), compareMode, updateMode, lxdSchema, lxdValidationOptions))
                changedFiles.Add(mainDocumentPath);
                
            foreach (var sourceLocalization in sourceFileStructure.StringTablePathList)
            {
                // Each localization goes into a subdirectory named after its culture. For example,
                // main document Pump.lxd with culture de-DE maps to
                // targetDirectory/de-DE/Pump.de-DE.lxd.
                string currentLocDirectory = Path.Combine(targetDirectory, sourceLocalization.Key.ToString());
                string localizationFileName =
                    $"{sourceFileStructure.MainDocumentNameWithoutExtension}.{sourceLocalization.Key}.lxd";
                string localizationTargetPath = Path.Combine(currentLocDirectory, localizationFileName);

                // Every expected path is recorded whether or not the file changed. Target files
                // with no counterpart in the source are never examined or removed.
                targetFileStructure.StringTablePathList.Add(sourceLocalization.Key, localizationTargetPath);

                // Whether the file is only compared or also written is decided inside
                // LXDServiceProvider by compareMode and updateMode; a true result counts it as
                // changed.
                if(LXDServiceProvider.CompareAndUpdateLXDFile(new FileInfo(sourceLocalization.Value), new FileInfo(localizationTargetPath), compareMode, updateMode, lxdSchema, lxdValidationOptions))
                    changedFiles.Add(localizationTargetPath);
            }

            foreach (var sourceLocalization in sourceFileStructure.SimpleTxtStringTablePathList)
            {
                string currentLocDirectory = Path.Combine(targetDirectory, sourceLocalization.Key.ToString());
                // Same layout as the plain string tables, with a ".SimpleTxt.lxd" suffix, for
                // example de-DE/Pump.de-DE.SimpleTxt.lxd.
                string localizationFileName = $"{sourceFileStructure.MainDocumentNameWithoutExtension}.{sourceLocalization.Key}.SimpleTxt.lxd";
                string localizationTargetPath = Path.Combine(currentLocDirectory, localizationFileName);

                targetFileStructure.SimpleTxtStringTablePathList.Add(sourceLocalization.Key, localizationTargetPath);
                if (LXDServiceProvider.CompareAndUpdateLXDFile(new FileInfo(sourceLocalization.Value), new FileInfo(localizationTargetPath), compareMode, updateMode, lxdSchema, lxdValidationOptions))
                    changedFiles.Add(localizationTargetPath);
            }

            foreach (var sourceLocalization in sourceFileStructure.ShortTxtStringTablePathList)
            {
                string currentLocDirectory = Path.Combine(targetDirectory, sourceLocalization.Key.ToString());
                // Same layout again, with a ".ShortTxt.lxd" suffix.
                string localizationFileName = $"{sourceFileStructure.MainDocumentNameWithoutExtension}.{sourceLocalization.Key}.ShortTxt.lxd";
                string localizationTargetPath = Path.Combine(currentLocDirectory, localizationFileName);

                targetFileStructure.ShortTxtStringTablePathList.Add(sourceLocalization.Key, localizationTargetPath);
                if (LXDServiceProvider.CompareAndUpdateLXDFile(new FileInfo(sourceLocalization.Value), new FileInfo(localizationTargetPath), compareMode, updateMode, lxdSchema, lxdValidationOptions))
                    changedFiles.Add(localizationTargetPath);
            }

            foreach (string sourceDataFilePath in sourceFileStructure.DataFilePathList)
            {
                // Data files share one directory named after the main document without its
                // extension, for example targetDirectory/Pump/img.png.
                string currentDataDirectory = Path.Combine(targetDirectory, sourceFileStructure.MainDocumentNameWithoutExtension); ;
                string dataFileName = Path.GetFileName(sourceDataFilePath);

                // Entries with no file name part, such as a path that ends in a separator, are
                // skipped and left out of the target structure.
                if (string.IsNullOrEmpty(dataFileName))
                    continue;

                string dataTargetPath = Path.Combine(currentDataDirectory, dataFileName);

                targetFileStructure.DataFilePathList.Add(dataTargetPath);

                // Data files ignore compareMode and updateMode: the helper always copies a missing
                // or differing file.
                if(CompareAndUpdateSingleDataFile(new FileInfo(sourceDataFilePath), currentDataDirectory, dataTargetPath))
                    changedFiles.Add(dataTargetPath);
            }

            // Null means no file reported a change; otherwise the caller receives paths for every
            // source file, changed or not.
            if (changedFiles.Count == 0)
                return null;

            return targetFileStructure;
        }




        /// <summary>
        /// Compares a source LXD file structure with the LXD file structure in a target directory and optionally updates the target LXD file structure
        /// </summary>
        /// <param name="sourceFileStructure">Source LXD file structure</param>
        /// <param name="targetDirectory">Directory of LXD file structure that is compared with the soure LXD file structure and (optionally) updated from source</param>
        /// <returns>Returns null if nothing has changed. Returns target file structure otherwise</returns>
        public static LXDFileStructure CompareAndUpdateLXDFileStructure(LXDFileStructure sourceFileStructure, string targetDirectory,
            LXDServiceProvider.LXDCompareMode compareMode, LXDServiceProvider.LXDUpdateMode updateMode, XmlSchema lxdSchema)
        {
            // This overload enables both validation options and delegates to the full overload.
            LxdValidationOptions lxdValidationOptions = new LxdValidationOptions() 
            {
                BeyondSchemaValidation = true,
                CheckStringPool = true
            };
            return CompareAndUpdateLXDFileStructure(sourceFileStructure, targetDirectory, compareMode, updateMode, lxdSchema, lxdValidationOptions);
        }






        /// <summary>
        /// Creates the target directory when needed and copies the source when the target file is
        /// missing or its CRC differs. It returns true whenever a copy happened and false when the
        /// checksums match.
        /// </summary>
        private static bool CompareAndUpdateSingleDataFile(FileInfo sourceDataFile, string targetDirectory, string targetDataFilePath)
        {
            // A missing source throws rather than counting as a difference.
            if (!sourceDataFile.Exists)
                throw new ApplicationException("File not found:\n" + sourceDataFile.FullName);
            if(!Directory.Exists(targetDirectory))
                Directory.CreateDirectory(targetDirectory);
            if (!File.Exists(targetDataFilePath))
            {
                sourceDataFile.CopyTo(targetDataFilePath, true);
                return true;
            }

            uint sourceDataFileChecksum = Checksum.GetCRCChecksum(sourceDataFile);
            FileInfo targetDataFile = new FileInfo(targetDataFilePath);
            uint targetDataFileChecksum = Checksum.GetCRCChecksum(targetDataFile);
            if (sourceDataFileChecksum == targetDataFileChecksum)
                return false;

            sourceDataFile.CopyTo(targetDataFilePath, true);

            return true;
        }

        #endregion


        #region Read LDP Signature KeyInfo From Xml (from 2.0.1.0)
        
        /// <summary>
        /// Reads the Signature KeyInfo from Xml file that was written with Lanrovel.Engineering.Ldp version 1.2.0.0 or newer
        /// </summary>
        /// <param name="signatureKeyFilePath"></param>
        /// <param name="keyId"></param>
        /// <param name="rsaParameters"></param>
        public static void ReadLdpSignatureKeyInfoFromXml(string signatureKeyFilePath, out string keyId, out RSAParameters rsaParameters)
        {
            // The out parameters start empty, so a key file without an Id attribute leaves keyId
            // null.
            keyId = null;
            rsaParameters = new RSAParameters();

            // The message appends the argument itself, which at this point is null or empty.
            if (string.IsNullOrEmpty(signatureKeyFilePath))
                throw new ApplicationException("Missing or invalid argument: " + signatureKeyFilePath);

            if (!File.Exists(signatureKeyFilePath))
                throw new ApplicationException("File not found: " + signatureKeyFilePath);

            RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider();

            var signatureKeyFile = new StreamReader(signatureKeyFilePath, Encoding.UTF8);

            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            // With no resolver, DTDs and external entities referenced by the file are not fetched
            // while loading.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(signatureKeyFile);
            // The reader is closed right after loading, before the root element is inspected.
            signatureKeyFile.Close();

            if (xmlDocument.DocumentElement == null)
                throw new ApplicationException("Missing document element!");

            // Two layouts are accepted, matched by case-sensitive element name. One is a
            // SignatureKey root whose inner XML is the RSA key, with an optional Id attribute. The
            // other is a bare RSAKeyValue root. Any other root throws.
            if (xmlDocument.DocumentElement.Name.Equals("SignatureKey"))
            {
                var xmlRsaKeyInfoString = xmlDocument.DocumentElement.InnerXml;
                rsaCryptoServiceProvider.FromXmlString(xmlRsaKeyInfoString);

                if (xmlDocument.DocumentElement.HasAttribute("Id"))
                    keyId = xmlDocument.DocumentElement.GetAttribute("Id");
            }
            else if (xmlDocument.DocumentElement.Name.Equals("RSAKeyValue"))
            {
                // For the bare layout, the whole file is reread as text and passed to
                // FromXmlString unchanged.
                signatureKeyFile = new StreamReader(signatureKeyFilePath, Encoding.UTF8);
                var xmlRsaKeyContent = signatureKeyFile.ReadToEnd();
                rsaCryptoServiceProvider.FromXmlString(xmlRsaKeyContent);
                signatureKeyFile.Close();
            }
            else
            {
                throw new ApplicationException("Unexpected format of signature key file!");
            }

            // ExportParameters(true) includes the private parameters, so a key file holding only a
            // public key makes this call throw a CryptographicException.
            rsaParameters = rsaCryptoServiceProvider.ExportParameters(true);
        }

        #endregion
    }
}
