/*
 * Generates IEC declarations, initialization loops and ADR parameters for the alarm meta object
 * stubs. For active alarms it always emits an interface array, a function block array and a nested
 * latch variable array, all sized by the alarm count constant. When historic alarms are supported,
 * it emits the same three arrays again for the alarm storage, sized by m_iCountMaxVisibleRows.
 * ArrayInitialization links each function block to its latch row and then copies it into the
 * interface array, so its loops address the arrays that ArrayDeclaration declares. Without
 * historic support, the historic count and the historic parameter are the literal 0.
 */
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
	internal sealed class AlarmMetaObjectStubCodeProvider : HistoricAlarmsCodeProvider
	{
		private ILibraryIdentifiers _identifiers;
		private string _stDataSource;
		private string _stApplication;

		internal AlarmMetaObjectStubCodeProvider(ILibraryIdentifiers identifiers, 
			string stDataSource, string stApplication, bool bSupportsHistoricAlarms) 
			: base(bSupportsHistoricAlarms)
		{
			_identifiers = identifiers;
			_stDataSource = stDataSource;
			_stApplication = stApplication;
		}

		private string ActiveAlarmsInterfaceArrayVariable
		{
			get
			{
				return "m_aitfActiveAlarmStubs";
			}
		}

		private string HistoricAlarmsInterfaceArrayVariable
		{
			get
			{
				return "m_aitfAlarmStorageAlarmStubs";
			}
		}

		private string ActiveAlarmsFunctionblockArrayVariable
		{
			get
			{
				return "m_aActiveAlarmStubsImpl";
			}
		}

		private string HistoricAlarmsFunctionblockArrayVariable
		{
			get
			{
				return "m_aAlarmStorageAlarmStubsImpl";
			}
		}

		private string ActiveAlarmsLatchVariablesArrayVariable
		{
			get
			{
				return "m_aaLatchVariablesActive";
			}
		}

		private string HistoricAlarmsLatchVariablesArrayVariable
		{
			get
			{
				return "m_aaLatchVariablesStorage";
			}
		}

		/// <summary>
		/// The active rows and the storage rows share one latch variable count.
		/// </summary>
		private string LatchVariablesCountConstant
		{
			get
			{
				return string.Format("{0}Constants.{1}__AlarmConfiguration__CountLatchVariables", 
					_stDataSource, _stApplication);
			}
		}

		internal string ActiveAlarmsCountMaxConstant
		{
			get
			{
				return string.Format("{0}Constants.{1}__AlarmConfiguration__CountAlarms", 
					_stDataSource, _stApplication);
			}
		}

		internal string HistoricAlarmsCountMaxConstant
		{
			get
			{
				if(_bSupportsHistoricAlarms)
				{
					// This is the same name that AutoLinebreakStuffCodeProvider uses for its
					// visible row count, so the storage stubs are sized by the number of visible
					// rows.
					return "m_iCountMaxVisibleRows";
				}

				return "0";
			}
		}

		internal string ArrayDeclaration
		{
			get
			{

				// Format item {1} is reused for all three arrays, so they share one length. Each
				// alarm gets a latch row indexed from 1 to the latch count; for example, 5 alarms
				// and 3 latch variables give 5 rows of 3 value bundles each.
				string l_stRepresentationData = string.Format(
					"\r\n" + 
					"    {0}" + "\t\t\t: ARRAY [0..{1}-1] OF {2};\r\n" +
					"\t{3} " + "\t\t: ARRAY [0..{1}-1] OF {4};\r\n" +
					"    {5}" + "\t\t    : ARRAY [0..{1}-1] OF ARRAY [1..{6}] OF {7};\r\n" +
					"\r\n                ", 
					
					ActiveAlarmsInterfaceArrayVariable, 
					ActiveAlarmsCountMaxConstant, 
					_identifiers.AlarmTableIdentifiers.IAlarmMetaObjectStub3,

					ActiveAlarmsFunctionblockArrayVariable, 
					_identifiers.AlarmTableIdentifiers.VisuFbServiceAlarmMetaObjectStub, 

					ActiveAlarmsLatchVariablesArrayVariable, 
					LatchVariablesCountConstant,
					_identifiers.AlarmTableIdentifiers.ValueTypeBundle);


				// declare additional member variables only, if neccessary
				string l_stHistoricStubPlural = string.Empty;
				// Uses the same layout as above, with the storage names and the historic count
				// substituted.
				if(_bSupportsHistoricAlarms)
				{
					l_stHistoricStubPlural = string.Format(
						"\r\n" + 
						"    {0}" + "\t\t\t: ARRAY [0..{1}-1] OF {2};\r\n" +
						"\t{3} " + "\t\t: ARRAY [0..{1}-1] OF {4};\r\n" +
						"    {5}" + "\t\t    : ARRAY [0..{1}-1] OF ARRAY [1..{6}] OF {7};\r\n" +
						"\r\n                    ", 
					
						HistoricAlarmsInterfaceArrayVariable, 
						HistoricAlarmsCountMaxConstant, 
						_identifiers.AlarmTableIdentifiers.IAlarmMetaObjectStub3,

						HistoricAlarmsFunctionblockArrayVariable, 
						_identifiers.AlarmTableIdentifiers.VisuFbServiceAlarmMetaObjectStub, 

						HistoricAlarmsLatchVariablesArrayVariable, 
						LatchVariablesCountConstant,
						_identifiers.AlarmTableIdentifiers.ValueTypeBundle);
				}

				return l_stRepresentationData + l_stHistoricStubPlural;
			}
		}

		internal string ArrayInitialization
		{
			get
			{
				// For each index i, the loop stores the address of latch row i and the latch count
				// in the function block, then assigns that function block to the interface entry.
				// Because the count passes through INT_TO_USINT, it has to fit the USINT range of
				// 0 to 255.
				string l_stRepresentationData = string.Format(
					"\r\n" + 
					"                    FOR i := 0 TO {0} - 1 DO\r\n" +
					"\t\t\t\t\t\t{1}[i].m_paLatchVariables := ADR({2}[i]);\r\n" +
					"\t\t\t\t\t\t{1}[i].m_usiCountLatchVariables := INT_TO_USINT({3});\r\n" +
					"\t\t\t\t\t\t{4}[i] := {1}[i];\r\n" +
					"\t\t\t\t\tEND_FOR\r\n\r\n" +
					"                ", 
					
					ActiveAlarmsCountMaxConstant, 
					ActiveAlarmsFunctionblockArrayVariable,
					ActiveAlarmsLatchVariablesArrayVariable,
					LatchVariablesCountConstant,
					ActiveAlarmsInterfaceArrayVariable);

				// assign additional member variables only, if neccessary
				string l_stHistoricStubPlural = string.Empty;
				// The storage loop is emitted only alongside the storage arrays, so it never
				// refers to undeclared variables.
				if(_bSupportsHistoricAlarms)
				{
					l_stHistoricStubPlural = string.Format(
						"\r\n" + 
						"                    FOR i := 0 TO {0} - 1 DO\r\n" +
						"\t\t\t\t\t\t{1}[i].m_paLatchVariables := ADR({2}[i]);\r\n" +
						"\t\t\t\t\t\t{1}[i].m_usiCountLatchVariables := INT_TO_USINT({3});\r\n" +
						"\t\t\t\t\t\t{4}[i] := {1}[i];\r\n" +
						"\t\t\t\t\tEND_FOR\r\n\r\n" +
						"                ", 
					
						HistoricAlarmsCountMaxConstant, 
						HistoricAlarmsFunctionblockArrayVariable,
						HistoricAlarmsLatchVariablesArrayVariable,
						LatchVariablesCountConstant,
						HistoricAlarmsInterfaceArrayVariable);
				}

				return l_stRepresentationData + l_stHistoricStubPlural;
			}
		}

		internal string ActiveAlarmsArrayParameter
		{
			get
			{
				return string.Format("ADR({0})", ActiveAlarmsInterfaceArrayVariable);
			}
		}

		internal string HistoricAlarmsArrayParameter
		{
			get
			{
				if(_bSupportsHistoricAlarms)
				{
					return string.Format("ADR({0})", HistoricAlarmsInterfaceArrayVariable);
				}

				// When no storage arrays are declared, the literal 0 takes the place of their
				// address.
				return "0";
			}
		}
	}
}
