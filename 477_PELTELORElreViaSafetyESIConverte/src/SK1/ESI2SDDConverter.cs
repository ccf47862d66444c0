/*
 * Converts one module of an EtherCAT ESI XML file into a safety device description (SDD) file and
 * a companion .crc file. GenerateDevice checks its arguments and reads the whole ESI file into
 * memory. On the first call for a file path, it scans the raw bytes for Module elements and caches
 * each parsed module with the byte range of its body, in a static dictionary keyed by file path
 * and then by module ident. The requested module's bytes must hash to the Crc32 value stored in
 * that module; if the raw bytes fail, a copy with one extra tab of indentation is tried. The
 * safety XML is then built twice, the two CRCs are compared, and the XML and its CRC are written;
 * on any exception both output files are deleted and the exception is rethrown.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorEthercat.ExternalConverter;
using PELTELOR.ElreVia.SafetyESIConverter.SK1.CodingRules;
using PELTELOR.ElreVia.SafetyESIConverter.SK1.EtherCATModule;
using PELTELOR.ElreVia.SafetyUtilities.SK1.Checksums;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyESIConverter.SK1
{
    /// <summary>
    /// Implements the external converter interface. GenerateDevice replaces _exFactory at the start
    /// of each call, and the private helpers report their errors through it, so those errors name
    /// the latest call's file, device and module.
    /// </summary>
    [TypeGuid("{C018D36B-1AEF-4dd9-9236-036240A5DA4B}")]
    [ConditionalActivateMessages("AP.Safety")]
    public class ESI2SDDConverter : IExternalConverter3
    {
        #region Private fields

        /// <summary>
        /// Created at the start of each GenerateDevice call from that call's arguments. Every
        /// assertion and argument exception in this class goes through it, so it must be set before
        /// any helper runs.
        /// </summary>
        private ExceptionFactory _exFactory;

        #endregion

        #region Private constants

        /// <summary>
        /// Sentinel for an unset byte position; real buffer indices are never negative.
        /// </summary>
        private const int INITVALUE_VOID = -1;
        /// <summary>
        /// Appended to the SDD path to name the file that holds the 4-byte CRC of the SDD XML.
        /// </summary>
        private const string CRCSUFFIX = ".crc";

        #endregion

        #region IExternalConverter3 Members

        /// <exception cref="ESI2SDDAppException">
        /// Is thrown in case no XML input file is provided or the module with the provided module identity is not found in the XML input file
        /// </exception>
        /// <exception cref="ESI2SDDArgException">
        /// Is thrown in case invalid or no argument is provided  
        /// </exception>
        public void GenerateDevice(string stNativeDesc, string stDeviceName, string stSDDFile, string stModuleIdent, out byte[] byParamData)
        {
            // Built before validation because the ExceptionFactory constructor throws for null
            // inputs, and CreateArgEx below depends on it. Empty strings pass the constructor and
            // are rejected by the checks that follow.
            _exFactory = new ExceptionFactory(stNativeDesc, stDeviceName, stModuleIdent);
            // A file name only needs to be non-empty and accepted by FileInfo; the ESI file's
            // existence is first tested when it is opened.
            if (!CheckValidFileName(stNativeDesc))
            {
                throw CreateArgEx("stNativeDesc");
            }
            if (String.IsNullOrEmpty(stDeviceName))
            {
                throw CreateArgEx("stDeviceName");
            }
            if (!CheckValidFileName(stSDDFile))
            {
                throw CreateArgEx("stSDDFile");
            }
            if (String.IsNullOrEmpty(stModuleIdent))
            {
                throw CreateArgEx("stModuleIdent");
            }
            // Any exception from here on, including a failed Assert, ends in the catch block,
            // which removes partial output files.
            try
            {
                // The whole file is kept as raw bytes because module boundaries and CRC ranges are
                // byte offsets into this content, not into parsed XML.
                FileStream esiFileStream = new FileStream(stNativeDesc, FileMode.Open, FileAccess.Read);
                Byte[] byData = new Byte[esiFileStream.Length];
                esiFileStream.Read(byData, 0, (int)esiFileStream.Length);
                esiFileStream.Close();

                // The reader is advanced once so that its Encoding is set from the document start.
                // That encoding is then used to build the search patterns and to decode each
                // module slice.
                XmlTextReader xtrMem = new XmlTextReader(new MemoryStream(byData, false));
                xtrMem.XmlResolver = null;
                xtrMem.Read();

                Int32 iCrcStart = INITVALUE_VOID;
                Int32 iCrcEnd = INITVALUE_VOID;
                EtherCATInfoDescriptionsModule safetymodule = null;

                // The outer key is the ESI path and the inner key is the module ident. A file is
                // scanned only once, until CleanUp clears the cache.
                LDictionary<string, ModuleData> dictModuleData;
                if (!_dictModuleData.TryGetValue(stNativeDesc, out dictModuleData))
                {
                    // The per-file dictionary is registered before scanning, so the file stays
                    // cached even when no module matches stModuleIdent.
                    LDictionary<string, ModuleData> dictDeviceModuleData = new LDictionary<string, ModuleData>();
                    _dictModuleData.Add(stNativeDesc, dictDeviceModuleData);

                    Byte[] byModuleStart = xtrMem.Encoding.GetBytes("<Module ");
                    Byte[] byModuleEnd = xtrMem.Encoding.GetBytes("</Module>");
                    Int32 iStartPos = INITVALUE_VOID;
                    // A linear byte scan pairs each "<Module " with the next "</Module>".
                    // iStartPos is reset after each pair so the next start tag can be found.
                    for (Int32 i = 0; i < byData.Length; i++)
                    {
                        if (iStartPos == INITVALUE_VOID && IsMatch(byData, i, byModuleStart))
                        {
                            iStartPos = i;
                        }
                        else if (iStartPos != INITVALUE_VOID && IsMatch(byData, i, byModuleEnd))
                        {
                            // The slice runs from the start tag through the end tag. Example:
                            // "<Module " at 100 and "</Module>" (9 bytes) at 500 gives (500+9)-100
                            // = 409 bytes, covering bytes 100 to 508.
                            XmlTextReader xtrModule = new XmlTextReader(
                                    new StreamReader(
                                    new MemoryStream(byData, iStartPos, (i + byModuleEnd.Length) - iStartPos), xtrMem.Encoding));
                            xtrModule.XmlResolver = null;
                            XmlDocument xmlModule = new XmlDocument();
                            xmlModule.Load(xtrModule);

                            EtherCATInfoDescriptionsModule tempModule = new EtherCATInfoDescriptionsModule(xmlModule, _exFactory);
                            // Advances to the '>' that ends the Module start tag, so the CRC range
                            // begins with the element's first content byte. The assert stops the
                            // loop at the end of the buffer.
                            while (byData[iStartPos] != '>')
                            {
                                iStartPos++;
                                _exFactory.Assert(iStartPos < byData.Length, ErrorID.ESICrcError, ErrorDetail.None);
                            }
                            // Both ends are inclusive: CrcStart is the byte after '>' and CrcEnd
                            // is the last byte of "</Module>". Continuing the example, a start tag
                            // ending at 130 gives the range 131 to 508.
                            ModuleData newModule = new ModuleData(tempModule, iStartPos + 1, (i + byModuleEnd.Length) - 1);

                            // Every module found is cached, not only the requested one, so later
                            // calls for other idents in the same file skip the scan. The key is
                            // null when the module has no Type.
                            dictDeviceModuleData.Add(tempModule?.Type?.ModuleIdent, newModule);
                            if (tempModule?.Type?.ModuleIdent == stModuleIdent)
                            {
                                iCrcStart = iStartPos + 1;
                                iCrcEnd = (i + byModuleEnd.Length) - 1;
                                safetymodule = tempModule;
                            }
                            else
                            {
                                TestHelper.DoNothingButRespectCodingRules();
                            }
                            iStartPos = INITVALUE_VOID;
                        }
                    }
                }
                else
                {
                    // On the cached path the stored offsets are applied to the bytes read in this
                    // call.
                    ModuleData moduleData;
                    if (dictModuleData.TryGetValue(stModuleIdent, out moduleData))
                    {
                        safetymodule = moduleData.Safetymodule;
                        iCrcStart = moduleData.CrcStart;
                        iCrcEnd = moduleData.CrcEnd;
                    }
                    else
                    {
                        TestHelper.DoNothingButRespectCodingRules();
                    }
                }

                // The module's Crc32 text is the expected hash. It is null when no module matched,
                // and the assert below reports that case as NoSafetyModule.
                string strMessage = safetymodule?.Crc32;
                UInt64 ulCrcModule;

                // Acquire the CRC of current module, including a wrong XML-Version
                _exFactory.Assert(safetymodule != null, ErrorID.ESIXmlError, ErrorDetail.NoSafetyModule);
                // The parse result is not checked here; the assert below parses again and requires
                // both a successful parse and a matching CRC.
                SDDBuilder.GetHexValueULong(strMessage, out ulCrcModule);
                // Returns either the raw body bytes or a re-indented copy, whichever hashes to
                // ulCrcModule. If neither does, the raw bytes come back and the assert below
                // fails.
                Byte[] byData2Hash = GetModuleData(ulCrcModule, byData, iCrcStart, iCrcEnd);
                SafetyCrcCalculator safetyCrc = new SafetyCrcCalculator();
                Crc32 crc32 = new Crc32();

                // Recomputed over the bytes GetModuleData returned, so the assert confirms that
                // choice.
                UInt32 uiFileCRC = crc32.ComputeChecksum(byData2Hash, 0, byData2Hash.Length - 1, 0);
                _exFactory.Assert(SDDBuilder.GetHexValueULong(strMessage, out ulCrcModule) && ulCrcModule == uiFileCRC, ErrorID.ESICrcError, ErrorDetail.None);

                // The first build uses the caller's device name; its Ether32 CRC is the one
                // written to the .crc file.
                byte[] xmlData = CreateSafeXmlData(stNativeDesc, stDeviceName, stSDDFile, safetymodule, out byParamData);
                UInt32 fileCRC1 = safetyCrc.CalculateEther32Crc(0u, xmlData);
                // The module CRC is computed and checked again with a fresh Crc32 instance after
                // the XML has been built.
                crc32 = new Crc32();
                uiFileCRC = crc32.ComputeChecksum(byData2Hash, 0, byData2Hash.Length - 1, 0);
                _exFactory.Assert(SDDBuilder.GetHexValueULong(strMessage, out ulCrcModule) && ulCrcModule == uiFileCRC, ErrorID.ESICrcError, ErrorDetail.None);

                // A test hook can change the device name between the two builds, which makes the
                // comparison below fail.
                if (TestHelper.DataManipulationManager != null)
                {
                    stDeviceName = (string)TestHelper.DataManipulationManager.ManipulateIncomingObject(stDeviceName,
                        "ESIConverterDeviceName");
                }
                else
                {
                    TestHelper.DoNothingButRespectCodingRules();
                }

                // The second build uses the same inputs unless the hook changed them; it
                // overwrites byParamData.
                byte[] xmlDataRead = CreateSafeXmlData(stNativeDesc, stDeviceName, stSDDFile, safetymodule, out byParamData);
                UInt32 fileCRC2 = safetyCrc.CalculateEther32Crc(0u, xmlDataRead);
                // If the two builds' CRCs differ, XMLError is raised and no file is written.
                _exFactory.Assert(fileCRC1 == fileCRC2, ErrorID.XMLError, ErrorDetail.None);

                // Writes the first build's XML together with its CRC.
                CreateFiles(stSDDFile, xmlData, fileCRC1);
            }
            catch
            {
                // If deleting the files fails, the FileDeleteError exception from DeleteSDD
                // propagates instead of the original one.
                DeleteSDD(stSDDFile);
                throw;
            }
        }


        /// <summary>
        /// Widens the 32-bit checksum to UInt64 so it compares directly with the parsed hex value.
        /// </summary>
        private UInt64 CalcCrc(Byte[] byData)
        {
            Crc32 crc32 = new Crc32();
            return crc32.ComputeChecksum(byData, 0, byData.Length - 1, 0);
        }

        /// <summary>
        /// Adds nIdent tabs before the first tab after each line break. Example with nIdent 1:
        /// "\r\n\t&lt;A/&gt;" becomes "\r\n\t\t&lt;A/&gt;", one byte longer. Only a tab clears bLf,
        /// so if a line does not start with a tab, a later tab on that line still receives the
        /// extra indentation.
        /// </summary>
        private Byte[] GetIndentedModuleData(Byte[] byData, Int32 nIdent)
        {
            Int32 iPos = 0;
            Byte[] byReturn = new Byte[byData.Length];
            Boolean bLf = false;
            for (Int32 i = 0; i < byData.Length; i++)
            {
                if (byData[i] == 0xA || byData[i] == 0xD)
                {
                    bLf = true;
                }
                else
                {
                    TestHelper.DoNothingButRespectCodingRules();
                }
                if (byData[i] == 9 & bLf)
                {
                    bLf = false;
                    // The array grows by nIdent for each insertion, so its final length equals the
                    // number of bytes written and no trimming is needed.
                    Array.Resize(ref byReturn, byReturn.Length + nIdent);
                    for (Int32 j = 0; j < nIdent; j++)
                    {
                        byReturn[iPos++] = 9;
                    }
                }
                else
                {
                    TestHelper.DoNothingButRespectCodingRules();
                }
                byReturn[iPos++] = byData[i];
            }
            return byReturn;
        }

        /// <summary>
        /// Copies the inclusive range iCrcStart..iCrcEnd (131..508 gives 378 bytes) and hashes it.
        /// On a mismatch it hashes a copy indented by one extra tab per line and returns that copy
        /// only if it matches; otherwise it returns the raw copy and leaves the caller's assert to
        /// report the error.
        /// </summary>
        private Byte[] GetModuleData(UInt64 ulDemandCrc, Byte[] byData, Int32 iCrcStart, Int32 iCrcEnd)
        {
            Byte[] byData2Hash = new Byte[(iCrcEnd - iCrcStart) + 1];
            Buffer.BlockCopy(byData, iCrcStart, byData2Hash, 0, iCrcEnd - iCrcStart + 1);

            UInt64 ulCrc = CalcCrc(byData2Hash);

            if (ulDemandCrc != ulCrc)
            {
                Byte[] byDataScript = GetIndentedModuleData(byData2Hash, 1);
                ulCrc = CalcCrc(byDataScript);
                if (ulDemandCrc == ulCrc)
                {
                    return byDataScript;
                }
                TestHelper.DoNothingButRespectCodingRules();
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            return byData2Hash;
        }

        /// <summary>
        /// Indicating errors on the child elements indexed crcs in the ESI file
        /// </summary>
        /// <returns>Always false</returns>
        public Boolean HasCrcError
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Always empty, matching HasCrcError, which never reports an error.
        /// </summary>
        public String ErrorMessage { get { return String.Empty; } }

        #endregion
        /// <summary>
        /// Writes the XML, then the CRC into stSDDFile + ".crc" as four little-endian bytes via
        /// BinaryWriter; existing files are overwritten. Any I/O exception becomes a
        /// FileCreateError assertion, and the caller's catch then deletes both files.
        /// </summary>
        private void CreateFiles(string stSDDFile, byte[] xmlData, uint fileCRC)
        {
            Boolean bSuccess = true;
            try
            {
                using (FileStream xmlFile = new FileStream(stSDDFile, FileMode.Create, FileAccess.Write))
                {
                    xmlFile.Write(xmlData, 0, xmlData.Length);
                    xmlFile.Flush();
                    xmlFile.Close();
                }
                using (FileStream crcFile = new FileStream(stSDDFile + CRCSUFFIX, FileMode.Create, FileAccess.Write))
                {
                    using (BinaryWriter bwMem = new BinaryWriter(crcFile))
                    {
                        bwMem.Write(fileCRC);
                        bwMem.Flush();
                        bwMem.Close();
                    }
                }
            }
            catch
            {
                bSuccess = false;
            }
            _exFactory.Assert(bSuccess, ErrorID.FileCreateError, ErrorDetail.None);
        }

        /// <summary>
        /// The input info records the ESI file name without its directory, the device name and the
        /// module's Crc32. The creator info records this assembly's name and version, so the output
        /// bytes change when the assembly version changes.
        /// </summary>
        internal Byte[] CreateSafeXmlData(String stNativeDesc, String stDeviceName, String stSDDFile, EtherCATInfoDescriptionsModule safetymodule, out Byte[] byParamData)
        {
            String strInputInfo = $"{Path.GetFileName(stNativeDesc)}, {stDeviceName}, {safetymodule.Crc32}";
            string strCreatorInfo = GetCreatorInfo();

            SDDBuilder sddb = new SDDBuilder(_exFactory);
            safety_device_facet safetyfacet = sddb.CreateSafeXML(stDeviceName, Path.GetFileName(stSDDFile), strInputInfo, strCreatorInfo, safetymodule, out byParamData);

            return CreateXmlData(safetyfacet);
        }

        /// <summary>
        /// Serializes the facet into memory with XmlSerializer; the returned bytes are exactly what
        /// is hashed and written.
        /// </summary>
        internal Byte[] CreateXmlData(safety_device_facet safetyFacet)
        {
            MemoryStream memStreamXml = new MemoryStream();
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(safety_device_facet));
            xmlSerializer.Serialize(memStreamXml, safetyFacet);
            return memStreamXml.ToArray();
        }

        /// <summary>
        /// Produces text of the form "&lt;assembly name&gt;, V&lt;major.minor.build.revision&gt;"
        /// for the assembly that contains this type.
        /// </summary>
        private String GetCreatorInfo()
        {
            System.Reflection.AssemblyName myAssemblyName = System.Reflection.Assembly.GetAssembly(this.GetType()).GetName();
            return $"{myAssemblyName.Name}, V{myAssemblyName.Version}";
        }

        /// <summary>
        /// Tries to delete both files: the .crc deletion runs in finally even if the first deletion
        /// throws. A missing file is not an error, and any failure is reported once, afterwards, as
        /// FileDeleteError.
        /// </summary>
        private void DeleteSDD(String stSDDFile)
        {
            Boolean bSuccess = true;
            try
            {
                if (File.Exists(stSDDFile))
                {
                    File.Delete(stSDDFile);
                }
                else
                {
                    TestHelper.DoNothingButRespectCodingRules();
                }
            }
            catch (Exception)
            {
                bSuccess = false;
            }
            finally
            {
                try
                {
                    if (File.Exists(stSDDFile + CRCSUFFIX))
                    {
                        File.Delete(stSDDFile + CRCSUFFIX);
                    }
                    else
                    {
                        TestHelper.DoNothingButRespectCodingRules();
                    }
                }
                catch (Exception)
                {
                    bSuccess = false;
                }
            }
            _exFactory.Assert(bSuccess, ErrorID.FileDeleteError, ErrorDetail.None);
        }

        /// <summary>
        /// Returns false for null or empty names or when FileInfo rejects the path; it does not
        /// check that the file exists.
        /// </summary>
        private bool CheckValidFileName(String filename)
        {
            Boolean bSuccess;
            if (!string.IsNullOrEmpty(filename))
            {
                try
                {
                    FileInfo fileinfo = new FileInfo(filename);
                    bSuccess = true;
                }
                catch (Exception)
                {
                    bSuccess = false;
                }
            }
            else
            {
                return false;
            }
            return bSuccess;
        }

        internal ESI2SDDArgException CreateArgEx(string paramName)
        {
            return _exFactory.CreateArgEx(paramName);
        }

        /// <summary>
        /// Compares bySearch with byData byte by byte from iStartPosition. The length check
        /// prevents reading past the end: a 9-byte pattern at position Length-5 returns false
        /// before any comparison.
        /// </summary>
        internal Boolean IsMatch(Byte[] byData, int iStartPosition, Byte[] bySearch)
        {
            if (bySearch.Length > byData.Length - iStartPosition)
            {
                return false;
            }
            for (int i = 0; i < bySearch.Length; i++)
            {
                if (byData[iStartPosition + i] != bySearch[i])
                {
                    return false;
                }
                else
                {
                    TestHelper.DoNothingButRespectCodingRules();
                }
            }
            return true;
        }

        #region IExternalConverter2 Members

        /// <summary>
        /// Clears the static cache shared by all converter instances, so the next GenerateDevice
        /// call rescans each file.
        /// </summary>
        public void CleanUp()
        {
            _dictModuleData.Clear();
        }

        #endregion

        /// <summary>
        /// Static, so cached modules and offsets persist across instances and calls until CleanUp.
        /// </summary>
        private static LDictionary<string, LDictionary<string, ModuleData>> _dictModuleData = new LDictionary<string, LDictionary<string, ModuleData>>();
    }

    /// <summary>
    /// Holds a parsed module and the inclusive byte range of its content within the ESI file; that
    /// range is the CRC input.
    /// </summary>
    internal class ModuleData
    {
        internal ModuleData(EtherCATInfoDescriptionsModule safetymodule, int iCrcStart, int iCrcEnd)
        {
            Safetymodule = safetymodule;
            CrcStart = iCrcStart;
            CrcEnd = iCrcEnd;
        }

        internal EtherCATInfoDescriptionsModule Safetymodule { get; }
        internal int CrcStart { get; }
        internal int CrcEnd { get; }
    }
}
