/*
 * Produces a CANopen EDS file for a PLC device by copying a template text file line by line into a
 * target file and rewriting selected parts along the way. Create gathers the product number,
 * revision and name from the device and its identification data, reads parameter objects from the
 * project's LXD file, and passes everything to CreateEdsFile. CreateEdsFile walks the template
 * section by section: it replaces key values in known sections through SetKeyValue, parses the
 * optional and manufacturer object lists and writes them again in ascending index order, and
 * copies all other sections unchanged. The helpers share one reader and one writer and pass the
 * name of the next section header through a ref string, so whichever helper read a header decides
 * whether it has already been written.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using DorsaVo;
using DorsaVo.Common;
using DorsaVo;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Lanrovel.PlcDesigner.CAN.PlugIn.EdsFile
{
    /// <summary>
    /// Holds only static members; the nested Result values are how the template-reading helpers
    /// report back to the main loop.
    /// </summary>
    abstract class EdsGenerator
    {
        /// <summary>
        /// Splitting a header such as "[1018sub2]" on both brackets gives three tokens, "",
        /// "1018sub2" and "", which is why every header check demands exactly three; "[A][B]"
        /// yields five and is rejected.
        /// </summary>
        public static char[] SplitterSection = new char[] { '[', ']' };
        /// <summary>
        /// Used for the creation time so that the "tt" pattern gives an AM/PM designator whatever
        /// the machine's culture is.
        /// </summary>
        public static CultureInfo CultureInfoUS = new CultureInfo("en-US");

        /// <summary>
        /// True only when a project LXD file name is known for the device and that file exists on
        /// disk; Create reads the same kind of path later, so callers can use this as a
        /// precondition.
        /// </summary>
        public static bool CanCreate(Guid guidPlcDevice)
        {
            var path = APEnvironment.LanrovelParameter.GetPlcProjectLxdFileName(guidPlcDevice);
            if (path == null)
            {
                return false;
            }

            var fi = new FileInfo(path);
            return fi.Exists;
        }

        /// <summary>
        /// Returns false without setting errorMessage when the device object, its LES controller
        /// device or the LES device model cannot be obtained; errors from reading the template or
        /// writing the target come back from CreateEdsFile with a message.
        /// </summary>
        public static bool Create(Guid guidPlcDevice, string fileNameTemplate, string fileNameTarget, ref string errorMessage)
        {
            var le = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidPlcDevice);
            var dev = le.Object as IDeviceObject;
            if (dev == null)
            {
                return false;
            }

            var devLes = APEnvironment.LanrovelLesAdapter.GetLesDevice(guidPlcDevice) as ILesControllerDevice;
            if (devLes == null)
            {
                return false;
            }

            var productCode = APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCode(dev);
            // Bit 0x1000 is forced into the product code, so 0x0234 becomes 0x1234 and 0x1234
            // stays unchanged; the modified code is what gets written as the product number and
            // what is used to look up the TA number.
            productCode = productCode | 0x1000;

            var taVersion = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaVersion(dev);

            // new Version throws for a firmware string that is not in dotted numeric form; that
            // exception is not caught here and reaches the caller.
            var fwVersion = new Version(devLes.DevDescCustomItems.FirmwareVersion);

            var taNumber = Convert.ToInt32(APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaNumber(productCode));
            var taName = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaName(dev);
            // With firmware "3.5" the version part reads "FW V03.05"; the whole text is appended
            // to the device's own name.
            var productName = dev.DeviceInfo.Name + string.Format(" FW V{0:d2}.{1:d2} - TA {2} ({3}) V{4:d2}", fwVersion.Major, fwVersion.Minor, taName, taNumber, taVersion);

            var dev2 = devLes.GetDeviceFromLes();
            if (dev2 == null)
            {
                return false;
            }

            // The LXD file is located through the LES device's own guid rather than through
            // guidPlcDevice.
            var lxd = new LXDReader().Read(APEnvironment.LanrovelParameter.GetPlcProjectLxdFileName(devLes.DeviceObjectGuid));
            Dictionary<int, EdsParameter> plcParameterObjectList = GetSoftPlcParameterObjects(dev2, lxd.Application.ObjectList.Objects);

            // The product code is passed as hex text such as "0x1234" and the TA number as decimal
            // text; both are used again for DeviceInfo and for the 1018 sub-objects.
            return CreateEdsFile(
                fileNameTemplate, fileNameTarget,
                productName, string.Format("0x{0:X}", productCode), taNumber.ToString(),
                plcParameterObjectList,
                ref errorMessage);
        }

        /// <summary>
        /// Copies fileNameTemplate to fileNameTarget, overwriting the target, and returns true once
        /// the template is exhausted. Exceptions from opening, reading or writing become
        /// errorMessage and false. Every return, including the ones inside the loop, still passes
        /// through finally, so both streams are closed and the output is flushed.
        /// </summary>
        private static bool CreateEdsFile(
            string fileNameTemplate,
            string fileNameTarget,
            string productName,
            string productNumber,
            string revisionNumber,
            Dictionary<int, EdsParameter> plcParameterObjectList,
            ref string errorMessage)
        {
            bool isError = false;
            StreamReader rd = null;
            StreamWriter wr = null;

            try
            {
                rd = new StreamReader(fileNameTemplate);
                wr = new StreamWriter(fileNameTarget);

                //Write all from beginning until next section
                string nextNewSection = null;
                // Each pass handles one section; a non-null nextNewSection means a helper has
                // already read the next header, while null means the next header still has to be
                // found by copying lines.
                while (true)
                {
                    if (nextNewSection == null)
                    {
                        // SerachNextSection copies lines, including the header, up to the next
                        // header and returns its name; reaching the end of the template ends
                        // generation successfully.
                        switch (SerachNextSection(rd, wr, ref nextNewSection, ref errorMessage))
                        {
                            case EdsGenerator.Result.Ok:
                                break;
                            case EdsGenerator.Result.Error:
                                return false;
                            case EdsGenerator.Result.EndOfFile:
                                return true;
                            default:
                                errorMessage = "Wrong format";
                                return false;
                        }
                    }
                    else
                    {
                        // The helper that read this header consumed it without writing it.
                        wr.WriteLine("[" + nextNewSection + "]");
                    }

                    //Search for next section with key/value-pairs
                    List<EdsKeyValuePair> keyValues = null;
                    switch (nextNewSection)
                    {
                        case "FileInfo":
                            {
                                // The date uses the current culture's digits with literal dashes,
                                // and the time uses US culture, so 2:05 in the afternoon becomes
                                // "2:05PM". All six keys are optional, so a template that lacks
                                // some of them is still accepted.
                                var dt = DateTime.Now;
                                var creationDate = dt.ToString("MM-dd-yyyy");
                                var creationTime = dt.ToString("h:mmtt", CultureInfoUS);
                                keyValues = new List<EdsKeyValuePair>
                                {
                                    new EdsKeyValuePair("ModifiedBy", "PLC Designer", true),
                                    new EdsKeyValuePair("CreationTime", creationTime, true),
                                    new EdsKeyValuePair("CreationDate", creationDate, true),
                                    new EdsKeyValuePair("ModificationTime", creationTime, true),
                                    new EdsKeyValuePair("ModificationDate", creationDate, true),
                                    new EdsKeyValuePair("FileName", new FileInfo(fileNameTarget).Name, true),
                                };
                            }
                            break;
                        case "DeviceInfo":
                            // These keys are required: SetKeyValue fails if the DeviceInfo section
                            // lacks any of them.
                            keyValues = new List<EdsKeyValuePair>
                            {
                                new EdsKeyValuePair("ProductNumber", productNumber),
                                new EdsKeyValuePair("RevisionNumber", revisionNumber),
                                new EdsKeyValuePair("ProductName", productName),
                            };
                            break;
                        // Section names are compared exactly and case-sensitively, so "[1018sub2]"
                        // matches but "[1018SUB2]" falls to the default branch and is copied
                        // unchanged.
                        case "1018sub2":
                            keyValues = new List<EdsKeyValuePair>
                            {
                                new EdsKeyValuePair("DefaultValue", productNumber),
                            };
                            break;
                        case "1018sub3":
                            keyValues = new List<EdsKeyValuePair>
                            {
                                new EdsKeyValuePair("DefaultValue", revisionNumber),
                            };
                            break;
                        case "OptionalObjects":
                            {
                                Dictionary<int, int> supportedObjects = null;
                                // GetSupportedObjects consumes the list's lines without writing
                                // them and leaves nextNewSection at the header after the list, or
                                // null at end of file; the rebuilt list is written below in their
                                // place.
                                switch (GetSupportedObjects(rd, ref supportedObjects, ref nextNewSection, ref errorMessage))
                                {
                                    case EdsGenerator.Result.Error:
                                        return false;
                                    case EdsGenerator.Result.EndOfFile:
                                        return true;
                                    default:
                                        {
                                            if (supportedObjects.Count == 0)
                                            {
                                                // With no entries, the list's lines are dropped and
                                                // the loop goes on with the header that followed, so
                                                // no object sections are parsed for this list.
                                                continue;
                                            }

                                            Dictionary<int, EdsParameter> objects = null;
                                            // GetObjects consumes the consecutive sections whose
                                            // names start with a hex digit and leaves
                                            // nextNewSection at the first other header; those
                                            // sections are then written again below in index
                                            // order.
                                            if (GetObjects(rd, ref objects, ref nextNewSection, ref errorMessage) == EdsGenerator.Result.Error)
                                            {
                                                return false;
                                            }

                                            WriteSupportedObjectsList(wr, supportedObjects);
                                            WriteObjects(wr, objects);
                                        }
                                        break;
                                }
                            }
                            break;
                        case "ManufacturerObjects":
                            {
                                Dictionary<int, int> supportedObjects = null;
                                switch (GetSupportedObjects(rd, ref supportedObjects, ref nextNewSection, ref errorMessage))
                                {
                                    case EdsGenerator.Result.Error:
                                        return false;
                                    case EdsGenerator.Result.EndOfFile:
                                        return true;
                                    default:
                                        {
                                            Dictionary<int, EdsParameter> objects = null;
                                            // Unlike OptionalObjects, an empty manufacturer list
                                            // does not skip the section, because the LXD
                                            // parameters can still fill it.
                                            if (supportedObjects.Count == 0)
                                            {
                                                objects = new Dictionary<int, EdsParameter>();
                                            }
                                            else if (GetObjects(rd, ref objects, ref nextNewSection, ref errorMessage) == EdsGenerator.Result.Error)
                                            {
                                                return false;
                                            }

                                            //Add the parameter from LXD to supported object list
                                            foreach (var plcParameterObject in plcParameterObjectList.Values)
                                            {
                                                // Template entries win: an LXD parameter whose index
                                                // already appears in the template list is left out,
                                                // so the template's definition of that object is
                                                // kept.
                                                if (!supportedObjects.ContainsKey(plcParameterObject.Index))
                                                {
                                                    supportedObjects.Add(plcParameterObject.Index, plcParameterObject.Index);
                                                    objects.Add(plcParameterObject.Index, plcParameterObject);
                                                }
                                            }

                                            WriteSupportedObjectsList(wr, supportedObjects);
                                            WriteObjects(wr, objects);
                                        }
                                        break;
                                }
                            }
                            break;
                        default:
                            // For unknown sections, clearing the name makes the next pass copy the
                            // section body verbatim through SerachNextSection.
                            nextNewSection = null;
                            break;
                    }

                    if (keyValues != null)
                    {
                        // SetKeyValue copies the section while replacing the listed keys. It
                        // either stops at the next header, which it leaves in nextNewSection
                        // unwritten, or returns early once every key is set, with nextNewSection
                        // null; in that case the next pass copies the rest of the section.
                        var result = SetKeyValue(rd, wr, keyValues, ref nextNewSection, ref errorMessage);
                        if (result == EdsGenerator.Result.Error)
                        {
                            return false;
                        }

                        if (result == EdsGenerator.Result.EndOfFile)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception: {0} ", ex.Message);
                isError = true;
            }
            finally
            {
                rd?.Close();
                wr?.Close();
            }

            return isError == false;
        }

        /// <summary>
        /// Every line it reads is written to the output, including the header it finds, so the
        /// caller must not write that header again. A line that starts with '[' but does not split
        /// into three tokens is an error.
        /// </summary>
        private static Result SerachNextSection(
            StreamReader rd,
            StreamWriter wr,
            ref string sectionName,
            ref string errorMessage)
        {
            string line;
            while ((line = rd.ReadLine()) != null)
            {
                wr.WriteLine(line);
                string key = line.Trim();
                if (!string.IsNullOrEmpty(key) && key[0] == '[') //section detected
                {
                    var tokens = key.Split(SplitterSection);
                    if (tokens.Length != 3)
                    {
                        errorMessage = string.Format("Error in section: {0} ", line);
                        return Result.Error;
                    }

                    sectionName = tokens[1];
                    return Result.Ok;
                }
            }

            return Result.EndOfFile;
        }

        /// <summary>
        /// Keys are matched against the exact text before the first '=' of the trimmed line, so
        /// "ProductName = x" has the key "ProductName " and does not match. Comment lines starting
        /// with ';' and blank lines are copied as they are.
        /// </summary>
        private static Result SetKeyValue(
            StreamReader rd,
            StreamWriter wr,
            List<EdsKeyValuePair> keyValues,
            ref string nextNewSection,
            ref string errorMessage)
        {
            string line;
            string[] tokens = null;
            nextNewSection = null;

            // Duplicate keys in keyValues would make Add throw. Entries are removed as they are
            // written, so whatever remains at the end is the set of keys that were never found.
            var list = new Dictionary<string, EdsKeyValuePair>(keyValues.Count);
            foreach (var kv in keyValues)
            {
                list.Add(kv.Key, kv);
            }

            while ((line = rd.ReadLine()) != null)
            {
                string key = line.Trim();

                if (string.IsNullOrEmpty(key) || key[0] == ';')
                {
                    wr.WriteLine(line);
                }
                else if (key[0] == '[') //new section detected
                {
                    // Reaching the next header while required keys are still unset is an error;
                    // keys marked optional are simply skipped.
                    if (list.Count != 0)
                    {
                        //not all key could be set
                        foreach (var kv in list.Values)
                        {
                            if (kv.Optional == false)
                            {
                                errorMessage = string.Format("Key '{0}' not found", kv.Key);
                                return Result.Error;
                            }
                        }
                    }

                    tokens = key.Split(SplitterSection);
                    if (tokens.Length != 3)
                    {
                        errorMessage = string.Format("Error in section: {0} ", line);
                        return Result.Error;
                    }

                    nextNewSection = tokens[1];
                    return Result.Ok;
                }
                else
                {
                    tokens = SplitKey(key);
                    if (tokens.Length != 2)
                    {
                        errorMessage = string.Format("Error in key: {0} ", line);
                        return Result.Error;
                    }

                    EdsKeyValuePair kv;
                    if (list.TryGetValue(tokens[0], out kv))
                    {
                        // The replaced line is rebuilt as key=value, so any text that followed the
                        // old value on that line is not kept.
                        wr.WriteLine(kv.Key + "=" + kv.Value);
                        list.Remove(tokens[0]);
                        if (list.Count == 0)
                        {
                            // Returning as soon as the last key is written leaves the rest of the
                            // section unread; the caller copies it afterwards.
                            return Result.Ok;
                        }
                    }
                    else
                    {
                        wr.WriteLine(line);
                    }
                }
            }

            // The same check runs at end of file, where nextNewSection stays null.
            if (list.Count != 0)
            {
                //not all key could be set
                foreach (var kv in list.Values)
                {
                    if (kv.Optional == false)
                    {
                        errorMessage = string.Format("Key '{0}' not found", kv.Key);
                        return Result.Error;
                    }
                }
            }

            return Result.Ok;
        }

        /// <summary>
        /// Reads a list such as "SupportedObjects=2", "1=0x1000", "2=0x1018" and collects the
        /// indices 0x1000 and 0x1018; nothing read here is written. Ok is returned both at the next
        /// header and at end of file, in the latter case with nextNewSection null.
        /// </summary>
        private static Result GetSupportedObjects(StreamReader rd, ref Dictionary<int, int> supportedObjects, ref string nextNewSection, ref string errorMessage)
        {
            nextNewSection = null;
            if (supportedObjects == null)
            {
                supportedObjects = new Dictionary<int, int>();
            }

            try
            {
                string line;
                while ((line = rd.ReadLine()) != null)
                {
                    string key = line.Trim();
                    if (!string.IsNullOrEmpty(key) && key[0] != ';')
                    {
                        if (key[0] == '[') //new section detected
                        {
                            var tokens = key.Split(SplitterSection);
                            if (tokens.Length != 3)
                            {
                                errorMessage = string.Format("Error in section: {0} ", line);
                                return Result.Error;
                            }

                            nextNewSection = tokens[1];
                            break;
                        }
                        else
                        {
                            var kv = EdsGenerator.SplitKey(key);
                            if (kv.Length != 2)
                            {
                                errorMessage = string.Format("Error in key: {0} ", line);
                                return Result.Error;
                            }

                            int index;
                            // The count line is ignored because the list is rebuilt from what is
                            // found. Substring(2) drops the "0x" prefix before parsing as hex, so
                            // "0x2000" gives 8192. Values that do not parse are skipped, while a
                            // value shorter than two characters throws and a repeated index makes
                            // Add throw; both end in Error through the catch below.
                            if (kv[0] != "SupportedObjects" && int.TryParse(kv[1].TrimEnd().Substring(2), NumberStyles.HexNumber, null, out index))
                            {
                                supportedObjects.Add(index, index);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception: {0} ", ex.Message);
                return Result.Error;
            }

            return Result.Ok;
        }

        /// <summary>
        /// Expects sectionName to be the header after the supported-objects list. Each EdsParameter
        /// reads its own section and moves sectionName on by ref to the following header. Reading
        /// stops at the first header that IsIndex rejects, and that name is left for the caller.
        /// Two sections with the same Index make Add throw, which CreateEdsFile's catch turns into
        /// an error message.
        /// </summary>
        private static Result GetObjects(StreamReader rd, ref Dictionary<int, EdsParameter> supportedObjects, ref string sectionName, ref string errorMessage)
        {
            if (sectionName == null)
            {
                errorMessage = "Error in template of EDS file. No objects after supported objects";
                return EdsGenerator.Result.Error;
            }

            if (supportedObjects == null)
            {
                supportedObjects = new Dictionary<int, EdsParameter>();
            }

            do
            {
                if (!IsIndex(sectionName))
                {
                    errorMessage = string.Format("Section name is no index: {0}", sectionName);
                    return Result.Error;
                }

                var parameter = new EdsParameter(sectionName);
                var res = parameter.ReadFromEdsContent(rd, ref sectionName, ref errorMessage);
                if (res == Result.Ok)
                {
                    supportedObjects.Add(parameter.Index, parameter);
                }
                else
                {
                    return res;
                }
            } while (IsIndex(sectionName));

            return Result.Ok;
        }

        /// <summary>
        /// Checks only the first character for a hex digit, so "1018sub2" also counts as an index,
        /// and so do names such as "FileInfo" and "DeviceInfo"; "ManufacturerObjects" does not.
        /// </summary>
        public static bool IsIndex(string sectionName)
        {
            if (string.IsNullOrEmpty(sectionName))
            {
                return false;
            }

            if (sectionName[0] >= '0' && sectionName[0] <= '9')
            {
                return true;
            }
            else if (sectionName[0] >= 'a' && sectionName[0] <= 'f')
            {
                return true;
            }
            else if (sectionName[0] >= 'A' && sectionName[0] <= 'F')
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only record and simple LXD objects are considered, and only those whose read succeeds
        /// are kept. The name passed is the index as four hex digits in brackets, so index 8448
        /// gives "[2100]". Two LXD objects that end up with the same Index make Add throw.
        /// </summary>
        private static Dictionary<int, EdsParameter> GetSoftPlcParameterObjects(IDevice device, IEnumerable<LXDObject> lxdObjects)
        {
            var plcParameterObjectList = new Dictionary<int, EdsParameter>();
            foreach (var lxdObject in lxdObjects)
            {
                if (lxdObject.IsRecordObject)
                {
                    var parameter = new EdsParameter(string.Format("[{0:X4}]", lxdObject.Index));
                    if (parameter.ReadFromRecordLxdObject(device, lxdObject))
                    {
                        plcParameterObjectList.Add(parameter.Index, parameter);
                    }
                }
                else if (lxdObject.IsSimpleObject)
                {
                    var parameter = new EdsParameter(string.Format("[{0:X4}]", lxdObject.Index));
                    if (parameter.ReadFromSimpleLxdObject(device, lxdObject))
                    {
                        plcParameterObjectList.Add(parameter.Index, parameter);
                    }
                }
            }

            return plcParameterObjectList;
        }

        private static void WriteSupportedObjectsList(StreamWriter wr, Dictionary<int, int> supportedObjects)
        {
            // Sorting gives ascending index order: {0x2001, 0x1F80} is written as
            // "SupportedObjects=2", "1=0x1F80", "2=0x2001", then a blank line. X4 pads indices
            // below 0x1000 to four digits.
            var objs = new SortedList<int, int>(supportedObjects.Count);
            foreach (var key in supportedObjects.Keys)
            {
                objs.Add(key, key);
            }

            wr.WriteLine(string.Format("SupportedObjects={0}", objs.Count));

            int index = 1;
            foreach (var o in objs.Values)
            {
                wr.WriteLine(string.Format("{0}=0x{1:X4}", index++, o));
            }

            wr.WriteLine("");
        }

        /// <summary>
        /// Writes each parameter in ascending Index order; the text of each object, including
        /// whatever header it writes, comes from EdsParameter.WriteObject.
        /// </summary>
        private static void WriteObjects(StreamWriter wr, Dictionary<int, EdsParameter> supportedObjects)
        {
            var objs = new SortedList<int, EdsParameter>(supportedObjects.Count);
            foreach (EdsParameter o in supportedObjects.Values)
            {
                objs.Add(o.Index, o);
            }

            foreach (var o in objs.Values)
            {
                o.WriteObject(wr);
            }
        }

        /// <summary>
        /// Splits at the first '=' only, so a value may itself contain '='; a line without '='
        /// gives an empty array, which callers report as a key error.
        /// </summary>
        public static string[] SplitKey(string line)
        {
            int pos = line.IndexOf('=');
            if (pos < 0)
            {
                return new string[0];
            }

            return new string[] { line.Substring(0, pos), line.Substring(pos + 1) };
        }

        /// <summary>
        /// Ok means the caller may go on, EndOfFile means the template ended while searching for a
        /// section, and Error means errorMessage was set.
        /// </summary>
        public enum Result
        {
            None,
            Ok,
            EndOfFile,
            Error,
        }

        /// <summary>
        /// A key and the value to put into a template section; Optional marks keys whose absence
        /// from the template is not an error, and the two-argument constructor makes a key
        /// required.
        /// </summary>
        class EdsKeyValuePair
        {
            public string Key { get; }

            public string Value { get; }

            public bool Optional { get; }

            public EdsKeyValuePair(string key, string value, bool optional)
            {
                this.Key = key;
                this.Value = value;
                this.Optional = optional;
            }

            public EdsKeyValuePair(string key, string value)
            {
                this.Key = key;
                this.Value = value;
                this.Optional = false;
            }
        }
    }
}
