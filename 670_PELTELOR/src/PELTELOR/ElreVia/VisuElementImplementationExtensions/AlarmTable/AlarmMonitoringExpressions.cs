/*
 * Connects one alarm of an alarm table to the online runtime values it displays. GetVariables
 * builds a map from each AlarmMonitoringVariable slot to a fully qualified variable path. The
 * constructor registers those paths with the online manager, parses the observed expression and
 * wraps the trigger and latch values in ValueTypeBundle objects. Every registered variable and
 * expression is collected in two lists, which are resumed at the end of construction and released
 * by Release. The getters read the monitored values and fall back to 0 or EMPTY_VALUE when a value
 * is not in a good state, and SetAcknowledge writes the acknowledge flag.
 */
#region using
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;
#endregion using

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable
{
	internal sealed class AlarmMonitoringExpressions
	{
	    /// <summary>
	    /// Collect every variable and expression this instance registers, so the resume loops in
	    /// the constructor and the loops in Release can walk them in one place.
	    /// </summary>
	    private List<IVisuOnlineVariable> _allOnlineVariables = new List<IVisuOnlineVariable>();
		private List<IOnlineExpression> _allOnlineExpressions = new List<IOnlineExpression>();

	    /// <summary>
	    /// Shared result for any unavailable value: a null value with type code 0. The same
	    /// instance is returned every time.
	    /// </summary>
	    private static readonly ValueTypeBundle EMPTY_VALUE = new ValueTypeBundle(null, 0L);

	    private IVisuOnlineVariable _onlineVarTimestampLast = null;
	    private IVisuOnlineVariable _onlineVarTimestampActive = null;
	    private IVisuOnlineVariable _onlineVarTimestampInactive = null;
	    private IVisuOnlineVariable _onlineVarTimestampAcknowledge = null;

	    private IOnlineExpression _onlineExprCurrentValue = null;
	    private ValueTypeBundle _valueTypeBundleTriggerValue = null;
	    /// <summary>
	    /// Indexed by latch number minus one; a slot stays null when that latch variable is not
	    /// configured.
	    /// </summary>
	    private ValueTypeBundle[] _valueTypeBundleLatchVariables = null;

	    private IVisuOnlineVariable _onlineVarToAcknowledge = null;

	    /// <summary>
	    /// Stays false unless the alarm class is found and asks for separate acknowledgement;
	    /// SetAcknowledge uses it to skip multiple acknowledgement.
	    /// </summary>
	    private bool _bAcknowledgeSeparately = false;
	    private int _iCountLatchVariables = 0;
		
		/// <summary>
		/// Builds the slot-to-path map. The five timestamp and acknowledge entries are always
		/// added; TriggerValue is added only when the alarm observes an expression, and latch
		/// entries are added only for latch variables with a non-empty configuration. Callers index
		/// the map by slot, so a slot missing here cannot be looked up later.
		/// </summary>
		internal static Dictionary<AlarmMonitoringVariable, string> GetVariables(AlarmVariableInfo alarmVariableInfo, IAlarm alarm, Guid gdOnlineApplication)
		{
		    Dictionary<AlarmMonitoringVariable, string> htResult = new Dictionary<AlarmMonitoringVariable, string>();

		    string stVariable = alarmVariableInfo.GetFullyQualifiedVariable("m_liTimestampLast");
		    htResult.Add(AlarmMonitoringVariable.TimestampLast, stVariable);

		    stVariable = alarmVariableInfo.GetFullyQualifiedVariable("m_liTimestampActive");
		    htResult.Add(AlarmMonitoringVariable.TimestampActive, stVariable);

		    stVariable = alarmVariableInfo.GetFullyQualifiedVariable("m_liTimestampInactive");
		    htResult.Add(AlarmMonitoringVariable.TimestampInactive, stVariable);

		    stVariable = alarmVariableInfo.GetFullyQualifiedVariable("m_liTimestampAcknowledge");
		    htResult.Add(AlarmMonitoringVariable.TimestampAcknowledge, stVariable);

		    stVariable = alarmVariableInfo.GetFullyQualifiedVariable("m_xToAcknowledge");
		    htResult.Add(AlarmMonitoringVariable.ToAcknowledge, stVariable);

		    IObservationType observationType = alarm.ObservationType;
		    if (observationType != null && observationType is IExpressionObservation)
		    {
		        AddAlarmManagerTypedValue(((IExpressionObservation) observationType).Expression, "m_tiggerValue",
		            AlarmMonitoringVariable.TriggerValue, alarmVariableInfo, gdOnlineApplication, htResult);
		    }

		    // Chooses between two layouts of the latch values: when the GE_V35_8 flag is set they
		    // are reached through the m_paLatchVariables pointer array, otherwise through the two
		    // fixed members m_latchVar1Value and m_latchVar2Value.
		    if (CompilerVersions.GE_V35_8)
		    {
		        // Alarms that are not IAlarm3 have exactly two latch variables; IAlarm3 reports
		        // its own count.
		        IAlarm3 alarm3 = alarm as IAlarm3;
		        if (alarm3 == null)
		        {
		            AddAlarmManagerTypedValue(alarm.LatchVariable1, "m_paLatchVariables^[0]^",
		                AlarmMonitoringVariable.LatchVar1Value, alarmVariableInfo, gdOnlineApplication, htResult);
		            AddAlarmManagerTypedValue(alarm.LatchVariable2, "m_paLatchVariables^[1]^",
		                AlarmMonitoringVariable.LatchVar2Value, alarmVariableInfo, gdOnlineApplication, htResult);
		        }
		        else
		        {
		            int iCountLatchVars = alarm3.CountLatchVariables;
		            for (int iWhichLatchVar = 1; iWhichLatchVar <= iCountLatchVars; iWhichLatchVar++)
		            {
		                string stLatchVar = alarm3.GetLatchVariable(iWhichLatchVar);
		                int iWhichLatchVarZeroBased = iWhichLatchVar - 1;
		                // Relies on the enum numbering: latch variable n maps to the slot with
		                // integer value n. For example, the third latch variable uses index [2] in
		                // the path and slot (AlarmMonitoringVariable)3.
		                AlarmMonitoringVariable alarmMonitorVar = (AlarmMonitoringVariable) (1 + iWhichLatchVarZeroBased);
		                AddAlarmManagerTypedValue(stLatchVar,
		                    string.Format("m_paLatchVariables^[{0}]^", iWhichLatchVarZeroBased), alarmMonitorVar,
		                    alarmVariableInfo, gdOnlineApplication, htResult);
		            }
		        }
		    }
		    else
		    {
		        AddAlarmManagerTypedValue(alarm.LatchVariable1, "m_latchVar1Value",
		            AlarmMonitoringVariable.LatchVar1Value, alarmVariableInfo, gdOnlineApplication, htResult);
		        AddAlarmManagerTypedValue(alarm.LatchVariable2, "m_latchVar2Value",
		            AlarmMonitoringVariable.LatchVar2Value, alarmVariableInfo, gdOnlineApplication, htResult);
		    }

		    return htResult;
		}

	    /// <summary>
	    /// Parses the configured expression only to learn its resulting type, then picks the
	    /// matching member of the manager's typed value: the string pointer for String, the wide
	    /// string pointer for WString, and m_Value.comp plus the type name otherwise. For example,
	    /// a String latch with manager variable m_latchVar1Value yields
	    /// m_latchVar1Value.m_psString^ before it is fully qualified. A null or empty configured
	    /// variable adds no entry.
	    /// </summary>
	    private static void AddAlarmManagerTypedValue(string stConfiguredVariable, string stAlarmManagerVariable,
	        AlarmMonitoringVariable eAlarmMonitoringVariable, AlarmVariableInfo alarmVariableInfo,
	        Guid gdOnlineApplication, Dictionary<AlarmMonitoringVariable, string> htResult)
	    {
	        if (!string.IsNullOrEmpty(stConfiguredVariable))
	        {
	            IOnlineExpression onlineExpr = APEnvironment.OnlineExpressionInterpreter.Parse(gdOnlineApplication,
	                stConfiguredVariable);

	            string stConfiguredLatchVarStringPointer = null;
	            switch (onlineExpr.ResultingType)
	            {
	                case TypeClass.String:
	                    stConfiguredLatchVarStringPointer = string.Format("{0}.m_psString^", stAlarmManagerVariable);
	                    break;
	                case TypeClass.WString:
	                    stConfiguredLatchVarStringPointer = string.Format("{0}.m_pwsString^", stAlarmManagerVariable);
	                    break;
	                default:
	                    // The TypeClass value is formatted by its member name, so that name
	                    // becomes part of the component path.
	                    stConfiguredLatchVarStringPointer = string.Format("{0}.m_Value.comp{1}", stAlarmManagerVariable, onlineExpr.ResultingType);
	                    break;
	            }

	            stConfiguredLatchVarStringPointer = alarmVariableInfo.GetFullyQualifiedVariable(stConfiguredLatchVarStringPointer);
	            htResult.Add(eAlarmMonitoringVariable, stConfiguredLatchVarStringPointer);
	        }
	    }

        /// <summary>
        /// Registers and starts monitoring everything one alarm row needs; every registration
        /// happens before the final loops resume the collected variables and expressions.
        /// </summary>
        internal AlarmMonitoringExpressions(AlarmVariableInfo alarmVariableInfo, IAlarm alarm, IVisuOnlineManager onlineManager, IVisualElementIEC pVisElement,
			Guid gdOnlineApplication, int iVisuContainingProjectHandle, IGlobalContext globalContext)
		{
		    // A missing alarm class is swallowed, leaving _bAcknowledgeSeparately false, so the
		    // alarm is treated as one that may be acknowledged together with others.
		    try
		    {
		        IAlarmClassObject alarmClassObject = alarm.GetAlarmClass(iVisuContainingProjectHandle);
		        if (alarmClassObject != null)
		        {
		            this._bAcknowledgeSeparately = alarmClassObject.AcknowledgeSeparately;
		        }
		    }
		    catch (AlarmClassNotFoundException)
		    {
		    }

   	        // Each lookup below expects its key to be in the map; the Dictionary indexer throws
   	        // KeyNotFoundException for a missing one.
   	        Dictionary<AlarmMonitoringVariable, string> htResult = GetVariables(alarmVariableInfo, alarm, gdOnlineApplication);

		    string stVariable = htResult[AlarmMonitoringVariable.TimestampLast];
		    this._onlineVarTimestampLast = onlineManager.RegisterVariable(pVisElement, stVariable, globalContext);
		    this._allOnlineVariables.Add(this._onlineVarTimestampLast);

		    stVariable = htResult[AlarmMonitoringVariable.TimestampActive];
		    this._onlineVarTimestampActive = onlineManager.RegisterVariable(pVisElement, stVariable, globalContext);
		    this._allOnlineVariables.Add(this._onlineVarTimestampActive);

		    stVariable = htResult[AlarmMonitoringVariable.TimestampInactive];
		    this._onlineVarTimestampInactive = onlineManager.RegisterVariable(pVisElement, stVariable, globalContext);
		    this._allOnlineVariables.Add(this._onlineVarTimestampInactive);

		    stVariable = htResult[AlarmMonitoringVariable.TimestampAcknowledge];
		    this._onlineVarTimestampAcknowledge = onlineManager.RegisterVariable(pVisElement, stVariable,
		        globalContext);
		    this._allOnlineVariables.Add(this._onlineVarTimestampAcknowledge);

		    stVariable = htResult[AlarmMonitoringVariable.ToAcknowledge];
		    this._onlineVarToAcknowledge = onlineManager.RegisterVariable(pVisElement, stVariable, globalContext);
		    this._allOnlineVariables.Add(this._onlineVarToAcknowledge);

		    IObservationType observationType = alarm.ObservationType;
		    if (observationType != null && observationType is IExpressionObservation)
		    {
		        string stExpression = ((IExpressionObservation) observationType).Expression;
		        this._onlineExprCurrentValue = APEnvironment.OnlineExpressionInterpreter.Parse(gdOnlineApplication, stExpression);
		        this._allOnlineExpressions.Add(this._onlineExprCurrentValue);

                // The bundle receives the shared _allOnlineVariables list, which is resumed below
                // and released in Release.
                this._valueTypeBundleTriggerValue = new ValueTypeBundle(stExpression, htResult[AlarmMonitoringVariable.TriggerValue],
                        gdOnlineApplication, onlineManager, this._allOnlineVariables, pVisElement, globalContext);
		    }

		    IAlarm3 alarm3 = alarm as IAlarm3;
		    if (alarm3 == null)
		    {
		        this._iCountLatchVariables = 2;
		        this._valueTypeBundleLatchVariables = new ValueTypeBundle[this._iCountLatchVariables];

		        if (!string.IsNullOrEmpty(alarm.LatchVariable1))
		        {
		            this._valueTypeBundleLatchVariables[0] = new ValueTypeBundle(alarm.LatchVariable1,
		                htResult[AlarmMonitoringVariable.LatchVar1Value], gdOnlineApplication, onlineManager,
		                this._allOnlineVariables, pVisElement, globalContext);
		        }

		        if (!string.IsNullOrEmpty(alarm.LatchVariable2))
		        {
		            this._valueTypeBundleLatchVariables[1] = new ValueTypeBundle(alarm.LatchVariable2,
		                htResult[AlarmMonitoringVariable.LatchVar2Value], gdOnlineApplication, onlineManager,
		                this._allOnlineVariables, pVisElement, globalContext);
		        }
		    }
		    else
		    {
		        this._iCountLatchVariables = alarm3.CountLatchVariables;
		        this._valueTypeBundleLatchVariables = new ValueTypeBundle[this._iCountLatchVariables];

		        for (int iWhichLatchVar = 1; iWhichLatchVar <= this._iCountLatchVariables; iWhichLatchVar++)
		        {
		            string stLatchVar = alarm3.GetLatchVariable(iWhichLatchVar);
		            // An unconfigured latch variable leaves its slot null, which
		            // GetLatchVariableValue reports as EMPTY_VALUE.
		            if (!string.IsNullOrEmpty(stLatchVar))
		            {
		                int iWhichLatchVarZeroBased = iWhichLatchVar - 1;
		                AlarmMonitoringVariable alarmMonitorVar = (AlarmMonitoringVariable) (1 + iWhichLatchVarZeroBased);
		                this._valueTypeBundleLatchVariables[iWhichLatchVarZeroBased] = new ValueTypeBundle(stLatchVar, htResult[alarmMonitorVar], gdOnlineApplication,
		                    onlineManager, this._allOnlineVariables, pVisElement, globalContext);
		            }
		        }
		    }

		    // Resume runs only after every registration above, so monitoring starts on the
		    // complete set.
		    foreach(IVisuOnlineVariable visuOnlineVariable in this._allOnlineVariables)
		    {
				visuOnlineVariable.Resume(globalContext);
		    }
		    
		    foreach (IOnlineExpression onlineExpression in this._allOnlineExpressions)
		    {
			    onlineExpression.ResumeMonitoring();
		    }
		}
		
		/// <summary>
		/// Releases each collected variable and expression with the given global context.
		/// </summary>
		internal void Release(IGlobalContext globalContext)
		{
		    foreach (IVisuOnlineVariable visuOnlineVariable in this._allOnlineVariables)
		    {
		        visuOnlineVariable.Release(globalContext);
		    }
		    foreach (IOnlineExpression onlineExpression in this._allOnlineExpressions)
		    {
		        onlineExpression.Release();
		    }
		}

	    /// <summary>
	    /// Returns 0 when the variable was not registered or its value is not good, so 0 also
	    /// stands for an unknown timestamp; otherwise the value is unboxed as long.
	    /// </summary>
	    internal long GetTimestampLast(IGlobalContext globalContext)
	    {
            long retVal = 0;

	        if (this._onlineVarTimestampLast != null && this._onlineVarTimestampLast.IsGood(globalContext))
	        {
	            retVal = (long) this._onlineVarTimestampLast.GetValue(globalContext);
	        }

	        return retVal;
	    }

	    /// <summary>
	    /// Same fallback to 0 as GetTimestampLast.
	    /// </summary>
	    internal long GetTimestampActive(IGlobalContext globalContext)
	    {
            long retVal = 0;

	        if (this._onlineVarTimestampActive != null && this._onlineVarTimestampActive.IsGood(globalContext))
	        {
	            retVal = (long) this._onlineVarTimestampActive.GetValue(globalContext);
	        }

	        return retVal;
	    }
        
        /// <summary>
        /// Same fallback to 0 as GetTimestampLast.
        /// </summary>
        internal long GetTimestampInactive(IGlobalContext globalContext)
	    {
            long retVal = 0;

	        if (this._onlineVarTimestampInactive != null && this._onlineVarTimestampInactive.IsGood(globalContext))
	        {
	            retVal = (long) this._onlineVarTimestampInactive.GetValue(globalContext);
	        }

	        return retVal;
	    }

	    /// <summary>
	    /// Same fallback to 0 as GetTimestampLast.
	    /// </summary>
	    internal long GetTimestampAcknowledge(IGlobalContext globalContext)
	    {
            long retVal = 0;

	        if (this._onlineVarTimestampAcknowledge != null && this._onlineVarTimestampAcknowledge.IsGood(globalContext))
	        {
	            retVal = (long) this._onlineVarTimestampAcknowledge.GetValue(globalContext);
	        }

	        return retVal;
	    }

	    /// <summary>
	    /// Reads the parsed expression directly, not a registered variable, and pairs its value
	    /// with its TypeClass as a long type code. Any state other than Good yields EMPTY_VALUE,
	    /// and a new bundle is built on each call.
	    /// </summary>
	    internal ValueTypeBundle GetCurrentValue()
	    {
	        ValueTypeBundle valueTypeBundle = EMPTY_VALUE;

	        if (this._onlineExprCurrentValue != null && this._onlineExprCurrentValue.State == VarRefState.Good)
	        {
	            valueTypeBundle = new ValueTypeBundle(this._onlineExprCurrentValue.Value,
	                (long) this._onlineExprCurrentValue.ResultingType);
	        }

	        return valueTypeBundle;
	    }

	    /// <summary>
	    /// Returns the stored bundle itself when its value is good, otherwise the shared
	    /// EMPTY_VALUE.
	    /// </summary>
	    internal ValueTypeBundle GetTriggerValue(IGlobalContext globalContext)
	    {
	        if (this._valueTypeBundleTriggerValue != null && this._valueTypeBundleTriggerValue.IsGood(globalContext))
	        {
	            return this._valueTypeBundleTriggerValue;
	        }

	        return EMPTY_VALUE;
	    }


        /// <summary>
        /// Takes a one-based latch number. Numbers below 1, numbers beyond the array, unconfigured
        /// slots and bundles whose value is not good all give EMPTY_VALUE. For example, with two
        /// slots, latch number 3 gives index 2, which fails the length check.
        /// </summary>
        internal ValueTypeBundle GetLatchVariableValue(int iWhichLatchVariable, IGlobalContext globalContext)
        {
            if (iWhichLatchVariable >= 1)
            {
                int wichLatchVariableZeroBased = iWhichLatchVariable - 1;

                if (this._valueTypeBundleLatchVariables != null &&
                    wichLatchVariableZeroBased < this._valueTypeBundleLatchVariables.Length &&
                    this._valueTypeBundleLatchVariables[wichLatchVariableZeroBased] != null &&
                    this._valueTypeBundleLatchVariables[wichLatchVariableZeroBased].IsGood(globalContext))
                {
                    return this._valueTypeBundleLatchVariables[wichLatchVariableZeroBased];
                }
            }

            return EMPTY_VALUE;
        }

	    /// <summary>
	    /// Number of latch slots, including unconfigured ones, narrowed to short.
	    /// </summary>
	    internal short CountLatchVariables
	    {
	        get { return (short) this._iCountLatchVariables; }
	    }

	    /// <summary>
	    /// Writes true to the to-acknowledge flag, but only when that variable is good. A single
	    /// acknowledgement always writes. Acknowledging multiple alarms skips any alarm whose class
	    /// requires separate acknowledgement: bAcknowledgeMultiple true with
	    /// _bAcknowledgeSeparately true writes nothing.
	    /// </summary>
	    internal void SetAcknowledge(bool bAcknowledgeMultiple, IGlobalContext globalContext)
	    {
	        if (this._onlineVarToAcknowledge != null && this._onlineVarToAcknowledge.IsGood(globalContext))
	        {
	            if (bAcknowledgeMultiple)
	            {
	                if (!this._bAcknowledgeSeparately)
	                {
	                    this._onlineVarToAcknowledge.WriteValue(true, globalContext);
	                }
	            }
	            else
	            {
	                this._onlineVarToAcknowledge.WriteValue(true, globalContext);
	            }
	        }
		}
	}
}
