// Written from its callers (no part holds it): the communication (F-) parameters of a safety device below a safety
// application. It reads the parameters of the SDD file's F-Parameter facet (name, type, bit position, default,
// enumeration values and range), keeps their values in the parameter blob at their bit positions, offers them as the
// parameter page's table entries, writes them as the configuration object's code (one declaration per parameter with
// its value) and keeps code, SDD file and CRC as custom items of the device object, as the mapping object does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.XPath;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using _3S.ElreVia.Safety;
using _3S.ElreVia.SafetyEditor;
using _3S.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    /// <summary>
    /// Parses the SDD parameter description once at construction and keeps three views of the same
    /// values in step: the table entries, the bit blob and the generated code. BuildObjectFromCode
    /// and GenerateCode each push the entry values into the blob, and the device custom items carry
    /// the code between sessions.
    /// </summary>
    [TypeGuid("{2E7F5C1A-8B43-4D6E-A1F9-0C3B7D52E684}")]
    [StorageVersion("3.4.4.70")]
    public class SafetyProtParamAuxObject : AbstractSafetyCodeObject, ISafetyCommunicationParametersObject
    {
        /// <summary>One parameter as the SDD file describes it; the values are its attributes' texts.</summary>
        public class ParamSet
        {
            /// <summary>
            /// Each field holds the raw attribute text as read. A missing attribute gives an empty
            /// string. RangeLower and RangeUpper stay null when the parameter has no range element.
            /// </summary>
            public string Id;
            public string Name;
            public string Type;
            public string Value;
            public string Description;
            public string Unit;
            public string BitOffset;
            public string BitLength;
            public string Signed;
            public string Hide;
            public string ReadOnly;
            public string DisplayFormat;
            public string RangeLower;
            public string RangeUpper;
            /// <summary>The enumeration's symbolic values and what each stands for.</summary>
            public Dictionary<string, ParamValues> EnumValues = new Dictionary<string, ParamValues>();
        }

        /// <summary>What a symbolic value stands for: its text and its binary value.</summary>
        public class ParamValues
        {
            /// <summary>
            /// Keeps the original text beside the parsed number, so a hex value such as "0x1F" is
            /// still shown as written.
            /// </summary>
            public ParamValues(string stStringValue, long lBinaryValue)
            {
                StringValue = stStringValue;
                BinaryValue = lBinaryValue;
            }

            public string StringValue { get; private set; }

            public long BinaryValue { get; private set; }
        }

        /// <summary>The parameters' binary image, little-endian bit order (bit 0 is the low bit of byte 0).</summary>
        public class ParamBlobData
        {
            /// <summary>
            /// Rounds the bit count up to whole bytes: 12 bits give 2 bytes, 16 give 2, and 0 gives
            /// an empty array.
            /// </summary>
            public ParamBlobData(int nBitSize)
            {
                ActualBlob = new byte[(nBitSize + 7) / 8];
            }

            public byte[] ActualBlob { get; private set; }

            /// <summary>Writes the first nBitLength bits of the bytes at the bit offset.</summary>
            public void SetBits(int nBitOffset, int nBitLength, byte[] abBits)
            {
                // Source bit i goes to blob bit nBitOffset + i. Example: offset 3, length 4,
                // source byte 0b1010 sets blob bits 4 and 6 and clears bits 3 and 5, leaving the
                // other bits untouched.
                for (int i = 0; i < nBitLength; i++)
                {
                    int nTarget = nBitOffset + i;
                    // Stops quietly at the end of either array, so a section that runs past the
                    // blob is cut short rather than throwing.
                    if (nTarget / 8 >= ActualBlob.Length || i / 8 >= abBits.Length)
                        break;
                    // Bit i of the source lives in byte i/8 at position i%8. This is the same
                    // low-bit-first order the blob uses.
                    bool bSet = (abBits[i / 8] & (1 << (i % 8))) != 0;
                    if (bSet)
                        ActualBlob[nTarget / 8] |= (byte)(1 << (nTarget % 8));
                    else
                        ActualBlob[nTarget / 8] &= (byte)~(1 << (nTarget % 8));
                }
            }

            public void SetValue(int nBitOffset, int nBitLength, long lValue)
            {
                // BitConverter gives the 8 bytes in machine order, which is low byte first on
                // little-endian machines. Only the low nBitLength bits are kept, so -1 written
                // into 4 bits stores 1111.
                SetBits(nBitOffset, nBitLength, BitConverter.GetBytes(lValue));
            }

            public long GetValue(int nBitOffset, int nBitLength, bool bSigned)
            {
                ulong ulValue = 0;
                // At most 64 bits can be collected. Blob bits past the end of the array read as 0.
                for (int i = 0; i < nBitLength && i < 64; i++)
                {
                    int nSource = nBitOffset + i;
                    if (nSource / 8 < ActualBlob.Length && (ActualBlob[nSource / 8] & (1 << (nSource % 8))) != 0)
                        ulValue |= 1UL << i;
                }
                // Sign-extends from the section's top bit. Example: 4 bits 1110 read as 14, and
                // with bSigned the top bit is set, so the upper bits are filled and the result is
                // -2. At 64 bits the cast alone already gives the sign.
                if (bSigned && nBitLength > 0 && nBitLength < 64 && (ulValue & (1UL << (nBitLength - 1))) != 0)
                    ulValue |= ulong.MaxValue << nBitLength;
                return (long)ulValue;
            }
        }

        /// <summary>
        /// The device is looked up again by guid and project handle whenever it is needed, rather
        /// than the object itself being held.
        /// </summary>
        private readonly Guid _devObjGuid;
        private readonly int _nProjectHandle;
        /// <summary>
        /// The SDD file's bytes are parsed again by Clone and stored on the device by
        /// SaveToDeviceObject.
        /// </summary>
        private byte[] _abFile;
        /// <summary>
        /// Stays null until GenerateCode runs or Code is assigned.
        /// </summary>
        private byte[] _code;
        private readonly List<ParamSet> _paramSets = new List<ParamSet>();
        /// <summary>
        /// ParseSddFile replaces this list. Other methods update the entries in place and never add
        /// or remove any.
        /// </summary>
        private List<ISafetyLogicalIOParamEntry> _entries = new List<ISafetyLogicalIOParamEntry>();

        public SafetyProtParamAuxObject(IDeviceObject devObj, byte[] abSddFile)
        {
            // Named after the device, as the code of the device's objects is.
            ObjectName = devObj.MetaObject.Name;
            // The meta info is set before parsing, so that GenerateCode writes these values unless
            // BuildObjectFromCode later replaces them with stored ones.
            this._objectMetaInfo.Type = CodeFormatObjectType.Config;
            this._objectMetaInfo.Useage = SafetyUseage.Ioapi;
            this._objectMetaInfo.Level = SafetyCodeLevel.Implicit;
            _devObjGuid = devObj.MetaObject.ObjectGuid;
            _nProjectHandle = devObj.MetaObject.ProjectHandle;
            _abFile = abSddFile;
            ParseSddFile();
        }

        public Guid DeviceObjectGuid
        {
            get { return _devObjGuid; }
        }

        /// <summary>Where the parameters stand in the device's protocol parameter.</summary>
        public ParameterInfo PInfo { get; set; }

        public uint SddCrc { get; set; }

        public ParamBlobData ParamBlob { get; private set; }

        public List<ISafetyLogicalIOParamEntry> TableEntries
        {
            get { return _entries; }
        }

        /// <summary>Reads the F-Parameter facet's parameters and sets the blob to their defaults.</summary>
        private void ParseSddFile()
        {
            // The facet's declared size is only a lower bound. If it is missing or not a number,
            // TryParse leaves 0 and the size comes from the parameters alone.
            int nBlobBits = 0;
            using (MemoryStream stream = new MemoryStream(_abFile))
            {
                XPathNavigator nav = new XPathDocument(stream).CreateNavigator();
                // The document element and its descendants must match this path. If any step
                // fails, no parameters are read and the blob is built from the declared size,
                // which is 0 bits when no size was read.
                if (nav.MoveToChild(SddStrings.NODE_DEVICE_FACET, string.Empty)
                    && nav.MoveToChild(SddStrings.NODE_PARAMETERS, string.Empty)
                    && nav.MoveToChild(SddStrings.NODE_PARAMS_FACET, string.Empty))
                {
                    int.TryParse(nav.GetAttribute(SddStrings.ATTR_BLOB_SIZE, string.Empty), out nBlobBits);
                    XPathNodeIterator it = nav.SelectChildren(SddStrings.NODE_PARAM, string.Empty);
                    while (it.MoveNext())
                        _paramSets.Add(ReadParamSet(it.Current));
                }
            }
            // Widens the blob to cover every parameter. Example: a declared size of 32 with a
            // parameter at offset 24 and length 16 gives 40 bits, which is 5 bytes.
            foreach (ParamSet ps in _paramSets)
                nBlobBits = Math.Max(nBlobBits, int.Parse(ps.BitOffset, CultureInfo.InvariantCulture) + int.Parse(ps.BitLength, CultureInfo.InvariantCulture));
            ParamBlob = new ParamBlobData(nBlobBits);
            _entries = new List<ISafetyLogicalIOParamEntry>();
            foreach (ParamSet ps in _paramSets)
            {
                SafetyLogicalIOParamEntry entry = new SafetyLogicalIOParamEntry(ps);
                _entries.Add(entry);
                // Seeds the blob with the value each new entry reports, so the blob matches the
                // entries before any code or device value is read.
                ParamBlob.SetValue(entry.BitOffset, entry.BitLength, entry.BinaryValue);
            }
        }

        private static ParamSet ReadParamSet(XPathNavigator nav)
        {
            ParamSet ps = new ParamSet();
            ps.Id = nav.GetAttribute(SddStrings.ATTR_ID, string.Empty);
            ps.Name = nav.GetAttribute(SddStrings.ATTR_NAME, string.Empty);
            ps.Type = nav.GetAttribute(SddStrings.ATTR_TYPE, string.Empty);
            ps.Value = nav.GetAttribute(SddStrings.ATTR_DEFAULT, string.Empty);
            ps.Description = nav.GetAttribute(SddStrings.ATTR_DESCR, string.Empty);
            ps.Unit = nav.GetAttribute(SddStrings.ATTR_UNIT, string.Empty);
            // Offset and length are read with SddHelpers.GetMandatoryAttribute, while the other
            // attributes use plain GetAttribute.
            ps.BitOffset = SddHelpers.GetMandatoryAttribute(nav, SddStrings.ATTR_BIT_OFFS);
            ps.BitLength = SddHelpers.GetMandatoryAttribute(nav, SddStrings.ATTR_BIT_LEN);
            ps.Signed = nav.GetAttribute(SddStrings.ATTR_SIGNED, string.Empty);
            ps.Hide = nav.GetAttribute(SddStrings.ATTR_HIDE, string.Empty);
            ps.ReadOnly = nav.GetAttribute(SddStrings.ATTR_READONLY, string.Empty);
            ps.DisplayFormat = nav.GetAttribute(SddStrings.ATTR_DISPLAY_FORMAT, string.Empty);
            XPathNodeIterator values = nav.SelectChildren(SddStrings.NODE_ENUM_VALUE, string.Empty);
            while (values.MoveNext())
            {
                string stName = values.Current.GetAttribute(SddStrings.ATTR_NAME, string.Empty);
                string stValue = values.Current.GetAttribute(SddStrings.ATTR_VALUE, string.Empty);
                long lValue;
                // Tries decimal first, then hex after the prefix is removed. If both fail,
                // TryParse leaves lValue at 0.
                if (!long.TryParse(stValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue))
                    long.TryParse(ObjectsCommon.RemoveHexPrefix(stValue), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out lValue);
                // A repeated enumeration name overwrites the earlier one.
                ps.EnumValues[stName] = new ParamValues(stValue, lValue);
            }
            XPathNodeIterator range = nav.SelectChildren(SddStrings.NODE_RANGE, string.Empty);
            // Only the first range element is read.
            if (range.MoveNext())
            {
                ps.RangeLower = range.Current.GetAttribute(SddStrings.ATTR_LOWER, string.Empty);
                ps.RangeUpper = range.Current.GetAttribute(SddStrings.ATTR_UPPER, string.Empty);
            }
            return ps;
        }

        /// <summary>Takes the parameter values from the blob (after it was set from outside).</summary>
        private void ReadEntriesFromBlob()
        {
            foreach (ISafetyLogicalIOParamEntry entry in _entries)
            {
                SafetyLogicalIOParamEntry paramEntry = entry as SafetyLogicalIOParamEntry;
                // Text parameters are skipped, and so are entries of any other concrete type.
                // Their values are not taken from the blob.
                if (paramEntry != null && paramEntry.Type != SddStrings.TYPE_TEXT)
                    paramEntry.SetValueAndSymbValueFromBinaryValue(ParamBlob.GetValue(paramEntry.BitOffset, paramEntry.BitLength, paramEntry.Signed));
            }
        }

        /// <summary>Writes the entries' values into the blob.</summary>
        private void WriteEntriesToBlob()
        {
            foreach (ISafetyLogicalIOParamEntry entry in _entries)
            {
                SafetyLogicalIOParamEntry paramEntry = entry as SafetyLogicalIOParamEntry;
                // Text parameters are skipped here too, so their bits in the blob keep whatever
                // was there before.
                if (paramEntry != null && paramEntry.Type != SddStrings.TYPE_TEXT)
                    ParamBlob.SetValue(paramEntry.BitOffset, paramEntry.BitLength, paramEntry.BinaryValue);
            }
        }

        #region code

        public override byte[] Code
        {
            get { return _code; }
            set
            {
                _code = value;
                // Assigning null clears the code without rebuilding. A non-null array immediately
                // overwrites the meta info and the entry values from it.
                if (_code != null)
                    BuildObjectFromCode();
            }
        }

        /// <summary>The numeric parameters as declarations of the configuration object, each with its value.</summary>
        private List<ISafetyDeclarationTableEntry> GetDeclarations()
        {
            List<ISafetyDeclarationTableEntry> declarations = new List<ISafetyDeclarationTableEntry>();
            foreach (ISafetyLogicalIOParamEntry entry in _entries)
            {
                SafetyLogicalIOParamEntry paramEntry = entry as SafetyLogicalIOParamEntry;
                // Text and blob parameters have no declaration, so the code holds only numeric
                // values.
                if (paramEntry == null || paramEntry.Type == SddStrings.TYPE_TEXT || paramEntry.Type == SddStrings.TYPE_BLOB)
                    continue;
                // Int64 parameters, and any parameter wider than 16 bits, become SAFEDINT.
                // Example: a 16-bit parameter is SAFEINT and a 24-bit one is SAFEDINT.
                string stType = paramEntry.Type == SddStrings.TYPE_INT64 || paramEntry.BitLength > 16 ? SafetyTypes.stSAFEDINT : SafetyTypes.stSAFEINT;
                declarations.Add(new SafetyDeclarationTableEntry("VAR_GLOBAL", ObjectName + "." + paramEntry.ParameterName, stType,
                    paramEntry.BinaryValue.ToString(CultureInfo.InvariantCulture), paramEntry.ParameterComment ?? string.Empty, false));
            }
            return declarations;
        }

        public override void GenerateCode()
        {
            // Brings the blob in line with the entries before the code is built from them.
            WriteEntriesToBlob();
            List<ISafetyDeclarationTableEntry> declarations = GetDeclarations();
            SafetyCodeWriter scw = new SafetyCodeWriter();

            SafetyStringTableWriter metaStrings = new SafetyStringTableWriter(scw, CodeFormatSectionTags.MetaStringTable);
            // The strings must be added to the table before the meta info section is written from
            // it. The sections are written in the order that BuildObjectFromCode reads them back.
            SafetyCodeWriterHelper.AddMetaStringsToTable(this.ObjectMetaInfo, metaStrings);
            new SafetyMetaInfoWriter(scw, this.ObjectMetaInfo, metaStrings).WriteSection();
            metaStrings.WriteSection();
            scw.MarkStartOfObjectContent();

            SafetyStringTableWriter contentStrings = new SafetyStringTableWriter(scw, CodeFormatSectionTags.ContentStringTable);
            SafetyVarDeclObject.CodeAddStringsToTable(contentStrings, declarations, true);
            contentStrings.WriteSection();
            SafetyValueTableWriter values = new SafetyValueTableWriter(scw);
            SafetyVarDeclObject.CodeAddInitialValuesToTable(values, declarations);
            values.WriteSection();
            SafetyDeclarationTableWriter declarationTable = new SafetyDeclarationTableWriter(scw);
            SafetyVarDeclObject.CodeAddDeclarations(contentStrings, values, declarationTable, declarations);
            declarationTable.WriteSection();

            // The content CRC is taken once every content section has been written.
            ContentCRC = scw.WriteContentCRC();
            scw.WriteOverallLength();
            // Assigns the field through the out parameter rather than the Code setter, so the new
            // code is not parsed back in.
            OverallCRC = scw.GetCodeAndReset(out _code);
        }

        /// <summary>Takes meta info and parameter values back from the code.</summary>
        public override void BuildObjectFromCode()
        {
            // The sections are read in the same order GenerateCode writes them: meta info, meta
            // strings, content strings, values, declarations.
            SafetyCodeReader scr = new SafetyCodeReader(_code);
            SafetyMetaInfoReader metaInfoReader = new SafetyMetaInfoReader(scr);
            metaInfoReader.ReadSection();
            SafetyStringTableReader metaStrings = new SafetyStringTableReader(scr, CodeFormatSectionTags.MetaStringTable);
            metaStrings.ReadSection();
            // Replaces the meta info set in the constructor with the stored meta info.
            this._objectMetaInfo = metaInfoReader.GetMetaInfoObject(metaStrings);

            SafetyStringTableReader contentStrings = new SafetyStringTableReader(scr, CodeFormatSectionTags.ContentStringTable);
            contentStrings.ReadSection();
            SafetyValueTableReader values = new SafetyValueTableReader(scr);
            values.ReadSection();
            SafetyDeclarationTableReader declarations = new SafetyDeclarationTableReader(scr);
            declarations.ReadSection();

            SafetyCodeReaderHelper helper = new SafetyCodeReaderHelper();
            foreach (Declaration2 decl in declarations.GetDeclarations2())
            {
                string stScope, stName, stType, stValue, stComment;
                bool bOutCommented;
                helper.CreateDeclarationEntry2(decl, contentStrings, values, out stScope, out stName, out stType, out stValue, out stComment, out bOutCommented);
                // Strips the object-name prefix. With ObjectName "Dev1", "Dev1.Timeout" becomes
                // "Timeout". A name without the prefix is matched as it stands.
                string stParameter = stName.StartsWith(ObjectName + ".", StringComparison.Ordinal) ? stName.Substring(ObjectName.Length + 1) : stName;
                long lValue;
                foreach (ISafetyLogicalIOParamEntry entry in _entries)
                {
                    SafetyLogicalIOParamEntry paramEntry = entry as SafetyLogicalIOParamEntry;
                    // Declarations that match no entry, or whose value is not a decimal integer,
                    // leave the entries unchanged.
                    if (paramEntry != null && paramEntry.ParameterName == stParameter && long.TryParse(stValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue))
                        paramEntry.SetValueAndSymbValueFromBinaryValue(lValue);
                }
            }
            // Writes the restored values into the blob, so a later save or read of the blob sees
            // the code's values.
            WriteEntriesToBlob();
        }

        #endregion

        #region device object

        /// <summary>Takes the stored code of the device, where it has one.</summary>
        public void ReadFromDeviceObject()
        {
            IDeviceObject devObj = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle);
            object o = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(uint), IOHelpers.TAGNAME_FPAR_SDDCRC, IOHelpers.FORMATTER_TAGNAME_UINT);
            // The CRC is read before the code. Setting Code rebuilds the entries. Without stored
            // code, the parsed values stay in place.
            if (o != null)
                SddCrc = (uint)o;
            o = IOHelpers.GetCustomItemFromDeviceObject(devObj, typeof(byte[]), IOHelpers.TAGNAME_FPARAMCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
            if (o != null)
                Code = (byte[])o;
        }

        /// <summary>
        /// Takes the values the controller's device description gives the protocol parameter (an IEC byte array)
        /// for the parameters' section of the blob.
        /// </summary>
        public void ReadConfigParametersFromLogicalDevDesc()
        {
            if (PInfo == null)
                return;
            IDeviceObject devObj = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle);
            string stArray = GetProtocolParameterValue(devObj);
            // Expects an IEC array text such as "[16#01, 2#0000_0011, 5]". Any other form leaves
            // the blob and entries unchanged.
            if (string.IsNullOrEmpty(stArray) || !stArray.StartsWith("[") || !stArray.EndsWith("]"))
                return;
            string[] stBytes = stArray.Substring(1, stArray.Length - 2).Split(',');
            byte[] abBytes = new byte[stBytes.Length];
            for (int i = 0; i < stBytes.Length; i++)
                abBytes[i] = ParseIecByte(stBytes[i].Trim());
            byte[] abSection = new byte[(PInfo.nBitLength + 7) / 8];
            // The copy starts at the byte holding the section's bit offset. Example: offset 16 and
            // length 24 copy bytes 2 to 4. Math.Max gives a copy count of 0 when the array ends
            // before the offset, which leaves the section all zero.
            Array.Copy(abBytes, PInfo.nBitOffset / 8, abSection, 0, Math.Max(0, Math.Min(abSection.Length, abBytes.Length - PInfo.nBitOffset / 8)));
            // The section lands at bit 0 of the blob, and the entries are then read back from it.
            ParamBlob.SetBits(0, PInfo.nBitLength, abSection);
            ReadEntriesFromBlob();
        }

        private static byte ParseIecByte(string stByte)
        {
            int nHash = stByte.IndexOf('#');
            // A base prefix such as "16#FF" gives 255, and "2#0000_0011" gives 3 once the
            // underscores are removed. Convert.ToByte accepts only bases 2, 8, 10 and 16. Text
            // without a '#' after the first character is parsed as decimal.
            if (nHash > 0)
            {
                int nBase = int.Parse(stByte.Substring(0, nHash), CultureInfo.InvariantCulture);
                return Convert.ToByte(stByte.Substring(nHash + 1).Replace("_", string.Empty), nBase);
            }
            return byte.Parse(stByte, CultureInfo.InvariantCulture);
        }

        private string GetProtocolParameterValue(IDeviceObject devObj)
        {
            // Returns the value from the first connector that has the parameter.
            foreach (IConnector connector in devObj.Connectors)
            {
                IParameter parameter = connector.HostParameterSet.GetParameter(PInfo.nParameterId);
                if (parameter != null)
                    return parameter.Value;
            }
            return null;
        }

        /// <summary>Writes the code, the SDD file and its CRC to the device, and the blob into its protocol parameter.</summary>
        public void SaveToDeviceObject()
        {
            // A device saved before any code was generated still receives code built from the
            // current entries.
            if (_code == null)
                GenerateCode();
            IDeviceObject devObj = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle, true);
            IOHelpers.AttachCustomItemToDeviceObject(devObj, _code, typeof(byte[]), IOHelpers.TAGNAME_FPARAMCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
            // The SDD file and its CRC are stored only when the object holds file bytes.
            if (_abFile != null)
            {
                IOHelpers.AttachCustomItemToDeviceObject(devObj, _abFile, typeof(byte[]), IOHelpers.TAGNAME_FPAR_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                IOHelpers.AttachCustomItemToDeviceObject(devObj, SddCrc, typeof(uint), IOHelpers.TAGNAME_FPAR_SDDCRC, IOHelpers.FORMATTER_TAGNAME_UINT);
            }
            if (PInfo != null)
            {
                foreach (IConnector connector in devObj.Connectors)
                {
                    IParameter parameter = connector.HostParameterSet.GetParameter(PInfo.nParameterId);
                    // Only a parameter whose value already looks like an IEC array is updated.
                    if (parameter != null && parameter.Value != null && parameter.Value.StartsWith("["))
                    {
                        // The image spans from byte 0 to the section's end. Example: offset 16 and
                        // length 24 give (16+24+7)/8 = 5 bytes, with the blob copied in at byte 2
                        // before BuildParamIECArray gets the current value and the section's bit
                        // position.
                        byte[] abValue = new byte[(PInfo.nBitOffset + PInfo.nBitLength + 7) / 8];
                        Array.Copy(ParamBlob.ActualBlob, 0, abValue, PInfo.nBitOffset / 8, Math.Min(ParamBlob.ActualBlob.Length, abValue.Length - PInfo.nBitOffset / 8));
                        parameter.Value = IOHelpers.BuildParamIECArray(abValue, parameter.Value, PInfo.nBitOffset, PInfo.nBitLength);
                    }
                }
            }
            // Commits the device so that the custom items and parameter values written above are
            // stored.
            APEnvironment.ObjectMgr.SetObject(devObj.MetaObject, true, null);
        }

        #endregion

        public override object Clone()
        {
            IDeviceObject devObj = IOHelpers.GetDeviceObjectReference(_devObjGuid, _nProjectHandle);
            // The clone parses the same SDD bytes again, so it starts with default values until
            // code is set.
            SafetyProtParamAuxObject clone = new SafetyProtParamAuxObject(devObj, _abFile);
            clone._objectMetaInfo = this._objectMetaInfo.Clone();
            // The same ParameterInfo instance is shared with the original.
            clone.PInfo = this.PInfo;
            clone.SddCrc = this.SddCrc;
            clone._metaObject = this._metaObject;
            if (_code != null)
                clone.Code = (byte[])_code.Clone();
            return clone;
        }

        public override List<string> PropertiesForPrinting
        {
            get
            {
                List<string> l = new List<string>();
                // The printed properties are the content CRC in hex, followed by the object
                // version.
                l.Add(StringsSafety.CommonPropsLabelContentCrc + " " + ObjectsCommon.ConvertCrcToHex(this.ContentCRC));
                l.Add(StringsSafety.CommonPropsLabelObjVersion + " " + this.ObjectVersion);
                return l;
            }
        }
    }
}
