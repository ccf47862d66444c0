using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.TaskConfig;
using System;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    [Core.Components.TypeGuidAttribute("{357FAACA-A279-4878-8C2F-EC7C49896FA3}")]
    [Core.Components.StorageVersionAttribute("3.5.1.0")]
    public class SysEvent : GenericObject2, ISysEvent
    {
        #region fields
        /// <summary>
        /// Every field carries the same three attributes: a duplicated object copies each value,
        /// and each field is tagged with the name given to DefaultSerialization, which for the id
        /// fields differs from the property name.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("Eventname")]
        [Core.Components.StorageVersion("3.5.1.0")]
        private string _stEventname;

        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("Description")]
        [Core.Components.StorageVersion("3.5.1.0")]
        private string _stDescription;

        /// <summary>
        /// The four id fields start as empty strings, so IsEqualEvent finds two fresh instances
        /// equal before any section has been read.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("stComponentId")]
        [Core.Components.StorageVersion("3.5.1.0")]
        private string _stComponentId = string.Empty;

        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("stEventId")]
        [Core.Components.StorageVersion("3.5.1.0")]
        private string _stEventId = string.Empty;

        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("stParameterId")]
        [Core.Components.StorageVersion("3.5.1.0")]
        private string _stParameterId = string.Empty;

        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("stParameterVersion")]
        [Core.Components.StorageVersion("3.5.1.0")]
        private string _stParameterVersion = string.Empty;

        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("ParameterStruct")]
        [Core.Components.StorageVersion("3.5.1.0")]
        private string _stParameterStruct;

        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("Library")]
        [Core.Components.StorageVersion("3.5.1.0")]
        private string _stLibrary;

        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("Active")]
        [Core.Components.StorageVersion("3.5.1.0")]
        private bool _bActive;

        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("FunctionToCall")]
        [Core.Components.StorageVersion("3.5.1.0")]
        private string _stFunctionToCall;

        /// <summary>
        /// Index of this event in the system event list, -1 by default; it is the suffix of every
        /// generated variable name below.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("Position")]
        [Core.Components.StorageVersion("3.5.1.0")]
        private short _sPosition = -1;

        #endregion

        public SysEvent()
        {
        }

        #region properties
        public string Eventname { get => _stEventname; set => _stEventname = value; }
        public string Description { get => _stDescription; set => _stDescription = value; }
        public string ComponentId { get => _stComponentId; set => _stComponentId = value; }
        public string EventId { get => _stEventId; set => _stEventId = value; }
        public string ParameterId { get => _stParameterId; set => _stParameterId = value; }
        public string ParameterVersion { get => _stParameterVersion; set => _stParameterVersion = value; }
        public string ParameterStruct { get => _stParameterStruct; set => _stParameterStruct = value; }
        public string Library { get => _stLibrary; set => _stLibrary = value; }
        public bool Active { get => _bActive; set => _bActive = value; }
        public string FunctionToCallName { get => _stFunctionToCall; set => _stFunctionToCall = value; }

        public short Position { get => _sPosition; set => _sPosition = value; }

        #endregion

        /// <summary>
        /// Check, if this Instance is the same system event, like the parameter.
        /// It is the same event if the component id, the event id, the parameter id and the parameter version are same.
        /// </summary>
        /// <param name="sysevent"></param>
        /// <returns></returns>
        public bool IsEqualEvent(ISysEvent sysevent)
        {
            // Only these four ids are compared, with case-sensitive ordinal string equality; name,
            // description, library, active flag and position are ignored, and a null argument
            // throws when its properties are read.
            if (_stComponentId == sysevent.ComponentId
                && _stEventId == sysevent.EventId
                && _stParameterId == sysevent.ParameterId
                && _stParameterVersion == sysevent.ParameterVersion)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each recognised value is cast to string and trimmed, so a null or non-string
        /// DefaultValue throws and ends in the catch with false; fields assigned before that
        /// setting keep their new values, and unknown setting names are ignored.
        /// </summary>
        public bool ReadFromSection(ITargetSection tsSection)
        {
            try
            {
                foreach (ITargetSetting setItem in tsSection.Settings)
                {
                    switch (setItem.Name)
                    {
                        case "eventname":
                            _stEventname = ((string)setItem.DefaultValue).Trim();
                            break;
                        case "description":
                            _stDescription = (string)setItem.DefaultValue;
                            _stDescription = _stDescription.Trim();
                            // Turns the literal text backslash r backslash n from the settings
                            // into a real carriage return and line feed, so a description can span
                            // lines.
                            _stDescription = _stDescription.Replace(@"\r\n", "\r\n");
                            break;
                        case "component-id":
                            _stComponentId = (string)setItem.DefaultValue;
                            _stComponentId = _stComponentId.Trim();
                            break;
                        case "event-id":
                            _stEventId = (string)setItem.DefaultValue;
                            _stEventId = _stEventId.Trim();
                            break;
                        case "parameter-id":
                            _stParameterId = (string)setItem.DefaultValue;
                            _stParameterId = _stParameterId.Trim();
                            break;
                        case "parameter-version":
                            _stParameterVersion = (string)setItem.DefaultValue;
                            _stParameterVersion = _stParameterVersion.Trim();
                            break;
                        case "parameter-struct":
                            _stParameterStruct = ((string)setItem.DefaultValue).Trim();
                            break;
                        case "library":
                            _stLibrary = ((string)setItem.DefaultValue).Trim();
                            break;
                        default:
                            break;
                    }
                }
                // Data check
                if (!string.IsNullOrEmpty(_stEventname)
                    && !string.IsNullOrEmpty(_stComponentId)
                    && !string.IsNullOrEmpty(_stEventId)
                    && !string.IsNullOrEmpty(_stParameterId)
                    && !string.IsNullOrEmpty(_stParameterVersion)
                    && !string.IsNullOrEmpty(_stParameterStruct))
                {
                    // Reached only when event name, component id, event id, parameter id,
                    // parameter version and parameter struct are all non-empty after trimming;
                    // description and library may stay unset, and a whitespace-only value trims to
                    // empty and fails.
                    return true;
                }
                // at least one value isn't set by the target settings
                return false;
            }
            catch (Exception)
            {
                // A failed cast or a null value is reported the same way as missing data.
                return false;

            }
        }

        /// <summary>
        /// For Eventname "Stop" and position 2 this gives "__hEvtStop2"; the builders below use the
        /// same scheme with __hItf, __dwRes and __dwCallCount, so two events with the same name
        /// stay distinct through their positions.
        /// </summary>
        public string GetEventHandleVariable()
        {
            return "__hEvt" + Eventname + _sPosition.ToString();
        }

        public string GetEventInterfaceVariable()
        {
            return "__hItf" + Eventname + _sPosition.ToString();
        }

        public string GetEventResultVariable()
        {
            return "__dwRes" + Eventname + _sPosition.ToString();
        }

        public string GetCallCounterVariable()
        {
            return "__dwCallCount" + Eventname + _sPosition.ToString();
        }

        /// <summary>
        /// Overriden method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _stEventname;
        }

        #region local methods
        /// <summary>
        /// Creates a position pragma for the present SysEvent.
        /// The position consists of the mask 0x13 in the low bits and the position within the event list shifted 16 bits to the left.
        /// </summary>
        /// <returns>A position pragma followed by a newline</returns>
        public static string GetSysEventPositionPragma(short sPosition)
        {
            return GetSysEventPositionPragmaWithoutNewline(sPosition) + "\r\n";
        }

        internal static string GetSysEventPositionPragmaWithoutNewline(short sPosition)
        {
            return "{p " + SysEvent.GetSysEventPosition(sPosition) + "}";
        }

        internal static long GetSysEventPosition(short sPosition)
        {
            // combining the mask with the position parameter
            return 0x13 | ((long)sPosition << 16);
        }

        /// <summary>
        /// Inverse of GetSysEventPosition: a value with any of the 0x13 mask bits set is accepted,
        /// and bits 16 to 31 give the index back, so 0x20013 yields 2. Bits above 31 are dropped by
        /// the mask. Otherwise the out value is -1 and the result is false.
        /// </summary>
        internal static bool DetermineSysEventPosition(long lPosition, out short sPosition)
        {
            // the low bits hold the mask
            if ((lPosition & 0x13) != 0)
            {
                sPosition
                    // moving back old position
                    = (short)
                        ((
                            // unmasking the values
                            lPosition & 0xFFFF0000)
                            // moving back old position
                            >> 16);
                return true;
            }
            sPosition = -1;
            return false;
        }

        /// <summary>
        /// Build point name of event parameter variable for calling the corresponding method of the current event.
        /// </summary>
        /// <param name="sysevent">The task item to call.</param>
        /// <returns>Return point name of event parameter variable.</returns>
        public static string GetSysEventParamPointerName(ISysEvent sysevent, short sPosition)
        {
            // Uses the position passed in, not the event's own _sPosition; for Eventname "Stop"
            // and position 2 the name is "__pStop2".
            return "__p" + sysevent.Eventname + sPosition.ToString();
        }

        #endregion
    }
}
