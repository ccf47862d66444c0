/*
 * Configuration half of the trend recording object. It keeps the file limit, the interval task
 * settings and the measure slowdown factor, and it builds the .sqlite storage and metadata file
 * names from the owning application and the packet name. Defaults come either from fixed values in
 * CreateInstance or from the device's target settings. It also offers find and replace:
 * GetSearchableTextBlocks tags each string with an editor position that encodes the field kind and
 * the variable index. Replace2 decodes that position, plus an offset taken from the top 16 bits,
 * to edit the same string in place.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using System.Diagnostics;
using PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration;
using PELTELOR.ElreVia.TrendRecordingObjects.Limits;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    internal sealed partial class TrendRecordingObject : AbstractTrendRecordingObject, ITrendRecordingObject4, ITrendRecordingObject3, ITrendRecordingObject2, IObject, IGenericObject, IArchivable, ICloneable, IComparable, ILanguageModelProvider, ILanguageModelProviderWithDependencies, IStructuredLanguageModelProvider, IFindReplace3, IFindReplace2, IFindReplace
    {
        /// <summary>
        /// Read once, at type initialization, from the PlugInGuidAttribute on the executing
        /// assembly.
        /// </summary>
        private static readonly Guid PLUGIN_GUID = PlugInGuidAttribute.FromAssembly(Assembly.GetExecutingAssembly()).Guid;	

        /// <summary>
        /// Fixes Namespace guid
        /// </summary>
        internal static readonly Guid TREND_RECORDING_CLASS_NAMESPACE = new Guid("{97CA6D03-29C4-4C3D-9AA6-BA4A397EBD28}");

        #region Nested class

        /// <summary>
        /// Exposes the base generator through IUniqueIdGenerator by explicit implementation. Each
        /// of the six members forwards to the method of the same name on DefaultUniqueIdGenerator.
        /// </summary>
        private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            void IUniqueIdGenerator.Reset()
            { this.Reset(); }

            long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            { return this.GetNext(bMarkAsUsed); }

            void IUniqueIdGenerator.Use(long nId)
            { this.Use(nId); }

            bool IUniqueIdGenerator.IsUsed(long nId)
            { return this.IsUsed(nId); }

            void IUniqueIdGenerator.RestoreFromString(string st)
            {
                this.RestoreFromString(st);
            }

            string IUniqueIdGenerator.StoreToString()
            { return this.StoreToString(); }
        }

        /// <summary>
        /// Helpclass to collect relevant data from packet.
        /// </summary>
        private class PacketData
        {
            /// <summary>
            /// Every count starts at zero, both names start at null and the limit starts at
            /// NoLimit, so a holder that is only partly filled still has defined values.
            /// </summary>
            public PacketData()
            {
                CountVariables = 0;
                TaskName = null;
                PacketName = null;
                BufferEntries = 0;
                StoreEveryNMilliseconds = 0;
                MaxRecordCount = 0;
                MaxNumberOfVariables = 0;
                ConfiguredSizeBytes = 0;
                FileLimit = FileLimit.NoLimit;
            }

            public int CountVariables { get; set; }

            public string TaskName { get; set; }

            public string PacketName { get; set; }

            public uint BufferEntries { get; set; }

            public uint StoreEveryNMilliseconds { get; set; }

            public uint MaxRecordCount { get; set; }

            public byte MaxNumberOfVariables { get; set; }

            public ulong ConfiguredSizeBytes { get; set; }

            public FileLimit FileLimit { get; set; }
        }

        #endregion

        /// <summary>
        /// Starts as NoLimit. CreateInstance replaces it with 16 MB, and
        /// SetDefaultValuesFromDeviceDesciption may replace it again from target settings.
        /// </summary>
        [DefaultSerialization("Limit")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private IFileLimit _fileLimit = new NoLimit();

        /// <summary>
        /// Used to calculate the buffer size on the target.
        /// </summary>
        internal uint BufferSize
        {
            // No range check is made here; the value is stored exactly as given.
            get { return _uiBufferSize; }
            set { _uiBufferSize = value; }
        }

        [DefaultSerialization("LanguageModelData")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private TrendRecordingLanguageModelData _trendRecordingLanguageModelData = new TrendRecordingLanguageModelData();

        /// <summary>
        /// The StorageDefaultValue attribute and the initializer both say 15, so keep them equal
        /// when either one changes. The same pairing holds for the interval unit and the interval
        /// value below.
        /// </summary>
        [DefaultSerialization("IntervalTaskPriority")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue((short)15)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private short _taskPriority = 15;

        [DefaultSerialization("IntervalTimeUnit")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(ETimeUnits.Milliseconds)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private ETimeUnits _intervalTimeUnit = ETimeUnits.Milliseconds;

        [DefaultSerialization("IntervalTimeValue")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(1U)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private uint _uintervalTimeValue = 1;

        /// <summary>
        /// An empty string means no factor is set, and GetSearchableTextBlocks skips the factor
        /// when it is empty.
        /// </summary>
        [DefaultSerialization("MeasureSlowdownFactor")]
        [StorageVersion("4.7.0.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private string _measureSlowdownFactor = "";
        public string MeasureSlowdownFactor
        {
            get { return _measureSlowdownFactor; }
            set
            {
                // Null is rejected so that the empty-string convention holds. Replace2 writes the
                // field by ref and bypasses this check.
                if (value == null)
                {
                    throw new ArgumentNullException("MeasureSlowdownFactor");
                }
                _measureSlowdownFactor = value;
            }
        }

        private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        #region ELREVIA specific

        /// <summary>
        /// Trend storage file name. It consists of the application name and the packet name,
        /// e.g. "Application.TrendRecording.sqlite".
        /// </summary>
        internal string TrendStorageFileName
        {
            get
            {
                return GetTrendStorageFileName(ETrendStorageVersionsIncompatibleChanges.Version0_Initial);
            }
        }

        /// <summary>
        /// Returns an empty string when no packet exists. Otherwise it returns application name,
        /// packet name and an optional version suffix. Example: application "App", packet "Trend"
        /// and a version whose int value is 2 give "App.Trend.2.sqlite". Version0_Initial gives
        /// "App.Trend.sqlite", and with no owning application the result is "Trend.sqlite".
        /// </summary>
        internal string GetTrendStorageFileName(ETrendStorageVersionsIncompatibleChanges eVersionOfIncompatibleChange)
        {
            if (_packet != null)
            {
                // The object may sit outside any application, in which case the name prefix stays
                // empty.
                IMetaObjectStub mosApp = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(ApplicationObject.IApplicationObject));
                string appName = string.Empty;
                if (mosApp != null)
                    appName = string.Format("{0}.", mosApp.Name);

                string stVersionWithIncompatibleChanges = string.Empty;

                // Only versions after the initial one add a suffix, so existing initial file names
                // stay unchanged.
                if (eVersionOfIncompatibleChange != ETrendStorageVersionsIncompatibleChanges.Version0_Initial)
                    stVersionWithIncompatibleChanges = string.Format(".{0}", (int)eVersionOfIncompatibleChange);

                return string.Format("{0}{1}{2}.sqlite", appName, _packet.PacketName, stVersionWithIncompatibleChanges);
            }
            else
                return string.Empty;
        }

        internal string GetTrendStorageMetaDataFileName(ETrendStorageVersionsIncompatibleChanges eVersionOfIncompatibleChange)
        {
            // An empty storage name (no packet) gives an empty metadata name rather than
            // ".metadata".
            string stStorageFileName = GetTrendStorageFileName(eVersionOfIncompatibleChange);
            if (string.IsNullOrEmpty(stStorageFileName))
                return string.Empty;

            return string.Format("{0}.metadata", stStorageFileName);
        }

        /// <summary>
        /// Create a new instance
        /// </summary>
        internal static TrendRecordingObject CreateInstance()
        {
            // When TryCreateTraceMgrPacket returns null, the packet is not assigned here, and the
            // file name methods then return empty strings.
            TrendRecordingObject trendRec = new TrendRecordingObject();
            ITraceMgrPacket3 packet3 = APEnvironment.TryCreateTraceMgrPacket();
            if (packet3 != null)
                trendRec.Packet = packet3.CreateDefaultInstance();

            // The fixed default limit is 16 MB. SetDefaultValuesFromDeviceDesciption can override
            // it later from the device.
            StorageSizeLimit defaultLimit = new StorageSizeLimit();
            defaultLimit.Unit = StorageSizeUnit.MB;
            defaultLimit.Size = 16;
            trendRec.Limit = defaultLimit;
            trendRec.StoreEveryNMilliseconds = TREND_INTERVAL_MODE_INTERVAL;
            trendRec.MaxNumberOfVariables = 10;
            return trendRec;
        }

        /// <summary>
        /// Example: "Motor" gives "__GVL__TrendRecording__Motor".
        /// </summary>
        internal static string GetGvlName(string stObjectName)
        {
            return string.Format("__GVL__TrendRecording__{0}", stObjectName);
        }


        /// <summary>
        /// Every time a code generation is done new guids must exist. 
        /// </summary>
        internal void UpdateGuids()
        {
            // Replaces the whole language model data object instead of editing it, so nothing from
            // the previous instance carries over.
            _trendRecordingLanguageModelData = new TrendRecordingLanguageModelData();
        }

        /// <summary>
        /// Set the values for MaxNumberOfVariables, StoreEveryNMilliseconds and the storage limit from the target settings.
        /// </summary>
        internal void SetDefaultValuesFromDeviceDesciption(IMetaObjectStub mosDevice)
        {
            // Returns silently when the device cannot be read, which keeps all current values.
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mosDevice.ProjectHandle, mosDevice.ObjectGuid);
            if (mo == null)
                return;

            // The cast throws if the stub does not refer to a device object.
            IDeviceObject devObj = (IDeviceObject)mo.Object;
            int maxNumberOfRecords = Utilities.GetTargetSettingIntValue(devObj, LocalTargetSettings.MaxNumberOfRecords);
            bool bFound;
            // bFound separates a missing setting from one that is present. A missing setting falls
            // back to 10000 ms, while a present value of zero or less keeps the current interval.
            int storeEveryNMilliseconds = Utilities.GetTargetSettingIntValue(devObj, LocalTargetSettings.StoreEveryNMillis, out bFound);
            if (!bFound) storeEveryNMilliseconds = 10000;
            int limit = Utilities.GetTargetSettingIntValue(devObj, LocalTargetSettings.StorageLimit);
            int limitValue = Utilities.GetTargetSettingIntValue(devObj, LocalTargetSettings.StorageLimitValue);

            // The variable count is stored in a byte, so only 1 to 255 are taken. Other values
            // leave the current count in place.
            if (0 < maxNumberOfRecords && maxNumberOfRecords < 256)
            {
                _byMaxNumberOfVariables = (byte)maxNumberOfRecords;
            }
            if (0 < storeEveryNMilliseconds)
            {
                _uiStoreEveryNMilliseconds = (uint)storeEveryNMilliseconds;
            }
            // Accepts only int values from 0 up to SizeLimited's value, which relies on the
            // FileLimit members below being ordered that way. Out-of-range settings keep the
            // current limit.
            if (0 <= limit && limit <= (int)FileLimit.SizeLimited)
            {
                switch ((FileLimit)limit)
                {
                    case FileLimit.NoLimit:
                        _fileLimit = new NoLimit();
                        break;
                    case FileLimit.CountRecordsLimited:
                        // A record limit of zero or less is ignored, and the previous limit stays
                        // in place.
                        if (0 < limitValue)
                        {
                            CountRecordsLimit limit1 = new CountRecordsLimit();
                            limit1.CountRecords = (ulong)limitValue;
                            _fileLimit = limit1;
                        }
                        break;
                    case FileLimit.SizeLimited:
                        // Values under 1024 bytes are ignored because CalculatBigStorageSizeLimit
                        // requires at least 1024.
                        if (1024 <= limitValue)
                        {
                            _fileLimit = CalculatBigStorageSizeLimit(limitValue);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Calculate a big StorageSizeLimit.
        /// </summary>
        /// <param name="limitValue">Value must be >= 1024</param>
        private StorageSizeLimit CalculatBigStorageSizeLimit(int limitValue)
        {
            // Divides by 1024 and scales the unit by 1024 until the number drops below 1024. The
            // remainder is discarded, so the result rounds down. Example: 5,000,000 gives 4882
            // after one pass and 4 after a second, so Size is 4 and Unit is Bytes scaled twice by
            // 1024. The cast in the loop only yields a defined unit if each StorageSizeUnit value
            // is 1024 times the previous one.
            Debug.Assert(limitValue >= 1024, "limitValue >= 1024");
            StorageSizeLimit storageSizeLimit = new StorageSizeLimit();
            StorageSizeUnit unit = StorageSizeUnit.Bytes;
            while (limitValue >= 1024)
            {
                limitValue /= 1024;
                unit = (StorageSizeUnit)((long)unit * 1024);
            }
            storageSizeLimit.Size = (ulong)limitValue;
            storageSizeLimit.Unit = unit;
            return storageSizeLimit;
        }

        #endregion

        #region IFindReplace3 and IFindReplace2 Members

        /// <summary>
        ///  Replaces text in a variable name, a variable record condition, the record condition
        ///  or the measure slowdown factor.
        /// </summary>
        public IMessage Replace2(long nPosition, int nLength, string stReplacement)
        {
            // DetermineEditorPosition overwrites this with the variable index. -1 means no
            // variable and fails the range check below.
            int index = -1;

            EEditorPosition eVerbose = APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EEditorPosition)nPosition, out index);
            // The top 16 bits of the position carry the character offset inside the target string.
            // Example: a position with 5 in those bits replaces text starting at character 5.
            short offset = (short)(nPosition >> 48);

            switch (eVerbose)
            {
                case EEditorPosition.VariableTableVariableName:
                case EEditorPosition.VariableTableVariableRecordCondition:
                    {
                        ITraceMgrVariable[] variables = _packet.Variables;
                        // An index outside the current variables array is silently ignored, for
                        // instance when a variable was removed after the search ran.
                        if (0 <= index && index < variables.Length)
                        {
                            switch (eVerbose)
                            {
                                case EEditorPosition.VariableTableVariableName:
                                    variables[index].VariableName = HelpReplaceInString(variables[index].VariableName, offset, nLength, stReplacement);
                                    break;
                                case EEditorPosition.VariableTableVariableRecordCondition:
                                    // Only variables that implement ITraceMgrVariable8 have a
                                    // record condition, so other variables are left unchanged.
                                    if (variables[index] is ITraceMgrVariable8)
                                    {
                                        ITraceMgrVariable8 variable8 = variables[index] as ITraceMgrVariable8;
                                        variable8.RecordCondition = HelpReplaceInString(variable8.RecordCondition, offset, nLength, stReplacement);
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                case EEditorPosition.GeneralRecordCondition:
                    _packet.Condition = HelpReplaceInString(_packet.Condition, offset, nLength, stReplacement);
                    break;
                case EEditorPosition.GeneralMeasureSlowdownFactor:
                    // Writes the field directly by ref, so the setter's null check does not run.
                    HelpReplaceInString(ref _measureSlowdownFactor, offset, nLength, stReplacement);
                    break;
            }
            // Always returns null. Replace discards the result anyway.
            return null;
        }

        private string HelpReplaceInString(string str, short offset, int length, string replacement)
        {
            HelpReplaceInString(ref str, offset, length, replacement);
            return str;
        }

        /// <summary>
        /// Removes and then inserts at the same offset. Example: "abcdef" with offset 2, length 3
        /// and "X" becomes "abf" and then "abXf". Remove throws when offset plus length runs past
        /// the end of the string.
        /// </summary>
        private void HelpReplaceInString(ref string str, short offset, int length, string replacement)
        {
            str = str.Remove(offset, length);
            str = str.Insert(offset, replacement);
        }

        /// <summary>
        /// i follows the array position, so Replace2 can find the same variable again through the
        /// encoded index. Names are added even when empty, and conditions are added only when
        /// non-empty.
        /// </summary>
        private void AddVariablesSearchableTextBlocks(LList<SearchableTextBlock> result)
        {
            ITraceMgrVariable[] variables = _packet.Variables;
            if (variables != null && variables.Length > 0)
            {
                int i = 0;
                foreach (ITraceMgrVariable variable in variables)
                {
                    result.Add(CreateSearchableTextblock(variable.VariableName, EEditorPosition.VariableTableVariableName, i));
                    if (variable is ITraceMgrVariable8)
                    {
                        ITraceMgrVariable8 variable8 = variable as ITraceMgrVariable8;
                        if (!string.IsNullOrEmpty(variable8.RecordCondition))
                        {
                            result.Add(CreateSearchableTextblock(variable8.RecordCondition, EEditorPosition.VariableTableVariableRecordCondition, i));
                        }
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// PositionIds holds 0 followed by the encoded editor position. Both offsets are 0 because
        /// each block starts at the beginning of its own string.
        /// </summary>
        private SearchableTextBlock CreateSearchableTextblock(string text, EEditorPosition pos, int optVariableIndex = 0)
        {
            long nPos = (long)APEnvironment.EditorPositionCalculator.CalculateEditorPosition(pos, optVariableIndex);
            return new SearchableTextBlock() { Text = text, PositionIds = new long[] { 0, nPos }, PositionOffsets = new int[] { 0, 0 } };
        }

        /// <summary>
        /// Position is not used here, return all SearchableTextblocks
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            // Blocks come in a fixed order: each variable's name, then that variable's condition,
            // then the general record condition, and finally the slowdown factor.
            LList<SearchableTextBlock> result = new LList<SearchableTextBlock>();
            AddVariablesSearchableTextBlocks(result);

            string stCond = _packet.Condition;
            if (!string.IsNullOrEmpty(stCond))
            {
                result.Add(CreateSearchableTextblock(stCond, EEditorPosition.GeneralRecordCondition));
            }
            if (!string.IsNullOrEmpty(_measureSlowdownFactor))
            {
                result.Add(CreateSearchableTextblock(_measureSlowdownFactor, EEditorPosition.GeneralMeasureSlowdownFactor));
            }
            return result.ToArray();
        }

        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            // -1 and 0 are passed because the overload ignores position and length and always
            // returns every block.
            return GetSearchableTextBlocks(-1, 0);
        }
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            // Forwards to Replace2 and drops its return value.
            Replace2(nPosition, nLength, stReplacement);
        }
        #endregion
    }
}
