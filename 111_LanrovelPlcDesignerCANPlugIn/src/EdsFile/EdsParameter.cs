/*
 * Holds one EDS object as strings plus a numeric index and sub-index, and fills it either from EDS
 * text or from LXD objects backed by the parameter manager. ReadFromEdsContent consumes key=value
 * lines from a StreamReader shared with its caller until it reaches the next section header. It
 * hands that header's name back through a ref string and, for records or sub-numbered objects,
 * reads the following sub-sections into child instances via ReadSubNumbers. The two LXD readers
 * fill the same fields from parameter metadata and IPC attributes. WriteObject emits the object
 * section followed by its sorted sub-sections or its compact name list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PELTELOR.ElreVia;
using DorsaVo.Common;
using DorsaVo;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.PlcDesigner.CAN.PlugIn.EdsFile
{
    internal class EdsParameter
    {
        /// <summary>
        /// Set only by ReadFromEdsContent as "0x", four hex digits, a colon and a three-digit
        /// decimal sub-index, e.g. "0x2000:001".
        /// </summary>
        public string Id { get; set; }
        public string SectionName { get; }

        public string ParameterName { get; set; }

        public string SubNumber { get; set; }

        public string ObjectType { get; set; }

        public string DataType { get; set; }

        public string AccessType { get; set; }

        public string DefaultValue { get; set; }

        public string PDOMapping { get; set; }

        /// <summary>
        /// RECORD sub-entries keyed by sub-index, filled from EDS text for ObjectType 0x9 or by
        /// ReadFromRecordLxdObject; WriteObject prefers them over Array and the name list.
        /// </summary>
        public Dictionary<int, EdsParameter> Records;

        /// <summary>
        /// Sub-entries read for a non-record object that carries SubNumber; only written when
        /// Records is null.
        /// </summary>
        public Dictionary<int, EdsParameter> Array;

        public string CompactSubObj { get; set; }

        /// <summary>
        /// Values from the section after a compact object, in file order; their keys are dropped
        /// and WriteObject renumbers them from 1.
        /// </summary>
        public List<String> CompactSubObjNames;

        public string LowLimit { get; set; }

        public string HighLimit { get; set; }

        /// <summary>
        /// Set only by ReadFromSimpleLxdObject when ParameterOverwritten is exactly "true"; nothing
        /// here clears it.
        /// </summary>
        public bool LxdOverwrittenAttributeSet { get; private set; }

        public int Index { get; private set; }

        public int SubIndex { get; private set; }

        public EdsParameter(string sectionName)
        {
            this.SectionName = sectionName;
        }


        /// <summary>
        /// The caller has already consumed this section's header line, and a reader can't give a
        /// line back. So on meeting the next header this method returns with that header's name in
        /// newSectionName for the caller to continue from. End of stream returns Ok with
        /// newSectionName null. Parse failures and exceptions, including those from nested
        /// sub-section reads, return Error with a message.
        /// </summary>
        public EdsGenerator.Result ReadFromEdsContent(StreamReader rd, ref string newSectionName, ref string errorMessage)
        {
            newSectionName = null;

            string line;
            //[2000sub1]
            string[] reads = this.SectionName.Split(new string[] { "sub" }, StringSplitOptions.RemoveEmptyEntries);

            // Example: "2000sub1" splits into "2000" and "1", giving Index 0x2000 and SubIndex 1;
            // "1018" has one part, so SubIndex stays 0.
            if (reads.Length == 2)
            {
                if (!int.TryParse(reads[0], NumberStyles.HexNumber, null, out var index) ||
                    !int.TryParse(reads[1], NumberStyles.HexNumber, null, out var subIndex))
                {
                    errorMessage = string.Format("Section name is no index: {0}", this.SectionName);
                    return EdsGenerator.Result.Error;
                }
                this.SubIndex = subIndex;
            }
            if (!int.TryParse(reads[0], NumberStyles.HexNumber, null, out var ind))
            {
                errorMessage = string.Format("Section name is no index: {0}", this.SectionName);
                return EdsGenerator.Result.Error;
            }
            this.Index = ind;

            this.Id = string.Format(CultureInfo.InvariantCulture, "0x{0:X4}:{1:D3}", ind, this.SubIndex);

            try
            {
                while ((line = rd.ReadLine()) != null)
                {
                    string readLine = line.Trim();
                    if (string.IsNullOrEmpty(readLine) || readLine[0] == ';')
                    {
                        continue;
                    }

                    // ObjectType is only known after all keys are read, so how to continue is
                    // decided on meeting the next header; at end of stream no type check happens.
                    if (readLine[0] == '[')
                    {
                        //next item
                        string[] strParts = readLine.Split(EdsGenerator.SplitterSection);
                        if (strParts.Length != 3)
                        {
                            errorMessage = string.Format("Error in section: {0} ", line);
                            return EdsGenerator.Result.Error;
                        }
                        newSectionName = strParts[1];
                        // VAR ends the object, and a record reads SubNumber sub-sections into
                        // Records. A compact object with a decimal CompactSubObj reads the section
                        // just begun as its name list. Any other compact object falls through to
                        // the SubNumber check, and a missing or unlisted type fails.
                        switch (ObjectType)
                        {
                            case "0x7"://informative, ready
                                return EdsGenerator.Result.Ok;
                            case "0x9"://Record 
                                return ReadSubNumbers(rd, ref Records, ref newSectionName, ref errorMessage);
                            case "0x8"://Compact Object
                                // int.TryParse reads decimal only, so a value such as "0x1" fails
                                // here and the object is handled like one with plain sub-sections.
                                if (this.CompactSubObj != null && int.TryParse(this.CompactSubObj, out _))
                                {
                                    return ReadCompactSubObj(rd, ref newSectionName, ref errorMessage);
                                }
                                break;
                            default:
                                errorMessage = string.Format("Unknown ObjectType: {0} ", this.ObjectType);
                                return EdsGenerator.Result.Error;
                        }
                        if (this.SubNumber != null)
                        {
                            return ReadSubNumbers(rd, ref Array, ref newSectionName, ref errorMessage);
                        }
                        return EdsGenerator.Result.Ok;
                    }
                    else //read element
                    {
                        // A line must split into exactly a key and a value, and keys are matched
                        // case-sensitively against the ten names below; anything else fails with
                        // the whole line in the message.
                        string[] strParts = EdsGenerator.SplitKey(readLine);
                        if (strParts.Length != 2)
                        {
                            errorMessage = string.Format("Error in key: {0} ", line);
                            return EdsGenerator.Result.Error;
                        }
                        switch (strParts[0])
                        {
                            case "ParameterName":
                                ParameterName = strParts[1];
                                break;
                            case "SubNumber":
                                SubNumber = strParts[1];
                                break;
                            case "ObjectType":
                                ObjectType = strParts[1];
                                break;
                            case "DataType":
                                DataType = strParts[1];
                                break;
                            case "AccessType":
                                AccessType = strParts[1];
                                break;
                            case "DefaultValue":
                                DefaultValue = strParts[1];
                                break;
                            case "PDOMapping":
                                PDOMapping = strParts[1];
                                break;
                            case "CompactSubObj":
                                CompactSubObj = strParts[1];
                                break;
                            case "LowLimit":
                                LowLimit = strParts[1];
                                break;
                            case "HighLimit":
                                HighLimit = strParts[1];
                                break;
                            default:
                                errorMessage = string.Format("Attribute '{0}' unknown for object ", line);
                                return EdsGenerator.Result.Error;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception: {0} ", ex.Message);
                return EdsGenerator.Result.Error;
            }
            return EdsGenerator.Result.Ok;
        }

        /// <summary>
        /// Fills a VAR object from the parameter at the LXD index and sub-index 0. Returns false
        /// when no IIndexParameter exists or its data type has no code; fields set before that
        /// point remain set.
        /// </summary>
        public bool ReadFromSimpleLxdObject(IDevice device, LXDObject lxdObject)
        {
            if (!(APEnvironment.EngineeringSystemProvider.ParameterManager.GetParameter(device, APEnvironment.LanrovelParameter.CreateSoftPlcParameterId(lxdObject.Index, 0)) is IIndexParameter parameter))
            {
                return false;
            }

            LXDIpcAttributes ipcAttributes = GetLxdIpcAttributes(lxdObject);

            if (ipcAttributes?.ParameterOverwritten == "true")
            {
                this.LxdOverwrittenAttributeSet = true;
            }

            this.Index = lxdObject.Index;
            this.SubIndex = 0;
            this.ParameterName = lxdObject.Name;
            this.AccessType = GetAccessType(parameter, ipcAttributes);
            this.ObjectType = "0x7"; //VAR

            this.DataType = GetDataType(parameter);
            if (this.DataType == null)
            {
                return false;
            }

            //SDO Wert setzen
            if (this.AccessType == "rw" || this.AccessType == "rww")
            {
                // Only rw and rww entries get a DefaultValue; ro and rwr entries are written
                // without one.
                this.DefaultValue = GetDefaultValue(parameter, lxdObject);
            }

            this.PDOMapping = GetPdoMapping(ipcAttributes);
            return true;
        }

        /// <summary>
        /// Builds a RECORD from a generated sub-index 0 entry plus one VAR entry per LXD
        /// sub-object, so three sub-objects give SubNumber "4". Returns false on the first
        /// sub-object lacking an IIndexParameter or a mapped data type, leaving the entries added
        /// so far in Records.
        /// </summary>
        public bool ReadFromRecordLxdObject(IDevice device, LXDObject lxdObject)
        {
            this.Index = lxdObject.Index;
            this.ParameterName = lxdObject.Name;
            this.ObjectType = "0x9"; //RECORD
            this.SubNumber = (lxdObject.SubObjectRecord.SubObjects.Count + 1).ToString();


            //Generiere Subindex 0-Tabelleneintrag
            //[1000sub0]
            EdsParameter subParameter0 = new EdsParameter(string.Format("[{0:X4}sub0", this.Index))
            {
                Index = lxdObject.Index,
                SubIndex = 0,
                ParameterName = string.Format("[{0:X4}/0:Highest sub-index supported", this.Index),
                ObjectType = "0x7", //VAR
                DataType = "0x0005", //UNSIGNED8=Unit8
                AccessType = "ro",
                PDOMapping = "0" //kein Prozessimage-Mapping
            };
            // Sub-index 0 is taken first, so a sub-object with sub-index 0, or two sharing one,
            // make Add throw ArgumentException, which this method doesn't catch.
            this.Records = new Dictionary<int, EdsParameter>
            {
                {
                    subParameter0.SubIndex,
                    subParameter0
                }
            };

            //Generieren SubObject-Eintr√§ge
            int maxSubIndex = 0;
            foreach (LXDSingleRecordSubObject subObject in lxdObject.SubObjectRecord.SubObjects)
            {
                if (!(APEnvironment.EngineeringSystemProvider.ParameterManager.GetParameter(device, APEnvironment.LanrovelParameter.CreateSoftPlcParameterId(lxdObject.Index, subObject.SubIndex)) is IIndexParameter subParameter))
                {
                    return false;
                }

                LXDIpcAttributes subIpcAttributes = GetLxdIpcAttributes(subObject);
                EdsParameter edsSubParameter = new EdsParameter(string.Format("[{0:X4}sub{1:X}", this.Index, subObject.SubIndex))
                {
                    Index = lxdObject.Index,
                    SubIndex = subObject.SubIndex,
                    ParameterName = subObject.Name,
                    AccessType = GetAccessType(subParameter, subIpcAttributes),
                    ObjectType = "0x7", //VAR
                    DataType = GetDataType(subParameter),
                    PDOMapping = GetPdoMapping(subIpcAttributes)
                };

                if (edsSubParameter.DataType == null)
                {
                    return false;
                }

                //SDO Wert setzen
                if (edsSubParameter.AccessType == "rw" || edsSubParameter.AccessType == "rww")
                {
                    edsSubParameter.DefaultValue = GetDefaultValue(subParameter, subObject);
                }
                this.Records.Add(edsSubParameter.SubIndex, edsSubParameter);

                if (subObject.SubIndex > maxSubIndex)
                {
                    maxSubIndex = subObject.SubIndex;
                }
            }
            // Set after the loop because the highest sub-index is only known then: sub-indices 1,
            // 2 and 5 give "0x5", and no sub-objects give "0x0".
            subParameter0.DefaultValue = string.Format("0x{0:X}", maxSubIndex);
            return true;
        }

        /// <summary>
        /// Writes "[XXXX]" with four upper-case hex digits, then this object's attributes, then at
        /// most one kind of sub-data: Records, else Array, else the compact name list.
        /// </summary>
        public void WriteObject(StreamWriter wr)
        {
            wr.WriteLine("[{0:X04}]", Index);
            WriteBase(wr, this);

            if (Records != null)
            {
                // Re-sorted by SubIndex so the file is ascending whatever order the dictionary
                // yields; headers use this object's Index and a hex sub-index, e.g. [2000subA] for
                // 10.
                SortedList<int, EdsParameter> sortDict = new SortedList<int, EdsParameter>(Records.Count);

                foreach (var value in Records.Values)
                {
                    sortDict.Add(value.SubIndex, value);
                }

                foreach (var eds in sortDict.Values)
                {
                    wr.WriteLine("[{0:X04}sub{1:X}]", Index, eds.SubIndex);
                    WriteBase(wr, eds);
                }
            }
            else if (Array != null)
            {
                SortedList<int, EdsParameter> sortDict = new SortedList<int, EdsParameter>(Array.Count);

                foreach (var value in Array.Values)
                {
                    sortDict.Add(value.SubIndex, value);
                }

                foreach (var eds in sortDict.Values)
                {
                    wr.WriteLine("[{0:X04}sub{1:X}]", Index, eds.SubIndex);
                    WriteBase(wr, eds);
                }
            }
            else if (CompactSubObjNames != null)
            {
                // The names get their own section whose NrOfEntries is the list count, with
                // entries numbered 1, 2, ... in list order.
                wr.WriteLine("[{0:X04}Name]", Index);
                wr.WriteLine("NrOfEntries={0}", CompactSubObjNames.Count);

                int offset = 1;

                foreach (var name in CompactSubObjNames)
                {
                    wr.WriteLine("{0}={1}", offset++, name);
                }
                wr.WriteLine("");
            }
        }


        /// <summary>
        /// Parses SubNumber as decimal, so a hex form fails. It then reads exactly that many
        /// sub-sections in a row, passing the header name returned by one read into the next.
        /// Example: SubNumber 3 consumes three sub-sections and leaves newSectionName at the header
        /// after them.
        /// </summary>
        private EdsGenerator.Result ReadSubNumbers(StreamReader rd, ref Dictionary<int, EdsParameter> list, ref string newSectionName, ref string errorMessage)
        {
            if (!int.TryParse(SubNumber, out int count))
            {
                errorMessage = string.Format("Wrong SubNumber: {0} ", SubNumber);
                return EdsGenerator.Result.Error;
            }

            // A negative count makes this constructor throw, which the calling ReadFromEdsContent
            // turns into Error; zero returns Ok with an empty dictionary.
            list = new Dictionary<int, EdsParameter>(count);

            for (int i = 0; i < count; ++i)
            {
                // Meeting a section that EdsGenerator.IsIndex rejects before count sub-sections
                // are read is reported as a wrong sub-number count.
                if (!EdsGenerator.IsIndex(newSectionName))
                {
                    errorMessage = string.Format("Wrong count of sub numbers Index: {0} ", this.Index);
                    return EdsGenerator.Result.Error;
                }

                EdsParameter sub = new EdsParameter(newSectionName);
                EdsGenerator.Result res = sub.ReadFromEdsContent(rd, ref newSectionName, ref errorMessage);
                if (res == EdsGenerator.Result.Ok)
                {
                    // A repeated sub-index makes Add throw, and the caller's try reports it as an
                    // exception.
                    list.Add(sub.SubIndex, sub);
                }
                else
                {
                    return res;
                }
            }
            return EdsGenerator.Result.Ok;
        }

        /// <summary>
        /// Reads the section after a compact object, whatever its header, as a name list.
        /// NrOfEntries must precede the entry lines, otherwise the list is null, Add throws and the
        /// catch returns Error. The count only sizes the list and isn't compared with the entries
        /// read.
        /// </summary>
        private EdsGenerator.Result ReadCompactSubObj(StreamReader rd, ref string newSectionName, ref string errorMessage)
        {
            newSectionName = null;

            try
            {
                string line;
                while ((line = rd.ReadLine()) != null)
                {
                    string readLine = line.Trim();
                    if (string.IsNullOrEmpty(readLine) || readLine[0] == ';')
                    {
                        continue;
                    }

                    if (readLine[0] == '[')
                    {
                        //next item
                        string[] strParts = readLine.Split(EdsGenerator.SplitterSection);
                        if (strParts.Length != 3)
                        {
                            errorMessage = string.Format("Error in section: {0} ", line);
                            return EdsGenerator.Result.Error;
                        }
                        newSectionName = strParts[1];
                        return EdsGenerator.Result.Ok;
                    }
                    //read element
                    string[] keyParts = EdsGenerator.SplitKey(readLine);
                    if (keyParts.Length != 2)
                    {
                        errorMessage = string.Format("Error in key: {0} ", line);
                        return EdsGenerator.Result.Error;
                    }
                    if (keyParts[0] == "NrOfEntries")
                    {
                        if (!int.TryParse(keyParts[1], out int count))
                        {
                            errorMessage = string.Format("Error in NrOfEntries: {0} ", line);
                            return EdsGenerator.Result.Error;
                        }
                        this.CompactSubObjNames = new List<string>(count);
                    }
                    else
                    {
                        this.CompactSubObjNames.Add(keyParts[1]);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception: {0} ", ex.Message);
                return EdsGenerator.Result.Error;
            }
            return EdsGenerator.Result.Ok;
        }

        /// <summary>
        /// Returns attributes only when the first IPC child has exactly one IpcAttributes child of
        /// type LXDIpcAttributes; any other shape gives null.
        /// </summary>
        private static LXDIpcAttributes GetLxdIpcAttributes(LXDObjectElementsGroup lxdObjectElementGroup)
        {
            List<LXDElement> ipcChildElements = lxdObjectElementGroup.GetChilds("IPC");

            if (ipcChildElements == null || ipcChildElements.Count == 0)
            {
                return null;
            }

            List<LXDElement> attributesChildElements = ipcChildElements[0].GetChilds("IpcAttributes");
            if (attributesChildElements?.Count == 1)
            {
                return attributesChildElements[0] as LXDIpcAttributes;
            }

            return null;
        }

        /// <summary>
        /// Without write access the result is "ro". With write access and attributes, MappingTx
        /// "true" gives "rww", else MappingRx "true" gives "rwr", else "rw". Tx wins when both are
        /// set, and comparisons are case-sensitive.
        /// </summary>
        private static string GetAccessType(IIndexParameter lesParameter, LXDIpcAttributes lxdIpcAttributes)
        {
            string accessType = lesParameter.Attributes.HasWriteAccess() ? "rw" : "ro";

            if (lxdIpcAttributes == null || !lesParameter.Attributes.HasWriteAccess())
            {
                return accessType;
            }

            if (lxdIpcAttributes.MappingTx == "true")
            {
                accessType = "rww";
            }
            else if (lxdIpcAttributes.MappingRx == "true")
            {
                accessType = "rwr";
            }
            return accessType;
        }

        /// <summary>
        /// Any item data type not listed, OctetString among them, returns null, which both LXD
        /// readers treat as failure.
        /// </summary>
        private static string GetDataType(IIndexParameter parameter)
        {
            string dataType = "";
            switch (parameter.ItemDataType)
            {
                case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.SignedInteger8bit:
                    dataType = "0x0002";
                    break;
                case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.SignedInteger16bit:
                    dataType = "0x0003";
                    break;
                case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.SignedInteger32bit:
                    dataType = "0x0004";
                    break;
                case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.SignedInteger24bit:
                    dataType = "0x0010";
                    break;

                case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.UnsignedInteger8bit:
                    dataType = "0x0005";
                    break;
                case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.Boolean:
                    dataType = "0x0001";
                    break;
                case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.UnsignedInteger16bit:
                    dataType = "0x0006";
                    break;
                case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.UnsignedInteger32bit:
                    dataType = "0x0007";
                    break;
                case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.Real64bit:
                    dataType = "0x0011";
                    break;
                case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.Real32bit:
                    dataType = "0x0008";
                    break;
                case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.VisibleString:
                    dataType = "0x0009";
                    break;

                default:
                    return null;
            }
            return dataType;
        }

        private static string GetDefaultValue(IIndexParameter parameter, LXDObjectElementsGroup lxdObjectElementGroup)
        {
            bool withScalingFactor = false;
            // A linear option other than 1/1 marks the value as scaled, so the converter rescales
            // it before the type rules apply.
            if (parameter.Option is ILinearValue linearValue)
            {
                if (linearValue.Denominator != 1 || linearValue.Numerator != 1)
                {
                    withScalingFactor = true;
                }
            }
            return ConvertLxdDataValueToConformEdsValue(lxdObjectElementGroup, parameter, lxdObjectElementGroup.Default, withScalingFactor);
        }

        /// <summary>
        /// A null parameter or value, or any exception during conversion, returns the input string
        /// unchanged.
        /// </summary>
        private static string ConvertLxdDataValueToConformEdsValue(LXDObjectElementsGroup lxdObjectElementGroup, IParameter parameter, string strValue, bool withScalFactor)
        {
            if (parameter == null || strValue == null)
            {
                return strValue;
            }

            try
            {
                if (withScalFactor)
                {
                    if (parameter.Option is ILinearValue linearValue && double.TryParse(strValue, NumberStyles.Any, EdsGenerator.CultureInfoUS, out double value))
                    {
                        // Example: "1.5" with Numerator 1 and Denominator 10 gives 15, and
                        // Convert.ToInt64 rounds to the nearest integer with halves to even. A
                        // zero Numerator yields infinity or NaN, so the conversion throws
                        // OverflowException and the catch returns the input. Text that doesn't
                        // parse with US culture skips scaling.
                        value = (value * linearValue.Denominator) / linearValue.Numerator;
                        return Convert.ToInt64(value).ToString();
                    }
                }

                switch (parameter.ItemDataType)
                {
                    case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.Boolean:
                        // Any text other than "false", in any letter case, becomes "1".
                        return (strValue.ToLower() == "false") ? "0" : "1";

                    case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.VisibleString:
                    case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.Real64bit:
                    case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.Real32bit:
                    case Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType.OctetString:
                        return strValue;

                    default:
                        // Integer types are cut at the first '.', not rounded: "12.7" gives "12"
                        // and "-3.9" gives "-3".
                        int indexOfDot = strValue.IndexOf('.');
                        if (indexOfDot != -1)
                        {
                            return strValue.Substring(0, indexOfDot);
                        }
                        return strValue;
                }
            }
            catch
            {
                return strValue;
            }
        }

        /// <summary>
        /// Null attributes, or neither mapping being exactly "true", give "0".
        /// </summary>
        private static string GetPdoMapping(LXDIpcAttributes lxdIpcAttributes)
        {
            if (lxdIpcAttributes?.MappingTx == "true" || lxdIpcAttributes?.MappingRx == "true")
            {
                return "1";
            }
            else
            {
                return "0";
            }
        }

        //Schreibt Object in Datei
        private void WriteBase(StreamWriter wr, EdsParameter par)
        {
            // Writes only the set attributes, in a fixed order, and always ends the block with an
            // empty line; it reads par rather than this, so it serves both objects and
            // sub-entries.
            if (par.ParameterName != null)
                wr.WriteLine("ParameterName=" + par.ParameterName);

            if (par.ObjectType != null)
                wr.WriteLine("ObjectType=" + par.ObjectType);

            if (par.DataType != null)
                wr.WriteLine("DataType=" + par.DataType);

            if (par.AccessType != null)
                wr.WriteLine("AccessType=" + par.AccessType);

            if (par.DefaultValue != null)
                wr.WriteLine("DefaultValue=" + par.DefaultValue);

            if (par.PDOMapping != null)
                wr.WriteLine("PDOMapping=" + par.PDOMapping);

            if (par.SubNumber != null)
                wr.WriteLine("SubNumber=" + par.SubNumber);

            if (par.CompactSubObj != null)
                wr.WriteLine("CompactSubObj=" + par.CompactSubObj);

            if (par.LowLimit != null)
                wr.WriteLine("LowLimit=" + par.LowLimit);

            if (par.HighLimit != null)
                wr.WriteLine("HighLimit=" + par.HighLimit);

            wr.WriteLine("");
        }
    }
}
