/*
 * Creates, reads and compares pins. A pin is a byte block holding a content string table, an
 * object list that refers into it, and a pin-info section with CRCs, revision, pin-name reference
 * and timestamp, written in that order and read back in that order by DeserializePin. CreatePin
 * builds a pin from an object list and takes the next revision from the previous pin. The query
 * methods verify a pin's included CRC, deserialize it and feed its object list to
 * PinUtilObjectsInPinChecker or PinUtilPinComparer. A separate app-info block holds eight strings
 * in a meta string table followed by their eight references, written by CreateAppInfoCode and read
 * by GetAppInfoTexts in the same order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using PELTELOR.ElreVia.Safety.Test;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.SafetyEditor.InternalCrc;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [PELTELOR.ElreVia.Safety.ConditionalActivateMessages("AP.Safety")]
    internal static class EditorPinUtil
    {
        /// <summary>
        /// Object types a pin may contain; GetDownloadPinState throws for any pin entry whose Type
        /// is not in this list.
        /// </summary>
        private static readonly List<string> s_allowedObjectTypes = new List<string>(new string[] { "APP", "PRG", "FB", "GVL", "TASK", "MAP", "CNF", "PAR" });

        /// <summary>
        /// Builds a new pin from objectList. A null currentPin gives revision 1; otherwise the
        /// stored revision is read and incremented, so 3 becomes 4. The list must hold 1 to 6999
        /// entries, each a concrete ObjectEntry with Name, Domain, Type and Version set.
        /// </summary>
        internal static byte[] CreatePin(string stPinName, byte[] currentPin, List<IObjectEntry> objectList, uint uDownloadCrc)
        {
            if (stPinName == null)
                throw new ArgumentNullException("stPinName");

            if (currentPin != null && (currentPin.Length == 0))
                throw new ArgumentOutOfRangeException("currentPin");

            if (objectList == null || objectList.Count <= 0 || objectList.Count >= 7000)
                throw new ArgumentOutOfRangeException("objectList");
            
            foreach (IObjectEntry objectEntry in objectList)
            {
                // Entries of any other IObjectEntry implementation are rejected here too, not only
                // null ones.
                if (objectEntry as ObjectEntry == null)
                    throw new ArgumentNullException("objectList");

                if ((objectEntry.Name == null) || (objectEntry.Domain == null) || (objectEntry.Type == null))

                    throw new ArgumentNullException("objectList");
                if (objectEntry.Version == null)
                    throw new ArgumentNullException("objectList");
            }

            uint uPinRevision = 0;

            // Only the revision from the old pin is used; the other deserialized values are
            // discarded.
            if (currentPin != null)
            {
                uint uAppPinCrc;
                string stDummy;
                List<IObjectEntry> liDummy;
                DateTime dummyDateTime;
                DeserializePin(currentPin, out liDummy, out stDummy, out uPinRevision, out uAppPinCrc, out dummyDateTime, out uAppPinCrc);
            }
            else
            {
                CodeFormatHelper.DoNothingButRespectCodingRules();
            }

            SafetyCodeWriter scw = new SafetyCodeWriter();

            // First pass: the sections are written only so that GetCodeAndReset can return their
            // CRC and empty the writer, and the bytes are dropped.
            WriteStringTableAndObjectList(scw, objectList, stPinName);
            
            // calc objectlist crc
            byte[] working;
            uint uAppPinCrc1 = scw.GetCodeAndReset(out working);
            
            // write stringtable and objectlist
            int nPinRef = WriteStringTableAndObjectList(scw, objectList, stPinName);
            
            // write pin crc and header
            uint uPinRevisionPlus1 = ++uPinRevision;
            // The second pass wrote the same sections again, so both calls must produce identical
            // bytes for uAppPinCrc1 to describe the stored content. The pin-info section follows
            // with that CRC, the pin-name reference, the new revision, the download CRC and the
            // current local time.
            PinUtilPinInfoWriter puciw = new PinUtilPinInfoWriter(scw, uAppPinCrc1, nPinRef, uPinRevisionPlus1, uDownloadCrc, DateTime.Now);
            puciw.WriteSection();

            byte[] result;
            scw.GetCodeAndReset(out result);

            return result;
        }

        /// <summary>
        /// Returns true only when both blocks pass their included-CRC check and are byte-for-byte
        /// identical. A failed CRC throws instead of returning false, and blocks of 4 bytes or
        /// fewer are rejected up front.
        /// </summary>
        internal static bool CompareObjectLists(byte[] listProject, byte[] listTarget)
        {
            if (listProject == null || (listProject.Length <= 4))
                throw new ArgumentOutOfRangeException("listProject");
            if (listTarget == null || (listTarget.Length <= 4))
                throw new ArgumentOutOfRangeException("listTarget");

            if (!SafetyCodeReader.CheckByteArrayAgainstIncludedCrc(listProject))
                throw new ArgumentOutOfRangeException("listProject");
            if (!SafetyCodeReader.CheckByteArrayAgainstIncludedCrc(listTarget))
                throw new ArgumentOutOfRangeException("listTarget");

            bool bResult = CheckByteArraysForEquality(listProject, listTarget);
            return bResult;
        }

        /// <summary>
        /// Reports whether PinUtilObjectsInPinChecker finds objectEntry in the pin's object list. A
        /// null pin means no pin exists yet and gives false with the InWork text. On success
        /// stPinInfo reads like "[App1 | Pin1 | #4 | CRC16#1A2B_3C4D | " followed by the date and
        /// "]".
        /// </summary>
        internal static bool GetObjectPinState(byte[] pinProject, IObjectEntry objectEntry, out string stPinInfo)
        {
            if (pinProject != null && (pinProject.Length == 0))
                throw new ArgumentOutOfRangeException("pinProject");

            if (objectEntry as ObjectEntry == null)
                throw new ArgumentNullException("objectEntry");

            if (objectEntry == null || (objectEntry.Name == null) || (objectEntry.Domain == null) || (objectEntry.Type == null) || (objectEntry.Version == null))
                throw new ArgumentNullException("objectEntry");

            // if CRC of target objectlist fails, set exception
            if (pinProject != null && (!SafetyCodeReader.CheckByteArrayAgainstIncludedCrc(pinProject)))
                throw new ArgumentOutOfRangeException("pinProject");

            if (pinProject == null)
            {
                stPinInfo = PinUtil_Res.InWork;
                return false;
            }

            CodeFormatHelper.DoNothingButRespectCodingRules();

            List<IObjectEntry> objectListPin;
            string stPinName;
            DateTime dateTime;
            uint uAppPinCrc;
            uint uRevision;
            uint uDownloadCrc;
            DeserializePin(pinProject, out objectListPin, out stPinName, out uRevision, out uDownloadCrc, out dateTime, out uAppPinCrc);

            // No auxiliary list is supplied, so only the pin's own object list takes part in the
            // check.
            PinUtilObjectsInPinChecker pUtilObjectChecker = new PinUtilObjectsInPinChecker(objectListPin, null);

            bool toReturn = pUtilObjectChecker.CheckObject(objectEntry);

            if (toReturn)
            {
                // The application name comes from the pin's entry of type APP.
                string stAppName = GetApplicationNameFromObjectList(objectListPin);
                stPinInfo = "[" + stAppName + " | " + stPinName + " | #" + uRevision.ToString() + " | CRC" + ConvertCrcToHex(uAppPinCrc) + " | " + dateTime.ToString() + "]";
            }
            else
            {
                CodeFormatHelper.DoNothingButRespectCodingRules();
                stPinInfo = PinUtil_Res.InWork;
            }

            return toReturn;
        }

        /// <summary>
        /// Checks a downloaded application against its pin and always builds appInfo, with empty
        /// pin fields when no pin is given or it does not match. Each pin entry is passed to a
        /// checker built from the application's object list and the optional aux object list. If
        /// the checker reports all objects covered, the pin's stored download CRC must equal the
        /// CRC of appSource, or PinUtilException is thrown.
        /// </summary>
        internal static bool GetDownloadPinState(byte[] pinProject, byte[] appSource, byte[] appAux, out string stPinInfo, out byte[] appInfo)
        {
            if (appSource == null || appSource.Length == 0)
                throw new ArgumentOutOfRangeException("appSource");

            // if CRC of target objectlist fails, set exception
            if (pinProject != null && !SafetyCodeReader.CheckByteArrayAgainstIncludedCrc(pinProject))
                throw new ArgumentOutOfRangeException("pinProject");

            PinUtilApplicationCodeParser appSourceParser = new PinUtilApplicationCodeParser(appSource);
            appSourceParser.ReadAllObjectsMetaData();

            List<IObjectEntry> objectListAux = null;

            if (appAux != null)
            {
                PinUtilAuxFileParser appAuxParser = new PinUtilAuxFileParser(appAux);
                appAuxParser.ReadAuxObjectsMetaData();
                Debug.Assert(appAuxParser.ObjectList != null);
                objectListAux = appAuxParser.ObjectList;
            }
            else
            {
                CodeFormatHelper.DoNothingButRespectCodingRules();
            }

            bool bResult = false;

            string stPinName = string.Empty;
            string stPinRev = string.Empty;
            string stPinCrc = string.Empty;
            string stPinDate = string.Empty;

            Debug.Assert(appSourceParser.ObjectList != null);

            if (pinProject != null)
            {
                PinUtilObjectsInPinChecker objectsInPinChecker = new PinUtilObjectsInPinChecker(appSourceParser.ObjectList, objectListAux);

                List<IObjectEntry> objectListPin;
                string stPinNameFromPin;
                uint uRevision, uAppCrc, uAppSourceCrc;
                DateTime dateTime;
                // Argument order follows DeserializePin: uAppCrc receives the pin's download CRC
                // and uAppSourceCrc receives the app-pin CRC. The comparison below therefore uses
                // the download CRC, and the displayed CRC text uses the app-pin CRC.
                DeserializePin(pinProject, out objectListPin, out stPinNameFromPin, out uRevision, out uAppCrc, out dateTime, out uAppSourceCrc);
                Debug.Assert(objectListPin != null);
                foreach (IObjectEntry objectEntry in objectListPin)
                {
                    // A null or unlisted type in the pin throws the same exception type as a
                    // failed CRC check.
                    if (objectEntry.Type == null || !s_allowedObjectTypes.Contains(objectEntry.Type))
                        throw new ArgumentOutOfRangeException("pinProject");

                    objectsInPinChecker.CheckObject(objectEntry);
                }

                // check if app objectlist has all data necessary in pin objectlist
                bResult = objectsInPinChecker.CheckIfAllObjectsInPin();

                // check if app objectlist matches target objectlist, in context of crc
                SafetyCrcCalculator scc = new SafetyCrcCalculator();
                // The CRC over appSource uses a fixed start value, so it only matches a stored CRC
                // computed the same way over the same bytes.
                uint uCrcAppSource = scc.CalculateEther32Crc(1526644958, appSource);

                if (bResult)
                {
                    // A covered object set with a different CRC is treated as an error, not as a
                    // plain mismatch returning false.
                    if (uAppCrc != uCrcAppSource)
                    {
                        throw new PinUtilException();
                    }
                    else
                    {
                        bResult = (uAppCrc == uCrcAppSource);

                        if (bResult)
                        {
                            stPinName = stPinNameFromPin;
                            stPinRev = ConvertPinRevisionToString(uRevision);
                            stPinCrc = "CRC" + ConvertCrcToHex(uAppSourceCrc);
                            stPinDate = dateTime.ToString();
                        }
                        else
                        {
                            CodeFormatHelper.DoNothingButRespectCodingRules();
                        }
                    }
                }
            }
            else
            {
                CodeFormatHelper.DoNothingButRespectCodingRules();
            }

            string stAppCompile = appSourceParser.AppName;
            string stAppComment = appSourceParser.AppComment;
            string stAppExecVersion = appSourceParser.ExecutionVersion;
            DateTime dateTimeNow = DateTime.Now;
            // The download date is the current local time, formatted with the current culture.
            appInfo = CreateAppInfoCode(stAppCompile, stAppComment, stAppExecVersion, dateTimeNow.ToString(), stPinName, stPinRev, stPinCrc, stPinDate);

            if (bResult)
            {
                stPinInfo = "[" + appSourceParser.AppName + " | " + stPinName + " | " + stPinRev + " | " + stPinCrc + " | " + stPinDate + "]";
                return true;
            }
            else
            {
                stPinInfo = PinUtil_Res.InWork;
                return false;
            }
        }

        /// <summary>
        /// Feeds every entry of the serialized object list to the checker and returns its verdict.
        /// Unlike the pin methods, this one does no included-CRC check on objectList and expects no
        /// pin-info section.
        /// </summary>
        internal static bool GetDownloadProjectState(byte[] appSource, byte[] appAux, byte[] objectList)
        {
            if (appSource == null || appSource.Length == 0)
                throw new ArgumentOutOfRangeException("appSource");

            if (objectList == null)
                throw new ArgumentOutOfRangeException("objectList");
            
            List<IObjectEntry> objectListDownloaded;
            PinUtilApplicationCodeParser appSourceParser = new PinUtilApplicationCodeParser(appSource);
            appSourceParser.ReadAllObjectsMetaData();
            
            List<IObjectEntry> objectListAux = null;

            if (appAux != null)
            {
                PinUtilAuxFileParser appAuxParser = new PinUtilAuxFileParser(appAux);
                appAuxParser.ReadAuxObjectsMetaData();
                Debug.Assert(appAuxParser.ObjectList != null);
                objectListAux = appAuxParser.ObjectList;
            }
            else
            {
                CodeFormatHelper.DoNothingButRespectCodingRules();
            }

            Debug.Assert(appSourceParser.ObjectList != null);
            PinUtilObjectsInPinChecker objectsInPinChecker = new PinUtilObjectsInPinChecker(appSourceParser.ObjectList, objectListAux);

            DeserializeObjectList(objectList, out objectListDownloaded);

            Debug.Assert(objectListDownloaded != null);

            foreach (IObjectEntry objectEntry in objectListDownloaded)
            {
                objectsInPinChecker.CheckObject(objectEntry);
            }

            // check if app objectlist has all data necessary in pin objectlist
            bool toReturn = objectsInPinChecker.CheckIfAllObjectsInPin();
            return toReturn;
        }

        /// <summary>
        /// Compares objectList with the object list of currentPin, or with null when there is no
        /// pin yet, and returns the comparer's per-object entries. The list must be non-empty and
        /// hold only fully populated ObjectEntry instances.
        /// </summary>
        internal static List<IObjectCompareEntry> GetPinListDisplay(byte[] currentPin, List<IObjectEntry> objectList)
        {
            if (currentPin != null && (currentPin.Length == 0))
                throw new ArgumentOutOfRangeException("currentPin");
            if (objectList == null || !(objectList.Count > 0))
                throw new ArgumentOutOfRangeException("objectList");
            foreach (IObjectEntry objectEntry in objectList)
            {
                if (objectEntry as ObjectEntry == null)
                    throw new ArgumentNullException("objectList");

                if ((objectEntry.Name == null) || (objectEntry.Domain == null) || objectEntry.Type == null)
                    throw new ArgumentNullException("objectList");
                if (objectEntry.Version == null)
                    throw new ArgumentNullException("objectList");
            }

            if (currentPin != null && (!SafetyCodeReader.CheckByteArrayAgainstIncludedCrc(currentPin)))
                throw new ArgumentOutOfRangeException("currentPin");

            List<IObjectEntry> objectListPin = null;

            if (currentPin != null)
            {
                String stDummy;
                uint uDummy;
                DateTime dateTimeDummy;
                DeserializePin(currentPin, out objectListPin, out stDummy, out uDummy, out uDummy, out dateTimeDummy, out uDummy);
                Debug.Assert(objectListPin != null);
            }
            else
            {
                CodeFormatHelper.DoNothingButRespectCodingRules();
            }

            PinUtilPinComparer pupc = new PinUtilPinComparer(objectList, objectListPin);
            List<IObjectCompareEntry> retList = pupc.Compare();
            // Test hook: lets the result list be altered before it is returned.
            if (TestHelper.DataManipulationManager != null)
            {
                TestHelper.DataManipulationManager.ManipulateIncomingObject(retList, "PinObjectCompareEntryList");
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            return retList;
        }

        /// <summary>
        /// Deserializes each pin that is present and builds a PinCompareEntry in which a missing
        /// side shows an empty name, revision and date and a null CRC. ComparePinInfo then marks
        /// the differing fields, and PinUtilPinComparer compares the two object lists.
        /// </summary>
        internal static List<IObjectCompareEntry> GetPinCompareContent(byte[] currentPin, byte[] comparePin, out IPinCompareEntry comparedPinInfo)
        {
            if (currentPin != null && (currentPin.Length == 0))
                throw new ArgumentOutOfRangeException("currentPin");
            if (comparePin != null && (comparePin.Length == 0))
                throw new ArgumentOutOfRangeException("comparePin");
            if (currentPin != null && (!SafetyCodeReader.CheckByteArrayAgainstIncludedCrc(currentPin)))
                throw new ArgumentOutOfRangeException("currentPin");
            if (comparePin != null && (!SafetyCodeReader.CheckByteArrayAgainstIncludedCrc(comparePin)))
                throw new ArgumentOutOfRangeException("comparePin");

            List<IObjectEntry> objectListProject = null;
            string stNameProject = string.Empty;
            uint uCrcProject = 0;
            uint uCrcAppProject = 0;
            uint uRevProject = 0;
            // DateTime.MaxValue marks the absence of a pin and becomes an empty date string below,
            // just as revision 0 becomes an empty revision string.
            DateTime dateTimeProject = DateTime.MaxValue;
            if (currentPin != null)
            {
                // Following DeserializePin's parameter order, uCrcProject gets the download CRC
                // and uCrcAppProject gets the app-pin CRC.
                DeserializePin(currentPin, out objectListProject, out stNameProject, out uRevProject, out uCrcProject, out dateTimeProject, out uCrcAppProject);
                Debug.Assert(objectListProject != null);
            }
            else
            {
                CodeFormatHelper.DoNothingButRespectCodingRules();
            }

            List<IObjectEntry> objectListPin = null;
            string stNamePin = string.Empty;
            uint uCrcPin = 0;
            uint uCrcAppPin = 0;
            uint uRevPin = 0;
            DateTime dateTimePin = DateTime.MaxValue;
            if (comparePin != null)
            {
                DeserializePin(comparePin, out objectListPin, out stNamePin, out uRevPin, out uCrcPin, out dateTimePin, out uCrcAppPin);
                Debug.Assert(objectListPin != null);
            }
            else
            {
                CodeFormatHelper.DoNothingButRespectCodingRules();
            }

            string stRevProject = uRevProject == 0 ? string.Empty : ConvertPinRevisionToString(uRevProject);
            string stRevPin = uRevPin == 0 ? string.Empty : ConvertPinRevisionToString(uRevPin);
            string stDateProject = DateTime.MaxValue == dateTimeProject ? string.Empty : dateTimeProject.ToString();
            string stDatePin = DateTime.MaxValue == dateTimePin ? string.Empty : dateTimePin.ToString();
            // Holds the app-pin CRC, or null when the revision is 0, that is, when no pin was
            // deserialized.
            uint? uRevisionProject = uRevProject != 0 ? (uint?)(uCrcAppProject) : null;
            uint? uRevisionPin = uRevPin != 0 ? (uint?)(uCrcAppPin) : null;
            PinCompareEntry pinInfo = new PinCompareEntry(
                stNameProject,
                stRevProject,
                uRevisionProject,
                stDateProject,
                stNamePin,
                stRevPin,
                uRevisionPin,
                stDatePin);
            ComparePinInfo(pinInfo);
            comparedPinInfo = pinInfo;

            PinUtilPinComparer pupc = new PinUtilPinComparer(objectListProject, objectListPin);
            List<IObjectCompareEntry> retList = pupc.Compare();
            return retList;
        }

        /// <summary>
        /// Returns the pin-info fields of currentPin. A null currentPin yields an empty name,
        /// revision 0, DateTime.MaxValue and zero CRCs. A non-null pin must be non-empty and pass
        /// its CRC check.
        /// </summary>
        internal static void GetPinInfoContent(byte[] currentPin, out string stPinName, out uint uPinRevision, out DateTime dtPinDateTime, out uint uAppPinCrc, out uint uDownloadCrc)
        {
            if (currentPin != null && (currentPin.Length == 0))
                throw new ArgumentOutOfRangeException("currentPin");

            if (currentPin != null && (!SafetyCodeReader.CheckByteArrayAgainstIncludedCrc(currentPin)))
                throw new ArgumentOutOfRangeException("currentPin");
            
            // initial state not reached, exit without results
            stPinName = string.Empty;
            uPinRevision = 0;
            dtPinDateTime = DateTime.MaxValue;
            uAppPinCrc = 0;
            uDownloadCrc = 0;
            if (currentPin == null)
            {
                return;
            }

            CodeFormatHelper.DoNothingButRespectCodingRules();

            List<IObjectEntry> dummyObjListPin;
            DeserializePin(currentPin, out dummyObjListPin, out stPinName, out uPinRevision, out uDownloadCrc, out dtPinDateTime, out uAppPinCrc);
            // Test hook: each value may be replaced, and the casts require the hook to return the
            // same type it received.
            if (TestHelper.DataManipulationManager != null)
            {
                stPinName = (string)TestHelper.DataManipulationManager.ManipulateIncomingObject(stPinName, "PinName");
                uPinRevision = (uint)TestHelper.DataManipulationManager.ManipulateIncomingObject(uPinRevision, "PinRevision");
                dtPinDateTime = (DateTime)TestHelper.DataManipulationManager.ManipulateIncomingObject(dtPinDateTime, "PinDateTime");
                uDownloadCrc = (uint)TestHelper.DataManipulationManager.ManipulateIncomingObject(uDownloadCrc, "DownloadCRC");
                uAppPinCrc = (uint)TestHelper.DataManipulationManager.ManipulateIncomingObject(uAppPinCrc, "AppPinCRC");
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
        }

        /// <summary>
        /// Fills an AppInfo from a block made by CreateAppInfoCode, and an empty array yields an
        /// AppInfo with nothing set. The eight references are read in the order CreateAppInfoCode
        /// writes them, so both methods must change together.
        /// </summary>
        internal static void GetAppInfoTexts(byte[] appInfo, out IAppInfo obj)
        {
            if (appInfo == null || (0 > appInfo.Length))
                throw new ArgumentOutOfRangeException("appInfo");

            AppInfo appInfoObj = new AppInfo();
            obj = appInfoObj;
            // initial state not reached, exit without results
            if (appInfo.Length == 0)
            {
                return;
            }

            CodeFormatHelper.DoNothingButRespectCodingRules();

            SafetyCodeReader scr = new SafetyCodeReader(appInfo);

            PinUtilStringTableReader stringTableReader = new PinUtilStringTableReader(scr, CodeFormatSectionTags.MetaStringTable);
            stringTableReader.ReadSection();
            appInfoObj.ValueAppName = stringTableReader.GetString(scr.ReadInt32());
            appInfoObj.ValueAppComment = stringTableReader.GetString(scr.ReadInt32());
            appInfoObj.ValueExecVersion = stringTableReader.GetString(scr.ReadInt32());
            appInfoObj.ValueDownloadDate = stringTableReader.GetString(scr.ReadInt32());
            appInfoObj.ValuePinName = stringTableReader.GetString(scr.ReadInt32());
            appInfoObj.ValuePinRevision = stringTableReader.GetString(scr.ReadInt32());
            appInfoObj.ValuePinCrc = stringTableReader.GetString(scr.ReadInt32());
            appInfoObj.ValueLastChange = stringTableReader.GetString(scr.ReadInt32());
        }

        /// <summary>
        /// Writes the content string table (each entry's Name, Type, Version and Domain, then the
        /// pin name), followed by the object list section that refers into it. It returns the pin
        /// name's reference for the pin-info section. The table comes first because DeserializePin
        /// reads it first.
        /// </summary>
        private static int WriteStringTableAndObjectList(SafetyCodeWriter scw, List<IObjectEntry> objectList, string stPinName)
        {
            PinUtilStringTableWriter stringTableWriter = new PinUtilStringTableWriter(scw, CodeFormatSectionTags.ContentStringTable);

            for (int nIndex = 0; nIndex < objectList.Count; nIndex++)
            {
                IObjectEntry objectEntry = objectList[nIndex];
                stringTableWriter.AddString(objectEntry.Name);
                stringTableWriter.AddString(objectEntry.Type);
                stringTableWriter.AddString(objectEntry.Version);
                stringTableWriter.AddString(objectEntry.Domain);
            }

            stringTableWriter.AddString(stPinName);
            stringTableWriter.WriteSection();

            PinUtilObjectListWriter objectListWriter = new PinUtilObjectListWriter(scw, stringTableWriter, objectList);
            objectListWriter.WriteSection();

            int nPinRef = stringTableWriter.GetStringRef(stPinName);
            return nPinRef;
        }

        /// <summary>
        /// Produces revision text such as "#4" for 4, formatted with the invariant culture.
        /// </summary>
        private static string ConvertPinRevisionToString(uint uPinRev)
        {
            string stResult = "#" + uPinRev.ToString(CultureInfo.InvariantCulture);
            return stResult;
        }

        /// <summary>
        /// Flags each of name, revision, CRC and last-change date as Changed when its content
        /// differs from its base value; matching fields keep their existing flag.
        /// </summary>
        private static void ComparePinInfo(IPinCompareEntry compareEntry)
        {
            if ((string)compareEntry.Name.Content != compareEntry.NameBase)
                compareEntry.Name.Changed = ChangeFlags.Changed;
            else
                CodeFormatHelper.DoNothingButRespectCodingRules();

            if ((string)compareEntry.Revision.Content != compareEntry.RevisionBase)
                compareEntry.Revision.Changed = ChangeFlags.Changed;
            else
                CodeFormatHelper.DoNothingButRespectCodingRules();

            if ((string)compareEntry.Crc.Content != compareEntry.CrcBase)
                compareEntry.Crc.Changed = ChangeFlags.Changed;
            else
                CodeFormatHelper.DoNothingButRespectCodingRules();

            if ((string)compareEntry.ValueLastChange.Content != compareEntry.ValueLastChangeBase)
                compareEntry.ValueLastChange.Changed = ChangeFlags.Changed;
            else
                CodeFormatHelper.DoNothingButRespectCodingRules();
        }

        /// <summary>
        /// Reads the three pin sections in the order CreatePin writes them (content string table,
        /// object list, pin info), then resolves the pin name through the string table. Outputs
        /// start at the values used elsewhere for no pin: empty name, 0 and DateTime.MaxValue.
        /// Callers check the CRC first and pass only non-empty input.
        /// </summary>
        private static void DeserializePin(byte[] pinCode, out List<IObjectEntry> objectList, out string stPinName, out uint uPinRevision, out uint uDownloadCrc, out DateTime dtDateTime, out uint uAppPinCrc)
        {
            Debug.Assert(pinCode != null && pinCode.Length != 0);

            objectList = null;
            stPinName = string.Empty;
            uPinRevision = 0;
            uDownloadCrc = 0;
            dtDateTime = DateTime.MaxValue;
            uAppPinCrc = 0;

            if (TestHelper.DataManipulationManager != null)
            {
                string stCaller = "Unknown";
                // Frame 1 is the method that called DeserializePin, and its name labels the data
                // passed to the test hook.
                StackFrame[] frames = new StackTrace(false).GetFrames();
                if (frames != null)
                {
                    stCaller = frames[1].GetMethod().Name;
                }
                else
                {
                    CodeFormatHelper.DoNothingButRespectCodingRules();
                }
                TestHelper.DataManipulationManager.ManipulateIncomingObject(pinCode, "AppPinBeforeDeserialization:" + stCaller);
            }
            else
            {
                CodeFormatHelper.DoNothingButRespectCodingRules();
            }

            SafetyCodeReader scr = new SafetyCodeReader(pinCode);

            PinUtilStringTableReader stringTableReader = new PinUtilStringTableReader(scr, CodeFormatSectionTags.ContentStringTable);
            stringTableReader.ReadSection();

            PinUtilObjectListReader objectListReader = new PinUtilObjectListReader(scr, stringTableReader);
            objectListReader.ReadSection();
            objectList = objectListReader.GetObjectList();

            PinUtilPinInfoReader pinInfoReader = new PinUtilPinInfoReader(scr);
            pinInfoReader.ReadSection();
            int nPinRef;
            pinInfoReader.GetPinInfo(out uAppPinCrc, out nPinRef, out uPinRevision, out uDownloadCrc, out dtDateTime);
            stPinName = stringTableReader.GetString(nPinRef);
        }

        /// <summary>
        /// Reads only the first two sections, the string table and the object list; no later
        /// section is read.
        /// </summary>
        private static void DeserializeObjectList(byte[] abObjectList, out List<IObjectEntry> objectList)
        {
            Debug.Assert(abObjectList != null && abObjectList.Length != 0);

            objectList = null;

            SafetyCodeReader scr = new SafetyCodeReader(abObjectList);

            PinUtilStringTableReader stringTableReader = new PinUtilStringTableReader(scr, CodeFormatSectionTags.ContentStringTable);
            stringTableReader.ReadSection();

            PinUtilObjectListReader objectListReader = new PinUtilObjectListReader(scr, stringTableReader);
            objectListReader.ReadSection();
            objectList = objectListReader.GetObjectList();
        }

        /// <summary>
        /// Returns false on a length difference or at the first differing byte, and true only when
        /// every byte matches.
        /// </summary>
        private static bool CheckByteArraysForEquality(byte[] x, byte[] y)
        {
            Debug.Assert(x != null && y != null);

            if (x.Length != y.Length)
            {
                return false;
            }

            CodeFormatHelper.DoNothingButRespectCodingRules();

            for (int nIndex = 0; nIndex < x.Length; nIndex++)
            {
                if (x[nIndex] != y[nIndex])
                {
                    return false;
                }

                CodeFormatHelper.DoNothingButRespectCodingRules();
            }

            return true;
        }

        /// <summary>
        /// Returns the Name of the entry whose Type is "APP". The asserts expect exactly one such
        /// entry; without asserts the last match wins, or null is returned when there is none.
        /// </summary>
        private static string GetApplicationNameFromObjectList(List<IObjectEntry> objectList)
        {
            Debug.Assert(objectList != null);

            string stAppName = null;
            foreach (IObjectEntry objectEntry in objectList)
            {
                if ("APP" == objectEntry.Type)
                {
                    Debug.Assert(stAppName == null);
                    stAppName = objectEntry.Name;
                }
                else
                {
                    CodeFormatHelper.DoNothingButRespectCodingRules();
                }
            }

            Debug.Assert(stAppName != null);
            return stAppName;
        }

        /// <summary>
        /// Formats as eight upper-case hex digits split by an underscore after the fourth, so
        /// 0x1A2B3C4D gives "16#1A2B_3C4D" and 0 gives "16#0000_0000".
        /// </summary>
        internal static string ConvertCrcToHex(uint uCrc)
        {
            string stHex = uCrc.ToString("X8");
            stHex = stHex.Insert(4, "_");
            string stResult = "16#" + stHex;
            return stResult;
        }

        /// <summary>
        /// Writes a meta string table with the eight strings, then their eight references in the
        /// same order. GetAppInfoTexts reads this layout back, so the order must stay in step.
        /// </summary>
        private static byte[] CreateAppInfoCode(string stAppName, string stAppComment, string stExecutionVersion, string stDownloadDate, string stPinName, string stPinRevision, string stPinCrc, string stPinDate)
        {
            SafetyCodeWriter scw = new SafetyCodeWriter();

            PinUtilStringTableWriter stringTableWriter = new PinUtilStringTableWriter(scw, CodeFormatSectionTags.MetaStringTable);
            stringTableWriter.AddString(stAppName);
            stringTableWriter.AddString(stAppComment);
            stringTableWriter.AddString(stExecutionVersion);
            stringTableWriter.AddString(stDownloadDate);
            stringTableWriter.AddString(stPinName);
            stringTableWriter.AddString(stPinRevision);
            stringTableWriter.AddString(stPinCrc);
            stringTableWriter.AddString(stPinDate);
            stringTableWriter.WriteSection();

            scw.WriteInt32(stringTableWriter.GetStringRef(stAppName));
            scw.WriteInt32(stringTableWriter.GetStringRef(stAppComment));
            scw.WriteInt32(stringTableWriter.GetStringRef(stExecutionVersion));
            scw.WriteInt32(stringTableWriter.GetStringRef(stDownloadDate));
            scw.WriteInt32(stringTableWriter.GetStringRef(stPinName));
            scw.WriteInt32(stringTableWriter.GetStringRef(stPinRevision));
            scw.WriteInt32(stringTableWriter.GetStringRef(stPinCrc));
            scw.WriteInt32(stringTableWriter.GetStringRef(stPinDate));

            byte[] result;
            scw.GetCodeAndReset(out result);
            return result;
        }
    }
}
