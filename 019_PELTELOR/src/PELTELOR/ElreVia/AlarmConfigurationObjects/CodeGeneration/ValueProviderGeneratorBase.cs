/*
 * Builds, as an XML text fragment, a function block that implements IValueProvider and
 * IResetValueProvider for one alarm group, with its methods written as Structured Text.
 * GenerateCode is the entry point. It writes the POU element, then a GetValue method, then (when
 * CompilerVersions.GE_V35_15) numbered GetValueN helper methods, then a ResetValue method.
 * GetValue switches on eWhichValue and then on the alarm ID. When GE_V35_15 holds, each alarm case
 * only calls a helper with a running reference number. GenerateAdditionalGetValueMethods walks the
 * alarms in the same order as GetValue, so number n always lands in helper n / 100 as case n %
 * 100. The GetValue and ResetValue bodies are built on first use and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Text;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Reference;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	/// <summary>
	/// Generates ST-Code for ValueProviderFb and IValueProvider.GetValue(), IResetValueProvider.ResetValue()
	/// </summary>
	abstract class ValueProviderGeneratorBase: OriginalDataSourceTypeGenerator
	{
		/// <summary>
		/// Elementary types a latch variable may have; the constructor turns them into one hastype
		/// condition.
		/// </summary>
		private static readonly string[] LATCHVAR_TYPES =
			new string[] { "LREAL", "REAL", "LINT", "DINT", "INT", "SINT", "ULINT", "UDINT", "UINT", "USINT", "TIME", "LWORD", "DWORD", "WORD", "BYTE", "BOOL", "DATE_AND_TIME", "DATE", "TIME_OF_DAY" };

		/// <summary>
		/// Format for method names: string.Empty gives the main "GetValue", and a number gives a
		/// helper such as "GetValue3".
		/// </summary>
		private const string METHOD_GET_VALUE = "GetValue{0}";
		/// <summary>
		/// The name of the new method with the special interface!
		/// </summary>
		private const string METHOD_RESET_VALUE = "ResetValue";

		/// <summary>
		/// Declaration line for one lazy temp variable inside a GetValueN helper; {0} is the
		/// reference number within that helper (0 to 99).
		/// </summary>
		private const string LAZY_VARIABLE_DECL = "    tempVar{0} : __LAZY;";

		private readonly string _stLatchVarTypePragma;

		/// <summary>
		/// Bundles the XML writer and the code tables that every helper method is written to, so
		/// one argument passes both through the helper-generation calls.
		/// </summary>
		protected class GenerationData
		{
			private readonly XmlTextWriter _xmlwriter;
			private readonly List<List<string>> _codeTables;
			public GenerationData(XmlTextWriter xmlwriter, List<List<string>> codetables)
			{
				_xmlwriter = xmlwriter;
				_codeTables = codetables;
			}
			public XmlTextWriter XmlTextWriter
			{
				get { return _xmlwriter; }
			}
			public List<List<string>> CodeTables
			{
				get { return _codeTables; }
			}
		}

		/// <summary>
		/// Running position while helper methods are generated: which GetValueN is being filled and
		/// how many references it already holds.
		/// </summary>
		private class GenerationPositionData
		{
			private int _iCurrentReferenceIndex;
			private int _iCurrentMethodIndex;
			private string _stMethodName;

			public GenerationPositionData()
			{
				// Setting the method index through the property also sets MethodName to
				// "GetValue0".
				this.CurrentMethodIndex = 0;
				this.CurrentReferenceIndex = 0;
			}
			public int CurrentMethodIndex
			{
				get { return _iCurrentMethodIndex; }
				// Every write recomputes MethodName, so MethodName always matches
				// CurrentMethodIndex.
				set
				{
					_iCurrentMethodIndex = value;
					_stMethodName = string.Format(ValueProviderGeneratorBase.METHOD_GET_VALUE, _iCurrentMethodIndex);
				}
			}
			public int CurrentReferenceIndex
			{
				get { return _iCurrentReferenceIndex; }
				set { _iCurrentReferenceIndex = value; }
			}
			public string MethodName
			{
				get { return _stMethodName; }
			}
		}

		protected readonly AlarmGroupHelperFBsContext _context;
		/// <summary>
		/// Cached ST bodies, filled lazily by the MethodGetValueImplementation and
		/// MethodResetValueImplementation properties; null means not built yet.
		/// </summary>
		string _stMethodGetValueImplementation;
		string _stMethodResetValueImplementation;

		protected ValueProviderGeneratorBase(AlarmGroupHelperFBsContext context)
		{
			_context = context;

			// The braces are doubled because the result is later used as a format string. For
			// example, "{{IF " becomes "{IF " once the temp variable name is formatted into every
			// {0}.
			System.Text.StringBuilder sb = new StringBuilder();
			sb.Append("{{IF ");
			for (int i = 0; i < LATCHVAR_TYPES.Length; i++)
			{
				// Joins the per-type tests with OR, giving "(hastype (variable: {0}, LREAL)) OR
				// (hastype (variable: {0}, REAL)) OR ...".
				if (0 < i)
				{
					sb.Append(" OR ");
				}
				sb.Append("(hastype (variable: {0}, ").Append(LATCHVAR_TYPES[i]).Append("))");
			}
			// Further types are added only when the matching CompilerVersions flag is set; these
			// tests pass FALSE as a third hastype argument.
			if (CompilerVersions.GE_V35_10)
			{
				sb.Append(" OR (hastype (variable: {0}, STRING, FALSE))");
				sb.Append(" OR (hastype (variable: {0}, WSTRING, FALSE))");
			}
			if (CompilerVersions.GE_V35_15)
			{
				sb.Append(" OR (hastype (variable: {0}, LTIME, FALSE))");
			}
			if (CompilerVersions.GE_V35_17)
			{
				sb.Append(" OR (hastype (variable: {0}, LDATE, FALSE))");
				sb.Append(" OR (hastype (variable: {0}, LTIME_OF_DAY, FALSE))");
				sb.Append(" OR (hastype (variable: {0}, LDATE_AND_TIME, FALSE))");
			}
			sb.Append("}}");
			_stLatchVarTypePragma = sb.ToString();
		}

		internal bool ContainsCode
		{
			// Reading the property builds and caches the GetValue body on first access.
			get { return !string.IsNullOrEmpty(this.MethodGetValueImplementation); }
		}

		internal string ValueProviderFbName
		{
			// For a group object named "Main" this yields "__Alm_Main_ValueProvider".
			get { return string.Format("{0}{1}_ValueProvider", "__Alm_", _context.AlarmGroup.MetaObject.Name); }
		}
		protected virtual string ValueProviderFbDeclaration
		{
			get
			{
				return string.Format(@"{{implicit on}}
{0}
{1}FUNCTION_BLOCK {2} IMPLEMENTS {3}IValueProvider, {3}IResetValueProvider
{{implicit off}}
", CompatibilityOriginalDataserverTypeAttribute, _context.CommonAttributes, this.ValueProviderFbName, "AlarmManager.");
			}
		}
		private string ValueProviderFbImplementation
		{
			get { return string.Format("{0};\n", _context.MessageGuidPragma); }
		}

		/// <summary>
		/// Declares one lazy temp variable for every alarm with LatchVariable1, then one for every
		/// alarm with LatchVariable2. This matches the latch-index-first order in which assignments
		/// are generated. iTempVarIndex is passed by ref so numbering continues from the caller's
		/// count.
		/// </summary>
		private void AddLatchVarTempVarDecl_LT_V35_8(IEnumerable<IAlarm> alarms, StringBuilder sb, ref int iTempVarIndex)
		{
			foreach (IAlarm current in alarms)
			{
				if (!string.IsNullOrEmpty(current.LatchVariable1))
				{
					sb.AppendLine(string.Format("\ttempVar{0} : __LAZY;", iTempVarIndex));
					iTempVarIndex++;
				}
			}
			foreach (IAlarm current2 in alarms)
			{
				if (!string.IsNullOrEmpty(current2.LatchVariable2))
				{
					sb.AppendLine(string.Format("\ttempVar{0} : __LAZY;", iTempVarIndex));
					iTempVarIndex++;
				}
			}
		}

		/// <summary>
		/// Expression-observation alarms are handled first and latch variables second, the same
		/// order GetMethodValueImplementation_GE_V35_15 uses when it numbers its sub calls.
		/// </summary>
		void GenerateAdditionalGetValueMethods(GenerationData generationData)
		{
			IEnumerable<IAlarm> alarms = _context.AlarmGroup.AlarmsFast;
			StringBuilder sbDeclaration = new StringBuilder();
			StringBuilder sbImplementation = new StringBuilder();
			List<IAlarm> expressionObservationAlarms = new List<IAlarm>();
			GenerationPositionData generationPosition = new GenerationPositionData();
			// Collects only alarms whose observation is an IExpressionObservation for the first
			// pass; the second pass receives all alarms.
			foreach (IAlarm alarm in alarms)
			{
				if (alarm.ObservationType is IExpressionObservation)
				{
					expressionObservationAlarms.Add(alarm);
				}
			}
			AppendAdditionalGetValueMethodDeclAndImpl(generationData, expressionObservationAlarms, sbDeclaration, sbImplementation, true, generationPosition);
			AppendAdditionalGetValueMethodDeclAndImpl(generationData, alarms, sbDeclaration, sbImplementation, false, generationPosition);
			// Flushes the last, partially filled helper. If the count was an exact multiple of
			// 100, the limit check has already flushed it and reset the counter to 0, so no empty
			// method is written.
			if (generationPosition.CurrentReferenceIndex != 0)
			{
				AppendAdditionalGetValueMethod(generationData, sbDeclaration, sbImplementation, generationPosition.CurrentMethodIndex);
			}
		}

		/// <summary>
		/// Create all getValue method declarations and implementations
		/// </summary>
		/// <param name="sbImplementation"></param>
		/// <param name="sbDeclaration"></param>
		/// <param name="bObservable">True observation only, false only all others: LatchVariables</param>
		private void AppendAdditionalGetValueMethodDeclAndImpl(GenerationData generationData, IEnumerable<IAlarm> alarms, StringBuilder sbDeclaration, StringBuilder sbImplementation, bool bObservable, GenerationPositionData generationPosition)
		{
			// One calculator is shared by all references in this pass.
			IEditorPositionCalculator editorPositionCalculator = new EditorPositionCalculator();

			if (bObservable == true)
			{
				foreach (IAlarm sourceAlarm in alarms)
				{
					// Checked before each alarm and again after each emitted reference. A flush
					// happens only when the counter is exactly 100, so the repeated call cannot
					// split twice.
					AdditionalGetValueCheckVariableLimit(generationData, sbDeclaration, sbImplementation, generationPosition);

					IExpressionObservation sourceObservation = sourceAlarm.ObservationType as IExpressionObservation;

					// shall never be NULL in this function
					if (sourceObservation != null)
					{
						EditorPosition editorPosition = GetEditorPositionForType(sourceObservation.Type);
						// Alarms with an unknown observation type (position 0) or an empty
						// expression get no case. GetValue skips the same alarms, so the numbering
						// stays aligned.
						if (editorPosition != 0 && !string.IsNullOrEmpty(sourceObservation.Expression))
						{
							AppendAdditionalGetValueMethodDeclAndImplBaseBody(sbDeclaration, sbImplementation, generationPosition.CurrentReferenceIndex);

							int iCurrentReferenceIndex = generationPosition.CurrentReferenceIndex;
							AppendAssignmentOnLazyVariable(sourceAlarm, sourceObservation.Expression, AlarmProperty.Details, editorPositionCalculator, editorPosition, ref iCurrentReferenceIndex, sbImplementation, null, generationPosition.MethodName);
							// The assignment call advanced the local copy by one; writing it back
							// keeps the shared position current.
							generationPosition.CurrentReferenceIndex = iCurrentReferenceIndex;

							AdditionalGetValueCheckVariableLimit(generationData, sbDeclaration, sbImplementation, generationPosition);
						}
					}
				} // end foreach
			} // end if
			else
			{
				// The cast throws if the group does not implement IAlarmGroupObject6. The outer
				// loop runs over latch indexes, with all alarms inside each index, as in
				// AppendLatchVariables_GE_V35_8.
				int countLatchVariables = Utils.GetCountLatchVariables((IAlarmGroupObject6)_context.AlarmGroup);
				for (int iLatchIndex = 1; iLatchIndex <= countLatchVariables; iLatchIndex++)
				{
					foreach (IAlarm alarm in alarms)
					{
						AppendAdditionalGetValueMethodDeclAndImplLatchVariables(generationData, editorPositionCalculator, alarm, iLatchIndex, sbDeclaration, sbImplementation, generationPosition);
					}
				}
			} // end else
		}

		private void AppendAdditionalGetValueMethodDeclAndImplLatchVariables(GenerationData generationData, IEditorPositionCalculator editorPositionCalculator,
			IAlarm alarm, int iLatchIndex, StringBuilder sbDeclaration, StringBuilder sbImplementation, GenerationPositionData generationPosition)
		{
			// Alarms without IAlarm3 expose only LatchVariable1 and LatchVariable2, so for latch
			// indexes above 2 the switch emits nothing for them.
			IAlarm3 alarm3 = alarm as IAlarm3;
			if (alarm3 == null)
			{
				// GE_V35_8 but LT_V35_15
				switch (iLatchIndex)
				{
					case 1:
						if (!string.IsNullOrEmpty(alarm.LatchVariable1))
						{
							this.AppendAdditionalGetValueMethodDeclAndImplBaseBody(sbDeclaration, sbImplementation, generationPosition.CurrentReferenceIndex);

							int iCurrentReferenceIndex = generationPosition.CurrentReferenceIndex;
							this.AppendAssignmentOnLazyVariable(alarm, alarm.LatchVariable1, AlarmProperty.LatchVariable1, editorPositionCalculator, 0, ref iCurrentReferenceIndex, sbImplementation, _stLatchVarTypePragma, generationPosition.MethodName);
							generationPosition.CurrentReferenceIndex = iCurrentReferenceIndex;

							this.AdditionalGetValueCheckVariableLimit(generationData, sbDeclaration, sbImplementation, generationPosition);
						}
						break;
					case 2:
						if (!string.IsNullOrEmpty(alarm.LatchVariable2))
						{
							AppendAdditionalGetValueMethodDeclAndImplBaseBody(sbDeclaration, sbImplementation, generationPosition.CurrentReferenceIndex);

							int iCurrentReferenceIndex = generationPosition.CurrentReferenceIndex;
							AppendAssignmentOnLazyVariable(alarm, alarm.LatchVariable2, AlarmProperty.LatchVariable2, editorPositionCalculator, 0, ref iCurrentReferenceIndex, sbImplementation, _stLatchVarTypePragma, generationPosition.MethodName);
							generationPosition.CurrentReferenceIndex = iCurrentReferenceIndex;

							AdditionalGetValueCheckVariableLimit(generationData, sbDeclaration, sbImplementation, generationPosition);
						}
						break;
				}
			}
			else
			{
				// The name is passed by ref so the group-template helper can replace it. The
				// emptiness check then applies to the result.
				string stLatchVariableName = alarm3.GetLatchVariable(iLatchIndex);
				AlarmCommon.HandleLatchVar1ForAlarmGroupTemplate(_context.AlarmGroup, iLatchIndex, ref stLatchVariableName);
				if (!string.IsNullOrEmpty(stLatchVariableName))
				{
					// Maps the latch index to the alarm table column used for the editor position
					// of error messages.
					AlarmProperty alarmProperty = GetAlarmProperty(iLatchIndex);

					AppendAdditionalGetValueMethodDeclAndImplBaseBody(sbDeclaration, sbImplementation, generationPosition.CurrentReferenceIndex);

					int iCurrentReferenceIndex = generationPosition.CurrentReferenceIndex;
					AppendAssignmentOnLazyVariable(alarm, stLatchVariableName, alarmProperty, editorPositionCalculator, 0, ref iCurrentReferenceIndex, sbImplementation, _stLatchVarTypePragma, generationPosition.MethodName);
					generationPosition.CurrentReferenceIndex = iCurrentReferenceIndex;

					AdditionalGetValueCheckVariableLimit(generationData, sbDeclaration, sbImplementation, generationPosition);
				}
			}
		}

		/// <summary>
		/// Adds the lazy temp variable declaration and the CASE label for one reference. The label
		/// is appended without a newline, so the first assignment follows on the same line.
		/// </summary>
		private void AppendAdditionalGetValueMethodDeclAndImplBaseBody(StringBuilder sbDeclaration, StringBuilder sbImplementation, int iCurrentReferenceCounter)
		{
			// declaration part
			sbDeclaration.AppendLine(string.Format(ValueProviderGeneratorBase.LAZY_VARIABLE_DECL, iCurrentReferenceCounter));

			// implementation part
			sbImplementation.AppendFormat("  {0}:", iCurrentReferenceCounter);
		}

		/// <summary>
		/// Check the iCurrentReferenceCounter
		/// If it exceeds the reference limit of 100 references, then split of a subfunction
		/// </summary>
		/// <param name="sbImplementation"></param>
		/// <param name="sbDeclaration"></param>
		private void AdditionalGetValueCheckVariableLimit(GenerationData generationData, StringBuilder sbDeclaration, StringBuilder sbImplementation, GenerationPositionData generationPosition)
		{
			// The counter grows by exactly one per reference, so testing for equality with 100 is
			// enough. References 0 to 99 fill GetValue0, the next 100 fill GetValue1, and so on.
			if (generationPosition.CurrentReferenceIndex == 100)
			{
				AppendAdditionalGetValueMethod(generationData, sbDeclaration, sbImplementation, generationPosition.CurrentMethodIndex);
				// Clearing after the flush starts the next helper with empty declarations and an
				// empty CASE body.
				sbDeclaration.Clear();
				sbImplementation.Clear();

				// reset and handle the method counters
				generationPosition.CurrentReferenceIndex = 0;
				// Incrementing the method index also renames MethodName, so later references
				// return their type through the next helper.
				generationPosition.CurrentMethodIndex++;
			}
		}

		/// <summary>
		/// The last step is adding the methods itsself!
		/// </summary>
		/// <param name="sbImplementation"></param>
		/// <param name="sbDeclaration"></param>
		/// <param name="iCurrentMethodIndex"></param>
		private void AppendAdditionalGetValueMethod(GenerationData generationData, StringBuilder sbDeclaration, StringBuilder sbImplementation, int iCurrentMethodIndex)
		{
			// Method - Start
			generationData.XmlTextWriter.WriteStartElement("method");
			// Builds the helper method element; its id is a name-based GUID derived from the
			// plugin GUID, the value provider GUID and the method name.
			string methodName = string.Format(METHOD_GET_VALUE, iCurrentMethodIndex);

			// The value provider GUID links the method to the POU through the pou-id attribute.
			string generationString = _context.AlarmGroup.LanguageModelData.ValueProviderGuid.ToString();
			// Create guid for method, simply concatenated with methodName string
			Guid methodGuid = GuidHelper.CreateNameBasedGuid(Guids.ALARM_CONFIGURATION_OBJECT_PLUGIN, _context.AlarmGroup.LanguageModelData.ValueProviderGuid, methodName);

			generationData.XmlTextWriter.WriteAttributeString("id", methodGuid.ToString());
			generationData.XmlTextWriter.WriteAttributeString("pou-id", generationString);
			generationData.XmlTextWriter.WriteAttributeString("name", methodName);

			// Method Declaration - Start
			generationData.XmlTextWriter.WriteStartElement("interface");
			// The helper takes the per-helper case number in iIndex and copies into the caller's
			// buffer. sbDeclaration supplies the tempVar declarations collected for this helper.
			generationData.XmlTextWriter.WriteRaw(string.Format(@"{0}{3}METHOD {1} : __SYSTEM.TYPE_CLASS
VAR_INPUT
	iIndex	:  INT;
	pbyBuffer	: POINTER TO BYTE;
	iBufferSize	: INT;
END_VAR
VAR
	iSize : INT;
	{2}
END_VAR
", _context.CommonAttributes, methodName, sbDeclaration.ToString(), Utils.AttributeNoPrecompileChecks));
			generationData.XmlTextWriter.WriteEndElement();
			// Method Declaration - End

			// Method Implementation - Start
			Utils.AddMethodImplementation(@"	CASE iIndex OF
" + sbImplementation.ToString() + @"
	END_CASE", generationData.XmlTextWriter, generationData.CodeTables);
			// Method Implementation - End

			// Method - End
			generationData.XmlTextWriter.WriteEndElement();
		}

		/// <summary>
		/// Get METHOD_GET_VALUE Declaration
		/// </summary>
		/// <returns></returns>
		private string MethodGetValueDeclaration
		{
			// Builds the main GetValue header: uiID selects the alarm, eWhichValue selects the
			// observed expression or a latch variable, and the buffer receives the value bytes.
			get
			{
				// declared tempVars
				string stGetValueDeclaration = string.Empty;

				IEnumerable<IAlarm> alarms = _context.AlarmGroup.AlarmsFast;
				// Temp variables are declared here only when CompilerVersions.LT_V35_15. Otherwise
				// the temp variables are declared in the GetValueN helpers.
				if (alarms != null && CompilerVersions.LT_V35_15)
				{
					stGetValueDeclaration = this.GetMethodValueDeclaration_LT_V35_15(alarms);
				}

				string stAttributes = _context.CommonAttributes;
				// The doubled braces yield a literal "{attribute '...'}" line after the common
				// attributes.
				stAttributes += string.Format("\n{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS);

				// Derived generators can add local declarations through this hook; the base
				// returns an empty string.
				string stAdditionalDeclarations = MethodGetValueAdditionalDeclarations();

				return string.Format(@"{0}METHOD {1} : __SYSTEM.TYPE_CLASS
VAR_INPUT
	uiID	: {2}{4};
	eWhichValue : {2}ConfigurableExpression;
	pbyBuffer	: POINTER TO BYTE;
	iBufferSize	: INT;
END_VAR
VAR
	iSize : INT;
	{3}
    {5}
END_VAR
", stAttributes, string.Format(METHOD_GET_VALUE, string.Empty), "AlarmManager.", stGetValueDeclaration, "ALARM_ID", stAdditionalDeclarations);
			}
		}
		/// <summary>
		/// Get METHOD_RESET_VALUE Declaration
		/// </summary>
		/// <returns></returns>
		private string MethodResetValueDeclaration
		{
			// ResetValue takes an alarm ID and returns BOOL; it also carries the
			// no-precompile-checks attribute.
			get
			{
				string stAttributes = _context.CommonAttributes;
				stAttributes += string.Format("\n{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS);
				return string.Format(@"{0}METHOD {1} : BOOL
VAR_INPUT
	uiID	: {2}{3};
END_VAR
", stAttributes, METHOD_RESET_VALUE, "AlarmManager.", "ALARM_ID");
			}
		}
		/// <summary>
		/// Extension point; whatever is returned is inserted into the VAR block of GetValue.
		/// </summary>
		protected virtual string MethodGetValueAdditionalDeclarations()
		{
			return string.Empty;
		}

		/// <summary>
		/// Opens the inner CASE for each eWhichValue branch. Callers always close it with
		/// "END_CASE;", so an override must still open exactly one CASE.
		/// </summary>
		protected virtual void MethodGetValueCaseStatement(StringBuilder sb)
		{
			sb.AppendLine("CASE uiID OF");
		}

		/// <summary>
		/// Temp variable numbering must follow the order used by the inline assignments: expression
		/// observations first, then latch variables by index.
		/// </summary>
		private string GetMethodValueDeclaration_LT_V35_15(IEnumerable<IAlarm> alarms)
		{
			StringBuilder sbDeclaration = new StringBuilder();

			int iTempVarIndex = 0;
			foreach (IAlarm alarm in alarms)
			{
				// Every expression-observation alarm gets a slot here, whether or not its
				// expression is empty.
				if (alarm.ObservationType is IExpressionObservation)
				{
					sbDeclaration.AppendLine(string.Format("\ttempVar{0} : __LAZY;", iTempVarIndex));
					iTempVarIndex++;
				}
			}

			if (CompilerVersions.GE_V35_8)
            {
				// Latch declarations are produced only when the alarms collection is a List with
				// at least one element.
				List<IAlarm> alarmList = alarms as List<IAlarm>;
				if (alarmList != null && 0 < alarmList.Count)
				{
					// The first alarm decides the path. Without IAlarm3, both legacy latch slots
					// are declared; with IAlarm3, its CountLatchVariables sets how many latch
					// indexes are scanned.
					IAlarm3 alarm3 = alarmList[0] as IAlarm3;
					int iCountLatchVariable = 2;
					if (alarm3 == null)
					{
						AddLatchVarTempVarDecl_LT_V35_8(alarms, sbDeclaration, ref iTempVarIndex);
					}
					else
					{
						iCountLatchVariable = alarm3.CountLatchVariables;
					}

					for (int iLatchVarIndex = 1; iLatchVarIndex <= iCountLatchVariable; iLatchVarIndex++)
					{
						foreach (IAlarm alarm in alarms)
						{
							alarm3 = alarm as IAlarm3;
							// Non-IAlarm3 alarms are skipped in this loop; their slots were
							// already declared above.
							if (alarm3 != null && !string.IsNullOrEmpty(alarm3.GetLatchVariable(iLatchVarIndex)))
							{
								sbDeclaration.AppendLine(string.Format("\ttempVar{0} : __LAZY;", iTempVarIndex));
								iTempVarIndex++;
							}
						}
					}
				}
			}
			else
			{
				AddLatchVarTempVarDecl_LT_V35_8(alarms, sbDeclaration, ref iTempVarIndex);
			}

			return sbDeclaration.ToString();
		}

		private string MethodGetValueImplementation
		{
			get
			{
				// Built once and reused for this instance, so later changes to the alarms are not
				// reflected.
				if (_stMethodGetValueImplementation == null)
				{
					_stMethodGetValueImplementation = GetMethodValueImplementation_GE_V35_15();
				}
				return _stMethodGetValueImplementation;
			}
		}
		private string MethodResetValueImplementation
		{
			get
			{
				// Also built once on first access and then cached.
				if (_stMethodResetValueImplementation == null)
				{
					_stMethodResetValueImplementation = ResetMethodValueImplementation();
				}
				return _stMethodResetValueImplementation;
			}
		}

		private string GetMethodValueImplementation_GE_V35_15()
		{
			StringBuilder sb = new StringBuilder();
			IEditorPositionCalculator editorPosititionCalculator = new EditorPositionCalculator();
			IEnumerable<IAlarm> alarms = _context.AlarmGroup.AlarmsFast;

			sb.AppendLine(_context.AlarmGroup.MessageGuidPragma);

			// each reference gets its own temp variable index; with sub calls,
			// index / 100 selects the sub method and index % 100 the case inside it
			int iTempVarIndex = 0;

			// always clear all properties
			sb.AppendLine(string.Format("{0} := __SYSTEM.TYPE_CLASS.TYPE_NONE;", string.Format(METHOD_GET_VALUE, string.Empty)));
			// previous error state was reset with the statement above

			sb.AppendLine("CASE eWhichValue OF");

			// The observed-expression branch must come before the latch branches, so sub-call
			// numbers match the order used by GenerateAdditionalGetValueMethods.
			AppendObservedExpressions(alarms, editorPosititionCalculator, ref iTempVarIndex, sb);
			AppendLatchVariables_GE_V35_8(alarms, editorPosititionCalculator, ref iTempVarIndex, sb);

			sb.AppendLine("END_CASE");

			return sb.ToString();
		}

		private string ResetMethodValueImplementation()
		{
			StringBuilder sb = new StringBuilder();
			IEditorPositionCalculator editorPositionCalculator = new EditorPositionCalculator();
			IEnumerable<IAlarm> alarms = _context.AlarmGroup.AlarmsFast;

			sb.AppendLine(_context.MessageGuidPragma);
			if (!alarms.Any())
			{
				return sb.ToString();
			}

			sb.AppendLine("CASE uiID OF");
			AppendResetExpression(alarms, editorPositionCalculator, sb);
			sb.AppendLine("END_CASE");

			return sb.ToString();
		}

		private void AppendObservedExpressions(IEnumerable<IAlarm> alarms, IEditorPositionCalculator editorPositionCalculator, ref int iTempVarIndex, StringBuilder sb)
		{
			if (alarms != null)
			{
				// Outer CASE label for observed expressions, written with the "AlarmManager."
				// prefix.
				sb.AppendLine(string.Format("{0}ConfigurableExpression.ObservedExpression:", "AlarmManager."));
				// at beginning of "ObservedExpression" case label

				string stEnumName = _context.Enum.EnumName;
				MethodGetValueCaseStatement(sb);
				foreach (IAlarm alarm in alarms)
				{
					IExpressionObservation sourceObservation = alarm.ObservationType as IExpressionObservation;

					// shall never be NULL in this function
					if (sourceObservation != null)
					{
						EditorPosition editorPosition = GetEditorPositionForType(sourceObservation.Type);
						// Same filter as the helper pass: a known observation type and a non-empty
						// expression.
						if (editorPosition != 0 && !string.IsNullOrEmpty(sourceObservation.Expression))
						{
							AppendAssignmentsOrSubCall(alarm, sourceObservation.Expression, stEnumName, AlarmProperty.Details, editorPositionCalculator, editorPosition, ref iTempVarIndex, sb, null);
						}
					}
				}

				sb.AppendLine("END_CASE;");
				// at end of "ObservedExpression" case label
			}
		}

		/// <summary>
		/// Matches TRUE or FALSE in any letter case, such as "true" or "False".
		/// </summary>
		private bool IsBooleanConstant(string stValue)
		{
			if (stValue.ToUpperInvariant().Equals("TRUE") || stValue.ToUpperInvariant().Equals("FALSE"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Decides whether an observation expression can be the target of the generated auto-reset
		/// assignment. It parses the expression and rejects conversions, assignments, operator
		/// expressions, calls, base and this expressions, and the literals TRUE and FALSE.
		/// </summary>
		private bool CheckResetExpression(IExpressionObservation expressionObservation)
		{
			if (expressionObservation == null || string.IsNullOrEmpty(expressionObservation.Expression))
			{
				return false;
			}

			ILanguageModelManager21 languageModelManager = (ILanguageModelManager21)APEnvironment.LanguageModelMgr;
			IScanner scanner = languageModelManager.CreateScanner(expressionObservation.Expression, false, false, false, false);
			IParser2 parser = languageModelManager.CreateParser(scanner) as IParser2;
			// A null parser leaves the result null. Null matches none of the rejected kinds, so
			// only the boolean-literal check can still return false.
			IExpression result = parser != null ? parser.ParseExpression() : null;

			if (result is IConversionExpression ||
				result is IAssignmentExpression ||
				result is IOperatorExpression ||
				result is ICallExpression ||
				result is IBaseExpression ||
				result is IThisExpression)
			{
				return false;
			}

			if (IsBooleanConstant(expressionObservation.Expression))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes ResetValue's CASE entries. Each qualifying digital alarm assigns NOT
		/// ExpressionToCompare to its observed expression, guarded by whether the group's
		/// g_xAutoResetDigitalAlarms variable is defined.
		/// </summary>
		private void AppendResetExpression(IEnumerable<IAlarm> alarms, IEditorPositionCalculator editorPositionCalculator, StringBuilder sb)
		{
			Debug.Assert(alarms != null, "alarms != null");
			string stEnumName = _context.Enum.EnumName;

			sb.AppendLine("{implicit on}");

			Guid ulApplicationGuid = AlarmCommon.GetApplicationGuid(_context.AlarmGroup.MetaObject.ProjectHandle, _context.AlarmGroup.MetaObject.ObjectGuid);
			foreach (IAlarm alarm in alarms)
			{
				IExpressionObservation expressionObservation = alarm.ObservationType as IExpressionObservation;
				IDigitalObservation digitalObservation = expressionObservation as IDigitalObservation;
				// Only digital observations whose expression passes CheckResetExpression get a
				// reset entry.
				if (digitalObservation != null && CheckResetExpression(expressionObservation))
				{
					string stAssignment;

					// If no GVL instantiation name is returned, the alarm is skipped and gets no
					// case label.
					string stVariableName = AlarmGroupSTCodeGeneratorBase.GetAlarmClassGvlInstantiationName(alarm, _context.AlarmGroup, ulApplicationGuid, out stAssignment);
					if (!string.IsNullOrEmpty(stVariableName))
					{
						sb.AppendLine(string.Format("{0}.{1} : ", stEnumName, _context.Enum.GetEnumMemberName(alarm.ID)));

						int iColumnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Details);
						// The alarm ID hash and the Details column index locate the alarm's row
						// and column, so compile errors point at the editor cell.
						EditorPosition editorPosition = editorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, alarm.ID.GetHashCode(), (byte)iColumnIndex);

						string stExpressionPragma = Utils.GetErrorPositionPragma(EditorPosition.AlarmConfigExpressionsDigital | editorPosition);
						string stComparePragma = Utils.GetErrorPositionPragma(EditorPosition.AlarmConfigExpressionsAutoReset | editorPosition);

						stVariableName = string.Format("{0}.g_xAutoResetDigitalAlarms", stVariableName);
						sb.AppendLine(string.Format("{{IF defined(variable: {0})}}", stVariableName));
						// A literal TRUE or FALSE is emitted directly. Any other compare value is
						// wrapped in a hasconstantvalue check, and anything that is not constant
						// TRUE or FALSE raises a compile error.
						if (IsBooleanConstant(digitalObservation.ExpressionToCompare))
						{
							sb.AppendLine(string.Format("		{0}{1} := NOT {2}{3};", stExpressionPragma, expressionObservation.Expression, stComparePragma, digitalObservation.ExpressionToCompare));
						}
						else
						{
							sb.AppendLine(string.Format("{{IF (hasconstantvalue({0},TRUE) OR hasconstantvalue({0}, FALSE))}}", digitalObservation.ExpressionToCompare));
							sb.AppendLine(string.Format("		{0}{1} := NOT {2}{3};", stExpressionPragma, expressionObservation.Expression, stComparePragma, digitalObservation.ExpressionToCompare));
							sb.AppendLine("{ELSE}");
							sb.AppendLine("{error '" + Strings.ExpectedBoolLiteralForAutoReset_Error + "' show_compile}");
							sb.AppendLine("{END_IF}");
						}
						sb.AppendLine("{END_IF}");
					}
				}
			}

			sb.AppendLine("{implicit off}");
		}

		/// <summary>
		/// This method decides if subcall generation or plain assignments must be used
		/// </summary>
		private void AppendAssignmentsOrSubCall(IAlarm alarm, string expression, string stEnumName, AlarmProperty eProperty, IEditorPositionCalculator editorPositionCalculator, EditorPosition editorPosition, ref int iTempVarIndex, StringBuilder sb, string stErrorPragma)
		{
			// When GE_V35_15 holds, the case only calls a GetValueN helper, and the actual
			// assignment lives in that helper; otherwise the assignment is inlined in GetValue.
			if (CompilerVersions.GE_V35_15)
			{
				AppendSubCall(alarm, stEnumName, ref iTempVarIndex, sb);
			}
			else
			{
				AppendAssignments(alarm, expression, stEnumName, eProperty, editorPositionCalculator, editorPosition, ref iTempVarIndex, sb, stErrorPragma);
			}
		}

		private EditorPosition GetEditorPositionForType(ObservationType type)
		{
			// Returns 0 for observation types not listed; callers treat 0 as "generate nothing".
			switch (type)
			{
				case ObservationType.DWordBits:
					return EditorPosition.AlarmConfigExpressionsDwordBits;
				case ObservationType.Analog:
					return EditorPosition.AlarmConfigExpressionsReal;
				case ObservationType.Integer:
					return EditorPosition.AlarmConfigExpressionsInteger;
				case ObservationType.Digital:
					return EditorPosition.AlarmConfigExpressionsDigital;
				case ObservationType.Expression:
					return EditorPosition.AlarmConfigExpressions;
				case ObservationType.Properties:
					return EditorPosition.AlarmConfigProperties;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Adds one outer case per latch index, labelled "1:", "2:", and so on, each with an inner
		/// CASE over the alarm IDs. Nothing is written unless alarms is a non-empty List.
		/// </summary>
		private void AppendLatchVariables_GE_V35_8(IEnumerable<IAlarm> alarms, IEditorPositionCalculator editorPositionCalculator, ref int iTempVarIndex, StringBuilder sb)
		{
			List<IAlarm> lst = alarms as List<IAlarm>;
			if (lst != null && 0 < lst.Count)
			{
				int nBoarders = Utils.GetCountLatchVariables((IAlarmGroupObject6)_context.AlarmGroup);
				for (int iWhichLatchVariable = 1; iWhichLatchVariable <= nBoarders; iWhichLatchVariable++)
				{
					sb.AppendLine(string.Format("{0}:", iWhichLatchVariable));

					string stEnumName = _context.Enum.EnumName;
					MethodGetValueCaseStatement(sb);
					foreach (IAlarm alarm in alarms)
					{
						IAlarm3 alarm3 = alarm as IAlarm3;
						if (alarm3 == null)
						{
							// Legacy alarms only have two latch variables; for indexes above 2
							// they add nothing.
							switch (iWhichLatchVariable)
							{
								case 1:
									if (!string.IsNullOrEmpty(alarm.LatchVariable1))
									{
										AppendAssignmentsOrSubCall(alarm, alarm.LatchVariable1, stEnumName, AlarmProperty.LatchVariable1, editorPositionCalculator, 0, ref iTempVarIndex, sb, _stLatchVarTypePragma);
									}
									break;
								case 2:
									if (!string.IsNullOrEmpty(alarm.LatchVariable2))
									{
										AppendAssignmentsOrSubCall(alarm, alarm.LatchVariable2, stEnumName, AlarmProperty.LatchVariable2, editorPositionCalculator, 0, ref iTempVarIndex, sb, _stLatchVarTypePragma);
									}
									break;
							}
							// Skips the IAlarm3 path below for legacy alarms.
							continue;
						}

						string stLatchVariableName = alarm3.GetLatchVariable(iWhichLatchVariable);
						AlarmCommon.HandleLatchVar1ForAlarmGroupTemplate(_context.AlarmGroup, iWhichLatchVariable, ref stLatchVariableName);
						// Empty latch variable names get no case, here and in the helper pass, so
						// both keep the same count.
						if (!string.IsNullOrEmpty(stLatchVariableName))
						{
							AlarmProperty alarmProperty = GetAlarmProperty(iWhichLatchVariable);
							AppendAssignmentsOrSubCall(alarm, stLatchVariableName, stEnumName, alarmProperty, editorPositionCalculator, 0, ref iTempVarIndex, sb, _stLatchVarTypePragma);
						}
					}

					sb.AppendLine("END_CASE;");
				}
			}
		}

		/// <summary>
		/// Maps latch indexes 1 and 2 to their own members, and 3 or more by offset from
		/// LatchVariable3 (5 gives LatchVariable3 + 2). This relies on those enum members being
		/// consecutive.
		/// </summary>
		private AlarmProperty GetAlarmProperty(int iWhichLatchVariable)
		{
			// Initialize alarmProperty with the value used in extended alarm types!
			switch (iWhichLatchVariable)
			{
				case 1:
					return AlarmProperty.LatchVariable1;
				case 2:
					return AlarmProperty.LatchVariable2;
				default:
					return AlarmProperty.LatchVariable3 + (iWhichLatchVariable - 3);
			}
		}

		private void AppendSubCall(IAlarm alarm, string stEnumName, ref int iTempVarIndex, StringBuilder sb)
		{
			sb.AppendLine(string.Format("{0}.{1} : ", stEnumName, _context.Enum.GetEnumMemberName(alarm.ID)));
			// Example: reference number 237 yields "GetValue := GetValue2(37, pbyBuffer,
			// iBufferSize);" and the counter becomes 238.
			sb.AppendLine(string.Format("	{0} := {1}({2}, pbyBuffer, iBufferSize);", string.Format(METHOD_GET_VALUE, string.Empty), string.Format(METHOD_GET_VALUE, (iTempVarIndex / 100)), iTempVarIndex % 100));
			iTempVarIndex++;
		}

		private void AppendAssignments(IAlarm alarm, string stExpression, string stEnumName, AlarmProperty column, IEditorPositionCalculator editorPositionCalculator, EditorPosition editorPosition, ref int iTempVarIndex, StringBuilder sb, string stTypePragma)
		{
			// Inline path: the case label is followed directly by the lazy assignment, returning
			// the type through the main GetValue.
			sb.AppendLine(string.Format("{0}.{1} : ", stEnumName, _context.Enum.GetEnumMemberName(alarm.ID)));
			AppendAssignmentOnLazyVariable(alarm, stExpression, column, editorPositionCalculator, editorPosition, ref iTempVarIndex, sb, stTypePragma, string.Format(METHOD_GET_VALUE, string.Empty));
		}

		/// <summary>
		/// Emits the statements for one reference: assign the expression to tempVarN, copy at most
		/// iBufferSize bytes of it into pbyBuffer, and set stMethodName to __TYPEOF(expression).
		/// The counter advances by one per call.
		/// </summary>
		private void AppendAssignmentOnLazyVariable(IAlarm alarm, string stExpression, AlarmProperty column, IEditorPositionCalculator editorPositionCalculator, EditorPosition editorPosition, ref int iTempVarIndex, StringBuilder sb, string stTypePragma, string stMethodName)
		{
			int iColumnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(column);
			EditorPosition editorPositionEncoded = editorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, alarm.ID.GetHashCode(), (byte)iColumnIndex);
			// Combining the category position with the encoded cell position lets compile errors
			// in the expression point at the right editor cell.
			string stEditorPragmaBegin = Utils.GetErrorPositionPragma(editorPosition | editorPositionEncoded);

			string stTempVariable = string.Format("tempVar{0}", iTempVarIndex);

			sb.AppendLine(string.Format("	{0} := {1}{2};", stTempVariable, stEditorPragmaBegin, stExpression));

			string stSizeOf = string.Format("SIZEOF({0}{1})", stEditorPragmaBegin, stExpression);
			// When GE_V35_9 holds, SIZEOF is wrapped in UINT_TO_INT so MIN compares two INT
			// values.
			if (CompilerVersions.GE_V35_9)
			{
				stSizeOf = string.Format("UINT_TO_INT({0})", stSizeOf);
			}
			// Clamps the copy length to the buffer size, so the copy never writes more than
			// iBufferSize bytes.
			sb.AppendLine(string.Format("	iSize := MIN(iBufferSize, {0});", stSizeOf));

			sb.AppendLine(string.Format("	{0}SysMem.SysMemCpy(pbyBuffer, ADR(tempVar{1}), INT_TO_UDINT(iSize));", "AlarmManager.", iTempVarIndex));

			if (!string.IsNullOrEmpty(stTypePragma))
			{
				sb.AppendLine(string.Format(stTypePragma, stTempVariable));
			}
			sb.AppendLine(string.Format("	{2} := __TYPEOF({0}{1});", stEditorPragmaBegin, stExpression, stMethodName));
			iTempVarIndex++;
			if (!string.IsNullOrEmpty(stTypePragma))
			{
				sb.AppendLine("{ELSE}");
				sb.Append(_context.MessageGuidPragma);
				sb.AppendLine(stEditorPragmaBegin);
				sb.AppendLine(Utils.GetCompileErrorPragma(string.Format(Strings.InvalidLatchVarType_Error, stExpression)));
				sb.AppendLine("{END_IF}");
			}
		}

		/// <summary>
		/// Code generation method which creates the xml and code table for this code model element
		/// </summary>
		internal string GenerateCode(List<List<string>> codeTables)
		{
			// If no implementation, no code generation / FB generation is neccessary
			if (string.IsNullOrEmpty(this.MethodGetValueImplementation))
			{
				// An empty GetValue body means no XML is produced at all, and the caller receives
				// an empty string.
				return string.Empty;
			}

			StringWriter wr = null;
			XmlTextWriter xmlwriter = null;
			try
			{
				wr = new StringWriter();
				xmlwriter = new XmlTextWriter(wr);

				// POU declaration
				xmlwriter.WriteStartElement("pou");
				// The POU id is the group's ValueProviderGuid; the method elements written later
				// point back to it through pou-id.
				xmlwriter.WriteAttributeString("id", _context.AlarmGroup.LanguageModelData.ValueProviderGuid.ToString());
				xmlwriter.WriteAttributeString("name", ValueProviderFbName);

				// POU declaration - start
				xmlwriter.WriteStartElement("interface");
				xmlwriter.WriteString(this.CompatibilityDataserverHiddenItemAttribute);
				xmlwriter.WriteString(Utils.AttributeNoPrecompileChecks);

				xmlwriter.WriteRaw(this.ValueProviderFbDeclaration);
				xmlwriter.WriteEndElement();
				// POU declaration - end

				// POU implementation - start
				xmlwriter.WriteStartElement("body");
				xmlwriter.WriteRaw(this.ValueProviderFbImplementation);
				xmlwriter.WriteEndElement();
				// POU implementation - end

				// POU end
				xmlwriter.WriteEndElement();

				// GetValue - Method - Start
				xmlwriter.WriteStartElement("method");
				// The main GetValue uses the stored MethodGetValueGuid, whereas helpers and
				// ResetValue get name-based GUIDs.
				xmlwriter.WriteAttributeString("id", _context.AlarmGroup.LanguageModelData.MethodGetValueGuid.ToString());
				xmlwriter.WriteAttributeString("pou-id", _context.AlarmGroup.LanguageModelData.ValueProviderGuid.ToString());
				xmlwriter.WriteAttributeString("name", string.Format(METHOD_GET_VALUE, string.Empty));

				// GetValue Method Declaration - Start
				xmlwriter.WriteStartElement("interface");
				xmlwriter.WriteRaw(MethodGetValueDeclaration);
				xmlwriter.WriteEndElement();
				// GetValue Method Declaration - End

				// GetValue Method Implementation - Start
				Utils.AddMethodImplementation(MethodGetValueImplementation, xmlwriter, codeTables);
				// GetValue Method Implementation - End

				// GetValue - Method - End
				xmlwriter.WriteEndElement();

				// Helpers are written only when GE_V35_15 holds, which is exactly when GetValue's
				// cases are sub calls to them.
				if (CompilerVersions.GE_V35_15)
				{
					this.GenerateAdditionalGetValueMethods(new GenerationData(xmlwriter, codeTables));
				}

				// Name-based GUID from the plugin GUID, the value provider GUID and "ResetValue".
				Guid methodGuid = GuidHelper.CreateNameBasedGuid(Guids.ALARM_CONFIGURATION_OBJECT_PLUGIN, _context.AlarmGroup.LanguageModelData.ValueProviderGuid, METHOD_RESET_VALUE);
				// ResetValue - Method - Start
				xmlwriter.WriteStartElement("method");
				xmlwriter.WriteAttributeString("id", methodGuid.ToString());
				xmlwriter.WriteAttributeString("pou-id", _context.AlarmGroup.LanguageModelData.ValueProviderGuid.ToString());
				xmlwriter.WriteAttributeString("name", METHOD_RESET_VALUE);

				// Method Declaration - Start
				xmlwriter.WriteStartElement("interface");
				xmlwriter.WriteRaw(MethodResetValueDeclaration);
				xmlwriter.WriteEndElement();
				// Method Declaration - End

				// Method Implementation - Start
				Utils.AddMethodImplementation(this.MethodResetValueImplementation, xmlwriter, codeTables);
				// Method Implementation - End

				// ResetValue - Method - End
				xmlwriter.WriteEndElement();
			}
			finally
			{
				// Closing the XML writer in finally flushes it and releases the writers even if
				// generation throws.
				if (xmlwriter != null)
				{
					xmlwriter.Close();
				}
				if (wr != null)
				{
					wr.Close();
				}
			}
			// StringWriter keeps its text after Close, so the accumulated XML fragment can still
			// be read here.
			return wr.ToString();
		}
	}
}
