using System.Collections.Generic;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions.AlarmTable;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable
{
    /// <summary>
    /// This class can hold a value and its type for further processing by this plugin.
    /// If an online variable has to be held, it also provides functionality to update its
    /// value on demand (+ once).
    /// </summary>
    sealed internal class ValueTypeBundle : ITypedValue2, ITypedValue
    {
        /// <summary>
        /// Null when built from a plain value. IsGood then always returns false and the stored
        /// value never changes.
        /// </summary>
        private IVisuOnlineVariable _onlineVariable;
        private object _value;
        private long _lType;

        /// <summary>
        /// This variant of this class provides updating functionality. The passed string
        /// references an online variable, the gdOnlineApplication is the guid of the online application listed
        /// in the parent class, iRelativeLevel is the level of the visu element and the list
        /// contains all online variables used by this plugin. Furthermore, the registered online
        /// variable will be added to the passed list, too.
        /// </summary>
        internal ValueTypeBundle(string stConfiguredVariable, string stAlarmManagerVariable, System.Guid gdOnlineApplication, IVisuOnlineManager onlineManager, List<IVisuOnlineVariable> allOnlineVariables, IVisualElementIEC pVisElement, IGlobalContext globalContext)
        {
            OnlineExpressionInterpreter.IOnlineExpression onlineExpression = APEnvironment.OnlineExpressionInterpreter.Parse(gdOnlineApplication, stConfiguredVariable);
            // The type comes from the configured expression, while the variable actually read is
            // the one for the alarm manager.
            _lType = (int)onlineExpression.ResultingType;
            _onlineVariable = onlineManager.RegisterVariable(pVisElement, stAlarmManagerVariable, globalContext);
            // The caller's list owns the registration, so each construction adds one entry.
            allOnlineVariables.Add(_onlineVariable);
        }

        /// <summary>
        /// This variant of this class provides a simple storage for a value and its type.
        /// </summary>
        internal ValueTypeBundle(object value, long lType)
        {
            _value = value;
            _lType = lType;
        }

        /// <summary>
        /// Has a side effect: each good read refreshes the cached value. If the read is not good,
        /// the last cached value stays.
        /// </summary>
        internal bool IsGood(IGlobalContext globalContext)
        {
            if (_onlineVariable == null) return false;

            bool bIsGood = _onlineVariable.IsGood(globalContext);
            if (bIsGood)
            {
                _value = _onlineVariable.GetValue(globalContext);
            }

            return bIsGood;
        }

        public object GetValue(IGlobalContext globalContext)
        {
            // Returns the cached value only. It does not read online data; call IsGood first to
            // refresh it.
            return _value;
        }

        public long GetType(IGlobalContext globalContext)
        {
            return _lType;
        }

        public void SetRawValue(short[] pabyValue, long eTypeToSet, IGlobalContext globalContext) 
        {
            //nothing happens here
        }

        /// <summary>
        /// Calls GetValue with a null context. A null value hashes the same as the string "null".
        /// </summary>
        internal static long GetChecksum(ITypedValue typedValue)
        {
            object obj = typedValue.GetValue(null);
            return obj == null ? "null".GetHashCode() : obj.GetHashCode();
        }
    }
}
