/*
 * Builds the language model for one alarm class as an XML string of POUs. The POUs are: a function
 * block extending AlarmManager.AlarmClass; its FB_Init, optional FB_Reinit, SetAlarmNotifiables,
 * SetDisplayOptions, InitializeAlarmClass and GetAlarmClassObjectChecksum methods; a GVL holding
 * the single instance; and a function called after online change. The FB declaration step also
 * creates the notification-action code generators, whose array then drives both the
 * SetAlarmNotifiables body and the extra XML appended at the end. Several outputs depend on
 * CompilerVersions flags. A CRC of the alarm class content is embedded in three places, which lets
 * the after-online-change function detect a changed configuration and reinitialise the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compilation;
using PELTELOR.ElreVia.Core.ConflictManagement;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using VisuUtilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	sealed class AlarmClassSTCodeGenerator : AbstractDataSourceLanguageModelProvider
	{
		const string METHOD_SET_ALARM_NOTIFIABLES                          = "SetAlarmNotifiables";
		const string METHOD_SET_DISPLAY_OPTIONS                            = "SetDisplayOptions";
		internal const string METHOD_GET_ALARMCLASS_OBJECT_CHECKSUM        = "GetAlarmClassObjectChecksum";
		internal const string METHOD_INITIALIZE_ALARM_CLASS                = "InitializeAlarmClass";
		const string METHOD_FB_INIT                                        = "FB_Init";
		const string METHOD_FB_REINIT                                      = "FB_Reinit";
		const string FUNCTION_CALL_AFTER_ONLINE_CHANGE                     = "__CallAfterOnlineChange";
		const string TYPE_CLASS                                            = "CLASS";

		readonly AlarmClassObject    _alarmClassObject;
		/// <summary>
		/// Created once per generator and passed to every notifiable generator; its
		/// DefaultAttributes is written into each POU interface.
		/// </summary>
		readonly OnlineChangeLicensing _onlineChangeLicensing;

		internal AlarmClassSTCodeGenerator(AlarmClassObject alarmClassObject) : base(alarmClassObject)
		{
			_alarmClassObject = alarmClassObject;
			_onlineChangeLicensing = new OnlineChangeLicensing(_alarmClassObject);
		}

		/// <summary>
		/// Builds the GVL name. For class 'Cls' and no namespace it gives '__Alm__Cls_GVL', with
		/// two underscores because the prefix already ends in one; with namespace 'Ns' it gives
		/// 'Ns.__Alm__Cls_GVL'.
		/// </summary>
		internal static string AlarmClassGvlInstantiationName(string stAlarmClassName, string stNamespace)
		{
			if ( string.IsNullOrEmpty(stNamespace) )
			{
				return string.Format("{0}_{1}_GVL", "__Alm_", stAlarmClassName);
			}
			else
			{
				return string.Format("{2}.{0}_{1}_GVL", "__Alm_", stAlarmClassName, stNamespace);
			}
		}
		internal static string AlarmClassInstance
		{
			get { return "g_instAlarmClass"; }
		}

		string GvlInstantiationDeclaration()
		{
			LStringBuilder global_constants = new LStringBuilder();
			if ( _alarmClassObject.AutoResetDigitalAlarms )
			{
				global_constants.AppendLine("VAR_GLOBAL CONSTANT");
				global_constants.AppendLine("		g_xAutoResetDigitalAlarms : BOOL := TRUE;");
				global_constants.AppendLine("END_VAR");
			}

			return string.Format( "VAR_GLOBAL\r\n" +
				"	{{implicit on}}\r\n" +
				"	{0} : {1};\r\n" +
				"	{{implicit off}}\r\n" +
				"END_VAR\r\n" +
				"{2}\r\n"
								 , AlarmClassInstance, AlarmClassFbName, global_constants );
		}

		/// <summary>
		/// For a class named 'Cls' this is '__Alm_Cls_AlarmClass'; the same text is the FB POU name
		/// and the type of the GVL instance.
		/// </summary>
		internal string AlarmClassFbName
		{
			get { return "__Alm_" + _alarmClassObject.MetaObject.Name + "_AlarmClass"; }
		}

		/// <summary>
		/// For a class named 'Cls' this is '__CallAfterOnlineChange_CLASS_Cls'.
		/// </summary>
		internal string CallAfterOnlineChangeName
		{
			get
			{
				return string.Format("{0}_{1}_{2}", FUNCTION_CALL_AFTER_ONLINE_CHANGE, TYPE_CLASS, _alarmClassObject.MetaObject.Name);
			}
		}

		/// <summary>
		/// The attribute is written only when CompilerVersions.GE_V35_1 is true; callers place it
		/// directly before the declaration it belongs to.
		/// </summary>
		void AppendDataSourceIgnoreAttribute(StringBuilder sb)
		{
			if ( CompilerVersions.GE_V35_1 )
			{
				sb.AppendLine("{attribute 'DataSourceIgnore'}");
			}
		}

		string CheckVersionAndAddWarningIfNecessary(IDisplayOptions displayOptions)
		{
			if(displayOptions==null)
			{
				return string.Empty;
			}
			string stWarning = string.Empty;
			if (!CompilerVersions.GE_V35_13 && CheckForDefaultValues(displayOptions))
			{
				stWarning = string.Format("{{warning '{0}' show_compile}}\n", Strings.outdatedCompilerversion);
			}
			return stWarning;
		}

		/// <summary>
		/// Returns false only when every option tested here is at its default: no background colour
		/// or bitmap, a font with the same ARGB as Color.Black, no font name, size and style 0, not
		/// transparent and no transparent colour. Any other value returns true.
		/// </summary>
		bool CheckForDefaultValues(IDisplayOptions displayOptions)
		{
			if (displayOptions.BackgroundColor == null && string.IsNullOrEmpty(displayOptions.BitmapID))
			{
				if (displayOptions.FontColor.ToArgb() == System.Drawing.Color.Black.ToArgb() && string.IsNullOrEmpty(displayOptions.FontName) 
					&& displayOptions.FontSize==0 && displayOptions.Style==0 && displayOptions.Transparent==false && displayOptions.TransparentColor==null)
				{
					return false;
				}
			}
			return true;
		}
		

		/// <summary>
		/// Builds the FB declaration text and hands the created notifiable generators back through
		/// the out parameter. The out value is null when there are no actions or when the factory
		/// returned null for every action; GenerateLanguageModel needs that array for
		/// SetAlarmNotifiables and for the appended code.
		/// </summary>
		string GetAlarmClassFbDeclaration(LocalUniqueIdGenerator notificationActionIdGenerator, out IAlarmNotifableSTCodeGenerator[] alarmNotifableSTCodeGenerators)
		{
			alarmNotifableSTCodeGenerators = null;
			string stNotifiables = string.Empty;

			StringBuilder sb = null;
			IAlarmNotificationAction[] actions = _alarmClassObject.NotificationActions;
			if ( null != actions )
			{
				List<IAlarmNotifableSTCodeGenerator> generators = new List<IAlarmNotifableSTCodeGenerator>();
				for ( int i = 0; i < actions.Length; i++ )
				{
					// An id is drawn for every action, including actions for which the factory
					// returns no generator.
					long id = notificationActionIdGenerator.GetNext(true);
					string instanceId = id.ToString();
					// The factory receives the action's position in NotificationActions, while the
					// declarations below use the position in the generator list.
					IAlarmNotifableSTCodeGenerator generator = AlarmNotifableSTCodeGeneratorFactory.Instance.GetAlarmNotifableSTCodeGenerator(actions[i], i, _alarmClassObject.MessageGuidPragma, instanceId, _alarmClassObject.MetaObject.Name, _onlineChangeLicensing);
					if ( null != generator )
					{
						generators.Add(generator);
					}
				}
				if ( 0 < generators.Count )
				{
					alarmNotifableSTCodeGenerators = generators.ToArray();
					sb = new StringBuilder();
					for ( int i = 0; i < alarmNotifableSTCodeGenerators.Length; i++ )
					{
						// Instance names use the index in the generator array, the same index
						// GetMethodSetAlarmNotifiablesImplementation uses to fill gen_Notifiables,
						// so declarations and assignments line up.
						sb.AppendFormat("	{0} : {1};\r\n", alarmNotifableSTCodeGenerators[i].GetInstanceName(i, _alarmClassObject.MetaObject.Name), alarmNotifableSTCodeGenerators[i].FbName);
					}
					AppendDataSourceIgnoreAttribute(sb);
					// The upper bound is Length - 1, so three generators give ARRAY[0..2] OF
					// AlarmManager.IAlarmNotifiable.
					sb.AppendFormat("	gen_Notifiables : ARRAY[0..{0}] OF {1}IAlarmNotifiable;\r\n", alarmNotifableSTCodeGenerators.Length - 1, "AlarmManager.");
					stNotifiables = sb.ToString();
				}
			}

			sb = new StringBuilder();

			//note: Code for DisplayOptions
			int iStartIndex = 0;
			if (CompilerVersions.GE_V35_13)
			{
				iStartIndex = (int)AlarmState.Normal;
			}
			else
			{
				iStartIndex = (int)AlarmState.Active;
				string pragma = string.Empty;
				pragma = CheckVersionAndAddWarningIfNecessary(_alarmClassObject.GetDisplayOptions(AlarmState.Normal));
				if (!string.IsNullOrEmpty(pragma))
				{
					sb.Append(pragma);
				}
			}
			// One gen_DisplayOptions<State> variable is declared per state with non-null options,
			// and the state with value 1 is skipped. This loop must match the loop in
			// GetMethodSetDisplayOptionsImplementation, which takes the ADR of each such variable.
			for (int i = iStartIndex; i <= (int)AlarmState.ActiveAcknowledged; i++)
			{
				if (1 == i)
				{
					continue;
				}
				AlarmState alarmState = (AlarmState)i;
				IDisplayOptions displayOptions = _alarmClassObject.GetDisplayOptions(alarmState);
				if (null != displayOptions)
				{
					AppendDataSourceIgnoreAttribute(sb);
					sb.AppendFormat("	gen_DisplayOptions{0} : {1}DisplayOptions;\r\n", alarmState, "AlarmManager.");
				}
			}
			// The start index is chosen again with the same rule, so the pointer array bounds
			// match the loop above.
			if (CompilerVersions.GE_V35_13)
			{
				iStartIndex = (int)AlarmState.Normal;
			}
			else
			{
				iStartIndex = (int)AlarmState.Active;
			}
			AppendDataSourceIgnoreAttribute(sb);
			// The pointer array spans the whole range from the start index to ActiveAcknowledged,
			// whether or not each state got a variable.
			sb.AppendFormat("	gen_DisplayOptions : ARRAY[{0}..{1}] OF POINTER TO {2}DisplayOptions;\r\n", iStartIndex, (int)AlarmState.ActiveAcknowledged, "AlarmManager.");
			string stDisplayOptions = sb.ToString();

			string stConstantsDefinition = GetConstantDefinitions();

			// The CRC is cast to uint, so the LINT initializer is not negative;
			// InitializeAlarmClass and the after-online-change function compute the same CRC from
			// the same object.
			uint checksum = (uint)Utils.CalculateObjectContentCRC(_alarmClassObject);
			string stChecksum = string.Format("gen_Checksum : LINT := {0};", checksum);

			return string.Format( "{{implicit on}}\r\n" +
				"{0}\r\n" +
				"{1}" +
				"FUNCTION_BLOCK {2} EXTENDS {3}AlarmClass\r\n" +
				"VAR\r\n" +
				"{4}\r\n" +
				"{5}\r\n" +
				"{6}\r\n" +
				"END_VAR\r\n" +
				"VAR CONSTANT\r\n" +
				"{7}\r\n" +
				"END_VAR\r\n" +
				"{{implicit off}}\r\n"
				, CompatibilityAttributeDataserverLanguageModelProvider, _alarmClassObject.MessageGuidPragma, AlarmClassFbName, "AlarmManager.", stNotifiables, stDisplayOptions, stChecksum, stConstantsDefinition );
		}

		/// <summary>
		/// Emits c_iACKNOWLEDGE_TYPE as the integer value of the class's AcknowledgeMethod enum.
		/// </summary>
		string GetConstantDefinitions()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("(* Value is the same as in enum AcknowledgeMethod *)");
			sb.AppendLine(string.Format("{0} : INT := {1};", "c_iACKNOWLEDGE_TYPE", (int)_alarmClassObject.AcknowledgeMethod));
			return sb.ToString();
		}
		
		string AlarmClassFbImplementation
		{
			get
			{
				return string.Format( "{0};\n", _alarmClassObject.MessageGuidPragma );
			}
		}
		
		string MethodSetAlarmNotifiablesDeclaration
		{
			get
			{
				return string.Format( "{0}METHOD {1}\n", _alarmClassObject.MessageGuidPragma, METHOD_SET_ALARM_NOTIFIABLES );
			}
		}

		/// <summary>
		/// Returns an empty body when there are no generators. Otherwise it assigns each instance
		/// to gen_Notifiables[i], points m_paitfAlarmNotifiables at the array and sets
		/// m_iCountNotifiables to its length, for example 2 for two generators.
		/// </summary>
		string GetMethodSetAlarmNotifiablesImplementation(IAlarmNotifableSTCodeGenerator[] alarmNotifableSTCodeGenerators)
		{
			string stReturn = string.Empty;
			if ( null != alarmNotifableSTCodeGenerators )
			{
				int length = alarmNotifableSTCodeGenerators.Length;
				StringBuilder sb = new StringBuilder();
				for ( int i = 0; i < length; ++i )
				{
					sb.AppendFormat("gen_Notifiables[{0}] := {1};\r\n", i, alarmNotifableSTCodeGenerators[i].GetInstanceName(i, _alarmClassObject.MetaObject.Name));
				}
				string stNotifiables = sb.ToString();
				stReturn = string.Format("{0}\r\nm_paitfAlarmNotifiables := ADR(gen_Notifiables);\r\nm_iCountNotifiables := {1};\r\n", stNotifiables, length);
			}
			return stReturn;
		}
		
		string MethodSetDisplayOptionsDeclaration
		{
			get
			{
				return string.Format( "{0}METHOD {1}\n", _alarmClassObject.MessageGuidPragma, METHOD_SET_DISPLAY_OPTIONS );
			}
		}

		/// <summary>
		/// Sets gen_DisplayOptions[i] to the address of each declared per-state variable and writes
		/// that variable's font, background and bitmap settings. It ends by pointing
		/// m_papDisplayOptions at the array.
		/// </summary>
		string GetMethodSetDisplayOptionsImplementation()
		{
			StringBuilder sb = new StringBuilder();

			int iStartIndex = 0;
			if (CompilerVersions.GE_V35_13)
			{
				iStartIndex = (int)AlarmState.Normal;
			}
			else
			{
				iStartIndex = (int)AlarmState.Active;
			}
			for (int i = iStartIndex; i <= (int)AlarmState.ActiveAcknowledged; i++)
			{
				if (1 == i)
				{
					continue;
				}
				AlarmState alarmState = (AlarmState)i;
				IDisplayOptions displayOptions = _alarmClassObject.GetDisplayOptions(alarmState);
				if (null != displayOptions)
				{
					string stFbInstance = string.Format("gen_DisplayOptions{0}", alarmState);
					sb.AppendFormat("	gen_DisplayOptions[{0}] := ADR({1});\r\n", i, stFbInstance);
					// Font fields are written only when a font name is set.
					if (!string.IsNullOrEmpty(displayOptions.FontName))
					{
						if (CompilerVersions.GE_V35_10)
						{
							// From GE_V35_10 on, a font colour whose ARGB is 0 is replaced by
							// black, so Color.Black.ToArgb() (-16777216) is written as 4278190080
							// after the uint cast. Before GE_V35_10 the raw colour is written
							// unchanged.
							int fontColor = (displayOptions.FontColor.ToArgb() != 0) ? (int)displayOptions.FontColor.ToArgb() : System.Drawing.Color.Black.ToArgb();
                            sb.AppendFormat("	{0}.Font.sName := '{1}';\r\n	{0}.Font.iHeight := {2};\r\n	{0}.Font.dwFlags := {3};\r\n	{0}.Font.dwColor := {4};\r\n",
                                                stFbInstance, displayOptions.FontName, (int)displayOptions.FontSize, (int)displayOptions.Style, (uint)fontColor);
						}
						else
						{
							sb.AppendFormat("	{0}.Font.sName := '{1}';\r\n	{0}.Font.iHeight := {2};\r\n	{0}.Font.dwFlags := {3};\r\n	{0}.Font.dwColor := {4};\r\n",
                                                stFbInstance, displayOptions.FontName, (int)displayOptions.FontSize, (int)displayOptions.Style, (uint)displayOptions.FontColor.ToArgb());
						}
					}
					if (null != displayOptions.BackgroundColor)
					{
						sb.AppendFormat("	{0}.dwBackgroundColor := {1};\r\n", stFbInstance, (uint)displayOptions.BackgroundColor.Color.ToArgb());
					}
					if (!string.IsNullOrEmpty(displayOptions.BitmapID))
					{
						sb.AppendFormat("	{0}.sBitmapID := '{1}';\r\n	{0}.xTransparent := {2};\r\n", stFbInstance, displayOptions.BitmapID, displayOptions.Transparent);
						if (displayOptions.Transparent)
						{
							if (null == displayOptions.TransparentColor)
							{
								int columnTransparentColor = APEnvironment.DisplayOptionsTableColumns.GetColumnIndex(DisplayOptionsProperty.TransparentColor);
								// A negative column index is clamped to 0 before the byte cast.
								if (0 > columnTransparentColor)
								{
									columnTransparentColor = 0;
								}
								EditorPosition editorPos = Utils.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.DisplayOptions, i, (byte)columnTransparentColor);
								sb.Append(_alarmClassObject.MessageGuidPragma);
								sb.AppendLine(Utils.GetErrorPositionPragma(editorPos));
								sb.AppendLine(Utils.GetPrecompileErrorPragma(Strings.NoTransparentColor_Error));
							}
							else
							{
								sb.AppendFormat("	{0}.dwTransparentColor := {1};\r\n", stFbInstance, (uint)displayOptions.TransparentColor.Color.ToArgb());
							}
						}
					}
				}
			}

			sb.AppendLine("	m_papDisplayOptions := ADR(gen_DisplayOptions);");

			return sb.ToString();
		}
		
		string MethodGetAlarmClassObjectChecksumDeclaration
		{
			get
			{
				return string.Format("{0}METHOD {1} : LINT\n", _alarmClassObject.MessageGuidPragma, METHOD_GET_ALARMCLASS_OBJECT_CHECKSUM );
			}
		}

		string GetMethodGetAlarmClassObjectChecksumImplementation()
		{
			// Returns the gen_Checksum value held by the instance.
			return string.Format("{0} := gen_Checksum;", METHOD_GET_ALARMCLASS_OBJECT_CHECKSUM);
		}

		string MethodInitializeAlarmClassDeclaration
		{
			get
			{
				return string.Format("{0}{1}METHOD {2} : BOOL\n", Utils.AttributeNoAnalysis, _alarmClassObject.MessageGuidPragma, METHOD_INITIALIZE_ALARM_CLASS);
			}
		}

		string MethodInitializeAlarmClassImplementation
		{
			get
			{
				LStringBuilder sbAby = new LStringBuilder();
				sbAby.AppendLine("");
				sbAby.AppendLine(string.Format("SetPriority({0});", _alarmClassObject.Priority));
				sbAby.AppendLine(string.Format("SetArchiving({0});", _alarmClassObject.Archiving));
				sbAby.AppendLine(string.Format("SetAcknowledgeMethod({0}AcknowledgeMethod.{1});", "AlarmManager.", _alarmClassObject.AcknowledgeMethod));
				sbAby.AppendLine(string.Format("SetAcknowledgeSeparately({0});", _alarmClassObject.AcknowledgeSeparately));
				sbAby.AppendLine(string.Format("SetName('{0}');", _alarmClassObject.MetaObject.Name));
				sbAby.AppendLine("SetAlarmNotifiables();");
				sbAby.AppendLine("SetDisplayOptions();");
				uint checksum = (uint)Utils.CalculateObjectContentCRC(_alarmClassObject);
				sbAby.AppendLine(string.Format("gen_Checksum := {0};", checksum));

				LStringBuilder sbAbz = new LStringBuilder();
				// ReAlarmTime is emitted only when it is relevant for the acknowledge method and
				// not blank; an invalid duration becomes a show_compile error instead of a
				// SetReAlarmTime call.
				if (IsReAlarmTimeRelevant())
				{
					sbAbz.AppendLine(Utils.GetErrorPositionPragma(EditorPosition.ReAlarmTime));
					if (IsReAlarmValid())
					{
						sbAbz.AppendLine("		SetReAlarmTime("+_alarmClassObject.ReAlarmTime+");");
					}
					else
					{
						sbAbz.AppendLine("{error '"+Strings.ExpectedTimeLiteral_Error+"' show_compile}");
					}
				}

				LStringBuilder sbAcc = new LStringBuilder();
				if (_alarmClassObject.IsAutoResetDigitalAlarmsRelevant(_alarmClassObject.AcknowledgeMethod))
				{
					sbAcc.AppendLine(Utils.GetErrorPositionPragma(EditorPosition.AutoResetDigitalAlarms));
					sbAcc.AppendLine(string.Format("		SetAutoResetDigitalAlarms({0});", _alarmClassObject.AutoResetDigitalAlarms));
				}

				LStringBuilder sbAdc = new LStringBuilder();
				if (_alarmClassObject.IsAckInsteadOfConfirmRelevant(_alarmClassObject.AcknowledgeMethod))
				{
					sbAdc.AppendLine(Utils.GetErrorPositionPragma(EditorPosition.AckInsteadOfConfirm));
					sbAdc.AppendLine(string.Format("		SetAckInsteadOfConfirm({0});", _alarmClassObject.AckInsteadOfConfirm));
				}

				return string.Format(
								"{0}\r\n" +
								"                {1}\r\n" +
								"                {2}\r\n" +
								"                {3}\r\n" +
								"                {4}"
								, _alarmClassObject.MessageGuidPragma, sbAby.ToString(), sbAbz.ToString(), sbAcc.ToString(), sbAdc.ToString() );
			}
		}

		string MethodFbInitDeclaration
		{
			get
			{
				return string.Format( "{0}METHOD {1} : BOOL\r\nVAR_INPUT\r\n" +
									  "	bInitRetains : BOOL;\r\n" +
									  "	bInCopyCode : BOOL;\r\nEND_VAR", _alarmClassObject.MessageGuidPragma, METHOD_FB_INIT );
			}
		}

		/// <summary>
		/// FB_Init runs InitializeAlarmClass, so normal initialisation, FB_Reinit and the
		/// after-online-change check all go through the same code.
		/// </summary>
		string MethodFbInitImplementation
		{
			get
			{
				return string.Format( "{0}();", METHOD_INITIALIZE_ALARM_CLASS );
			}
		}

		/// <summary>
		/// Validity is decided by IECValueChecker.IsValidDuration on the raw ReAlarmTime text.
		/// </summary>
		bool IsReAlarmValid()
		{
			IECValueChecker checker = new IECValueChecker(APEnvironment.LanguageModelMgr);
			return checker.IsValidDuration(_alarmClassObject.ReAlarmTime);
		}

		bool IsReAlarmTimeRelevant()
		{
			return _alarmClassObject.IsReAlarmTimeRelevant(_alarmClassObject.AcknowledgeMethod) && !string.IsNullOrWhiteSpace(_alarmClassObject.ReAlarmTime);
		}

		string MethodFbReinitDeclaration
		{
			get
			{
				return string.Format("{0}METHOD {1} : BOOL", _alarmClassObject.MessageGuidPragma, METHOD_FB_REINIT);
			}
		}

		/// <summary>
		/// FB_Reinit calls FB_Init with both inputs FALSE, the same call the after-online-change
		/// function makes.
		/// </summary>
		string MethodFbReinitImplementation
		{
			get
			{
				return string.Format("{0}(FALSE, FALSE);", METHOD_FB_INIT);
			}
		}
		
		/// <summary>
		/// The POU id is a name-based GUID built from the plugin GUID, the object GUID and a fixed
		/// string, so it stays the same on every generation for the same object.
		/// </summary>
		void GenerateCallAfterOnlineChangeFunction(XmlTextWriter xmlwriter)
		{
			Guid guid = GuidHelper.CreateNameBasedGuid(AlarmConfigurationSTCodeGenerator.PLUGIN_GUID, _alarmClassObject.MetaObject.ObjectGuid, "CallAfterOnlineChange");
			xmlwriter.WriteStartElement("pou");
			xmlwriter.WriteAttributeString("id", guid.ToString());
			xmlwriter.WriteAttributeString("name", CallAfterOnlineChangeName);
			xmlwriter.WriteStartElement("interface");
			xmlwriter.WriteString(Utils.AttributeNoPrecompileChecks);
			xmlwriter.WriteString(Utils.AttributeCompileAlways);
			xmlwriter.WriteString(FunctionCallAfterOnlineChangeDeclaration);
			xmlwriter.WriteEndElement();
			xmlwriter.WriteStartElement("body");
			xmlwriter.WriteString(FunctionCallAfterOnlineChangeImplementation);
			xmlwriter.WriteEndElement();
			xmlwriter.WriteEndElement();
		}

		/// <summary>
		/// Marks the function for the general online-change slot and gives it a local gen_checksum
		/// initialised to the CRC computed during this generation.
		/// </summary>
		string FunctionCallAfterOnlineChangeDeclaration
		{
			get
			{
				string stCallAfterOnlineChangeSlot = string.Format(@"{{attribute 'call_after_online_change_slot' := '{0}'}}", (int)OnlineChangeSlot.General);
				uint checksum = (uint)Utils.CalculateObjectContentCRC(_alarmClassObject);
				return string.Format(
					"{{implicit on}}\r\n" +
					"{0}\r\n" +
					"FUNCTION {1}\r\n" +
					"{{implicit off}}\r\n" +
					"VAR\r\ngen_checksum : LINT := {2};\r\nEND_VAR"
					, stCallAfterOnlineChangeSlot, CallAfterOnlineChangeName, checksum);
			}
		}

		/// <summary>
		/// Compares the instance's stored gen_Checksum with this generation's value and re-runs
		/// FB_Init(FALSE, FALSE) when they differ. This applies a changed configuration to the
		/// instance that is kept across an online change.
		/// </summary>
		string FunctionCallAfterOnlineChangeImplementation
		{
			get
			{
				return string.Format(
					"{{implicit on}}\r\n" +
					"IF {0}.{1}.gen_Checksum <> gen_checksum THEN\r\n" +
					"    {0}.{1}.FB_Init(FALSE, FALSE);\r\n" +
					"END_IF\r\n" +
					"{{implicit off}}"
					, AlarmClassGvlInstantiationName(_alarmClassObject.MetaObject.Name, string.Empty), AlarmClassInstance);
			}
		}

		/// <summary>
		/// Writes all POUs into one XML string. GetAlarmClassFbDeclaration must run first, because
		/// it produces the notifiable generators that later steps use.
		/// </summary>
		protected override string GenerateLanguageModel(List<List<string>> codeTables)
		{
			LocalUniqueIdGenerator notificationActionIdGenerator = new LocalUniqueIdGenerator();

			StringWriter s = null;
			XmlTextWriter xmlwriter = null;
			try
			{
				IAlarmNotifableSTCodeGenerator[] alarmNotifableSTCodeGenerators = null;
				
				s = new StringWriter();
				xmlwriter = new XmlTextWriter(s);

				//*** FB Implementation ***
				xmlwriter.WriteStartElement("pou");
				// The FB and the FB_Init, FB_Reinit, SetAlarmNotifiables and SetDisplayOptions
				// methods take their ids from the persisted LanguageModelData GUIDs; each method
				// links to the FB through pou-id.
				xmlwriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlwriter.WriteAttributeString("name", AlarmClassFbName);
				xmlwriter.WriteStartElement("interface");
				xmlwriter.WriteString(CompatibilityDataserverHiddenItemAttribute);
				xmlwriter.WriteString(CompatibilityAttributeDataserverIgnoreParent);
				xmlwriter.WriteString(Utils.AttributeNoPrecompileChecks);
				xmlwriter.WriteString(_onlineChangeLicensing.DefaultAttributes);
				xmlwriter.WriteString("{attribute 'linkalways'}");
				xmlwriter.WriteString(GetAlarmClassFbDeclaration(notificationActionIdGenerator, out alarmNotifableSTCodeGenerators));
				xmlwriter.WriteEndElement();
				xmlwriter.WriteStartElement("body");
				xmlwriter.WriteString(AlarmClassFbImplementation);
				xmlwriter.WriteEndElement();
				xmlwriter.WriteEndElement();

				//*** Method FB Init ***
				xmlwriter.WriteStartElement("method");
				xmlwriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.MethodFB_InitGuid.ToString());
				xmlwriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlwriter.WriteAttributeString("name", METHOD_FB_INIT);
				xmlwriter.WriteStartElement("interface");
				xmlwriter.WriteString(_onlineChangeLicensing.DefaultAttributes);
				xmlwriter.WriteString(MethodFbInitDeclaration);
				xmlwriter.WriteEndElement();
				Utils.AddMethodImplementation(MethodFbInitImplementation, xmlwriter, codeTables);
				xmlwriter.WriteEndElement();

				//*** Method FB Reinit ***
				if (CompilerVersions.GE_V35_6)
				{
					// FB_Reinit is generated only when CompilerVersions.GE_V35_6 holds.
					xmlwriter.WriteStartElement("method");
					xmlwriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.MethodFB_ReinitGuid.ToString());
					xmlwriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
					xmlwriter.WriteAttributeString("name", METHOD_FB_REINIT);
					xmlwriter.WriteStartElement("interface");
					xmlwriter.WriteString(_onlineChangeLicensing.DefaultAttributes);
					xmlwriter.WriteString(MethodFbReinitDeclaration);
					xmlwriter.WriteEndElement();
					Utils.AddMethodImplementation(MethodFbReinitImplementation, xmlwriter, codeTables);
					xmlwriter.WriteEndElement();
				}

				//*** Method SetAlarmNotifiables ***
				xmlwriter.WriteStartElement("method");
				xmlwriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.MethodSetAlarmNotifiablesGuid.ToString());
				xmlwriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlwriter.WriteAttributeString("name", METHOD_SET_ALARM_NOTIFIABLES);
				xmlwriter.WriteStartElement("interface");
				xmlwriter.WriteString(_onlineChangeLicensing.DefaultAttributes);
				xmlwriter.WriteString(MethodSetAlarmNotifiablesDeclaration);
				xmlwriter.WriteEndElement();
				Utils.AddMethodImplementation(GetMethodSetAlarmNotifiablesImplementation(alarmNotifableSTCodeGenerators), xmlwriter, codeTables);
				xmlwriter.WriteEndElement();

				//*** Method SetDisplayOptions ***
				xmlwriter.WriteStartElement("method");
				xmlwriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.MethodSetDisplayOptionsGuid.ToString());
				xmlwriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlwriter.WriteAttributeString("name", METHOD_SET_DISPLAY_OPTIONS);
				xmlwriter.WriteStartElement("interface");
				xmlwriter.WriteString(_onlineChangeLicensing.DefaultAttributes);
				xmlwriter.WriteString(MethodSetDisplayOptionsDeclaration);
				xmlwriter.WriteEndElement();
				Utils.AddMethodImplementation(GetMethodSetDisplayOptionsImplementation(), xmlwriter, codeTables);
				xmlwriter.WriteEndElement();

				//*** Method InitializeAlarmClass ***
				xmlwriter.WriteStartElement("method");
				// InitializeAlarmClass, GetAlarmClassObjectChecksum and the GVL have no stored
				// GUID; their ids are name-based, built from the plugin GUID, the object GUID and
				// a fixed name.
				Guid guid = GuidHelper.CreateNameBasedGuid(AlarmConfigurationSTCodeGenerator.PLUGIN_GUID, _alarmClassObject.MetaObject.ObjectGuid, METHOD_INITIALIZE_ALARM_CLASS);
				xmlwriter.WriteAttributeString("id", guid.ToString());
				xmlwriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlwriter.WriteAttributeString("name", METHOD_INITIALIZE_ALARM_CLASS);
				xmlwriter.WriteStartElement("interface");
				xmlwriter.WriteString(_onlineChangeLicensing.DefaultAttributes);
				xmlwriter.WriteString(MethodInitializeAlarmClassDeclaration);
				xmlwriter.WriteEndElement();
				Utils.AddMethodImplementation(MethodInitializeAlarmClassImplementation, xmlwriter, codeTables);
				xmlwriter.WriteEndElement();
				
				//*** Method GetAlarmClassObjectChecksum ***
				xmlwriter.WriteStartElement("method");
				guid = GuidHelper.CreateNameBasedGuid(AlarmConfigurationSTCodeGenerator.PLUGIN_GUID, _alarmClassObject.MetaObject.ObjectGuid, METHOD_GET_ALARMCLASS_OBJECT_CHECKSUM);
				xmlwriter.WriteAttributeString("id", guid.ToString());
				xmlwriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlwriter.WriteAttributeString("name", METHOD_GET_ALARMCLASS_OBJECT_CHECKSUM);
				xmlwriter.WriteStartElement("interface");
				xmlwriter.WriteString(_onlineChangeLicensing.DefaultAttributes);
				xmlwriter.WriteString(MethodGetAlarmClassObjectChecksumDeclaration);
				xmlwriter.WriteEndElement();
				Utils.AddMethodImplementation(GetMethodGetAlarmClassObjectChecksumImplementation(), xmlwriter, codeTables);
				xmlwriter.WriteEndElement();

				//*** GVL ***
				xmlwriter.WriteStartElement("global-interface");
				Guid alarmClassGvlGuid = GuidHelper.CreateNameBasedGuid(AlarmConfigurationSTCodeGenerator.PLUGIN_GUID, _alarmClassObject.MetaObject.ObjectGuid, "GVL");
				xmlwriter.WriteAttributeString("id", alarmClassGvlGuid.ToString());
				// The GVL uses the empty-namespace name, the same name the after-online-change
				// function uses to reach the instance.
				xmlwriter.WriteAttributeString("name", AlarmClassGvlInstantiationName(_alarmClassObject.MetaObject.Name, string.Empty));
				xmlwriter.WriteStartElement("interface");
				xmlwriter.WriteString(Utils.AttributeGenerated);
				xmlwriter.WriteString(GvlInstantiationDeclaration());
				xmlwriter.WriteEndElement();
				xmlwriter.WriteEndElement();

				//*** Call after online change ***
				GenerateCallAfterOnlineChangeFunction(xmlwriter);

				//*** Interface Implementation ***
				if (null != alarmNotifableSTCodeGenerators)
				{
					for ( int i = 0 ; i < alarmNotifableSTCodeGenerators.Length ; i++ )
					{
						// Each generator returns ready XML, which is written raw without escaping,
						// unlike the WriteString calls above.
						xmlwriter.WriteRaw(alarmNotifableSTCodeGenerators[i].GenerateCode(codeTables));
					}
				}
			}
			finally
			{
				if (null != xmlwriter)
				{
					// The writers are closed even when generation throws; a StringWriter still
					// returns its text after Close, so the result is read afterwards.
					xmlwriter.Close();
				}
				if (null != s)
				{
					s.Close();
				}
			}

			return s.ToString();
		}
	}
}
