namespace PELTELOR.ElreVia.TaskConfigObject
{
	using System.Collections.Generic;
	using System.Text;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.TaskConfig;
	
	public static class SysEventHelper
	{
		/// <summary>
		/// These names are used both where objects are declared and where the generated code calls
		/// them (for example this^.FB_EXIT in the Reset body), so changing one changes both sides
		/// consistently.
		/// </summary>
		public const string SYSEVENTHANDLER_FUNKTIONBLOCK_NAME = "__SystemEventHandlerFB";
		public const string SYSEVENTHANDLER_FBINIT_NAME = "FB_INIT";
		public const string SYSEVENTHANDLER_FBEXIT_NAME = "FB_EXIT";
		public const string SYSEVENTHANDLER_EVENTCALLBACK_NAME = "EventCallback";
		public const string SYSEVENTHANDLER_RESETPROPERTYGET_NAME = "__getReset";
		
		public const string SYSEVENTS_GVL_NAME = "__SystemEventGVL";
		public const string SYSEVENTS_HANDLERINSTANCE_NAME = "__SystemEventHandlerInst";
		
		public const string CMPEVENTMGR_NAMESPACE = "CmpEventMgr";
		public const string ERROR_OK = "0";
		
		public static string AttrHide
		{get{return "{attribute 'hide'}\r\n";}}
		public static string ImplicitOn
		{get{return "{implicit on}\r\n";}}
		public static string AttrLinkAlways
		{get{return "{attribute 'linkalways'}\r\n";}}
		public static string AttrProperty
		{get{return "{attribute 'property'}\r\n";}}
		public static string AttrGet
		{get{return "{attribute 'get'}\r\n";}}
		public static string AttrMonitoringByCall
		{get{return "{attribute 'monitoring' := 'call'}\r\n";}}

		public static string SignatureFlagTopLevel {
			get {
				// The doubled braces in the format string escape to literal braces, so the result
				// reads {attribute '<flag>' := '1073741824'} followed by CRLF, with the flag name
				// taken from CompileAttributes.
				return string.Format("{{attribute '{0}' := '{1}'}}\r\n", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824L);
			}
		}
		
		/// <summary>
		/// When bError is true, the declaration drops the " Implements ICmpEventCallback" clause
		/// and ends the header with a bare line break; the variable section is the same in both
		/// cases.
		/// </summary>
		public static string CreateSystemEventHandlerInterface(TaskConfigObject tco, bool bError)
		{
			List<ISysEvent> events = tco.SystemEventList;
			string res = "\r\n";
			res += ImplicitOn;
			res += AttrLinkAlways;
			res += SignatureFlagTopLevel;
			res += LanguageModelContents.GetMessageGuidPragma(tco.MetaObject.ObjectGuid);
			string sInterface = " Implements ICmpEventCallback\r\n";
			if(bError)
			{
				sInterface = "\r\n";
			}
			res += "FUNCTION_BLOCK " + SYSEVENTHANDLER_FUNKTIONBLOCK_NAME + sInterface;
			res += "VAR\r\n";
			// __bReset is the backing flag the Reset getter tests, while Reset is declared with
			// the property, get and monitoring-by-call attributes.
			res += "\t__bReset: BOOL;\r\n";
			res += "\t" + AttrMonitoringByCall;
			res += "\t" + AttrProperty;
			res += "\t" + AttrGet;
			res += "\tReset: BOOL;\r\n";
			for (int i = 0; i < events.Count; i++)
			{
				ISysEvent sysevent = events[i];
				if (sysevent.Active)
				{
					res += SysEvent.GetSysEventPositionPragma(sysevent.Position);
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0))
					{
						res += "\t" + sysevent.GetEventHandleVariable() + ": __XWORD;\r\n";
						res += "\t" + sysevent.GetEventInterfaceVariable() + ": __XWORD;\r\n";
					}
					else
					{
						res += "\t" + sysevent.GetEventHandleVariable() + ": UDINT;\r\n";
						res += "\t" + sysevent.GetEventInterfaceVariable() + ": UDINT;\r\n";
					}
					
					res += "\t" + sysevent.GetEventResultVariable() + ": DWORD;\r\n";
					res += "\t" + sysevent.GetCallCounterVariable() + ": DWORD;\r\n";
				}
			}
			res += "END_VAR\r\n";
			
