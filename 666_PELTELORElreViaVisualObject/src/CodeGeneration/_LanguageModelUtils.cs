using System;
using PELTELOR.ElreVia.Core.Compression;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ObjectManager;
using System.Xml;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// Helfer für Language-Model-Generierung.
	/// </summary>
	internal static class LanguageModelUtils
	{
		/// <summary>
		/// Returns the option whether to use a pool according to current project.
		/// </summary>
		/// <param name="iProjectHandle">Handle of project</param>
		/// <param name="bUseProjectHandle">True if project handle should be used to determine options.</param>
		/// <returns>Ob Pool-Objekte nicht verwendet werden sollen, kann selektiv pro Projekt-Handle angegeben werden
		/// z. B. NoPoolObjects_1234=1 (der Key ist dezimal)</returns>
		public static bool GetNoPoolObjectsProjectSpecific(int iProjectHandle, bool bUseProjectHandle)
		{
			PELTELOR.ElreVia.Core.IOEMCustomization oem = APEnvironment.Engine.OEMCustomization;

			// With a project handle the project-specific key wins and the global key is only the
			// fallback; without it only the global key is read. With neither key set pool objects
			// are used.
			if (bUseProjectHandle)
			{
				// The key carries the handle in decimal, for example project handle 1234 gives
				// "NoPoolObjects_1234".
				if (oem.HasValue("Visualization", string.Format("NoPoolObjects_{0}", iProjectHandle)))
				{
					return oem.GetBoolValue("Visualization", string.Format("NoPoolObjects_{0}", iProjectHandle));
				}
				else if (oem.HasValue("Visualization", "NoPoolObjects"))
				{
					return oem.GetBoolValue("Visualization", "NoPoolObjects");
				}
			}
			else
			{
				if (oem.HasValue("Visualization", "NoPoolObjects"))
				{
					return oem.GetBoolValue("Visualization", "NoPoolObjects");
				}
			}

			return false;
		}

		/// <summary>
		/// Entfernt die Sprachmodelle von einem Funktionsblock.
		/// </summary>
		/// <param name="fbDesc">darf nicht <c>null</c> sein</param>
		/// <param name="nProjectHandle"></param>
		public static void RemoveLanguageModelOfFbDesc(GenericFbDescription fbDesc, int nProjectHandle)
		{
			if (null == fbDesc) throw new ArgumentNullException("fbDesc");

			// Method language models are removed before the one of the function block itself.
			foreach (Guid gdMethLm in fbDesc.Methods.Values)
			{
				RemoveLanguageModelOfObject(nProjectHandle, gdMethLm);
			}

			RemoveLanguageModelOfObject(nProjectHandle, fbDesc.FbGuid);
		}

		/// <summary>
		/// Entfernt das Sprachmodell von einem Objekt.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="lmGuid">guid; wenn <see cref="Guid.Empty"/>, wird nichts getan</param>
		public static void RemoveLanguageModelOfObject(int nProjectHandle, Guid lmGuid)
		{
			// no objguid --> no lm
			if (lmGuid == Guid.Empty)
				return;

			APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjectHandle, lmGuid, false);
		}

		/// <summary>
		/// Ersetzt Platzhalter in <paramref name="stCode"/> mit den details von <paramref name="idents"/>.
		/// </summary>
		/// <param name="idents"></param>
		/// <param name="stCode"></param>
		/// <param name="bGenerateAccessRightsCode"></param>
		/// <param name="methName"></param>
		/// <returns>der umgearbeitete String; bei <c>null</c> oder leerer Eingabe wird diese unverändert zurückgegeben</returns>
		public static string ReplaceXMLTemplateIdentifierPlaceholders(ILibraryIdentifiers idents, string stCode, bool bGenerateAccessRightsCode = false, string methName = "")
		{
			// Null and empty input come back unchanged, so idents is not needed for them.
			if (String.IsNullOrEmpty(stCode))
			{
				return stCode;
			}

			Debug.Assert(idents != null);

			string resultString = stCode;

			// Each placeholder is replaced with plain, case-sensitive String.Replace on every
			// occurrence; an unknown placeholder stays in the text as it is.
			resultString = resultString.Replace("$VISUSTRUCTPOINT$", idents.VisuStructPoint);

			// Handling IVisualization
			resultString = resultString.Replace("$IVISUALISATION$", idents.Interfaces.IVisualization);

			resultString = resultString.Replace("$VISUSTRUCTCLIENTDATA$", idents.VisuStructClientData);

			// Handling IVisualElement
			resultString = resultString.Replace("$IVISUALELEMENT$", idents.Interfaces.IVisualElement);

			resultString = resultString.Replace("$VISUSTRUCTFONT$", idents.VisuStructFont);

			// Handling IVisualizationDialog
			resultString = resultString.Replace("$IVISUALISATIONDIALOG$", idents.Interfaces.IVisualizationDialog);

			resultString = resultString.Replace("$VISUENUMCURSOR$", idents.VisuEnumCursor);

			resultString = resultString.Replace("$VISUSTRUCTSIMPLERECTANGLE$", idents.VisuStructSimpleRectangle);

			resultString = resultString.Replace("$VISUFBCOMMANDBUFFER$", idents.VisuFbCommandBuffer);

			resultString = resultString.Replace("$VISU_STRUCTELEMENTINFO$", idents.Visu_StructElementInfo);

			// Handling IVisuTextTranslator
			resultString = resultString.Replace("$IVISUTEXTTRANSLATOR$", idents.Interfaces.IVisuTextTranslator);

			resultString = resultString.Replace("$VISUSTRUCTEVENT$", idents.VisuStructEvent);

			resultString = resultString.Replace("$VISU_DIALOGRESULT$", idents.Visu_DialogResult);

			resultString = resultString.Replace("$VISU_TYPESTRING$", idents.Visu_TypeString);

			// Handling IVisualElement
			resultString = resultString.Replace("$IVISUALELEMENT$", idents.Interfaces.IVisualElement);

			// This placeholder gets a fixed name instead of a value from idents.
			resultString = resultString.Replace("$ITARGETVISULIGHT$", "TVL.ITargetVisuLight");

			resultString = resultString.Replace("$IPROVIDESTABORDER$", idents.Interfaces.IProvidesTabOrder);

			resultString = resultString.Replace("$IPROVIDESCONTAINERSIZE$", idents.Interfaces.IProvidesContainerSize);

			resultString = resultString.Replace("$IPROVIDESELEMENTNAME$", idents.Interfaces.IProvidesElementName);

			resultString = resultString.Replace("$IVISIBILITYINFO$", idents.Interfaces.IVisibilityInfo);

			resultString = resultString.Replace("$IVISUALISATIONCALLERINFO$", idents.Interfaces.IVisualisationCallerInfo);

			// methName is only read when access rights code is generated, and then it must not be
			// null.
			if (bGenerateAccessRightsCode)
			{
				if (methName.Equals("ExecuteKeyDown") || methName.Equals("ExecuteKeyUp"))
				{
					// Both branches set every bit of the DWORD; newer compiler versions get the
					// unsigned value 4294967295, older ones the value -1.
					if (CompilerVersions.GE_V35_5)
					{
						// The declaration is separated by single carriage returns only, appended
						// after the whole template.
						resultString += "\rVAR\r_dwUserGroup : DWORD := 4294967295;\rEND_VAR";
					}

					else
					{
						resultString += "\rVAR\r_dwUserGroup : DWORD := -1;\rEND_VAR";
					}
				}
			}

			return resultString;

		}

		/// <summary>
		/// Determines if a method is allowed to be generated for the given <see cref="MajorLanguageModelVersion"/>.
		/// </summary>
		/// <param name="attr">The "Restrictions" attribute of the &lt;Algorithm&gt; element inside a visualization element description.</param>
		/// <param name="version">The language model version.</param>
		/// <returns>true if the method is allowed to be generated.</returns>
		public static bool IsMethodAllowedForMajorLMVersion(XmlAttribute attr, MajorLanguageModelVersion version)
		{
			Debug.Assert(attr != null);

			// The attribute holds a comma-separated list of version numbers; for "2,3" the method
			// is allowed for version 2 and 3 and for no other.
			String[] restrictions = attr.Value.Split(',');

			foreach (string restriction in restrictions)
			{
				int iRestrictionValue;

				// this is only a safeguard. There is a description parsing test checking for this
				if (Int32.TryParse(restriction, out iRestrictionValue))
				{
					if (iRestrictionValue == (int)version)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Stellt fest, ob Eingaben konfiguriert sind.
		/// </summary>
		/// <param name="config"></param>
		/// <returns></returns>
		public static bool HasConfiguredInputByInputConfiguration(IInputConfiguration config)
		{
			if (null == config)
			{
				return false;
			}

			// A single complex input counts as configured input even when no input event has an
			// action.
			if (0 < config.ComplexInputs.Length)
			{
				return true;
			}

			foreach (IInputEvent evt in config.InputEvents)
			{
				// Events without any action do not count, so a configuration with only empty
				// events returns false.
				if (0 < evt.Actions.Length)
				{
					return true;
				}
			}

			return false;
		}

      /// <summary>
      /// Returns true when the initialization of a table node can be left out of the generated
      /// code; a node with a null or empty path is never omitted.
      /// </summary>
      internal static bool MustOmitColumnVarAssign(ITypeNode node)
		{
         string path = node.CompletePath;

			bool bOmit = false;

         if (!string.IsNullOrEmpty(path))
         {
            // Optimize: Omit all initializations of columns i.e.
            // Columns.Column.[n].* whose PRESENT property we know anyway.
            // We can also omit the initialization of any cell because initially
            // nothing is prepared.
            if (path.IndexOf("Columns.Column.[") >= 0)
            {
					int i = 0;
					// The loop stops at the first omittable name found anywhere in the path; it is
					// a substring match, not a match on whole path parts.
					while (!bOmit && i < VariableInitializationMapping.OMITTABLE_VARIABLES.Length)
					{
						if (path.IndexOf(VariableInitializationMapping.OMITTABLE_VARIABLES[i]) >= 0)
						{
							bOmit = true;
						}
						else
						{
							i++;
						}
					}
				}

				// this variable is no longer needed to be initialized
            // m_RowHeaderColumn.m_arrCells[n].m_arrElements[0].m_pInputHandler
				if (!bOmit)
				{
					// This rule also applies to paths outside the columns, and only to row header
					// cells whose path ends in the input handler.
					bOmit = path.StartsWith("m_RowHeaderColumn.m_arrCells") && path.EndsWith("m_pInputHandler");
				}

         }

			return bOmit;
		}

		/// <summary>
		/// Generates code for notifying the user of using an unknown styles entry in the software target.
		/// </summary>
		/// <param name="lmHelp">The <see cref="LanguageModelHelper"/>.</param>
		/// <param name="styleEntryName">The <see cref="INamedStyleObject.CanonicalName"/> of the style object not existing in software targets.</param>
		/// <param name="optPosition">Position of the warning or <c>null</c>.</param>
		/// <returns>The <see cref="IStatement"/> containing the code for the notification.</returns>
		internal static IStatement CreateStyleEntryNotExistingWarning(LanguageModelHelper lmHelp, string styleEntryName,
			IExprementPosition optPosition)
		{
			Debug.Assert(lmHelp != null, "lmHelp != null");
			Debug.Assert(styleEntryName != null, "styleEntryName != null");

			string stMessage = String.Format(Strings.StyleValueNotDefined_Warning, styleEntryName);
			IStatement statMessage = lmHelp.CreateMessageStatement(stMessage, Severity.Warning, optPosition, true);

			if (CompilerVersions.GE_V35_7)
			{
				IExpression precheckExpr = lmHelp.CreateCheckAllPoolObjectsDefined();
				IExpression exprCondition = lmHelp.Builder.CreatePragmaOperatorExpression(null, Operator.InlineIf,
					precheckExpr, null);

				return lmHelp.Builder.CreatePragmaIfStatement(null, exprCondition,
					lmHelp.CreateSequenceStatement(statMessage), null);
			}

			return statMessage;
		}

		/// <summary>
		/// Generates code for notifying the user of using an unknown styles entry in the software target.
		/// </summary>
		/// <remarks>
		/// Only a convenience overload callig
		/// <see cref="CreateStyleEntryNotExistingWarning(LanguageModelHelper, String, IExprementPosition)"/>.
		/// </remarks>
		/// <param name="lmHelp">The <see cref="LanguageModelHelper"/>.</param>
		/// <param name="nso">The missing <see cref="INamedStyleObject"/>.</param>
		/// <param name="optPosition">Position of the warning or <c>null</c>.</param>
		/// <returns>The <see cref="IStatement"/> containing the code for the notification.</returns>
		internal static IStatement CreateStyleEntryNotExistingWarning(LanguageModelHelper lmHelp,
			INamedStyleObject nso, IExprementPosition optPosition)
		{
			Debug.Assert(nso != null, "nso != null");
			return CreateStyleEntryNotExistingWarning(lmHelp, nso.CanonicalName, optPosition);
		}
	}

	/// <summary>
	/// Helper for identifiers of the generated alarm configuration.
	/// </summary>
	static class AlarmConfigurationUtils
	{
		/// <summary>
		/// Ermittelt den Instanznamen der generierten AlarmGroup-Instanz aus <see cref="IAlarmGroupObject"/>.
		/// </summary>
		/// <param name="alarmManagerToolkit">Das Alarm-Manager-Toolkit.</param>
		/// <param name="alarmGroup"></param>
		/// <param name="stGeneratedAlarmGVL"></param>
		/// <returns></returns>
		internal static string GetGeneratedAlarmGroupInstanceName(IAlarmManagerToolkit4 alarmManagerToolkit, IAlarmGroupObject alarmGroup,
			string stGeneratedAlarmGVL = "")
		{
			// The default empty GVL name is passed on as it is; how it is resolved is left to the
			// toolkit.
			return alarmManagerToolkit.GetGeneratedAlarmGroupInstanceName(alarmGroup, stGeneratedAlarmGVL);
		}

		/// <summary>
		/// Liefert den Bezeichner der Konstanten mit der Anzahl der Alarme einer Alarmgruppe.
		/// </summary>
		/// <param name="alarmManagerToolkit">Das Alarm-Manager-Toolkit.</param>
		/// <param name="alarmGroup"></param>
		/// <param name="stGeneratedAlarmGVL"></param>
		/// <returns></returns>
		internal static string GetConstantAlarmGroupCountAlarms(IAlarmManagerToolkit4 alarmManagerToolkit, IAlarmGroupObject alarmGroup, string stGeneratedAlarmGVL = "")
		{
			string stGeneratedAlarmInstanceName = AlarmConfigurationUtils.GetGeneratedAlarmGroupInstanceName(alarmManagerToolkit, alarmGroup, stGeneratedAlarmGVL);

			// The constant is addressed as a member of the generated group instance, for example
			// instance "G" gives "G.COUNT_ALARMS".
			return String.Format("{0}.{1}", stGeneratedAlarmInstanceName, "COUNT_ALARMS");
		}

		/// <summary>
		/// Liefert den Bezeichner der Konstanten mit der Anzahl der Ereignisse einer Alarmgruppe.
		/// </summary>
		/// <param name="alarmManagerToolkit">Das Alarm-Manager-Toolkit.</param>
		/// <param name="alarmGroup"></param>
		/// <param name="stGeneratedAlarmGVL"></param>
		/// <returns></returns>
		internal static string GetConstantAlarmGroupCountEvents(IAlarmManagerToolkit4 alarmManagerToolkit, IAlarmGroupObject alarmGroup, string stGeneratedAlarmGVL = "")
		{
			string stGeneratedAlarmInstanceName = AlarmConfigurationUtils.GetGeneratedAlarmGroupInstanceName(alarmManagerToolkit, alarmGroup, stGeneratedAlarmGVL);

			return String.Format("{0}.{1}", stGeneratedAlarmInstanceName, "COUNT_EVENTS");
		}

		/// <summary>
		/// Liefert den Bezeichner der Konstanten mit der Anzahl aller Alarme.
		/// </summary>
		/// <returns></returns>
		internal static string GetConstantAlarmConfigurationAllAlarms()
		{
			// This name is fixed and does not depend on any alarm group or GVL parameter, unlike
			// the per-group constants above.
			return String.Format("{0}.{1}", "__Alm_Constants_GVL", "ALL_ALARM_COUNT");
		}

		/// <summary>
		/// Liefert den Bezeichner der Konstanten mit der Anzahl aller Alarmgruppen.
		/// </summary>
		/// <returns></returns>
		internal static string GetConstantAlarmConfigurationAllAlarmGroupCount()
		{
			return String.Format("{0}.{1}", "__Alm_Constants_GVL", "ALL_ALARMGROUP_COUNT");
		}
	}
}
