namespace PELTELOR.ElreVia.TaskConfigObject
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Text;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.Utilities;
	internal class LanguageModelContents
	{
		/// <summary>
		/// Each task with a known interval reserves this many consecutive entries in
		/// __Implicit_Jitter_Distribution_Array. CreateAssignmentToJitterVariables advances its
		/// running offset by a literal 4, so the two values have to change together.
		/// </summary>
		const int NUM_OF_JITTER_DISTRIBUTIONS = 4;
		internal LanguageModelContents()
		{

		}
		/// <summary>
		/// Creates a fresh scanner on each call, with whitespace tokens switched on. ScanDuration
		/// builds a new one for every value it parses.
		/// </summary>
		internal static IScanner CreateScanner()
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
			scanner.IncludeWhitespaces = true;
			return scanner;
		}
		/// <summary>
		/// Returns the wrapper function name, e.g. task "Main" gives "CallTask__Main".
		/// CreateAssignmentToTaskEntryFunctionPointerVariable writes the same prefix literally, so
		/// both places must stay in step.
		/// </summary>
		internal static string GetTaskPOUName(string stTaskName)
		{
			return string.Format("CallTask__{0}", stTaskName);
		}
		/// <summary>
		/// For hidden tasks, the localized display name replaces the meta object name when one is
		/// available, so the message shows the name the user sees. Formatting is delegated to the
		/// string overload.
		/// </summary>
		internal static string GetErrorLine(Guid guidMessage, ITaskObject task, PositionInfo posinfo, string stMessage)
		{
			string stObjectName = task.MetaObject.Name;

			if(task is IHiddenObject)
			{
				IHasLocalizedDisplayName hasLocalizedDisplayName = task as IHasLocalizedDisplayName;
				if(hasLocalizedDisplayName != null)
					stObjectName = hasLocalizedDisplayName.LocalizedDisplayName;
			}

			return GetErrorLine(guidMessage, stObjectName, posinfo, stMessage);
		}
		internal static string GetErrorLine(Guid guidMessage, string stObjectName, PositionInfo posinfo, string stMessage)
		{
			string stError = stObjectName + ": " + stMessage;

			return GetMessageGuidPragma(guidMessage) + GetPositionPragma(posinfo)
				+ GetErrorPragma(stError) + ";";
		}
		internal static string GetErrorLine(Guid guidMessage, string stObjectName, long lPosition, string stMessage)
		{
			string stError = stObjectName + ": " + stMessage;

			return GetMessageGuidPragma(guidMessage) + GetPositionPragma(lPosition)
				+ GetErrorPragma(stError) + ";";
		}
		/// <summary>
		/// The two variants differ only in the target type of pszApplicationName: STRING with byte
		/// support and WSTRING otherwise. This matches the element type that
		/// CreateTaskConfigStringTableDeclaration picks for __task_string_table.
		/// </summary>
		internal static string CreateTaskConfigInfoStruct(TaskConfigObject tco, bool bByteSupport)
		{
			if(bByteSupport)
				return @"{attribute 'hide'}
			TYPE _Implicit_Task_Config_Info:
			STRUCT
				wVersion: WORD;
				nNumOfTasks: INT;
				pszApplicationName : POINTER TO STRING;
				ptasks : POINTER TO _Implicit_Task_Info;
				(*TODO sysvars*)
				(*TODO eventtasks*)
			END_STRUCT
			END_TYPE
			";
			else
				return @"{attribute 'hide'}
					TYPE _Implicit_Task_Config_Info:
					STRUCT
						wVersion: WORD;
						nNumOfTasks: INT;
						pszApplicationName : POINTER TO WSTRING;
						ptasks : POINTER TO _Implicit_Task_Info;
						(*TODO sysvars*)
						(*TODO eventtasks*)
					END_STRUCT
					END_TYPE
					";
		}
		/// <summary>
		/// Status shares _implicit_event with Event. ParentSynchron gets its own literal only when
		/// the configuration supports the new parent-sync type. Any kind not listed yields the text
		/// ERROR.
		/// </summary>
		internal static string KindOfTaskToString(TaskConfigObject tco, KindOfTask kindoftask)
		{
			switch(kindoftask)
			{
				case KindOfTask.Cyclic:
					return "_implicit_cyclic";
				case KindOfTask.Freewheeling:
					return "_implicit_freewheeling";
				case KindOfTask.Event:
					return "_implicit_event";
				case KindOfTask.ExternalEvent:
					return "_implicit_external";
				case KindOfTask.Status:
					return "_implicit_event";
				case KindOfTask.ParentSynchron:
					if(tco.SupportNewParentSyncTaskType == true)
						return "_implicit_parentsync";
					else
						//Fallback as default
						return "_implicit_event";
				default:
					return "ERROR";
			}
		}
		/// <summary>
		/// Emits the declaration of the BOOL wrapper function named by GetTaskPOUName. With cycle
		/// control, it declares the inputs ptaskinfo and papplicationinfo, which CreateTaskPOUBody
		/// refers to as pTaskInfo and pApplicationInfo; this works because identifiers are
		/// case-insensitive in this language. Simple task configuration adds a pou_flag attribute.
		/// </summary>
		internal static string CreateTaskPOUInterface(string stTaskName, bool bGenerateWithCycleControl,
			bool bSimpleTaskConfig)
		{
			StringBuilder stbTaskPOU = new StringBuilder();
			string stPouName = GetTaskPOUName(stTaskName);

			if(bSimpleTaskConfig == true)
			{
				stbTaskPOU.Append(@"{implicit on}
				  {attribute 'signature_flag' := '4294967296'}
					  {attribute 'pou_flag' := '1'}
				  FUNCTION ");
			}
			else
			{
				stbTaskPOU.Append(@"{implicit on}
					  {attribute 'signature_flag' := '4294967296'}
					  FUNCTION ");
			}
			stbTaskPOU.Append(stPouName);
			stbTaskPOU.Append(": BOOL\r\n");
			if(bGenerateWithCycleControl)
			{
				stbTaskPOU.Append("VAR_INPUT\r\n");
				stbTaskPOU.Append("\tptaskinfo: POINTER TO _IMPLICIT_TASK_INFO;\r\n");
				stbTaskPOU.Append("\tpapplicationinfo: POINTER TO _IMPLICIT_APPLICATION_INFO;\r\n");
				stbTaskPOU.Append("END_VAR\r\n");
			}	
			stbTaskPOU.Append(@"
				  VAR
                  END_VAR
				  {implicit off}");

			return stbTaskPOU.ToString();
		}
		/// <summary>
		/// Emits one call per POU, in list order, optionally guarded by task blocking. If there are
		/// no POUs and IsEmptyBodyAllowed is false, the body is only a warning statement and the
		/// method returns early, producing no calls and no blocking code.
		/// </summary>
		internal string CreateTaskPOUBody(ITaskObject task, bool bGenerateWithCycleControl)
		{
			StringBuilder stbBody = new StringBuilder();

			stbBody.Append(GetMessageGuidPragma(task));
			bool bWouldRequireParamlist = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70)
				&& !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
			if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0) || bWouldRequireParamlist)
				stbBody.Append("{implicit on}");

			bool bEmptyBodyAllowed = IsEmptyBodyAllowed(task);
			if(task.POUs.Count == 0 && !bEmptyBodyAllowed)
			{
				stbBody.Append(GetPositionPragma(PositionInfo.TaskPOUs));
				string stWarning = GetWarningPragma(string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "WrnNoPouDefined"), task.Name));
				stbBody.Append(stWarning);
				stbBody.Append(";");
				return stbBody.ToString();
			}

			// Runs after the empty-body check, so a task that already warned about missing POUs
			// gets no interval warning.
			CreateTaskPOUBodyCyclicTask(task, stbBody);

			bool bGenerateWithTimeExceededControl = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) && bGenerateWithCycleControl;
			if(bGenerateWithTimeExceededControl)
			{
				if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
				{
					stbBody.AppendLine("pTaskInfo^.bActive := TRUE;");
					stbBody.AppendLine("__MEMORYBARRIER();");
					stbBody.AppendLine("IF pTaskInfo^.bShouldBlock THEN");
					stbBody.AppendLine("pTaskInfo^.bActive := FALSE;");
					stbBody.AppendLine("ELSE");
				}
				else
				{
					stbBody.AppendLine("IF pTaskInfo^.bShouldBlock THEN");
					stbBody.AppendLine("pTaskInfo^.bActive := FALSE;");
					stbBody.AppendLine("ELSE");
					stbBody.AppendLine("pTaskInfo^.bActive := TRUE;");
				}
			}

			foreach(IPouObject tcpou in task.POUs)
			{
				// Each call is wrapped in a compile-time condition. If the POU declares a
				// pApplicationInfo variable, it is called with both info pointers. Otherwise it is
				// called without arguments, and only while pApplicationInfo^.udState is not 2.
				if(bGenerateWithCycleControl)
				{
					string pApplicationInfo = string.Format("{0}.pApplicationInfo", tcpou.Name);

					stbBody.Append(GetPositionPragma(tcpou.Id));
					stbBody.Append("{IF defined(variable :" + pApplicationInfo + ")}");
					stbBody.Append(GetPositionPragma(tcpou.Id));
					stbBody.Append(tcpou.Name).Append("(pTaskInfo := pTaskInfo, pApplicationInfo := pApplicationInfo);\r\n");

					stbBody.Append("{ELSE}\r\n");

					stbBody.Append("if (pApplicationInfo^.udState <> 2) then\r\n");
					stbBody.Append(GetPositionPragma(tcpou.Id));
					stbBody.Append(tcpou.Name).Append("();\r\n");
					stbBody.Append("end_if\r\n");

					stbBody.Append("{END_IF}\r\n");
				}
				else
				{
					stbBody.Append(GetPositionPragma(tcpou.Id));
					stbBody.Append(tcpou.Name).Append("();\r\n");
				}
			}

			// Closes the ELSE branch opened above, clearing bActive after every POU call has run.
			if(bGenerateWithTimeExceededControl)
			{
				stbBody.AppendLine("pTaskInfo^.bActive := FALSE;");
				stbBody.AppendLine("END_IF");
			}

			return stbBody.ToString();
		}

		/// <summary>
		/// Only cyclic tasks are checked. The interval is parsed as a duration literal and, failing
		/// that, as a DWORD. A warning statement is added only when one of these parses to 0, so
		/// unparsable text produces no warning here.
		/// </summary>
		private void CreateTaskPOUBodyCyclicTask(ITaskObject task, StringBuilder stbBody)
		{
			if(task.KindOf == KindOfTask.Cyclic)
			{
				bool bIntervalIsZero = false;

				uint uiInterval;
				bool bScanResult = ScanDuration(task.Interval, out uiInterval);
				if(bScanResult)
				{
					if(uiInterval == 0)
						bIntervalIsZero = true;
				}
				else
				{
					if(LanguageModelHelper.ScanDWORD(task.Interval, out uiInterval)
						&& uiInterval == 0)
					{
						bIntervalIsZero = true;
					}
				}

				if(bIntervalIsZero)
				{
					stbBody.Append(GetPositionPragma(PositionInfo.Interval));
					string stZeroIntervalWarning = GetWarningPragma(
						string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "WrnTaskIntervalZero"),
						task.Name));
					stbBody.Append(stZeroIntervalWarning);
					stbBody.Append(";");
				}
			}
		}

		/// <summary>
		/// Either condition is enough: the task is implicit (ITaskObject2) or it is marked
		/// AllowEmpty (ITaskObject6). A task implementing neither interface must have POUs.
		/// </summary>
		private static bool IsEmptyBodyAllowed(ITaskObject task)
		{
			bool bEmptyBodyAllowed = false;

			ITaskObject2 taskImplicit = task as ITaskObject2;
			if(taskImplicit != null)
			{
				if(taskImplicit.Implicit == true)
					bEmptyBodyAllowed = true;
			}

			ITaskObject6 taskAllowEmpty = task as ITaskObject6;
			if (taskAllowEmpty != null)
			{
				if (taskAllowEmpty.AllowEmpty == true)
					bEmptyBodyAllowed = true;
			}

			return bEmptyBodyAllowed;
		}
		/// <summary>
		/// Converts interval or watchdog text for dwInterval and dwWatchdogTime. A duration literal
		/// is scaled by 1000. A plain DWORD is returned unchanged for µs and scaled by 1000 for ms,
		/// e.g. "20" with "ms" gives "20000". Any other unit, or text that parses as neither, is
		/// returned unchanged.
		/// </summary>
		internal string GetIntervalText(string stIntervalIn, string stIntervalUnit)
		{
			uint uiDuration;
			
			bool bScanResult = ScanDuration(stIntervalIn, out uiDuration);
			if(bScanResult)
			{
				uiDuration *= 1000;
				return uiDuration.ToString();
			}
			else
			{
				//If not a duration scan a DWORD
				if(LanguageModelHelper.ScanDWORD(stIntervalIn, out uiDuration))
				{
					if(stIntervalUnit == "µs")
					{
						return uiDuration.ToString();
					}
					else
					{
						if(stIntervalUnit == "ms")
						{
							uiDuration *= 1000;
							return uiDuration.ToString();
						}
					}
				}

				//Fallback, no scanning possible
				return stIntervalIn;
			}
		}
		/// <summary>
		/// Task "T1" gives "__Event__Function__T1". The empty string means the task has no event
		/// function.
		/// </summary>
		internal static string EventFunctionName(ITaskObject task)
		{
			if(!NeedsEventFunction(task))
				return string.Empty;

			return string.Format("__Event__Function__{0}", task.Name);
		}
		internal static string CreateEventFunctionInterface(ITaskObject task)
		{
			if(!NeedsEventFunction(task))
				return string.Empty;

			StringBuilder stbBody = new StringBuilder();
			stbBody.Append("{implicit on}\r\n");
			long pou_flag = 1;
			string attr_pouflag = "{attribute 'pou_flag' := '" + pou_flag.ToString() + "'}\r\n";
			stbBody.Append(attr_pouflag);
			if(task.KindOf == KindOfTask.Status)
			{
				stbBody.AppendFormat(@"FUNCTION {0} : BOOL
			VAR_INPUT
			END_VAR{{implicit off}}
", EventFunctionName(task));
			}
			else if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
			{
				stbBody.AppendFormat(@"FUNCTION {0} : BOOL
			VAR_INPUT
			END_VAR
			VAR
				__CurVal : BOOL := FALSE;
			END_VAR
			VAR_STAT
				__OldVal : BOOL := FALSE;
			END_VAR{{implicit off}}
", EventFunctionName(task));
			}
			else
			{
				stbBody.AppendFormat(@"FUNCTION {0} : BOOL
			VAR_INPUT
			END_VAR
			VAR_STAT
				__OldVal : BOOL := FALSE;
			END_VAR{{implicit off}}
", EventFunctionName(task));
			}	
		
			return stbBody.ToString();
		}
		/// <summary>
		/// ParentSynchron tasks always get FALSE, so they always get an event function. A null
		/// event becomes the empty string, which NeedsEventFunction treats as having no event.
		/// </summary>
		internal static string GetTaskEvent(ITaskObject task)
		{
			if(task.KindOf == KindOfTask.ParentSynchron)
			{
				//Not supported for this KindOfTask
				return "FALSE";
			}

			if (task.Event == null)
				return string.Empty;

			return task.Event;
		}
		internal static string CreateEventFunctionBody(ITaskObject task)
		{
			if(!NeedsEventFunction(task))
				return string.Empty;

			StringBuilder stbBody = new StringBuilder();

			stbBody.Append(GetMessageGuidPragma(task));

			stbBody.Append("{implicit on}\r\n");
			string stPosInfo = GetPositionPragma(PositionInfo.Event);
			stbBody.Append(stPosInfo);
			if(task.KindOf == KindOfTask.Status)
			{
				stbBody.AppendFormat(@"
			// do not check for rising edge, just for status of event
			{1} := {2}{0};
			", GetTaskEvent(task), EventFunctionName(task), stPosInfo);
			}
			else if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
			{
				stbBody.AppendFormat(@"
			__CurVal := {2}{0};
			// do check for rising edge
			IF NOT (__OldVal) AND (__CurVal) THEN
				{1} := TRUE;
			END_IF
			__OldVal := __CurVal;
			", GetTaskEvent(task), EventFunctionName(task), stPosInfo);
			}
			else
			{
				stbBody.AppendFormat(@"
			// do check for rising edge
			IF NOT (__OldVal) AND ({2}{0}) THEN
				{1} := TRUE;
			END_IF
			__OldVal := ({2}{0});
			{1} := {1};
			", GetTaskEvent(task), EventFunctionName(task), stPosInfo);
			}	

			stbBody.Append("{implicit off}\r\n");

			return stbBody.ToString();
		}
		/// <summary>
		/// An empty event text set on the task counts the same as null, since both reach this
		/// comparison as the empty string.
		/// </summary>
		internal static bool NeedsEventFunction(ITaskObject task)
		{
			return GetTaskEvent(task) != string.Empty;
		}
		/// <summary>
		/// Supplies dwEventFunctionPointer: either the ADR expression of the event function, or the
		/// literal 0 when the task has none.
		/// </summary>
		internal static string GetEventFunctionAddress(ITaskObject task)
		{
			if(!NeedsEventFunction(task))
				return "0";

			return string.Format("ADR({0})", EventFunctionName(task));
		}
		internal static string GetErrorPragma(string stError)
		{
			if(stError == null)
				throw new ArgumentNullException("stError");
			StringBuilder stbError = new StringBuilder(stError.Length);
			foreach(char c in stError)
			{
				if(c == '\'')
					stbError.Append("$'");
				else
					stbError.Append(c);
			}
			return "{error '" + stbError.ToString() + "'}";
		}
		protected static string GetWarningPragma(string stWarning)
		{
			if(stWarning == null)
				throw new ArgumentNullException("stWarning");
			StringBuilder stbWarning = new StringBuilder(stWarning.Length);
			foreach(char c in stWarning)
			{
				if(c == '\'')
					stbWarning.Append("$'");
				else
					stbWarning.Append(c);
			}
			return "{warning '" + stbWarning.ToString() + "'}";
		}
		/// <summary>
		/// Writes the enum's numeric value, followed by a line break, so the next fragment starts
		/// on a new line.
		/// </summary>
		internal static string GetPositionPragma(PositionInfo posinfo)
		{
			long lId = (long) posinfo;
			return "{p " + lId.ToString() + "}\r\n";
		}
		internal static string GetPositionPragma(long lPosition)
		{
			return "{p " + lPosition.ToString() + "}\r\n";
		}
		/// <summary>
		/// Builds one _Implicit_Task_Info initializer per task not excluded from build. Each
		/// variable name is recorded in alVariableNames so ptasks keeps the same order. Strings are
		/// appended to alStringTable and referenced by the index right after each Add. The jitter
		/// offset is threaded through every task and returned through the out parameter.
		/// </summary>
		private string CreateTaskVariables(TaskConfigObject tco, ArrayList alVariableNames, ArrayList alStringTable,
			out int nNumOfJitterDistributions,
			LanguageModelGenerationConfiguration eLanguageModelGenerationConfiguration)
		{
			nNumOfJitterDistributions = 0;

			StringBuilder stbBody = new StringBuilder();

			// for profling
			IProfiler2 profiler2 = null;
			// The profiler is looked up only when profiling is supported. Only the task whose guid
			// equals the profiler's current task gets bProfilingTask TRUE.
			if(eLanguageModelGenerationConfiguration.ProfilingSupported)
				profiler2 = APEnvironment.ProfilerMgr.GetProfiler(
						tco.MetaObject.ParentObjectGuid, tco.MetaObject.ProjectHandle) as IProfiler2;

			for(int n=0; n<tco.TasksNotExcludedFromBuild.Length; n++)
			{
				ITaskObject5 task = tco.TasksNotExcludedFromBuild[n] as ITaskObject5;
				stbBody.Append(GetMessageGuidPragma(task));

				StringBuilder stbInit = new StringBuilder();

				//Set profiling task flag
				string stProfilingTaskFlag = "FALSE";
				if(profiler2 != null)
				{
					if(profiler2.CurrentTaskGuid == task.MetaObject.ObjectGuid)
						stProfilingTaskFlag = "TRUE";
				}
				// Keep the order of the calls below. Fragments before the jitter fields end with a
				// comma, fragments after them begin with one, and the jitter fragment has neither.
				stbInit.AppendFormat("{0} bProfilingTask := {1},", GetPositionPragma(PositionInfo.None), stProfilingTaskFlag);
				
				CreateAssignmentToImplicitTaskInfoStructVersionMember(tco, stbInit);

				// The name is stored in quotes, and pszName points at the entry just added, at
				// index Count - 1.
				alStringTable.Add("'" + task.Name + "'");
				stbInit.AppendFormat("{0} pszName := ADR(__task_string_table[{1}]),", GetPositionPragma(PositionInfo.TaskName),
					alStringTable.Count - 1);

				stbInit.AppendFormat("{0} nPriority := {1},", GetPositionPragma(PositionInfo.Priority), task.Priority);
				
				stbInit.AppendFormat("{0} KindOf := {1},", GetPositionPragma(PositionInfo.KindOf), KindOfTaskToString(tco,task.KindOf));

				stbInit.AppendFormat("{0} bWatchdog := {1},", GetPositionPragma(PositionInfo.None), task.Watchdog.Enabled ? "TRUE" : "FALSE");

				CreateAssignmentToEventFunctionPointerVariable(task, stbInit);

				CreateAssignmentToExternalEventVariable(alStringTable, task, stbInit);
				
				CreateAssignmentToTaskEntryFunctionPointerVariable(eLanguageModelGenerationConfiguration, task, stbInit);

				CreateAssignmentToWatchDogVariables(eLanguageModelGenerationConfiguration, task, stbInit);

				nNumOfJitterDistributions = CreateAssignmentToJitterVariables(tco, nNumOfJitterDistributions, task, stbInit);

				string stAutostart = "FALSE";
				if(task.WithinSPSTimeSlicing)
					stAutostart = "TRUE";
				stbInit.AppendFormat(", {0} bWithinSPSTimeSlicing := {1}", GetPositionPragma(PositionInfo.None), stAutostart);

				if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 21, 0))
				{
					if(tco.SupportsConfigurableStackSize && tco.UseConfigurableStackSize)
					{
						stbInit.Append(string.Format(", {0} dwStackSize := {1}", GetPositionPragma(PositionInfo.StackSize), tco.StackSize));
					}
				}

				CreateAssignmentToMulticoreVariables(tco, eLanguageModelGenerationConfiguration, task, stbInit);

				CreateAssignmentToParentTaskNameVariable(tco, alStringTable, task, stbInit);

				string stTaskVariableName = APEnvironment.LMServiceProvider.TaskLMService.GetTaskMemberName(task.Name);
				stbBody.AppendFormat("{0}: _Implicit_Task_Info := \r\n({1});\r\n", stTaskVariableName, stbInit.ToString());
				alVariableNames.Add(stTaskVariableName);
			}

			return stbBody.ToString();
		}
		/// <summary>
		/// Applies only with new parent-sync support. Parent-sync tasks get a pointer to their
		/// parent task name in the string table; all other tasks get a 0 pointer.
		/// </summary>
		private static void CreateAssignmentToParentTaskNameVariable(TaskConfigObject tco,
			ArrayList alStringTable, ITaskObject5 task, StringBuilder stbInit)
		{
			if(tco.SupportNewParentSyncTaskType == true)
			{
				if(task.KindOf == KindOfTask.ParentSynchron)
				{
					alStringTable.Add("'" + ((ITaskObject4)task).ParentSynchronTask + "'");
					stbInit.AppendFormat(", {0} pszParentTaskName := ADR(__task_string_table[{1}])", GetPositionPragma(PositionInfo.ExternalEvent),
						alStringTable.Count - 1);
				}
				else
				{
					stbInit.AppendFormat(", {0} pszParentTaskName := 0", GetPositionPragma(PositionInfo.ExternalEvent));
				}
			}
		}
		private static void CreateAssignmentToMulticoreVariables(TaskConfigObject tco,
			LanguageModelGenerationConfiguration eLanguageModelGenerationConfiguration,
			ITaskObject5 task, StringBuilder stbInit)
		{
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
			{
				if (tco.UseTaskGroups)
				{
					CreateAssignmentToTaskGroupVariables(tco, task, stbInit);
				}
				else
				{
					if (tco.SupportNewParentSyncTaskType == true)
					{
						stbInit.AppendFormat(", {0} pTaskGroup := 0", GetPositionPragma(PositionInfo.TaskGroup));
					}
				}
				return;
			}

			if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0))
			{
				if(tco.MultiCore)
				{
					stbInit.AppendFormat(", {0} nCoreConfigured := {1}", GetPositionPragma(PositionInfo.None), ((ITaskObject3)task).Core);
					stbInit.AppendFormat(", {0} nCoreCurrent := INT#-1", GetPositionPragma(PositionInfo.None));
				}
			}
			else if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0)
				&& eLanguageModelGenerationConfiguration.ByteSupport)
			{
				stbInit.AppendFormat(", {0} nCoreConfigured := {1}", GetPositionPragma(PositionInfo.None), ((ITaskObject3)task).Core);
				stbInit.AppendFormat(", {0} nCoreCurrent := INT#-1", GetPositionPragma(PositionInfo.None));
			}
		}

		/// <summary>
		/// The configured core is the group's core when the task's group is found, otherwise the
		/// task's own core. pTaskGroup is the position of the group, matched by name, in
		/// GetTaskGroups order, the same order CreateTaskGroupArray emits. An unmatched name falls
		/// back to index 0.
		/// </summary>
		private static void CreateAssignmentToTaskGroupVariables(TaskConfigObject tco, ITaskObject5 task, StringBuilder stbInit)
		{
			// Default to task core
			int core = ((ITaskObject3)task).Core;
			// Use group core if task is member of group
			ITaskGroup taskGroup = tco.GetTaskGroup(task.TaskGroup);
			if(taskGroup != null)
			{
				core = taskGroup.Core;
			}
			
			stbInit.AppendFormat(", {0} nCoreConfigured := {1}", GetPositionPragma(PositionInfo.None), core);
			stbInit.AppendFormat(", {0} nCoreCurrent := INT#-1", GetPositionPragma(PositionInfo.None));

			int groupArrayIndex = 0;
			ITaskGroup[] allGroups = tco.GetTaskGroups();
			for(int i = 0; i < allGroups.Length; i++)
			{
				if(allGroups[i].Groupname == task.TaskGroup)
				{
					groupArrayIndex = i;
					break;
				}
			}

			stbInit.AppendFormat(", {0} pTaskGroup := ADR(__Implicit_TaskGroupArray[{1}])", GetPositionPragma(PositionInfo.TaskGroup),
				groupArrayIndex);
		}
		/// <summary>
		/// Each known-interval task gets a block starting at the running offset. For tasks A
		/// (known), B (unknown) and C (known), A points at entry 0, B gets 0 pointers and C points
		/// at entry 4. The returned total is 8.
		/// </summary>
		private int CreateAssignmentToJitterVariables(TaskConfigObject tco, int nNumOfJitterDistributions, ITaskObject5 task, StringBuilder stbInit)
		{
			if(Common.HasKnownInterval(tco, task))
			{
				stbInit.AppendFormat("{0} dwInterval := {1},", GetPositionPragma(PositionInfo.Interval), GetIntervalText(task.Interval, task.IntervalUnit));
				stbInit.AppendFormat("wNumOfJitterDistributions := {0},", NUM_OF_JITTER_DISTRIBUTIONS);
				stbInit.AppendFormat("pJitterDistribution := ADR(__Implicit_Jitter_Distribution_Array[{0}])", nNumOfJitterDistributions);
				nNumOfJitterDistributions += 4;
			}
			else
			{
				stbInit.AppendFormat("{0} dwInterval := 0,", GetPositionPragma(PositionInfo.Interval));
				stbInit.Append("wNumOfJitterDistributions := 0,");
				stbInit.Append("pJitterDistribution := 0");
			}
			return nNumOfJitterDistributions;
		}
		/// <summary>
		/// Only external-event tasks add their event name to the string table. Other kinds write a
		/// null pointer.
		/// </summary>
		private static void CreateAssignmentToExternalEventVariable(ArrayList alStringTable, ITaskObject5 task, StringBuilder stbInit)
		{
			if(task.KindOf == KindOfTask.ExternalEvent)
			{
				alStringTable.Add("'" + task.ExternalEvent + "'");
				stbInit.AppendFormat("{0} pszExternalEvent := ADR(__task_string_table[{1}]),", GetPositionPragma(PositionInfo.ExternalEvent),
					alStringTable.Count - 1);
			}
			else
			{
				stbInit.AppendFormat("{0} pszExternalEvent := 0,", GetPositionPragma(PositionInfo.ExternalEvent));
			}
		}
		/// <summary>
		/// Event, Status and ParentSynchron tasks point at their event function, or at 0 if
		/// GetEventFunctionAddress finds none. All other kinds write 0.
		/// </summary>
		private static void CreateAssignmentToEventFunctionPointerVariable(ITaskObject5 task, StringBuilder stbInit)
		{
			if(task.KindOf == KindOfTask.Event || task.KindOf == KindOfTask.Status
				|| task.KindOf == KindOfTask.ParentSynchron)
			{
				stbInit.AppendFormat("{0} dwEventFunctionPointer := {1},", GetPositionPragma(PositionInfo.Event), GetEventFunctionAddress(task));
			}
			else
			{
				stbInit.AppendFormat("{0} dwEventFunctionPointer := 0,", GetPositionPragma(PositionInfo.Event));
			}
		}
		/// <summary>
		/// In simple task configuration, a single POU serves directly as the entry point and the
		/// CallTask__ wrapper is skipped; with zero or several POUs, the wrapper is used. Otherwise
		/// the entry point is the __cycle__code__ function named after the task.
		/// </summary>
		private static void CreateAssignmentToTaskEntryFunctionPointerVariable(
			LanguageModelGenerationConfiguration eLanguageModelGenerationConfiguration,
			ITaskObject5 task, StringBuilder stbInit)
		{
			if(eLanguageModelGenerationConfiguration.SimpleTaskConfig)
			{
				// If only one POU is declared directly use this POU as
				// task entry function, use generated wrapper function otherwise.
				if(task.POUs.Count == 1)
				{
					stbInit.AppendFormat("{0} dwTaskEntryFunctionPointer := ADR({1}),",
						GetPositionPragma(PositionInfo.TaskName),
						task.POUs[0].Name);
				}
				else
				{
					stbInit.AppendFormat("{0} dwTaskEntryFunctionPointer := ADR(CallTask__{1}),",
						GetPositionPragma(PositionInfo.TaskName),
						task.Name);
				}
			}
			else
			{
				stbInit.AppendFormat("{0} dwTaskEntryFunctionPointer := ADR(__cycle__code__{1}),",
					GetPositionPragma(PositionInfo.TaskName),
					task.Name);
			}
		}
		/// <summary>
		/// A disabled watchdog writes 0 for both time and sensitivity. In simulation mode the time
		/// is the larger of 1000000 and ten times the converted value: 200 ms converts to 200000,
		/// and ten times that is 2000000. Text that does not parse as a number counts as 0, which
		/// gives 1000000.
		/// </summary>
		private void CreateAssignmentToWatchDogVariables(
			LanguageModelGenerationConfiguration eLanguageModelGenerationConfiguration,
			ITaskObject5 task, StringBuilder stbInit)
		{
			if(task.Watchdog.Enabled == true)
			{
				if(eLanguageModelGenerationConfiguration.SimulationMode == true)
				{
					//Generate a very high watchdog timeout in simulation mode
					uint uiMinTimeout = 1000000;
					uint uiWatchdogTime = 0;
					try
					{
						uiWatchdogTime = uint.Parse(GetIntervalText(task.Watchdog.Time, task.Watchdog.TimeUnit));
					}
					catch
					{
						uiWatchdogTime = 0;
					}

					uiMinTimeout = Math.Max(uiMinTimeout, uiWatchdogTime * 10);

					stbInit.AppendFormat("{0} dwWatchdogTime := {1},", GetPositionPragma(PositionInfo.WatchdogTime), uiMinTimeout);
				}
				else
				{
					stbInit.AppendFormat("{0} dwWatchdogTime := {1},", GetPositionPragma(PositionInfo.WatchdogTime), GetIntervalText(task.Watchdog.Time, task.Watchdog.TimeUnit));
				}
				stbInit.AppendFormat("{0} dwWatchdogSensitivity := {1},", GetPositionPragma(PositionInfo.WatchdogSensitivity), task.Watchdog.Sensitivity);
			}
			else
			{
				stbInit.AppendFormat("{0} dwWatchdogTime := 0,", GetPositionPragma(PositionInfo.WatchdogTime));
				stbInit.AppendFormat("{0} dwWatchdogSensitivity := 0,", GetPositionPragma(PositionInfo.WatchdogSensitivity));
			}
		}
		private static void CreateAssignmentToImplicitTaskInfoStructVersionMember(TaskConfigObject tco, StringBuilder stbInit)
		{
			int nVersion;
			if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 21, 0))
			{
				nVersion = GetImplicitTaskInfoStructVersionGe3_5_21_0(tco);
			}
			else if(tco.SupportNewParentSyncTaskType == true)
			{
				nVersion = 5;
			}
			else if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
			{
				if (tco.UseTaskGroups)
					nVersion = 4;
				else
					nVersion = 2;
			}
			else if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0))
			{
				if(tco.MultiCore == true)
					nVersion = 3;
				else
					nVersion = 2;
			}
			else if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
			{
				nVersion = 2;
			}
			else
				nVersion = 1;

			stbInit.Append( string.Format("{0} dwVersion := {1},", GetPositionPragma(PositionInfo.None), nVersion));
		}

		/// <summary>
		/// Checks in order: configurable stack support gives 6, then new parent-sync gives 5, then
		/// task groups give 4, and otherwise 2.
		/// </summary>
		private static int GetImplicitTaskInfoStructVersionGe3_5_21_0(TaskConfigObject tco)
		{
			if (tco.SupportsConfigurableStackSize)
				return 6;
			if (tco.SupportNewParentSyncTaskType)
				return 5;
			if (tco.UseTaskGroups)
				return 4;
			return 2;
		}

		/// <summary>
		/// Returns null when task groups are off. Otherwise it returns one core-bits array per
		/// group followed by the __Implicit_TaskGroupArray initializer, both in GetTaskGroups
		/// order. Each group name goes into the shared string table and is referenced by its index.
		/// </summary>
		internal string CreateTaskGroupArray(TaskConfigObject tco, ArrayList alStringTable)
		{
			if (!tco.UseTaskGroups)
				return null;

			StringBuilder stbInit = new StringBuilder();
			stbInit.Append(GetMessageGuidPragma(tco.MetaObject.ObjectGuid));
			
			StringBuilder stbDecl = new StringBuilder();
			ITaskGroup[] allGroups = tco.GetTaskGroups();
			for (int i = 0; i < allGroups.Length; ++i)
			{
				ITaskGroup taskGroup = allGroups[i];
				stbDecl.Append("(");
				stbDecl.AppendFormat("{0} dwVersion := {1}", GetPositionPragma(PositionInfo.TaskGroup), 0);

				alStringTable.Add("'" + taskGroup.Groupname + "'");
				stbDecl.AppendFormat(", {0} pszGroupName := ADR(__task_string_table[{1}])", GetPositionPragma(PositionInfo.TaskGroup),
					alStringTable.Count - 1);

				uint options;
				int nBitArrayBound = tco.CoreBitsArrayBound;
				uint[] core_bits = new uint[nBitArrayBound + 1];
				
				IList<int> multiCoreCores = ((ITargetTaskInfo8)tco.GetITargetTaskInfo() as ITargetTaskInfo10).MultiCoreCores;
				// A group's Core value is either a group type, whose options come from
				// GetNumericValueOfCore, or a specific core number, which uses option 2.
				switch((TaskGroupType)taskGroup.Core)
				{
					case TaskGroupType.FreeFloating:
					case TaskGroupType.SequentialPinned:
					case TaskGroupType.FixedPinned:
						options = GetNumericValueOfCore((TaskGroupType)taskGroup.Core);
						foreach(int core in multiCoreCores)
						{
							if(core >= 0)
							{
								int nIndex = (int)(core / 32);
								int nBitPointer = core - nIndex * 32;
								BitHelper.SetBit(ref core_bits[nIndex], nBitPointer, true);
							}
						}
						break;
					default:
						options = 2; // specific core
						int nIndex2 = (int)(taskGroup.Core / 32);
						int nBitPointer2 = taskGroup.Core - nIndex2 * 32;
						BitHelper.SetBit(ref core_bits[nIndex2], nBitPointer2, true);
						break;
				}

				stbDecl.AppendFormat(", {0} dwTaskGroupOptions := {1}", GetPositionPragma(PositionInfo.TaskGroup), options);
				stbDecl.AppendFormat(", {0} diMaxCores := {1}", GetPositionPragma(PositionInfo.TaskGroup), tco.MaxCores);

				// The bits array is written into stbInit before the group array, which takes its
				// address.
				string coreBitsArrayName = AddCoreBitsArray(stbInit, tco, taskGroup, i);
				stbDecl.AppendFormat(", {0} parrdwCoreBits := ADR({1})", GetPositionPragma(PositionInfo.TaskGroup), coreBitsArrayName);
				
				stbDecl.Append(")");
				if(i < allGroups.Length-1)
					stbDecl.Append(", ");
			}
			// Three groups, for example, give ARRAY[0..2].
			stbInit.AppendFormat("\r\n__Implicit_TaskGroupArray: ARRAY[0..{0}] OF _Implicit_TaskGroup_Info := [{1}];\r\n", allGroups.Length-1, stbDecl);
			
			return stbInit.ToString();
		}

		/// <summary>
		/// Maps FreeFloating to 0, FixedPinned to 1 and SequentialPinned to 2. Any other value
		/// asserts in debug builds and returns 0.
		/// </summary>
		private static uint GetNumericValueOfCore(TaskGroupType core)
		{
			switch(core)
			{
				case TaskGroupType.FreeFloating:
					return 0;
				case TaskGroupType.SequentialPinned:
					return 2;
				case TaskGroupType.FixedPinned:
					return 1;
				default:
					Debug.Assert(false);
					return 0;
			}
		}

		/// <summary>
		/// Emits __Implicit_TaskCoreBitsArray_&lt;index&gt; with CoreBitsArrayBound + 1 DWORDs. A
		/// group type sets a bit for every non-negative core in the target's MultiCoreCores; a
		/// specific core sets only its own bit. Core n lands in word n / 32 at bit n mod 32, so
		/// core 37 sets bit 5 of word 1.
		/// </summary>
		private string AddCoreBitsArray(StringBuilder stb, TaskConfigObject tco, ITaskGroup taskGroup, int iGroupIndex)
		{
			int nBitArrayBound = tco.CoreBitsArrayBound;
			uint[] core_bits = new uint[nBitArrayBound + 1];
			
			IList<int> multiCoreCores = ((ITargetTaskInfo8)tco.GetITargetTaskInfo() as ITargetTaskInfo10).MultiCoreCores;
			switch((TaskGroupType)taskGroup.Core)
			{
				case TaskGroupType.FreeFloating:
				case TaskGroupType.SequentialPinned:
				case TaskGroupType.FixedPinned:
					foreach(int core in multiCoreCores)
					{
						if(core >= 0)
						{
							int nIndex = (int)(core / 32);
							int nBitPointer = core - nIndex * 32;
							BitHelper.SetBit(ref core_bits[nIndex], nBitPointer, true);
						}
					}
					break;
				default:
					int nIndex2 = (int)(taskGroup.Core / 32);
					int nBitPointer2 = taskGroup.Core - nIndex2 * 32;
					BitHelper.SetBit(ref core_bits[nIndex2], nBitPointer2, true);
					break;
			}

			StringBuilder stbBits = new StringBuilder();
			for(int i=0; i<nBitArrayBound+1; ++i)
			{
				stbBits.Append(core_bits[i].ToString());
				if(i < nBitArrayBound)
					stbBits.Append(", ");
			}
			string stArrName = "__Implicit_TaskCoreBitsArray_" + iGroupIndex.ToString();
			stb.AppendFormat("{0}: ARRAY[0..{1}] OF DWORD := [{2}];\r\n", stArrName, core_bits.Length-1, stbBits.ToString());
			return stArrName;
		}

		/// <summary>
		/// The order of the steps matters. The string table starts with the application name at
		/// index 0. Groups and tasks then append their strings and fix their indices. Only after
		/// that are the table and the jitter array declared, once their final sizes are known.
		/// </summary>
		internal string CreateTaskConfigVariables(TaskConfigObject tco, bool bProfilingSupported,
			bool bSimpleTaskConfig, bool bByteSupport, bool bSimulationMode)
		{
			StringBuilder stbBody = new StringBuilder();
			stbBody.Append(GetMessageGuidPragma(tco.MetaObject.ObjectGuid));
			stbBody.Append("{implicit on}\r\n");


			ArrayList alVariableNames = new ArrayList();
			// Index 0 holds an expression rather than a quoted literal, and pszApplicationName
			// points at it.
			ArrayList alStringTable = new ArrayList(new object[]{"__ApplicationName.__ApplicationName"});

			string stTaskGroupArray = null;
			if(tco.UseTaskGroups)
				stTaskGroupArray = CreateTaskGroupArray(tco, alStringTable);
			
			string stTaskVariables;

			int nNumOfJitterDistributions;

			LanguageModelGenerationConfiguration eLanguageModelGenerationConfiguration
				= new LanguageModelGenerationConfiguration();
			eLanguageModelGenerationConfiguration.ProfilingSupported = bProfilingSupported;
			eLanguageModelGenerationConfiguration.SimpleTaskConfig = bSimpleTaskConfig;
			eLanguageModelGenerationConfiguration.SimulationMode = bSimulationMode;
			eLanguageModelGenerationConfiguration.ByteSupport = bByteSupport;
			stTaskVariables = CreateTaskVariables(tco, alVariableNames, alStringTable, out nNumOfJitterDistributions,
				eLanguageModelGenerationConfiguration);

			stbBody.Append("{attribute 'hide'}\r\n");
			if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
			{
				stbBody.Append(string.Format("{{attribute '{0}'}}\r\n", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS));
			}

			stbBody.Append("VAR_GLOBAL\r\n\t");

			CreateTaskConfigStringTableDeclaration(bByteSupport, stbBody, alStringTable);

			// The upper bound equals the reserved entry count, so 8 entries declare ARRAY[0..8],
			// and no known intervals give ARRAY[0..0].
			stbBody.AppendFormat("__Implicit_Jitter_Distribution_Array: ARRAY[0..{0}] OF _Implicit_Jitter_Distribution;",
				nNumOfJitterDistributions);

			if(!string.IsNullOrEmpty(stTaskGroupArray))
			{
				stbBody.Append(stTaskGroupArray);
			}

			stbBody.Append(stTaskVariables);

			// Holds one pointer per task variable, in CreateTaskVariables order. The last element
			// closes the initializer list.
			stbBody.AppendFormat("ptasks : ARRAY[0..{0}] OF POINTER TO _Implicit_Task_Info := [",
				//Format begin
				tco.TasksNotExcludedFromBuild.Length - 1);
			for(int m=0; m<alVariableNames.Count; m++)
			{
				string stAdrVar = alVariableNames[m] as string;
				if(m == alVariableNames.Count - 1)
					stbBody.AppendFormat("ADR({0})];", stAdrVar);
				else
					stbBody.AppendFormat("ADR({0}),", stAdrVar);
			}

			stbBody.Append("ig_task_config_info: _Implicit_Task_Config_Info := (");
			stbBody.AppendFormat("wVersion := 0, nNumOfTasks := {0}, pszApplicationName := ADR(__task_string_table[0]), ptasks := ADR(ptasks[0]));",
				// Arguments for above Format
				tco.TasksNotExcludedFromBuild.Length);
			foreach(ITaskObject task in tco.TasksNotExcludedFromBuild)
			{
				stbBody.AppendLine();
				if(task.KindOf == KindOfTask.ParentSynchron)
				{
					//HINT For internal storage of parent task name
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
						stbBody.AppendFormat("__dummy__{0}: STRING({1}) := '{2}';", task.Name, (task as ITaskObject4).ParentSynchronTask.Length, (task as ITaskObject4).ParentSynchronTask);
					else
						stbBody.AppendFormat("__dummy__{0}: STRING(10) := '{1}';", task.Name, (task as ITaskObject4).ParentSynchronTask);
					stbBody.AppendLine();
				}
			}

			stbBody.Append("END_VAR");

			return stbBody.ToString();
		}

		/// <summary>
		/// Declares elements as STRING(50) or WSTRING(50). Without byte support, single quotes
		/// become double quotes, so 'Main' becomes "Main", the WSTRING literal form. Entry 0 has no
		/// quotes and stays unchanged.
		/// </summary>
		private static void CreateTaskConfigStringTableDeclaration(bool bByteSupport, StringBuilder stb, ArrayList alTaskStringTable)
		{
			string stStringType = bByteSupport ? "STRING" : "WSTRING";
			stb.Append(string.Format("__task_string_table: ARRAY[0..{0}] OF {1}(50) := [", alTaskStringTable.Count - 1, stStringType));
			for(int i=0; i<alTaskStringTable.Count; i++)
			{
				string stEntry = alTaskStringTable[i] as string;
				if(!bByteSupport)
					stEntry = stEntry.Replace('\'', '\"');
				stb.Append(stEntry);
				if(i < alTaskStringTable.Count - 1)
					stb.Append(",");
			}
			stb.Append("];");
		}

		/// <summary>
		/// Passes ig_task_config_info, qualified by the name of the generated task config struct,
		/// to __sys__setup__tasks.
		/// </summary>
		internal static string Get_Setup_Call_Body()
		{
			StringBuilder stbBody = new StringBuilder();
			stbBody.Append("{implicit on}");
			string stTaskConfigInfoStruct = APEnvironment.LMServiceProvider.TaskLMService.GeneratedTaskConfigStruct;
			stbBody.Append("__sys__setup__tasks(" + stTaskConfigInfoStruct + ".ig_task_config_info);");
			stbBody.Append("{implicit off}");

			return stbBody.ToString();
		}

		/// <summary>
		/// Uses the task's object guid, so messages from the text that follows are reported against
		/// that task.
		/// </summary>
		internal static string GetMessageGuidPragma(ITaskObject task)
		{
			return "{messageguid '" + task.MetaObject.ObjectGuid.ToString() + "'}\r\n";
		}
		internal static string GetMessageGuidPragma(Guid guid)
		{
			return "{messageguid '" + guid.ToString() + "'}\r\n";
		}
		
		/// <summary>
		/// Succeeds only when the first token is a duration, its value does not overflow, and no
		/// token of any kind follows it. When it returns false, uiDuration may already hold a
		/// value, so callers must not use it.
		/// </summary>
		private bool ScanDuration(string st, out uint uiDuration)
		{
			uiDuration = 0;

			IScanner scanner = LanguageModelContents.CreateScanner();
			scanner.Initialize(st);
			IToken tok;
			TokenType eType = scanner.GetNext(out tok);
			if(eType == TokenType.Duration)
			{
				bool bOverflow;
				scanner.GetDuration(tok, out uiDuration, out bOverflow);
				if(bOverflow)
					return false;

				//Guarantee nothing left (not even comment)
				IToken tokTmp;
				TokenType typeToken = scanner.GetNext(out tokTmp);
				if(typeToken != TokenType.None)
					return false;

				//Success!
				return true;
			}

			return false;
		}
	}
}
