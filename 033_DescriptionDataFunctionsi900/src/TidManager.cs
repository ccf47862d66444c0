/*
 * Writes TIDs into the parameters and errors of an LXD, taking them from XML mapping files in a
 * directory. EnrichLxdWithTids loads every top-level *.xml file of that directory into a static
 * cache keyed by the directory path. It then picks the best mapping for the LXD's encoded type
 * from everything cached so far, across all directories. It applies TIDs to simple objects, record
 * objects and their sub-objects, and then to errors. Next to the chosen mapping file it writes one
 * text file listing parameters without a TID and another listing errors without one. The cache
 * lives for the whole process and no lock guards it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using DorsaVo;
using Version = System.Version;

namespace DescriptionDataFunctions.i900
{
    public class TidManager
    {
        /// <summary>
        /// The key is the directory string exactly as passed, so two spellings of the same folder
        /// are read and cached twice. A key is added only once a file parses, so a folder with no
        /// usable file is scanned again on every call.
        /// </summary>
        private static readonly Dictionary<string, List<LxdTidMapping>> allKnownLxdTidMappings = new Dictionary<string, List<LxdTidMapping>>();

        /// <summary>
        /// Throws for a null lxd, a null path or a missing directory. If no mapping fits the LXD's
        /// encoded type, it returns without changing anything and writes no report files.
        /// </summary>
        public static void EnrichLxdWithTids(TidManagerLogWriteLine log, LXD lxd, string tidFileSearchDirectory)
        {
            if (lxd == null)
            {
                throw new ArgumentNullException(nameof(lxd));
            }

            if (tidFileSearchDirectory == null)
            {
                throw new ArgumentNullException(nameof(tidFileSearchDirectory));
            }

            if (!Directory.Exists(tidFileSearchDirectory))
            {
                throw new DirectoryNotFoundException("Directory not found: " + tidFileSearchDirectory);
            }

            // This must run before the lookup, because GetLxdTidMapping reads only the cache.
            ReadAllTidMappingFiles(tidFileSearchDirectory);

            LxdTidMapping lxdTidMapping = GetLxdTidMapping(lxd);
            if (lxdTidMapping == null)
            {
                return;
            }

            EnrichParameters(lxd, lxdTidMapping);
            EnrichErrors(lxd, lxdTidMapping);
        }

        /// <summary>
        /// The encoded type must split on '#' into exactly three parts: a 4-character drive code, a
        /// 6-character pre-type compared without its first character, and a non-empty hardware part
        /// in which "Neutral" counts as "0". For example, "ABCD#123456#Neutral" gives "ABCD",
        /// "x23456" and "0". A mapping "190Z#923456#0" then matches on pre-type and hardware, and
        /// because its drive code starts with "190" it becomes a fallback candidate.
        /// </summary>
        private static LxdTidMapping GetLxdTidMapping(LXD lxd)
        {
            string[] splittedEncodedType = lxd?.Device?.Identity?.LanrovelSoftwareIdentification?.EncodedType?.Split('#');
            if(splittedEncodedType == null || 3 != splittedEncodedType.Length)
                return null;

            string lxdEncodingSequentialDrive = splittedEncodedType[0];
            if (4 != lxdEncodingSequentialDrive.Length)
                return null;

            string lxdPreType = splittedEncodedType[1];
            if (6 != lxdPreType.Length)
                return null;
            string lxdPreTypeWithX = "x" + lxdPreType.Substring(1);

            string lxdHardware = splittedEncodedType[2];
            if (1 > lxdHardware.Length)
                return null;
            if (lxdHardware.Equals("Neutral"))
                lxdHardware = "0";


            SortedList<Version, LxdTidMapping> lxdTidMappingsSequentialDrive = new SortedList<Version, LxdTidMapping>();
            SortedList<Version, LxdTidMapping> lxdTidMappingsAktiveDrive = new SortedList<Version, LxdTidMapping>();

            // Every cached directory is searched, so mappings loaded by earlier calls for other
            // folders also compete.
            foreach (string allKnownLxdTidMappingsKey in allKnownLxdTidMappings.Keys)
            {
                List<LxdTidMapping> lxdTidMappingsPerDirectory = allKnownLxdTidMappings[allKnownLxdTidMappingsKey];
                if (lxdTidMappingsPerDirectory == null || 0 == lxdTidMappingsPerDirectory.Count)
                {
                    continue;
                }

                foreach (LxdTidMapping lxdTidMapping in lxdTidMappingsPerDirectory)
                {
                    string[] splittedEncodedTypeMapping = lxdTidMapping.EncodedType.Split('#');
                    if (3 != splittedEncodedTypeMapping.Length)
                    {
                        continue;
                    }

                    // The mapping's pre-type has no length check here. It only has to produce the
                    // same "x"-prefixed string.
                    string lxdPreTypeMapping = "x" + splittedEncodedTypeMapping[1].Substring(1);
                    if (!lxdPreTypeWithX.Equals(lxdPreTypeMapping) || !lxdHardware.Equals(splittedEncodedTypeMapping[2]))
                    {
                        continue;
                    }

                    // An exact drive-code match wins. Among those, only the first mapping found
                    // for a version is kept.
                    if (lxdEncodingSequentialDrive.Equals(splittedEncodedTypeMapping[0]))
                    {
                        if (!lxdTidMappingsSequentialDrive.ContainsKey(lxdTidMapping.Version))
                            lxdTidMappingsSequentialDrive.Add(lxdTidMapping.Version, lxdTidMapping);
                    }
                    else if (splittedEncodedTypeMapping[0].StartsWith("190") &&
                             !lxdTidMappingsAktiveDrive.ContainsKey(lxdTidMapping.Version))
                    {
                        lxdTidMappingsAktiveDrive.Add(lxdTidMapping.Version, lxdTidMapping);
                    }

                }
            }

            // SortedList orders by Version ascending, so the last value is the highest version.
            // Version compares numerically: with 1.2 and 1.10 present, 1.10 is chosen.
            LxdTidMapping lxdMappingSequential = null;
            if (0 < lxdTidMappingsSequentialDrive.Count)
            {
                lxdMappingSequential = lxdTidMappingsSequentialDrive.Values[lxdTidMappingsSequentialDrive.Count - 1];
            }

            LxdTidMapping lxdMappingAkitve = null;
            if (0 < lxdTidMappingsAktiveDrive.Count)
            {
                lxdMappingAkitve = lxdTidMappingsAktiveDrive.Values[lxdTidMappingsAktiveDrive.Count - 1];
            }

            // A mapping with an exact drive code always wins, even when a "190" mapping has a
            // newer version.
            return lxdMappingSequential ?? lxdMappingAkitve;
        }

        /// <summary>
        /// Returns quietly for a null or missing directory and for a directory that is already
        /// cached. Any exception while reading a single file, such as malformed XML or a bad
        /// Version string, drops only that file.
        /// </summary>
        private static void ReadAllTidMappingFiles(string tidFileSearchDirectory)
        {
            if (tidFileSearchDirectory == null || !Directory.Exists(tidFileSearchDirectory))
            {
                return;
            }

            if (allKnownLxdTidMappings.ContainsKey(tidFileSearchDirectory))
            {
                return;
            }

            string[] files = Directory.GetFiles(tidFileSearchDirectory, "*.xml", SearchOption.TopDirectoryOnly);
            if (0 == files.Length)
            {
                return;
            }

            foreach (string tidFileFullPath in files)
            {
                try
                {
                    LxdTidMapping tidFile = ReadTidFile(tidFileFullPath);
                    // A file that has no identification element, or that lacks EncodedType or
                    // Version, comes back as null and is skipped.
                    if (tidFile == null)
                    {
                        continue;
                    }

                    List<LxdTidMapping> lxdTidMappingsInCurrentDirectory;
                    if (!allKnownLxdTidMappings.TryGetValue(tidFileSearchDirectory, out lxdTidMappingsInCurrentDirectory))
                    {
                        // The list for a directory is created on its first usable file, which is
                        // what makes a cache key exist.
                        allKnownLxdTidMappings.Add(tidFileSearchDirectory, new List<LxdTidMapping>());
                        lxdTidMappingsInCurrentDirectory = allKnownLxdTidMappings[tidFileSearchDirectory];
                    }

                    lxdTidMappingsInCurrentDirectory.Add(tidFile);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Missing entries are recorded as "0x" plus the index in four uppercase hex digits, a
        /// colon and the sub-index in three decimal digits. For example, index 0x1A2B with
        /// sub-index 5 becomes "0x1A2B:005".
        /// </summary>
        private static void EnrichParameters(LXD lxd, LxdTidMapping lxdTidMapping)
        {
            List<string> parametersWithoutTid = new List<string>();
            foreach (LXDObject lxdObject in lxd.Device.ObjectList.Objects)
            {
                if (lxdObject.IsSimpleObject)
                {
                    // For a simple object the sub-index 0 entry is tried first, then the entry
                    // without a sub-index. If both are missing, the continue also skips the record
                    // block below for this object.
                    string tid = lxdTidMapping.GetParameterTid(lxdObject.Index, 0);
                    if (string.IsNullOrEmpty(tid))
                    {
                        tid = lxdTidMapping.GetParameterTid(lxdObject.Index, null);
                        if (string.IsNullOrEmpty(tid))
                        {
                            parametersWithoutTid.Add(string.Format("0x{0:X4}:{1:D3}", lxdObject.Index, 0));
                            continue;
                        }
                    }
                    lxdObject.TID = tid;
                }

                if (lxdObject.IsRecordObject)
                {
                    // The object-level TID comes only from the entry without a sub-index. Unlike
                    // other lookups this checks for null, so an empty string would still be
                    // assigned.
                    string tid = lxdTidMapping.GetParameterTid(lxdObject.Index, null);
                    if (null != tid)
                    {
                        lxdObject.TID = tid;
                    }

                    LXDElement element = ((LXDElement)lxdObject.SubObjectRecord).GetFirstChildWith("SubObjectZeroName");

                    if (element != null)
                    {
                        string tid0 = lxdTidMapping.GetParameterTid(lxdObject.Index, 0);
                        if (string.IsNullOrEmpty(tid0))
                        {
                            parametersWithoutTid.Add(string.Format("0x{0:X4}:{1:D3}", lxdObject.Index, 0));
                        }
                        else
                        {
                            // Any existing TID attribute is removed first, so the element ends up
                            // with exactly the mapped value.
                            if (element.HasAttribute("TID"))
                            {
                                element.RemoveAttribute("TID");
                            }

                            element.AddAttribute("TID", tid0);
                        }
                    }

                    foreach (LXDSingleRecordSubObject singleRecordSubObject in lxdObject.SubObjectRecord.SubObjects)
                    {
                        string subTid = lxdTidMapping.GetParameterTid(lxdObject.Index, singleRecordSubObject.SubIndex);
                        if (string.IsNullOrEmpty(subTid))
                        {
                            parametersWithoutTid.Add(string.Format("0x{0:X4}:{1:D3}", lxdObject.Index,
                                singleRecordSubObject.SubIndex
                            ));
                        }
                        else
                        {
                            singleRecordSubObject.TID = subTid;
                        }
                    }
                }
            }

            // The report is named from the LXD's encoded type and version and placed in the folder
            // of the chosen mapping file. StreamWriter overwrites an earlier report, and the file
            // is written even when the list is empty.
            if (lxdTidMapping.FileInfo.DirectoryName != null)
            {
                StreamWriter sw = new StreamWriter(
                    Path.Combine(lxdTidMapping.FileInfo.DirectoryName,
                        lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType + "_" +
                        lxd.Device.Identity.LanrovelSoftwareIdentification.Version + ".ParametersWithMissingTids.txt")
                );
                foreach (string s in parametersWithoutTid)
                {
                    sw.WriteLine(s);
                }

                sw.Close();
            }
        }

        private static void EnrichErrors(LXD lxd, LxdTidMapping lxdTidMapping)
        {
            List<string> errorsWithoutTid = new List<string>();
            foreach (LXDError error in lxd.Device.ErrorList.Errors)
            {
                // Errors are matched by RID alone. Number is used only to label missing entries,
                // so number 255 is listed as "ErrorCode:00FF RID:" followed by the RID.
                string tid = lxdTidMapping.GetErrorTid(error.RID);
                if (string.IsNullOrEmpty(tid))
                {
                    if (error.HasAttribute("Number"))
                    {
                        errorsWithoutTid.Add("ErrorCode:" + error.Number.ToString("X4") + " RID:" + error.RID);
                    }
                    else
                    {
                        errorsWithoutTid.Add("ErrorCode: <empty> RID:" + error.RID);
                    }
                }
                else
                {
                    error.TID = tid;
                }
            }

            if (lxdTidMapping.FileInfo.DirectoryName != null)
            {
                StreamWriter sw = new StreamWriter(
                    Path.Combine(lxdTidMapping.FileInfo.DirectoryName,
                        lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType + "_" +
                        lxd.Device.Identity.LanrovelSoftwareIdentification.Version + ".ErrorsWithMissingTids.txt")
                );
                foreach (string s in errorsWithoutTid)
                {
                    sw.WriteLine(s);
                }

                sw.Close();
            }
        }

        /// <summary>
        /// XmlDocument.Load throws on unreadable XML, and new Version throws on a malformed
        /// version. Both exceptions reach ReadAllTidMappingFiles, which skips the file.
        /// </summary>
        private static LxdTidMapping ReadTidFile(string tidFileFullPath)
        {
            XmlDocument tidFile = new XmlDocument();
            tidFile.Load(tidFileFullPath);

            // The element name is case-sensitive and spelled "LanrovelSoftwareidentification" here
            // with a lowercase "i".
            if (!(tidFile.DocumentElement?.SelectSingleNode("LanrovelSoftwareidentification") is XmlElement
                    lanrovelSoftwareIdentification))
                return null;

            string encodedType = lanrovelSoftwareIdentification.GetAttribute("EncodedType");
            if (string.IsNullOrEmpty(encodedType))
                return null;

            string version = lanrovelSoftwareIdentification.GetAttribute("Version");
            if (string.IsNullOrEmpty(version))
                return null;

            Version conventedVersion = new Version(version);
            LxdTidMapping currentLxdTidMapping =
                new LxdTidMapping(new FileInfo(tidFileFullPath), encodedType, conventedVersion);

            // Only ParameterList and ErrorList directly under the root element are read.
            XmlNodeList parameterListElements = tidFile.DocumentElement.SelectSingleNode("ParameterList")
                ?.SelectNodes("Parameter");
            if (null != parameterListElements)
            {
                foreach (object parameterListElement in parameterListElements)
                {
                    // Each parameter has its own try, so a bad entry drops only that parameter.
                    // The index is hex without a "0x" prefix, because HexNumber rejects the
                    // prefix. The sub-index and TID are decimal. For example, index "1A2B" with
                    // subIndex "5" gives 6699 and 5.
                    try
                    {
                        XmlElement parameterElement = parameterListElement as XmlElement;
                        if (parameterElement == null)
                        {
                            continue;
                        }

                        string strIndex = parameterElement.GetAttribute("index");
                        if (string.IsNullOrEmpty(strIndex))
                        {
                            continue;
                        }

                        int index = int.Parse(strIndex, NumberStyles.HexNumber);

                        int? subIndex = null;
                        string strSubIndex = parameterElement.GetAttribute("subIndex");
                        if (!string.IsNullOrEmpty(strSubIndex))
                        {
                            subIndex = int.Parse(strSubIndex);
                        }

                        XmlElement termstoreElement = parameterElement.SelectSingleNode("Para/Termstore") as XmlElement;
                        if (null == termstoreElement)
                        {
                            continue;
                        }

                        string strTid = termstoreElement.GetAttribute("TID");
                        if (string.IsNullOrEmpty(strTid))
                        {
                            continue;
                        }

                        int tid = int.Parse(strTid);

                        ParameterTidMapping parameterTidMapping = new ParameterTidMapping(index, subIndex, tid);
                        currentLxdTidMapping.ParameterTidMappings.Add(parameterTidMapping);
                    }
                    catch
                    {
                    }
                }
            }

            XmlNode errorListElements = tidFile.DocumentElement.SelectSingleNode("ErrorList");
            if (null != errorListElements)
            {
                // An error entry is parsed outside any local try, so one bad ErrorCode,
                // Component_ID or TID throws out of this method and the whole file is discarded.
                // GetAttribute returns an empty string for a missing attribute, so the StartsWith
                // checks do not fail on null.
                foreach (object errorElement in errorListElements.SelectNodes("Error"))
                {
                    if (errorElement is XmlElement error)
                    {
                        string strErrorCode = error.GetAttribute("ErrorCode");
                        // A leading "0x" is stripped here because the hex parse below does not
                        // accept it. For example, "0x00FF" parses to 255.
                        if (strErrorCode.StartsWith("0x"))
                        {
                            strErrorCode = strErrorCode.Substring(2);
                        }

                        if (!string.IsNullOrEmpty(strErrorCode))
                        {
                            int errorCode = int.Parse(strErrorCode, NumberStyles.HexNumber);

                            string strComponentId = error.GetAttribute("Component_ID");
                            if (strComponentId.StartsWith("0x"))
                            {
                                strComponentId = strComponentId.Substring(2);
                            }

                            if (!string.IsNullOrEmpty(strComponentId))
                            {
                                int componentId = int.Parse(strComponentId, NumberStyles.HexNumber);

                                if (error.SelectSingleNode("Err/Termstore") is XmlElement termstore)
                                {
                                    string strTid = termstore.GetAttribute("TID");
                                    if (!string.IsNullOrEmpty(strTid))
                                    {
                                        int tid = int.Parse(strTid);
                                        ErrorTidMapping errorTidMapping = new ErrorTidMapping(errorCode, componentId, tid);
                                        currentLxdTidMapping.ErrorTidMappings.Add(errorTidMapping);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return currentLxdTidMapping;
        }
    }
}
