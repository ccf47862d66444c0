/*
 * Turns caller-supplied I/O channel descriptions into a serialized safety device description XML
 * file, plus a companion file holding the XML's 32-bit CRC, and returns an MD5 hex string over the
 * validated configuration. For safety submodules, F-parameter descriptions are included as well.
 * Callers fill FParamRecordData, IoData and the language texts, then call GenerateDevice.
 * GenerateDevice creates a per-instance temp directory on first use, snapshots the inputs,
 * validates them, serializes the XML and writes both files. The temp directory is kept across
 * calls until CleanUp or a failing GenerateDevice deletes it. The constructor flag selects either
 * the safe path (F-parameters, CRC checks, double serialization) or the plain I/O-only path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.SafetyUtilities.SK1.Checksums;

namespace _3S.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    class GSDMLConverter : ISafeSubmoduleConverter3
    {
        /// <summary>
        /// Directory that holds every file this instance generates; it is null or empty until the
        /// first GenerateDevice call, and again after DeleteTempDirectory.
        /// </summary>
        private string _tempPath;

        /// <summary>
        /// Set once in the constructor; it makes CreateSDD use ValidateSafe and CreateSafeXmlData
        /// instead of the I/O-only path.
        /// </summary>
        private readonly bool _safe;
        /// <summary>
        /// This object and the one below are handed out to the caller for filling; CreateSDD never
        /// uses them directly but copies them into internal snapshots first.
        /// </summary>
        private readonly FParameterRecordData _fParameterRecordData = new FParameterRecordData();
        private readonly IOData _ioData = new IOData();
        private bool _bWdTime2Supported = true;

        /// <summary>
        /// Texts keyed first by language key, then by text ID; filled through AddLangResource and
        /// read by GetDefaultText.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> _langRes = new Dictionary<string, Dictionary<string, string>>();

        internal GSDMLConverter(bool safe)
        {
            this._safe = safe;
        }

        private string GetTempDirectory()
        {
            // A fresh GUID name gives each instance a directory that no other converter instance
            // shares.
            string directory = Guid.NewGuid().ToString();
            string path = LongPath.Combine(global::System.IO.Path.GetTempPath(), directory);
            LongPathDirectory.CreateDirectory(path, true, false);
            return path;
        }

        /// <summary>
        /// Replaces each character reserved in file names, and '%' itself, with '%' plus its
        /// two-digit uppercase hex code, so distinct IDs stay distinct. For example, "a:b%" becomes
        /// "a%3Ab%25". All other characters are copied unchanged.
        /// </summary>
        private string EscapeFileName(string filename)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in filename)
            {
                if ("<>?:|\\/*\"%".Contains(ch.ToString()))
                    sb.AppendFormat("%{0:X2}", (int)ch);
                else 
                    sb.Append(ch.ToString());
            }

            return sb.ToString();
        }

        public IFParameterRecordData FParamRecordData
        {
            get { return _fParameterRecordData; }
        }

        public IIoData IoData
        {
            get { return _ioData; }
        }

        public bool WdTime2Supported
        {
            get { return _bWdTime2Supported; }
            private set { _bWdTime2Supported = value; }
        }

        public bool CalcV26FParCRC { get; set; }

        /// <summary>
        /// Registers one text for one language. Any null argument throws an argument exception, as
        /// does a text ID already present for that language, so texts are never overwritten. The
        /// first text for a language creates that language's dictionary.
        /// </summary>
        public void AddLangResource(string langKey, string textID, string txt)
        {
            if (langKey == null)
                throw this.CreateArgEx();
            if (textID == null)
                throw this.CreateArgEx();
            if (txt == null)
                throw this.CreateArgEx();

            Dictionary<string, string> dict;
            if (!_langRes.TryGetValue(langKey, out dict))
            {
                dict = new Dictionary<string, string>();
                _langRes[langKey] = dict;
            }
            else
                TestHelper.DoNothingButRespectCodingRules();
            if (dict.ContainsKey(textID))
                throw this.CreateArgEx();
            dict[textID] = txt;
        }

        /// <summary>
        /// Looks only in the "en-en" table. Returns an empty string, never null, when that language
        /// has no texts, textID is null, or no entry exists.
        /// </summary>
        internal string GetDefaultText(string textID)
        {
            Dictionary<string, string> dict;
            if (!_langRes.TryGetValue("en-en", out dict) || dict == null)
                return string.Empty;

            string txt = null;
            return (textID != null && dict.TryGetValue(textID, out txt) && txt != null) ? txt : string.Empty;
        }

        /// <summary>
        /// Keys of the fileRefs map built by GenerateDevice; the description and mapping keys both
        /// point at the same SDD file and the same CRC file.
        /// </summary>
        private static readonly string FILEID_SAFETYDESCRIPTION = "SafetyDescription";
        private static readonly string FILEID_SAFETYDESCRIPTION_CRC = "SafetyDescriptionCRC";
        private static readonly string FILEID_SAFETYMAPPING = "SafetyMapping";
        private static readonly string FILEID_SAFETYMAPPING_CRC = "SafetyMappingCRC";
        private static readonly string EXT_SDDXML = "sdd.xml";
        private static readonly string EXT_CRC = "crc";

        /// <summary>
        /// Checks the arguments, builds the output names, writes the files through CreateSDD and
        /// returns the hash it produces. nativeDesc must be a bare file name with no directory
        /// part, and deviceName and submoduleID must be non-empty. For nativeDesc "dev.xml" and
        /// submoduleID "x:1", the files are "dev.x%3A1.sdd.xml" and "dev.x%3A1.sdd.xml.crc" in the
        /// temp directory.
        /// </summary>
        public string GenerateDevice(string nativeDesc, string deviceName, string submoduleID, out Dictionary<string, string> fileRefs)
        {
            try
            {
                if (!this.CheckValidFileName(nativeDesc) || LongPath.GetFileName(nativeDesc) != nativeDesc)
                {
                    throw this.CreateArgEx();
                }

                if (string.IsNullOrEmpty(deviceName))
                {
                    throw this.CreateArgEx();
                }

                // The temp directory is created once and reused by later calls, so the files of
                // several submodules sit side by side until CleanUp.
                if (string.IsNullOrEmpty(_tempPath))
                {
                    try
                    {
                        _tempPath = GetTempDirectory();
                    }
                    catch
                    {
                        throw this.CreateAppEx(ErrorID.FileCreateError);
                    }
                }
                else
                {
                    TestHelper.DoNothingButRespectCodingRules();
                }

                string sddPath = LongPath.Combine(_tempPath, global::System.IO.Path.GetFileNameWithoutExtension(nativeDesc)) + ".";
                // This check runs after the temp directory exists, so an empty submodule ID still
                // reaches the cleanup in the catch block below.
                if (!string.IsNullOrEmpty(submoduleID))
                    sddPath = sddPath + EscapeFileName(submoduleID) + ".";
                else
                    throw this.CreateArgEx();

                sddPath += EXT_SDDXML;

                string sddCrcPath = sddPath + "." + EXT_CRC;

                string fileHash = CreateSDD(nativeDesc, submoduleID, deviceName, sddPath);

                fileRefs = new Dictionary<string, string>();
                fileRefs.Add(FILEID_SAFETYDESCRIPTION, sddPath);
                fileRefs.Add(FILEID_SAFETYDESCRIPTION_CRC, sddCrcPath);
                fileRefs.Add(FILEID_SAFETYMAPPING, sddPath);
                fileRefs.Add(FILEID_SAFETYMAPPING_CRC, sddCrcPath);

                return fileHash;
            }
            catch
            {
                try
                {
                    if (TestHelper.DataManipulationManager != null)
                        TestHelper.DataManipulationManager.ManipulateIncomingObject(this, "GSDMLConverterUnprotectFiles");
                    else
                        TestHelper.DoNothingButRespectCodingRules();
                    DeleteTempDirectory();
                }
                catch (Exception)
                {
                    throw this.CreateAppEx(ErrorID.FileDeleteError);
                }
                throw;
            }
        }

        /// <summary>
        /// On the safe path, it snapshots the F-parameters and I/O data, validates them, serializes
        /// them and computes the CRC. It then validates the unchanged snapshots again and returns
        /// that second hash. It serializes a second time and writes the files only if both CRCs
        /// match; otherwise it throws XMLError. On the plain path, it validates and serializes the
        /// I/O data once, then writes the files.
        /// </summary>
        private string CreateSDD(string nativeDesc, string submoduleID, string deviceName, string sddPath)
        {
            SafetyCrcCalculator crcCalculator = new SafetyCrcCalculator();
            string sddFileName = LongPath.GetFileName(sddPath);
            string fileHash;

            // create xml stream and file
            if (this._safe)
            {
                string checkHash;
                // save and check parameters for safety modules
                FParameterRecordDataInternal fParams = new FParameterRecordDataInternal();
                fParams.InitData(this.FParamRecordData);
                IODataInternal ioData = new IODataInternal();
                ioData.InitData(this.IoData);

                // The hash from this first pass is discarded; the call runs its checks before any
                // XML is produced.
                this.ValidateSafe(fParams, ioData, out checkHash);

                byte[] xmlData = this.CreateSafeXmlData(nativeDesc, submoduleID, deviceName, sddFileName, fParams, ioData);

                // CRC seeded with 0 over the serialized bytes; this is the value written to the
                // .crc file.
                uint xmlDataCRC = crcCalculator.CalculateEther32Crc(0, xmlData.AsEnumerable());
                
                // validate that data does not change
                this.ValidateSafe(fParams, ioData, out fileHash);

                // When a data manipulation manager is registered, it may replace the device name,
                // and it receives this converter under several tags before the verification pass.
                // Otherwise nothing changes here.
                if (TestHelper.DataManipulationManager != null)
                {
                    deviceName = (string)TestHelper.DataManipulationManager.ManipulateIncomingObject(deviceName,
                        "GSDMLConverterDeviceName");
                    TestHelper.DataManipulationManager.ManipulateIncomingObject(this, "GSDMLConverterContent");
                    TestHelper.DataManipulationManager.ManipulateIncomingObject(this, "GSDMLConverterProtectFiles");
                }
                else
                    TestHelper.DoNothingButRespectCodingRules();

                // Rebuilding the XML from the same inputs must yield identical bytes; any CRC
                // difference aborts before any file is written.
                byte[] verificationXmlData = this.CreateSafeXmlData(nativeDesc, submoduleID, deviceName, sddFileName, fParams, ioData);

                uint verificationXmlDataCRC = crcCalculator.CalculateEther32Crc(0, verificationXmlData.AsEnumerable());
                if (xmlDataCRC == verificationXmlDataCRC)
                {
                    this.CreateFiles(sddPath, xmlData, xmlDataCRC);
                }
                else
                {
                    throw this.CreateAppEx(ErrorID.XMLError);
                }
            }
            else
            {
                IODataInternal ioData = new IODataInternal();
                ioData.InitData(this.IoData);

                this.Validate(ioData, out fileHash);

                byte[] xmlData = this.CreateXmlData(nativeDesc, submoduleID, deviceName, sddFileName, ioData);
                uint xmlDataCRC = crcCalculator.CalculateEther32Crc(0, xmlData.AsEnumerable());
                this.CreateFiles(sddPath, xmlData, xmlDataCRC);
            }

            return fileHash;
        }

        /// <summary>
        /// A name counts as valid when it is non-empty and the FileInfo constructor accepts it
        /// without throwing; the file need not exist.
        /// </summary>
        private bool CheckValidFileName(string filename)
        {
            bool isValid;
            if (!string.IsNullOrEmpty(filename))
            {
                try
                {
                    // ReSharper disable once ObjectCreationAsStatement
                    new FileInfo(filename);
                    isValid = true;
                }
                catch (Exception)
                {
                    isValid = false;
                }
            }
            else
                return false;

            return isValid;
        }

        internal GSDMLConverterArgException CreateArgEx()
        {
            return ExceptionFactory.CreateArgEx();
        }

        internal GSDMLConverterAppException CreateAppEx(ErrorID errorID)
        {
            return ExceptionFactory.CreateAppEx(errorID);
        }

        /// <summary>
        /// Writes the XML bytes to sddFileName, truncating any existing file. It then writes the
        /// CRC as a 4-byte little-endian value through BinaryWriter to the same name plus ".crc".
        /// Any exception from either write becomes FileCreateError.
        /// </summary>
        private void CreateFiles(string sddFileName, byte[] xmlData, uint fileCRC)
        {
            try
            {
                using (var sddStream = new AuthFileStream(sddFileName, FileMode.Create, FileAccess.Write))
                {
                    sddStream.Write(xmlData, 0, xmlData.Length);
                    sddStream.Flush();
                    sddStream.Close();
                }

                using (var sddCrcStream = new AuthFileStream(sddFileName + "." + EXT_CRC, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    using (var binaryCrcStream = new BinaryWriter(sddCrcStream))
                    {
                        binaryCrcStream.Write(fileCRC);
                        binaryCrcStream.Flush();
                        binaryCrcStream.Close();
                    }
                    sddCrcStream.Close();
                }
            }
            catch
            {
                throw this.CreateAppEx(ErrorID.FileCreateError);
            }
        }

        private string GetCreatorInfo()
        {
            AssemblyName an = Assembly.GetAssembly(typeof(GSDMLConverter)).GetName();
            return string.Format("{0}, V{1}", an.Name, an.Version);
        }

       
        /// <summary>
        /// Builds the safety facet from F-parameters and I/O data through SDDBuilder and serializes
        /// it. It is called twice per safe generation, so it must produce the same bytes for the
        /// same inputs.
        /// </summary>
        internal byte[] CreateSafeXmlData(string nativeDesc, string submoduleID, string deviceName, string sddFileName,
            FParameterRecordDataInternal fParamData, IODataInternal ioData)
        {
            string creatorInfo = GetCreatorInfo();
            SDDBuilder sddBuilder = new SDDBuilder(this);

            var safetyFacet =
                sddBuilder.CreateSafeXML(nativeDesc, submoduleID, deviceName, sddFileName, creatorInfo, fParamData, ioData);

            return this.CreateXmlData(safetyFacet);
        }

        internal byte[] CreateXmlData(string nativeDesc, string submoduleID, string deviceName, string sddFileName,
            IODataInternal ioData)
        {
            string creatorInfo = GetCreatorInfo();
            SDDBuilder sddBuilder = new SDDBuilder(this);

            var safetyFacet =
                sddBuilder.CreateXML(nativeDesc, submoduleID, deviceName, sddFileName, creatorInfo, ioData);

            return this.CreateXmlData(safetyFacet);
        }

        /// <summary>
        /// Serializes the facet with XmlSerializer into memory; ToArray returns the whole buffer
        /// regardless of the stream position.
        /// </summary>
        internal byte[] CreateXmlData(safety_device_facet safetyFacet)
        {
            MemoryStream sddXmlStr = new MemoryStream();
            System.Xml.Serialization.XmlSerializer xmlSer =
                new System.Xml.Serialization.XmlSerializer(typeof(safety_device_facet));
            xmlSer.Serialize(sddXmlStr, safetyFacet);

            return sddXmlStr.ToArray();
        }

        /// <summary>
        /// For non-safe submodules: checks every input and output item, then hashes one type byte
        /// per item, inputs first. The hash therefore changes when channel types or their order
        /// change.
        /// </summary>
        private void Validate(IODataInternal ioData, out string md5Hash)
        {
            List<byte> dummyParamData = ioData.GetIOConfigBytes();
            foreach (IDataItem item in ioData.Inputs)
            {
                this.CheckIODataItem(item as IODataItem);
            }

            foreach (IDataItem item in ioData.Outputs)
            {
                this.CheckIODataItem(item as IODataItem);
            }

            md5Hash = GSDMLConverter.CreateMD5String(dummyParamData.ToArray());
        }

        /// <summary>
        /// Accepts only the general I/O types listed. String types pass only with a specified
        /// length above zero, and they reach the accepted group by a jump. Every other type,
        /// including the F-message trailer types, throws GSDDataVersionInvalidChannelError.
        /// </summary>
        private void CheckIODataItem(IODataItem item)
        {
            switch (item.DataType)
            {
                case IoDataType.VisibleString:
                case IoDataType.OctetString:
                    // check if length is valid
                    if (item.LengthSpecified && item.Length > 0)
                        goto case IoDataType.Integer8;
                    else
                        throw this.CreateAppEx(ErrorID.GSDDataVersionInvalidChannelError);
                case IoDataType.Integer8:
                case IoDataType.Integer16:
                case IoDataType.Integer32:
                case IoDataType.Unsigned8:
                case IoDataType.Unsigned16:
                case IoDataType.Unsigned32:
                case IoDataType.Float32:
                case IoDataType.TimeOfDayWithDate:
                case IoDataType.Float64:
                case IoDataType.Date:
                case IoDataType.TimeOfDayWithoutDate:
                case IoDataType.TimeDifferenceWithDate:
                case IoDataType.TimeDifferenceWithoutDate:
                case IoDataType.Integer64:
                case IoDataType.Unsigned64:
                case IoDataType.NetworkTime:
                case IoDataType.NetworkTimeDifference:
                case IoDataType.Float32Unsigned8:
                case IoDataType.Unsigned8Unsigned8:
                    break;
                default:
                    throw this.CreateAppEx(ErrorID.GSDDataVersionInvalidChannelError);
            }
        }

        /// <summary>
        /// Safety channels allow a narrower type set, and bit usage is tied to the type: Unsigned8,
        /// Unsigned16 and Unsigned32 must be used as bits, and every other allowed type must not
        /// be. For example, Unsigned16 without UseAsBits and Integer16 with UseAsBits both throw.
        /// </summary>
        private void CheckSafeIODataItem(IODataItem item)
        {
            switch (item.DataType)
            {
                case IoDataType.Integer16:
                case IoDataType.Integer32:
                case IoDataType.Unsigned8:
                case IoDataType.Unsigned16:
                case IoDataType.Unsigned32:
                case IoDataType.Float32:
                case IoDataType.Float32Unsigned8:
                case IoDataType.Unsigned8Unsigned8:
                case IoDataType.FMessageTrailer4Byte:
                case IoDataType.FMessageTrailer5Byte:
                    TestHelper.DoNothingButRespectCodingRules();
                    break;
                default:
                    throw this.CreateAppEx(ErrorID.GSDDataVersionInvalidChannelError);
            }

            if (item.UseAsBits)
            {
                switch (item.DataType)
                {
                    case IoDataType.Unsigned8:
                    case IoDataType.Unsigned16:
                    case IoDataType.Unsigned32:
                        TestHelper.DoNothingButRespectCodingRules();
                        break;
                    default:
                        throw this.CreateAppEx(ErrorID.GSDDataVersionInvalidChannelError);
                }
            }
            else
            {
                switch (item.DataType)
                {
                    case IoDataType.Unsigned8:
                    case IoDataType.Unsigned16:
                    case IoDataType.Unsigned32:
                        throw this.CreateAppEx(ErrorID.GSDDataVersionInvalidChannelError);
                    default:
                        TestHelper.DoNothingButRespectCodingRules();
                        break;
                }
            }
        }

        /// <summary>
        /// Checks each F-parameter's range or allowed values, checking optional ones only when
        /// specified. It then checks the rules linking parameters, the parameter description CRC,
        /// every I/O item and the I/O structure CRC. Finally, it hashes the configuration bytes
        /// together with the three CRCs.
        /// </summary>
        private void ValidateSafe(FParameterRecordDataInternal fParams, IODataInternal ioData, out string md5Hash)
        {
            // check property length and crc
            this.CheckFParam(fParams.CheckiPar);

            this.CheckFParam(fParams.Sil);

            this.CheckFParam(fParams.CrcLength);

            if (fParams.CrcSeedSpecified)
                this.CheckFParam(fParams.CRCSeed);
            else
                TestHelper.DoNothingButRespectCodingRules();

            if (fParams.PassivationSpecified)
                this.CheckFParam(fParams.Passivation);
            else
                TestHelper.DoNothingButRespectCodingRules();

            if (fParams.WdTime2Specified)
                this.CheckFParam(fParams.WdTime2);
            else
                TestHelper.DoNothingButRespectCodingRules();

            this.CheckFParam(fParams.BlockID);

            this.CheckFParam(fParams.SourceAdd);

            this.CheckFParam(fParams.DestAdd);

            this.CheckFParam(fParams.WdTime);

            this.CheckFParam(fParams.ParCRC);

            this.CheckFParam(fParams.ParVersion);

            // Supporting WdTime2 requires a BlockID range that reaches at least 2.
            if (fParams.WdTime2Supported)
            {
                if (fParams.BlockID.Max < 2)
                    throw this.CreateAppEx(ErrorID.FBlockIdWdTime2Error);

                this.CheckFParam(fParams.WdTime2);
            }
            else
                TestHelper.DoNothingButRespectCodingRules();

            // Without an iParCRC parameter, the BlockID must not indicate one, as decided by
            // IParCRCInBlockId.
            if (fParams.iParCRCSpecified)
                this.CheckFParam(fParams.iParCRC);
            else 
            {
                if (FParameterRecordDataInternal.IParCRCInBlockId(fParams))
                    throw this.CreateAppEx(ErrorID.FBlockIdIParCRCError);
                else
                    TestHelper.DoNothingButRespectCodingRules();
            }

            CheckBitField(fParams.BlockID);
            CheckBitField(fParams.ParVersion);

            // The description CRC recomputed from the snapshot must equal the one supplied with
            // the data.
            ushort paramDescCrc = FParameterCRC.CreateFParameterDescCRC(fParams);
            if (paramDescCrc != fParams.ParamDescCRC)
                throw this.CreateAppEx(ErrorID.FParameterDescCRCError);

            // CalcV26FParCRC chooses which variant of this CRC computation is used.
            ushort calculatedFParameterCRC1 = FParameterCRC.CreateCRC1(fParams, this.CalcV26FParCRC);

            // Unless both seed and passivation are specified, the computed CRC1 must equal the
            // ParCRC default exactly.
            if (!fParams.CrcSeedSpecified || !fParams.PassivationSpecified)
            {
                // don't allow default CRC if we use default seed and passivation
                if (calculatedFParameterCRC1 != fParams.ParCRC.DefaultValue)
                    throw this.CreateAppEx(ErrorID.FParameterCRCError);
            }

            foreach (IDataItem item in ioData.Inputs)
            {
                this.CheckSafeIODataItem(item as IODataItem);
            }

            foreach (IDataItem item in ioData.Outputs)
            {
                this.CheckSafeIODataItem(item as IODataItem);
            }

            // Only versions 1 and 2 of the I/O structure description are accepted, and a version 1
            // CRC must fit in 16 bits (at most 65535).
            if (ioData.IoStructureDescVersion != IOStructureDesc.VERSION1 &&
                ioData.IoStructureDescVersion != IOStructureDesc.VERSION2)
            {
                throw this.CreateAppEx(ErrorID.FIOStructureDescVersionError);
            }

            if (ioData.IoStructureDescVersion == IOStructureDesc.VERSION1 && ioData.IoStructureDescCRC > 65535)
            {
                throw this.CreateAppEx(ErrorID.FIOStructureDescCRCValueRange);
            }

            // The structure is recomputed from the snapshot and must be compatible with its own
            // version, and its CRC must equal the supplied IoStructureDescCRC.
            IOStructureDesc calcIoStructureDesc = new IOStructureDesc(ioData);
            
            if (!calcIoStructureDesc.CheckCompatible(calcIoStructureDesc.Version))
            {
                throw this.CreateAppEx(ErrorID.GSDDataVersionInvalidChannelError);
            }

            uint ioStructureDescCRC = IOStructureDescCRC.CreateCRC(calcIoStructureDesc);

            if (ioStructureDescCRC != ioData.IoStructureDescCRC)
                throw this.CreateAppEx(ErrorID.FIOStructureDescCRCError);

            // The hash input is one type byte per item, then paramDescCrc (2 bytes), CRC1 (2
            // bytes) and ioStructureDescCRC (4 bytes), in platform byte order. With three items,
            // that is 3+2+2+4 = 11 bytes.
            List<byte> dummyParamData = ioData.GetIOConfigBytes();
            dummyParamData.AddRange(BitConverter.GetBytes(paramDescCrc));
            dummyParamData.AddRange(BitConverter.GetBytes(calculatedFParameterCRC1));
            dummyParamData.AddRange(BitConverter.GetBytes(ioStructureDescCRC));

            md5Hash = CreateMD5String(dummyParamData.ToArray());
        }

        /// <summary>
        /// Asserts that the parameter is a consistent bit field shorter than 16 bits, then requires
        /// Max to fit in BitLength bits. With BitLength 3, the limit is (1&lt;&lt;3)-1 = 7, so Max
        /// 8 throws InvalidProperty.
        /// </summary>
        private void CheckBitField(RangeParameter<ushort> rangeParameter)
        {
            ExceptionFactory.Assert(rangeParameter.BitField != null && rangeParameter.BitLength < 16);
            ExceptionFactory.Assert(rangeParameter.DefaultValue >= rangeParameter.Min &&
                              rangeParameter.DefaultValue <= rangeParameter.Max);
            ExceptionFactory.Assert(rangeParameter.Min <= rangeParameter.Max);

            int maxAllowed = ((1 << ((int)rangeParameter.BitLength)) - 1);
            if (rangeParameter.Max > maxAllowed)
                throw this.CreateAppEx(ErrorID.InvalidProperty);
        }

        /// <summary>
        /// Rejects a range whose Min exceeds Max or whose default lies outside [Min, Max]; equal
        /// bounds are allowed.
        /// </summary>
        private void CheckFParam<T>(RangeParameter<T> rangeParameter) where T : IComparable<T>, IConvertible
        {
            if (rangeParameter.Min.CompareTo(rangeParameter.Max) > 0 ||
                rangeParameter.DefaultValue.CompareTo(rangeParameter.Min) < 0 ||
                rangeParameter.DefaultValue.CompareTo(rangeParameter.Max) > 0)
            {
                throw this.CreateAppEx(ErrorID.InvalidProperty);
            }
        }

        /// <summary>
        /// Requires a non-empty allowed-value list that contains the default, and a non-null symbol
        /// for each allowed value.
        /// </summary>
        private void CheckFParam<T>(AbstractEnumParameter<T> enumParameter) where T : struct, IComparable, IFormattable, IConvertible
        {
            if (enumParameter.AllowedValues == null || enumParameter.AllowedValues.Count <= 0 ||
                !enumParameter.AllowedValues.Contains(enumParameter.DefaultValue))
            {
                throw this.CreateAppEx(ErrorID.InvalidProperty);
            }

            foreach (T allowedValue in enumParameter.AllowedValues)
            {
                if (enumParameter.GetSymbol(allowedValue) == null)
                {
                    throw this.CreateAppEx(ErrorID.InvalidProperty);
                }
            }
        }

        /// <summary>
        /// Returns the MD5 digest as 32 uppercase hex characters, two per byte.
        /// </summary>
        internal static string CreateMD5String(byte[] bytes)
        {
            // Create MD5 hash for personalization
            MD5 md5 = MD5.Create();
            byte[] fileHash = md5.ComputeHash(bytes);

            // Store MD5 string as hexadecimal string
            StringBuilder sb = new StringBuilder();
            foreach (byte t in fileHash)
            {
                // convert to hexadecimal value
                sb.AppendFormat("{0:X2}", t);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Removes the temp directory with all generated files; the next GenerateDevice then
        /// creates a new one.
        /// </summary>
        public void CleanUp()
        {
            DeleteTempDirectory();
        }

        /// <summary>
        /// Does nothing when no directory is set. The path is cleared in finally, so even a failed
        /// deletion leaves the instance ready to create a fresh directory, while the deletion error
        /// still propagates to the caller.
        /// </summary>
        private void DeleteTempDirectory()
        {
            if (!string.IsNullOrEmpty(_tempPath))
            {
                try
                {
                    if (LongPathDirectory.Exists(_tempPath))
                        LongPathDirectory.Delete(_tempPath, true, false, false, false);
                    else
                        TestHelper.DoNothingButRespectCodingRules();
                }
                finally
                {
                    _tempPath = null;
                }
            }
            else
                TestHelper.DoNothingButRespectCodingRules();
        }
    }
}
