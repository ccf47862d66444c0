using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Service;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using System.IO;
using PELTELOR.ElreVia.Compiler;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Commands
{
    /// <summary>
    /// Implements an csv file writer.
    /// </summary>
    internal abstract class AbstractCsvFileWriter : IAlarmStorageServiceClientConsumer3
    {
        #region fields
        /// <summary>
        /// File stream.
        /// </summary>
        private StreamWriter _sw;
        /// <summary>
        /// AuthFileStream.
        /// </summary>
        private AuthFileStream _afs;

        /// <summary>
        /// The delimiter.
        /// </summary>
        protected string _stDelimiter;
        /// <summary>
        /// Last timestamp.
        /// </summary>
        protected long? _lTimestampLast;
        /// <summary>
        /// Timestamp 'active'.
        /// </summary>
        private long? _lTimestampActive;
        /// <summary>
        /// Timestamp 'inactive'.
        /// </summary>
        private long? _lTimestampInactive;
        /// <summary>
        /// Timestamp 'acknowledge'.
        /// </summary>
        private long? _lTimestampAcknowledge;
        /// <summary>
        /// Trigger value.
        /// </summary>
        protected ulong? _ulTriggerValue;
        /// <summary>
        /// ID of alarm group.
        /// </summary>
        private uint? _uiAlarmGroupID;
        /// <summary>
        /// ID of alarm.
        /// </summary>
        private uint? _uiAlarmID;
        /// <summary>
        /// Alarm state.
        /// </summary>
        protected byte? _byState;
        /// <summary>
        /// Type of 'TriggerValue' (MatchTrigger).
        /// </summary>
        protected byte? _byTriggerValueType;

        /// <summary>
        /// Type of latch variable
        /// </summary>
        internal struct LatchVariable
        {
            /// <summary>
            /// Value.
            /// </summary>
            internal object _value;
            /// <summary>
            /// Type.
            /// </summary>
            internal byte? _byType;
        }

        /// <summary>
        /// Offset (byte) of the element 'Acknowledge' within the GVL's data buffer.
        /// </summary>
        private int? _iOffsetAcknowledge;
        /// <summary>
        /// Offset (byte) of the element 'Inactive' within the GVL's data buffer.
        /// </summary>
        private int? _iOffsetInactive;
        /// <summary>
        /// Offset (byte) of the element 'Active' within the GVL's data buffer.
        /// </summary>
        private int? _iOffsetActive;
        /// <summary>
        /// Offset (byte) of the element 'Last' within the GVL's data buffer.
        /// </summary>
        private int? _iOffsetLast;

        /// <summary>
        /// The list of latch variables.
        /// </summary>
        protected LatchVariable[] _latchVariables;

        /// <summary>
        /// Set to true iff data is available that has not been written yet.
        /// </summary>
        private bool _bValidDataAvailable;

        /// <summary>
        /// The header is written.
        /// </summary>
        private bool _bHeaderWritten;
        /// <summary>
        /// Application store.
        /// </summary>
        protected IMetaObjectStub _mosAppl;
        /// <summary>
        /// Contains all Alarm Group-IDs with the corresponding Alarm Group.
        /// </summary>
        protected Dictionary<uint, IAlarmGroupObject> _htAlarmGroups;
        #endregion // fields

        #region abstract methods

        /// <summary>
        /// The CSV file's alarm header.
        /// </summary>
        protected abstract string AlarmHeaderString { get; }

        /// <summary>
        /// Gets the CSV file's alarm group header.
        /// </summary>
        protected abstract string AlarmGroupHeaderString { get; }

        /// <summary>
        /// Gets the CSV file's alarm class header.
        /// </summary>
        protected abstract string AlarmClassHeaderString { get; }

        /// <summary>
        /// Gets the header string ot typed values.
        /// </summary>
        /// <param name="iWhichTypedValue">Which typed value.</param>
        /// <returns>Header.</returns>
        /// <remarks><paramref name="iWhichTypedValue"/>: 0 for the trigger value, 
        /// 1 or larger for a latch variable.</remarks>
        protected abstract string GetTypedValueHeaderString(int iWhichTypedValue);

        #region toString-conversions

        /// <summary>
        /// Converts the timestamp to a string.
        /// </summary>
        /// <param name="lTimestamp">Timmestamp.</param>
        /// <returns>String.</returns>
        protected abstract string TimestampToString(long lTimestamp);

        /// <summary>
        /// Converts the specified value to a string.
        /// </summary>
        /// <param name="ulValue">Value.</param>
        /// <param name="byType">Byte type.</param>
        /// <returns>String representation of value.</returns>
        protected abstract string TypedValueToString(ulong? ulValue, byte? byType);

        /// <summary>
        /// Converts the alarm group to a string.
        /// </summary>
        /// <param name="uiAlarmGroupID">ID of alarm group.</param>
        /// <remarks>This is the conversion into the alarm group mnemonic.</remarks>
        /// <returns>String.</returns>
        protected abstract string AlarmGroupToString(uint uiAlarmGroupID);

        /// <summary>
        /// Converts the alarm to a string.
        /// </summary>
        /// <param name="uiAlarmGroupID">ID of alarm group.</param>
        /// <param name="uiAlarmID">ID of alarm.</param>
        /// <returns>String.</returns>
        protected abstract string AlarmToString(uint? uiAlarmGroupID, uint? uiAlarmID);

        /// <summary>
        /// Converts the state to a string.
        /// </summary>
        /// <param name="byState">State.</param>
        /// <returns>String.</returns>
        protected abstract string StateToString(byte byState);

        /// <summary>
        /// Converts the alarm class to a string.
        /// </summary>
        /// <param name="alarmClass">Alarm class object.</param>
        /// <returns>String.</returns>
        protected abstract string AlarmClassToString(IAlarmClassObject alarmClass);

        #endregion // toString-conversions
        #endregion // abstract methods

        #region other methods
        /// <summary>
        /// Initializes a new instance of the <b>AbstractCsvFileWriter</b> class.
        /// </summary>
        /// <param name="stFilePath">File path.</param>
        /// <param name="stDelimiter">The delimiter.</param>
        /// <param name="mosAppl">Application store of GVL.</param>
        internal AbstractCsvFileWriter(string stFilePath, string stDelimiter, IMetaObjectStub mosAppl)
        {
            // The file is opened in the constructor and stays open until Cleanup. The writer uses
            // UTF-16 (Encoding.Unicode), which writes a byte order mark, so readers must decode it
            // as UTF-16.
            _afs = AuthFile.OpenWrite(stFilePath);
            _sw = new StreamWriter(_afs, Encoding.Unicode);
            _stDelimiter = stDelimiter;
            _mosAppl = mosAppl;
            _bHeaderWritten = false;

            // prepare the alarm groups dictionary
            _htAlarmGroups = new Dictionary<uint, IAlarmGroupObject>();
            // AlarmConfigurationObject returns null unless the application has exactly one alarm
            // configuration. In that case the cast and .MetaObject access throw here, which aborts
            // construction after the file has already been opened.
            Guid guidAlarmConfiguration = ((IObject)this.AlarmConfigurationObject).MetaObject.ObjectGuid;
            foreach (IObject obj in ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllObjects(mosAppl.ProjectHandle, typeof(IAlarmGroupObject), guidAlarmConfiguration))
            {
                // The lookup is filtered by type IAlarmGroupObject, so the cast is expected to
                // succeed. A null result would throw on InternalID.
                IAlarmGroupObject alarmGroup = obj as IAlarmGroupObject;
                // duplicate IDs are probably not allowed; the first one is kept
                if (!_htAlarmGroups.ContainsKey(alarmGroup.InternalID))
                {
                    // The first group that reports a given InternalID is the one used for every
                    // later lookup by that ID.
                    _htAlarmGroups.Add(alarmGroup.InternalID, alarmGroup);
                }
            }
        }

        /// <summary>
        /// Gets the application GUID.
        /// </summary>
        /// <returns>Application GUID, or System.Guid.Empty if not available.</returns>
        protected Guid ApplGuid
        {
            get
            {
                // Returns Guid.Empty when no application store was given. Callers cannot tell this
                // apart from a real GUID except by comparing with Guid.Empty.
                Guid guidAppl = System.Guid.Empty;
                if (_mosAppl != null)
                {
                    guidAppl = _mosAppl.ObjectGuid;
                }
                return guidAppl;
            }
        }

        /// <summary>
        /// Writes the header.
        /// </summary>
        private void WriteHeader()
        {
            WriteString("TSLast", true);
            WriteString("TSActive", true);
            WriteString("TSInactive", true);
            WriteString("TSAck", true);
            WriteString(GetTypedValueHeaderString(0), true); // LastValue
            WriteString(this.AlarmGroupHeaderString, true);
            WriteString(this.AlarmHeaderString, true);
            WriteString(this.AlarmClassHeaderString, true);
            WriteString("State", true);
            WriteString("OffsetLast", true);
            WriteString("OffsetActive", true);
            WriteString("OffsetInactive", true);
            // The delimiter after OffsetAck depends on whether latch columns follow. WriteLine
            // must use the same rule, or header and data rows differ in column count.
            WriteString("OffsetAck", _latchVariables != null);
            if (_latchVariables != null)
            {
                for (int i = 0; i < _latchVariables.Length; i++)
                {
                    // Latch headers use index i + 1 because index 0 is the trigger value header.
                    // This matches the 1-based latch numbering in LatchVarRead.
                    WriteString(GetTypedValueHeaderString(i + 1), i < _latchVariables.Length - 1);
                }
            }
            _sw.Write("\r\n");
        }

        /// <summary>
        /// Writes a string.
        /// </summary>
        /// <param name="stString">String.</param>
        /// <param name="bWriteDelimiter">true iff a delimiter is to be written.</param>
        private void WriteString(string stString, bool bWriteDelimiter)
        {
            if (!string.IsNullOrEmpty(stString))
            {
                _sw.Write(stString);
            }
            if (bWriteDelimiter)
            {
                _sw.Write(_stDelimiter);
            }
        }

        /// <summary>
        /// Writes a timestamp.
        /// </summary>
        /// <param name="lTimestamp">Timestamp.</param>
        /// <param name="bWriteDelimiter">true iff a delimiter is to be written.</param>
        private void WriteTimestamp(long? lTimestamp, bool bWriteDelimiter)
        {
            string sTimestamp = null;
            if (lTimestamp.HasValue)
            {
                if (0 == lTimestamp.Value)
                {
                    sTimestamp = null;
                }
                else
                {
                    sTimestamp = TimestampToString(lTimestamp.Value);
                }
            }
            WriteString(sTimestamp, bWriteDelimiter);
        }

        /// <summary>
        /// Writes an integer (AlarmState etc.)
        /// </summary>
        /// <param name="iInt">Integer.</param>
        /// <param name="bWriteDelimiter">true iff a delimiter is to be written.</param>
        private void WriteInt(int? iInt, bool bWriteDelimiter)
        {
            string sInt = null;
            if (iInt.HasValue)
            {
                if (-1 == iInt.Value)
                {
                    sInt = null;
                }
                else
                {
                    sInt = iInt.ToString();
                }
            }
            WriteString(sInt, bWriteDelimiter);
        }

        /// <summary>
        /// Writes a typed value. This is either a variable's value that has been read via BP/UB.get.Value or a latch value.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="byType">Type.</param>
        /// <param name="bWriteDelimiter">true iff a delimiter is to be written.</param>
        private void WriteTypedValue(object value, byte? byType, bool bWriteDelimiter)
        {
            string sValue;
            // A value that is neither a string nor a ulong, including null, reaches
            // TypedValueToString as a null ulValue.
            if (value is string)
            {
                sValue = value as string;
            }
            else
            {
                // A boxed ulong unboxes to ulong? through "as". Any other boxed type gives null.
                ulong? ulValue = value as ulong?;
                sValue = TypedValueToString(ulValue, byType);
            }
            WriteString(sValue, bWriteDelimiter);
        }

        /// <summary>
        /// Writes the internal ID of the alarm group.
        /// </summary>
        /// <param name="bWriteDelimiter">true iff a delimiter is to be written.</param>
        private void WriteAlarmGroup(bool bWriteDelimiter)
        {
            // Without a group ID the field stays empty. AlarmGroupToString is only called with a
            // real ID.
            string stValue = string.Empty;
            if (_uiAlarmGroupID.HasValue)
            {
                stValue = AlarmGroupToString(_uiAlarmGroupID.Value);
            }
            WriteString(stValue, bWriteDelimiter);
        }

        /// <summary>
        /// Writes the alarm.
        /// </summary>
        /// <param name="bWriteDelimiter">true iff a delimiter is to be written.</param>
        private void WriteAlarm(bool bWriteDelimiter)
        {
            // Unlike group and state, the alarm column always calls the subclass, even when either
            // ID is missing. The subclass has to handle null IDs.
            string stValue = AlarmToString(_uiAlarmGroupID, _uiAlarmID);
            WriteString(stValue, bWriteDelimiter);
        }

        /// <summary>
        /// Writes the alarm state.
        /// </summary>
        /// <param name="bWriteDelimiter">true iff a delimiter is to be written.</param>
        private void WriteState(bool bWriteDelimiter)
        {
            string stValue = string.Empty;
            if (_byState.HasValue)
            {
                stValue = StateToString(_byState.Value);
            }
            WriteString(stValue, bWriteDelimiter);
        }

        /// <summary>
        /// Finds the alarm using <see cref="_uiAlarmGroupID"/> and <see cref="_uiAlarmID"/>
        /// </summary>
        /// <returns>Found alarm, null otherwise.</returns>
        protected IAlarm FindAlarm()
        {
            IAlarm alarm = null;
            // Both IDs are needed. A group ID that is not in _htAlarmGroups gives null.
            if (_uiAlarmID.HasValue && _uiAlarmGroupID.HasValue)
            {
                IAlarmGroupObject alarmGroup = null;
                if (_htAlarmGroups.TryGetValue(_uiAlarmGroupID.Value, out alarmGroup))
                {
                    alarm = alarmGroup.GetAlarm(_uiAlarmID.Value);
                }
            }
            return alarm;
        }

        /// <summary>
        /// Find the alarm class using <see cref="_uiAlarmGroupID"/> and <see cref="_uiAlarmID"/>.
        /// </summary>
        /// <returns>Found alarm class, null otherwise.</returns>
        private IAlarmClassObject FindAlarmClass()
        {
            IAlarmClassObject alarmClass = null;
            IAlarm alarm = FindAlarm();
            if (alarm != null)
            {
                // Needs _mosAppl to be non-null. The ApplGuid property allows null, but this path
                // does not check for it.
                alarmClass = alarm.GetAlarmClass(_mosAppl.ProjectHandle);
            }
            return alarmClass;
        }
        /// <summary>
        /// Write a single line.
        /// </summary>
        private void WriteLine()
        {
            // The header is written lazily, on the first data row, so an export with no alarms
            // gives an empty file. LatchVarCountRead must have been called before this point, or
            // the header has no latch columns even if later rows would have them.
            if (!_bHeaderWritten)
            {
                WriteHeader();
                _bHeaderWritten = true;
            }        
            WriteTimestamp(_lTimestampLast, true);
            WriteTimestamp(_lTimestampActive, true);
            WriteTimestamp(_lTimestampInactive, true);
            WriteTimestamp(_lTimestampAcknowledge, true);
            // The trigger value column is formatted like a latch value, using _byTriggerValueType
            // as its type.
            WriteTypedValue(_ulTriggerValue, _byTriggerValueType, true);
            WriteAlarmGroup(true);
            WriteAlarm(true);
            // The alarm class is looked up again for every row through the group dictionary.
            // AlarmClassToString receives null when the group or alarm is unknown.
            IAlarmClassObject alarmClass = FindAlarmClass();
            string stAlarmClass = AlarmClassToString(alarmClass);
            WriteString(stAlarmClass, true);
            WriteState(true);
            WriteInt(_iOffsetLast, true);
            WriteInt(_iOffsetActive, true);
            WriteInt(_iOffsetInactive, true);
            // OffsetAck is the last fixed column. It gets no trailing delimiter here, so a line
            // without latch variables ends exactly at this field.
            WriteInt(_iOffsetAcknowledge, false);
            if (_latchVariables != null)
            {
                // The delimiter after OffsetAck is written only when latch columns follow. This
                // has to match the header, which only adds a delimiter after "OffsetAck" when
                // _latchVariables is not null. With zero latch variables the delimiter is still
                // written, but no value follows it.
                _sw.Write(_stDelimiter);
                for (int i = 0; i < _latchVariables.Length; i++)
                {
                    // The last latch value gets no trailing delimiter, so each data row has the
                    // same column count as the header.
                    WriteTypedValue(_latchVariables[i]._value, _latchVariables[i]._byType, i < _latchVariables.Length - 1);
                }
            }
            _sw.Write("\r\n");
        }

        /// <summary>
        /// Callback. Called once to indicate how many latch variables have been configured.
        /// </summary>
        /// <param name="iCountLatchVariables">Number of latch variables.</param>
        public void LatchVarCountRead(int iCountLatchVariables)
        {
            // A negative count throws here. A count of 0 creates an empty array, which still adds
            // a trailing delimiter after OffsetAck in the header and in every row.
            _latchVariables = new LatchVariable[iCountLatchVariables];
            for (int i = 0; i < iCountLatchVariables; i++)
            {
                _latchVariables[i] = new LatchVariable();
            }
        }

        /// <summary>
        /// A new alarm begins.
        /// </summary>
        public void BeforeNewAlarm()
        {
            // Values for one alarm arrive through separate callbacks. The row for the previous
            // alarm is only written once the next alarm starts, or in AfterLastAlarm. A row is
            // written only if at least one callback set _bValidDataAvailable.
            if (_bValidDataAvailable)
            {
                WriteLine();
            }
            _bValidDataAvailable = false;

            _lTimestampLast = null;
            _lTimestampActive = null;
            _lTimestampInactive = null;
            _lTimestampAcknowledge = null;
            _ulTriggerValue = null;
            _byTriggerValueType = null;
            _uiAlarmGroupID = null;
            _uiAlarmID = null;
            _byState = null;
            // Offsets are reset to -1 rather than null. WriteInt treats both as empty, but -1 is
            // the value used as the "not read" marker here.
            _iOffsetLast = -1;
            _iOffsetActive = -1;
            _iOffsetInactive = -1;
            _iOffsetAcknowledge = -1;
            // The latch array is kept between alarms; only its contents are cleared. Its length
            // stays as set by LatchVarCountRead.
            if (_latchVariables != null)
            {
                for (int i = 0; i < _latchVariables.Length; i++)
                {
                    _latchVariables[i]._byType = null;
                    _latchVariables[i]._value = null;
                }
            }
        }

        /// <summary>
        /// The last alarm has been processed.
        /// </summary>
        public void AfterLastAlarm()
        {
            // Flushes the row for the final alarm, which no later BeforeNewAlarm call will write.
            // Without this call the last alarm is lost.
            if (_bValidDataAvailable)
            {
                WriteLine();
                _bValidDataAvailable = false;
            }
        }

        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="lTimestamp">Last timestamp read.</param>
        public void TimestampLastRead(long lTimestamp)
        {
            // Each field callback only stores its value and marks the alarm as having data. The
            // row itself is written later, as one unit.
            _lTimestampLast = lTimestamp;
            _bValidDataAvailable = true;
        }
        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="lTimestamp">Timestamp read.</param>
        public void TimestampActiveRead(long lTimestamp)
        {
            _lTimestampActive = lTimestamp;
            _bValidDataAvailable = true;
        }
        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="lTimestamp">Last timestamp read.</param>
        public void TimestampInactiveRead(long lTimestamp)
        {
            _lTimestampInactive = lTimestamp;
            _bValidDataAvailable = true;
        }
        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="lTimestamp">Last timestamp read.</param>
        public void TimestampAcknowledgeRead(long lTimestamp)
        {
            _lTimestampAcknowledge = lTimestamp;
            _bValidDataAvailable = true;
        }
        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="ulValue">Value of trigger.</param>
        public void TriggerValueRead(ulong ulValue)
        {
            _ulTriggerValue = ulValue;
            _bValidDataAvailable = true;
        }
        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="byType">Type of TriggerValue (MatchTrigger).</param>
        public void TriggerTypeRead(byte byType)
        {
            _byTriggerValueType = byType;
            _bValidDataAvailable = true;
        }
        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="uiID">ID of the alarm.</param>
        public void AlarmIDRead(uint uiID)
        {
            _uiAlarmID = uiID;
            _bValidDataAvailable = true;
        }
        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="uiID">ID of the alarm group.</param>
        public void AlarmGroupIDRead(uint uiID)
        {
            _uiAlarmGroupID = uiID;
            _bValidDataAvailable = true;
        }
        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="byState">Alarm state.</param>
        public void StateRead(byte byState)
        {
            _byState = byState;
            _bValidDataAvailable = true;
        }
        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="iWhichLatchVariable">Which latch variable (1, ...)</param>
        /// <param name="sValue">Latch value.</param>
        /// <param name="byType">Type.</param>
        /// <remarks>This method handles strings (wchar and char).</remarks>
        public void LatchVarRead(int iWhichLatchVariable, string sValue, byte byType)
        {
            // Boxed strings are written as they are by WriteTypedValue. Boxed ulongs go through
            // TypedValueToString together with their type.
            LatchVarRead(iWhichLatchVariable, (object)sValue, byType);
        }
        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="iWhichLatchVariable">Which latch variable (1, ...)</param>
        /// <param name="ulValue">Latch value.</param>
        /// <param name="byType">Type.</param>
        public void LatchVarRead(int iWhichLatchVariable, ulong ulValue, byte byType)
        {
            LatchVarRead(iWhichLatchVariable, (object)ulValue, byType);
        }
        private void LatchVarRead(int iWhichLatchVariable, object value, byte byType)
        {
            // Latch numbers from the callback are 1-based. For example, latch variable 1 is stored
            // at index 0. A number of 0 or less gives a negative index, which the length check
            // below does not catch.
            int i = iWhichLatchVariable - 1;
            if (_latchVariables != null)
            {
                // Values past the configured count are dropped silently and do not mark the row as
                // having data.
                if (i < _latchVariables.Length) // should always be true
                {
                    _latchVariables[i]._value = value;
                    _latchVariables[i]._byType = byType;
                    _bValidDataAvailable = true;
                }
            }
        }
        /// <summary>
        /// Finalizes all data.
        /// </summary>
        public void Cleanup()
        {
            // Flushes and closes the writer before the underlying stream. Closing _afs first could
            // lose buffered rows. Calling Cleanup a second time does nothing, because both fields
            // are set to null.
            if (_sw != null)
            {
                // Cleanup does not write a pending row. AfterLastAlarm must run first, or the last
                // alarm is missing from the file.
                _sw.Flush();
                _sw.Close();
                _sw = null;
            }
            if (_afs != null)
            {
                _afs.Close();
                _afs = null;
            }
        }

        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="iOffset">Offset of the element 'Last'.</param>
        public void OffsetLastRead(int iOffset)
        {
            _iOffsetLast = iOffset;
            _bValidDataAvailable = true;
        }
        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="iOffset">Offset of the element 'Active'.</param>
        public void OffsetActiveRead(int iOffset)
        {
            _iOffsetActive = iOffset;
            _bValidDataAvailable = true;
        }
        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="iOffset">Offset of the element 'Inactive'.</param>
        public void OffsetInactiveRead(int iOffset)
        {
            _iOffsetInactive = iOffset;
            _bValidDataAvailable = true;
        }
        /// <summary>
        /// Callback. Called while reading the alarms.
        /// </summary>
        /// <param name="iOffset">Offset of the element 'Acknowledge'.</param>
        public void OffsetAcknowledgeRead(int iOffset)
        {
            _iOffsetAcknowledge = iOffset;
            _bValidDataAvailable = true;
        }

        /// <summary>
        /// Gets the AlarmConfiguration-Object from the application.
        /// </summary>
        protected IAlarmConfigurationObject4 AlarmConfigurationObject
        {
            get
            {
                IObjectManagerUtilities mgrUtilities = (IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities;
                // there must not be more than one alarm configuration object in an application
                List<IObject> lAlarmConfigurations = mgrUtilities.GetAllObjects(_mosAppl.ProjectHandle, typeof(IAlarmConfigurationObject), _mosAppl.ObjectGuid);
                // Zero configurations, or more than one, give null. The result is also null if the
                // object does not implement IAlarmConfigurationObject4.
                if (lAlarmConfigurations.Count == 1)
                    return lAlarmConfigurations[0] as IAlarmConfigurationObject4;
                return null;
            }
        }
        #endregion // other methods
    }
}
