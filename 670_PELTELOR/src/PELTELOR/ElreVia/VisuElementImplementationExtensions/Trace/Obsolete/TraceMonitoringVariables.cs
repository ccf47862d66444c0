/*
 * Registers and reads the online variables behind a trace record's buffer: the timestamp array,
 * one value array per traced variable, the sample counter and the trigger timestamp.
 * RegisterVariables must run first. It builds each expression from the trace and record names and
 * picks the counter and trigger member names by compiler version. The other methods read the
 * registered values, either unchecked or bounds-checked with a success flag. The unchecked readers
 * expect callers to have tested the good flags first. FindTimestampPosition maps a timestamp to
 * its nearest buffer index.
 */
using System;

using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;

using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace.Obsolete
{
	internal sealed class TraceMonitoringVariables
	{
		#region Private Members

		private IVisuOnlineVariable apTimestamps;
		private IVisuOnlineVariable[] apVariables;
		private IVisuOnlineVariable pCounter;
		private IVisuOnlineVariable pTriggerTimestamp;
		#endregion

		#region Public Methods
		
		internal void RegisterVariables(IVisualElementIEC pVisElement, IComplexElementCallInitializeParameters initParams, ITraceComplexElementCallDelegate pComplexElementCallDelegate, ITraceRecord pTr, string stTrace, IGlobalContext globalContext)
		{
			string			stVarName;	// just temp
			string			stBufferName;
			int				iNrOfVariables;
			int				iNrOfEntries;

			// A trace T with record R gives the buffer instance T_R_Visu.TraceManager, the prefix
			// of every expression registered below.
			stBufferName = string.Format("{0}_{1}_Visu.TraceManager", stTrace, pTr.stRecordName);
			iNrOfVariables = pTr.VariableList.Count;
			iNrOfEntries = (int)pTr.uiBufferEntries;
			// Slots stay null for variables whose type could not be found; such a variable is never
			// good, and its value is answered as an empty string.
			this.apVariables = new IVisuOnlineVariable[iNrOfVariables];

			stVarName = null;

			IVisuOnlineManager visuOnlineManager = (IVisuOnlineManager) initParams.VisuOnlineManager;
			
			// register the timestamp array
			stVarName = string.Format("{0}.m_arrTraceBufferTimeStamps", stBufferName);
			this.apTimestamps = visuOnlineManager.RegisterVariable(pVisElement, stVarName, globalContext);
			// Slots keep the record's order, so index i here matches index i of the record's
			// variable list.
			for (int i = 0; i < iNrOfVariables; i++)
			{
				string					stVariable;
				string					typeString;

				// name of variable shown
				stVariable = pTr.VariableList[i].stVariableName;

				// get variable type
				typeString = pComplexElementCallDelegate.GetVariableType(initParams, pTr, stVariable);
				if (typeString == null)
				{
					string				stMessage;

					// message
					stMessage = string.Format(StringsVisuElementImplementationExtensions.TraceVariableNotFound, stVariable);
					// error
					initParams.VisuMessageManager.AddError(stMessage, initParams.SourcePosition);
				}
				else
				{
					// ready to register
					stVarName = string.Format("__CAST({0}.m_pArrTraceVar_{1}, POINTER TO ARRAY[0..{2}] OF {3})^", stBufferName, i, iNrOfEntries, typeString);
					// Each value buffer is read through a pointer cast to an array from 0 to the
					// entry count, which holds the entry count plus one elements of the resolved
					// type.
					this.apVariables[i] = visuOnlineManager.RegisterVariable(pVisElement, stVarName, globalContext);
				}
			}
			// Register counter variable  
			if (CompilerVersions.GE_V341)
			{
				// since 3.4.1.0
				stVarName = string.Format("{0}.m_nCounter", stBufferName);
			}
			else
			{
				// Older runtimes keep the counter inside the first trace instance of the variable
				// array.
				stVarName = string.Format("{0}.m_arrTraceVars[0].instTrace.COUNTER", stBufferName);
			}
			this.pCounter = visuOnlineManager.RegisterVariable(pVisElement, stVarName, globalContext);	
			
			// Register TriggerTimestamp
			if (CompilerVersions.GE_V341)
			{
				// since 3.4.1.0
				stVarName = string.Format("{0}.m_udiTriggerTimeStamp", stBufferName);
			}
			else
			{
				stVarName = string.Format("{0}.m_arrTraceVars[0].instTrace.TRIGGERTIMESTAMP", stBufferName);
			}
			this.pTriggerTimestamp = visuOnlineManager.RegisterVariable(pVisElement, stVarName, globalContext);
		}

		internal bool IsCounterGood(IGlobalContext globalContext)
		{
			return this.pCounter.IsGood(globalContext);
		}

		internal VarRefState GetCounterState(IGlobalContext globalContext)
		{
			return this.pCounter.GetState(globalContext);
		}

		internal int GetCounterValue(IGlobalContext globalContext)
		{
			return (int)this.pCounter.GetValueAsDouble(globalContext);
		}

		internal bool IsTimestampGood(IGlobalContext globalContext)
		{
			return this.apTimestamps.IsGood(globalContext);
		}
		
		/// <summary>
		/// Reads the whole timestamp array and picks one entry; neither goodness nor bounds are
		/// checked here.
		/// </summary>
		internal float GetTimestampValue(int iIndex, IGlobalContext globalContext)
		{
			return Convert.ToSingle(((object[])this.apTimestamps.GetValue(globalContext))[iIndex]);
		}

		internal bool IsVariableGood(int i, IGlobalContext globalContext)
		{
			return this.apVariables[i] != null && this.apVariables[i].IsGood(globalContext);
		}

		/// <summary>
		/// Expects IsVariableGood to be true for i; a null slot or an index past the array throws.
		/// </summary>
		internal float GetVariableValue(int i, int iIndex, IGlobalContext globalContext)
		{
			return Convert.ToSingle(((object[])this.apVariables[i].GetValue(globalContext))[iIndex]); 
		}
		
		internal bool IsTriggerTimestampGood(IGlobalContext globalContext)
		{
			return this.pTriggerTimestamp.IsGood(globalContext);
		}
		
		
		internal Int64 GetTriggerTimestampValue(IGlobalContext globalContext)
		{
			return (Int64)this.pTriggerTimestamp.GetValueAsDouble(globalContext);
		}
		
		
		/// <summary>
		/// Returns the index whose timestamp is closest to the target, and ties keep the earlier
		/// index. Timestamps 10, 50, 90 with target 60 give deltas 50, 10, 30, so index 1. Only
		/// deltas below 100000 count, so if every entry is at least that far away the result is 0
		/// while bOk is still true. bOk is false only when the array is not good.
		/// </summary>
		internal Int64 FindTimestampPosition(Int64 lTimestampToFind,  out bool bOk, IGlobalContext globalContext)
		{
			Int64 lNearestPos = 0;
			Int64 lDelta = 100000;
			Int64 lDeltaBuffer = 100000;
			bool ok = false;

			if(this.apTimestamps.IsGood(globalContext))
			{
				object[] atimestamps  = (object[])this.apTimestamps.GetValue(globalContext);
				int iSize;
				iSize = atimestamps.Length;
				ok = true;
				for (int i = 0; i < iSize; i++)
				{
					lDelta = Math.Abs(Convert.ToInt64(atimestamps[i]) - lTimestampToFind);
					if (lDelta < lDeltaBuffer)
					{
						lNearestPos = i;
						lDeltaBuffer = lDelta;
					}
				}
			}
			bOk = ok;
			return lNearestPos;
		}

		/// <summary>
		/// Bounds-checked read: an out-of-range variable or position, a null slot or a bad variable
		/// gives an empty string and false.
		/// </summary>
		internal string GetVariableValue(int iVariableIndex, int iTimestampPos, out bool bOk, IGlobalContext globalContext)
		{
			string					value = string.Empty;
			bool					ok = false;

			if (iVariableIndex < this.apVariables.Length && this.apVariables[iVariableIndex] != null && this.apVariables[iVariableIndex].IsGood(globalContext))
			{
				object[] arrValues = (object[])this.apVariables[iVariableIndex].GetValue(globalContext);
				if(iTimestampPos<arrValues.Length)
				{
					value = Convert.ToString(arrValues[iTimestampPos]);
					ok = true;
				} // iTimestampPos
			}
			bOk = ok;
			return value;			
		}
		
		#endregion
	}
}
