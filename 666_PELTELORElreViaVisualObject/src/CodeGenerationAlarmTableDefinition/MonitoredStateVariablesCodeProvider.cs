using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
	internal sealed class MonitoredStateVariablesCodeProvider
	{
		private string _stDataSource;
		private string _stApplication;

		internal MonitoredStateVariablesCodeProvider(string stDataSource, string stApplication)
		{
			_stDataSource = stDataSource;
			_stApplication = stApplication;
		}


		private string GetVariableName(bool bForSymbolicDataSource, bool bStructuredItems, string stVariableName)
		{
			string l_stVariable = null;

			// Examples with the variable name x: symbolic and structured gives
			// "DS.App.AlarmManager.AlarmGlobals.x", and symbolic and flat gives
			// "DS.App_AlarmManager_AlarmGlobals_x". A non-symbolic data source gives
			// "DS.AlarmGlobals.x" or "DS.AlarmGlobals_x" and ignores the application.
			if (bForSymbolicDataSource)
			{
				if (bStructuredItems)
				{
					l_stVariable = "{0}.{1}.AlarmManager.AlarmGlobals.{2}";
				}
				else
				{
					l_stVariable = "{0}.{1}_AlarmManager_AlarmGlobals_{2}";
				}

				return string.Format(l_stVariable, _stDataSource, _stApplication, stVariableName);
			}
			else
			{
				if (bStructuredItems)
				{
					l_stVariable = "{0}.AlarmGlobals.{1}";
				}
				else
				{
					l_stVariable = "{0}.AlarmGlobals_{1}";
				}
				return string.Format(l_stVariable, _stDataSource, stVariableName);
			}
		}

		internal string GetActiveAlarmsStatement(bool bForSymbolicDataSource, bool bStructuredItems)
		{
			string l_stActiveAlarmsVariable = GetVariableName(bForSymbolicDataSource, bStructuredItems, 
				"g_diAlarmStateTransitionCounter");

			return string.Format(
				" {{IF defined(variable:{0})}}\r\n" +
							"\t\t\t\t\t\t\t\t        m_generatedCodeCallback.GetAlarmStateTransitionCounter(pElementCallParam, {0});\r\n" +
                                    "                                    {{END_IF}}\r\n                    ", l_stActiveAlarmsVariable); 
		}

		internal string GetHistoricAlarmsStatement(bool bForSymbolicDataSource, bool bStructuredItems)
		{
			string l_stHistoricAlarmsVariable = GetVariableName(bForSymbolicDataSource, bStructuredItems, 
				"g_diAlarmStorageCounter");

			// Copies the storage counter into the diAlarmStorageCounter field of the element call
			// parameter.
			return string.Format(
				" {{IF defined(variable:{0})}}\r\n" +
							"\t\t\t\t\t\t\t\t\t    pElementCallParam^.diAlarmStorageCounter := {0};\r\n" +
						    "\t\t\t\t\t\t\t\t    {{END_IF}}\r\n                    ", l_stHistoricAlarmsVariable);
		}

	}
}
