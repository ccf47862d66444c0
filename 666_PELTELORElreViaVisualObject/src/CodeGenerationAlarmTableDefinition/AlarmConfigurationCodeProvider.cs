/*
 * Produces IEC text fragments for three alarm configuration arrays (alarm classes, alarm groups
 * and alarms): their member declarations and ADR expressions that pass their addresses. Array
 * lengths refer to count constants whose names combine the data source and the application.
 * Element types come from the library's alarm table identifiers.
 */
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
	internal sealed class AlarmConfigurationCodeProvider
	{
		private ILibraryIdentifiers _identifiers;
		private string _stDataSource;
		private string _stApplication;

		internal AlarmConfigurationCodeProvider(ILibraryIdentifiers identifiers, 
			string stDataSource, string stApplication)
		{
			_identifiers = identifiers;
			_stDataSource = stDataSource;
			_stApplication = stApplication;
		}

		private string AlarmClassesArrayVariable
		{
			get
			{
				return "m_aAlarmClassesDescription";
			}
		}

		private string AlarmGroupsArrayVariable
		{
			get
			{
				return "m_aAlarmGroupsDescription";
			}
		}

		private string AlarmsArrayVariable
		{
			get
			{
				return "m_aAlarmsDescription";
			}
		}

		internal string CountAlarmsConstant
		{
			get
			{
				// For example, data source "DS" and application "App" give
				// "DSConstants.App__AlarmConfiguration__CountAlarms". The two group and class
				// constants below follow the same pattern.
				return string.Format("{0}Constants.{1}__AlarmConfiguration__CountAlarms", 
					_stDataSource, _stApplication);
			}
		}

		internal string CountAlarmGroupsConstant
		{
			get
			{
				return string.Format("{0}Constants.{1}__AlarmConfiguration__CountAlarmGroups", 
					_stDataSource, _stApplication);	
			}
		}

		internal string CountAlarmClassesConstant
		{
			get
			{
				return string.Format("{0}Constants.{1}__AlarmConfiguration__CountAlarmClasses", 
					_stDataSource, _stApplication);
			}
		}

		internal string ArrayDeclaration
		{
			get
			{
				// Each array is declared zero-based up to its count constant minus one, for
				// example "m_aAlarmsDescription : ARRAY [0..<count>-1] OF <alarm description
				// type>;". The leading line break and the trailing spaces are part of the emitted
				// text.
				return string.Format(
					"\r\n" + 
					"        {0}" + "\t\t\t: ARRAY [0..{1}-1] OF {2};\r\n" +
					"\t    {3} " + "\t\t: ARRAY [0..{4}-1] OF {5};\r\n" +
					"        {6}" + "\t\t    : ARRAY [0..{7}-1] OF {8};\r\n" +
					"                    ", 
					
					AlarmClassesArrayVariable, 
					CountAlarmClassesConstant, 
					_identifiers.AlarmTableIdentifiers.VisuStructAlarmClassDescription,

					AlarmGroupsArrayVariable, 
					CountAlarmGroupsConstant, 
					_identifiers.AlarmTableIdentifiers.VisuStructAlarmGroupDescription, 

					AlarmsArrayVariable, 
					CountAlarmsConstant,
					_identifiers.AlarmTableIdentifiers.VisuStructAlarmDescription);
			}
		}

		/// <summary>
		/// These parameters reuse the same private variable names as ArrayDeclaration, so each ADR
		/// expression addresses an array declared there.
		/// </summary>
		internal string AlarmClassesArrayParameter
		{
			get
			{
				return string.Format("ADR({0})", AlarmClassesArrayVariable);
			}
		}

		internal string AlarmGroupsArrayParameter
		{
			get
			{
				return string.Format("ADR({0})", AlarmGroupsArrayVariable);
			}
		}

		internal string AlarmsArrayParameter
		{
			get
			{
				return string.Format("ADR({0})", AlarmsArrayVariable);
			}
		}
	}
}
