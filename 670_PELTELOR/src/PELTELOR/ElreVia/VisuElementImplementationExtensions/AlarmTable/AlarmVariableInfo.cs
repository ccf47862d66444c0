using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisuInterfaceExtensions.AlarmTable;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable
{
    /// <summary>
    /// Store information about one single alarm variable, which is the order number in the alarm group array.
    /// </summary>
    sealed internal class AlarmVariableInfo
    {
        /// <summary>
        /// Holds the array index for the first constructor and the alarm ID for the second;
        /// together with the group it forms the equality key.
        /// </summary>
        private long _uiId;
        private string _stAlarmGroup;
        /// <summary>
        /// Set only by the first constructor. Objects built from a stub leave this null and the
        /// index at 0.
        /// </summary>
        private string _stAlarmGroupArray;
        private int _iIndex;

        internal AlarmVariableInfo(IAlarmManagerToolkit alarmManagerToolkit, IAlarmGroupObject alarmGroup, int iIndex)
        {
            _uiId = iIndex;
            _stAlarmGroup = ((IObject)alarmGroup).MetaObject.Name;
            // Two infos with the same group name and index are equal, whatever array name the
            // toolkit returns.
            _stAlarmGroupArray = alarmManagerToolkit.GetGeneratedArrayName(alarmGroup);
            _iIndex = iIndex;
        }

        internal AlarmVariableInfo(IAlarmMetaObjectStub3 alarmMetaObjectStub, IGlobalContext globalContext)
        {
            _uiId = alarmMetaObjectStub.GetID(globalContext);
            _stAlarmGroup = alarmMetaObjectStub.GetAlarmGroup(globalContext);
        }

        /// <summary>
        /// Creates the complete Variable name by the AlarmGroup and the store order number.
        /// ie AlarmStorageLog.LogBuffers[1]^.Variable
        /// </summary>
        /// <returns>Format: [AlarmGroup]Array[n]^.[Alarmvariable]</returns>
        internal string GetFullyQualifiedVariable(string stVariable)
        {
            // Example: array "X", index 3 and variable "Y" give "X[3]^.Y".
            return string.Format("{0}[{1}]^.{2}", _stAlarmGroupArray, _iIndex, stVariable);
        }

        internal long GetId()
        {
            return _uiId;
        }

        internal string GetAlarmGroup()
        {
            return _stAlarmGroup;
        }

        /// <summary>
        /// Helper function to determine the equality of two variable infos.
        /// </summary>
        /// <returns>Format: [AlarmGroup].[Number]</returns>
        private string GetKey()
        {
            // Equals and GetHashCode both use this key, so the pair (group name, ID) decides
            // equality. For example, group "G" with ID 5 gives "G.5".
            return string.Format("{0}.{1}", _stAlarmGroup, _uiId);
        }

        /// <summary>
        /// Check whether the given object (AlarmVariableInfo) is the same as
        /// this instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is AlarmVariableInfo)
            {
                AlarmVariableInfo alarmVariableInfoSecond = (AlarmVariableInfo)obj;
                return GetKey().Equals(alarmVariableInfoSecond.GetKey());
            }
            return false;
        }

        public override int GetHashCode()
        {
            return GetKey().GetHashCode();
        }
    }
}