			return res;
		}
		public static string CreateSystemEventFBInitInterface(TaskConfigObject tco)
		{
			string res = "\r\n" + AttrHide;
			res += ImplicitOn;
			res += SignatureFlagTopLevel;
			res += LanguageModelContents.GetMessageGuidPragma(tco.MetaObject.ObjectGuid);
			res += "METHOD " + SYSEVENTHANDLER_FBINIT_NAME + ": BOOL\r\n";
			res += "VAR_INPUT\r\n";
			res += "\tbInitRetains: BOOL;\r\n";
			res += "\tbInCopyCode: BOOL;\r\n";
			res += "END_VAR\r\n";
			
			return res;
		}
		/// <summary>
		/// For each active event, the body stores the handle returned by EventOpen, which writes
		/// its status into the result variable. The callback is registered only when that status is
		/// 0; on any other value, the interface variable keeps its previous content.
		/// </summary>
		public static string CreateSystemEventFBInitBody(TaskConfigObject tco)
		{
			List<ISysEvent> events = tco.SystemEventList;
			string res = "\r\n";
			res += AttrHide;
			res += ImplicitOn;
			res += SignatureFlagTopLevel;
			res += LanguageModelContents.GetMessageGuidPragma(tco.MetaObject.ObjectGuid);
			for (int i = 0; i < events.Count; i++)
			{
				ISysEvent sysevent = events[i];
				if (sysevent.Active)
				{
					
					res += SysEvent.GetSysEventPositionPragma(sysevent.Position);
					string sResultVar = sysevent.GetEventResultVariable();
					string sHandleVar = sysevent.GetEventHandleVariable();
					string sInterfaceVar = sysevent.GetEventInterfaceVariable();
					
					res += sHandleVar + " := " + SysEventOpenCall(sysevent, sResultVar);
					res += "IF " + sResultVar + " = 0 THEN\r\n";
					// Passing this^ registers the handler instance itself as the callback object,
					// which is why the declaration normally implements ICmpEventCallback.
					res += "\t" + sInterfaceVar + " := " + SysEventRegisterCallbackCall(sHandleVar, "this^", sResultVar);
					res += "END_IF\r\n";
				}
			}
			
			return res;
		}
		public static string CreateSystemEventFBExitInterface(TaskConfigObject tco)
		{
			string res = "\r\n" + AttrHide;
			res += ImplicitOn;
			res += SignatureFlagTopLevel;
			res += LanguageModelContents.GetMessageGuidPragma(tco.MetaObject.ObjectGuid);
			res += "METHOD " + SYSEVENTHANDLER_FBEXIT_NAME + ": BOOL\r\n";
			res += "VAR_INPUT\r\n";
			res += "\tbInCopyCode: BOOL;\r\n";
			res += "END_VAR\r\n";
			
			return res;
		}
		public static string CreateSystemEventFBExitBody(TaskConfigObject tco)
		{
			List<ISysEvent> events = tco.SystemEventList;
			string res = "\r\n";
			res += AttrHide;
			res += ImplicitOn;
			res += SignatureFlagTopLevel;
			res += LanguageModelContents.GetMessageGuidPragma(tco.MetaObject.ObjectGuid);
			for (int i = 0; i < events.Count; i++)
			{
				ISysEvent sysevent = events[i];
				if (sysevent.Active)
				{
					res += SysEvent.GetSysEventPositionPragma(sysevent.Position);
					
					string sResultVar = sysevent.GetEventResultVariable();
					string sHandleVar = sysevent.GetEventHandleVariable();
					string sInterfaceVar = sysevent.GetEventInterfaceVariable();
					string sCallCounterVar = sysevent.GetCallCounterVariable();
					
					// The callback is unregistered before the handle is closed, because
					// unregistering still takes the open handle. All four variables are then
					// zeroed, so a later FB_INIT triggered by Reset starts from cleared state.
					res += SysEventUnregisterCallbackCall(sHandleVar, sInterfaceVar);
					res += SysEventClose2Call(sHandleVar);
					res += sHandleVar + " := 0;\r\n";
					res += sInterfaceVar + " := 0;\r\n";
					res += sResultVar + " := 0;\r\n";
					res += sCallCounterVar + " := 0;\r\n";
				}
			}
			return res;
		}

		public static string CreateSystemEventEventCallbackInterface(TaskConfigObject tco)
		{
			List<ISysEvent> events = tco.SystemEventList;
			string res = "\r\n";
			res += ImplicitOn;
			res += SignatureFlagTopLevel;
			res += LanguageModelContents.GetMessageGuidPragma(tco.MetaObject.ObjectGuid);
			res += "METHOD " + SYSEVENTHANDLER_EVENTCALLBACK_NAME + ": UDINT\r\n";
			res += "VAR_INPUT\r\n";
			res += "\tpEventParam: POINTER to EventParam;\r\n";
			res += "END_VAR\r\n";
			res += "VAR\r\n";
			for (int i = 0; i < events.Count; i++)
			{
				ISysEvent sysevent = events[i];
				if (sysevent.Active)
				{
					res += "\t" + SysEvent.GetSysEventPositionPragma(sysevent.Position);
					// Each active event gets its own local pointer, typed to its ParameterStruct
					// and named from the event and its position, so events at different positions
					// do not collide.
					res += "\t" + SysEvent.GetSysEventParamPointerName(sysevent, sysevent.Position) + ": POINTER TO " + sysevent.ParameterStruct + ";\r\n";
				}
			}
			res += "END_VAR\r\n";
			
			return res;
		}

		public static string CreateSystemEventEventCallbackBody(TaskConfigObject tco)
		{
			List<ISysEvent> events = tco.SystemEventList;
			StringBuilder res = new StringBuilder();
			res.Append("\r\n");
			res.Append(AttrHide);
			res.Append(ImplicitOn);
			res.Append(SignatureFlagTopLevel);
			res.Append(LanguageModelContents.GetMessageGuidPragma(tco.MetaObject.ObjectGuid));
			// Active events are nested by component id, then by event id. Two events that share
			// both ids land in one list and become successive checks inside the same IF block.
			Dictionary<string, Dictionary<string, List<ISysEvent>>> componentEvents = new Dictionary<string, Dictionary<string, List<ISysEvent>>>();
			
			// order events by component id
			foreach (ISysEvent sysEvent in events)
			{
				if (sysEvent.Active)
				{
					if (!componentEvents.ContainsKey(sysEvent.ComponentId))
					{
						componentEvents.Add(sysEvent.ComponentId, new Dictionary<string, List<ISysEvent>>());
					}
					Dictionary<string, List<ISysEvent>> eventIds = componentEvents[sysEvent.ComponentId];
					if (!eventIds.ContainsKey(sysEvent.EventId))
					{
						eventIds.Add(sysEvent.EventId, new List<ISysEvent>());
					}
					eventIds[sysEvent.EventId].Add(sysEvent);
				}
			}
			
			string operatorV3_5_8 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) ? ">=" : "=";
			foreach (string componentId in componentEvents.Keys)
			{
				res.Append("IF pEventParam^.CmpIdProvider = " + componentId + " THEN\r\n");
				Dictionary<string, List<ISysEvent>> eventIds = componentEvents[componentId];
				foreach (string eventId in eventIds.Keys)
				{
					res.Append("\tIF pEventParam^.EventId = " + eventId + " THEN\r\n");
					foreach (ISysEvent sysevent in eventIds[eventId])
					{
						// On a match, the branch stores the parameter pointer, calls
						// FunctionToCallName with the dereferenced struct, increments the call
						// counter and returns, so the first matching entry in the list wins.
						res.Append("\t\tIF pEventParam^.usParamId = " + sysevent.ParameterId + " AND pEventParam^.usVersion " + operatorV3_5_8 + " " + sysevent.ParameterVersion + " THEN\r\n");
						res.Append("\t\t\t" + SysEvent.GetSysEventParamPointerName(sysevent, sysevent.Position) + " := pEventParam^.pParameter;\r\n");
						res.Append("\t\t\t" + SysEvent.GetSysEventPositionPragmaWithoutNewline(sysevent.Position) + sysevent.FunctionToCallName + "(" + SysEvent.GetSysEventParamPointerName(sysevent, sysevent.Position) + "^);\r\n");
						string callCounterVariable = sysevent.GetCallCounterVariable();
						res.Append("\t\t\t" + callCounterVariable + " := " + callCounterVariable + " + 1;\r\n");
						res.Append("\t\t\tRETURN;\r\n");
						res.Append("\t\tEND_IF\r\n\r\n");
					}
					res.Append("\t\tRETURN;\r\n");
					res.Append("\tEND_IF\r\n\r\n");
				}
				res.Append("RETURN;\r\n");
				res.Append("END_IF\r\n\r\n");
			}
			
			return res.ToString();
		}
		
		/// <summary>
		/// The getter is emitted as a method named __getReset that carries the property and
		/// monitoring attributes and declares a local Reset.
		/// </summary>
		public static string CreateSystemEventResetPropertyGetInterface(TaskConfigObject tco)
		{
			string res = "\r\n" + AttrHide;
			res += ImplicitOn;
			res += SignatureFlagTopLevel;
			res += AttrProperty;
			res += AttrMonitoringByCall;
			res += LanguageModelContents.GetMessageGuidPragma(tco.MetaObject.ObjectGuid);
			res += "METHOD " + SYSEVENTHANDLER_RESETPROPERTYGET_NAME + ": BOOL\r\n";
			res += "VAR\r\n";
			res += "\tReset: BOOL;\r\n";
			res += "END_VAR\r\n";
			
			return res;
		}
		
		public static string CreateSystemEventResetPropertyGetBody(TaskConfigObject tco)
		{
			string res = "\r\n" + AttrHide;
			res += ImplicitOn;
			res += SignatureFlagTopLevel;
			res += LanguageModelContents.GetMessageGuidPragma(tco.MetaObject.ObjectGuid);
			// FB_EXIT runs before FB_INIT so that existing handles are unregistered and closed
			// before the events are reopened; clearing __bReset afterwards makes the
			// re-initialisation happen once per request.
			res += SYSEVENTHANDLER_RESETPROPERTYGET_NAME + " := Reset;\r\n";
			res += "IF __bReset THEN\r\n";
			res += "\tthis^." + SYSEVENTHANDLER_FBEXIT_NAME + "(FALSE);\r\n";
			res += "\tthis^." + SYSEVENTHANDLER_FBINIT_NAME + "(FALSE, FALSE);\r\n";
			res += "\t__bReset := FALSE;\r\n";
			res += "END_IF\r\n";
			
			return res;
		}
		
		public static string CreateSystemEventHandlerGVL(TaskConfigObject tco)
		{
			string res = "\r\n" + AttrHide;
			res += ImplicitOn;
			res += AttrLinkAlways;
			res += LanguageModelContents.GetMessageGuidPragma(tco.MetaObject.ObjectGuid);
			res += "VAR_GLOBAL\r\n";
			res += "\t" + SYSEVENTS_HANDLERINSTANCE_NAME + ": " + SYSEVENTHANDLER_FUNKTIONBLOCK_NAME + ";\r\n";
			res += "END_VAR\r\n";
			return res;
		}
		public static string SysEventOpenCall(PELTELOR.ElreVia.TaskConfig.ISysEvent sysevent, string stResultVariable)
		{
			// The event and component ids are inserted verbatim as call arguments, and the result
			// variable is passed so EventOpen can write its status into it.
			return CMPEVENTMGR_NAMESPACE + ".EventOpen(" + sysevent.EventId.ToString() + ", " + sysevent.ComponentId.ToString() + ", " + stResultVariable + ");\r\n";
		}
		public static string SysEventRegisterCallbackCall(string stHandleVar, string stInterface, string stResultVariable)
		{
			return CMPEVENTMGR_NAMESPACE + ".EventRegisterCallback(" + stHandleVar + ", " + stInterface + ", " + stResultVariable + ");\r\n";
		}
		/// <summary>
		/// Unlike EventRegisterCallback, the generated unregister and close calls pass no result
		/// variable, so their outcome is not stored by the generated FB_EXIT code.
		/// </summary>
		public static string SysEventUnregisterCallbackCall(string stHandleVar, string stInterface)
		{
			return CMPEVENTMGR_NAMESPACE + ".EventUnregisterCallback(" + stHandleVar + ", " + stInterface + ");\r\n";
		}
		public static string SysEventClose2Call(string stHandleVar)
		{
			return CMPEVENTMGR_NAMESPACE + ".EventClose2(" + stHandleVar + ");\r\n";
		}
	}
}
