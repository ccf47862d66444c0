/*
 * Holds the Structured Text source and matching names and GUIDs for implicitly generated
 * task-configuration objects: a task-kind enum, a jitter-distribution struct, several layouts of
 * the per-task info struct, a task-group struct, a setup program and a setup function. Each name
 * constant repeats a type or POU name written inside the ST text, so the two must be changed
 * together. Where one type has several variants, they differ only by added or re-typed members,
 * and the caller picks one. There is no state and no required call order.
 */
namespace PELTELOR.ElreVia.TaskConfigObject
{
	using System;
	
	/// <summary>
	/// Only constants live here; the class has no instance members and no methods.
	/// </summary>
	static class LanguageModelConstants
	{
		#region task constants
		/// <summary>
		/// Must equal the TYPE name in both task-kind enum texts and the KindOf member type in
		/// every task struct.
		/// </summary>
		internal const string KIND_OF_TASK_ENUM_NAME = "_Implicit_KindOfTask";
		#endregion
	
		#region task jitter distribution constants
		/// <summary>
		/// Must equal the TYPE name in the jitter struct text, which the task structs reference
		/// through pJitterDistribution.
		/// </summary>
		internal const string JITTER_DISTRIBUTION_STRUCT_NAME = "_Implicit_Jitter_Distribution";
		/// <summary>
		/// Uses a double-underscore prefix, unlike the struct name; no ST text for this array is
		/// shown here.
		/// </summary>
		internal const string JITTER_DISTRIBUTIONS_ARRAY = "__Implicit_Jitter_Distribution_Array";
		#endregion
	
		#region task config structure constants
		/// <summary>
		/// Every task struct variant below declares this same TYPE name, so only one variant can
		/// exist under this name at a time.
		/// </summary>
		internal const string TASK_STRUCT_NAME = "_Implicit_Task_Info";
		internal const string TASKGROUP_STRUCT_NAME = "_Implicit_TaskGroup_Info";
		/// <summary>
		/// Names the input type of the sys setup function, but no ST declaration for it is held in
		/// this class.
		/// </summary>
		internal const string TASK_CONFIG_INFO_STRUCT_NAME = "_Implicit_Task_Config_Info";
		#endregion
		
		#region Call POU constants
		/// <summary>
		/// Must equal the PROGRAM name in the setup call POU interface text.
		/// </summary>
		internal const string SETUP_CALL_POU_NAME = "__Setup__Call__POU";
		#endregion
		
		#region sys setup tasks constants
		/// <summary>
		/// Must equal the FUNCTION name in the sys setup tasks interface text.
		/// </summary>
		internal const string SYS_SETUP_POU_NAME = "__sys__setup__tasks";
		#endregion
		
		#region string declarations
	
		internal const string STRING_TABLE_NAME = "__task_string_table";
		#endregion
		
		#region ST syntax strings
		#region task constants
		/// <summary>
		/// Four task kinds, declared in this order; ST enum values take their ordinal from their
		/// position.
		/// </summary>
		internal const string KIND_OF_TASK_ENUM = @"{attribute 'hide'}
			TYPE _Implicit_KindOfTask: 
				(_implicit_cyclic, _implicit_event, _implicit_external, _implicit_freewheeling);
			END_TYPE
			";
		/// <summary>
		/// Adds _implicit_parentsync only at the end, so the first four values keep the same
		/// ordinals as in the four-value enum.
		/// </summary>
		internal const string KIND_OF_TASK_ENUM_V351300 = @"{attribute 'hide'}
			TYPE _Implicit_KindOfTask: 
				(_implicit_cyclic, _implicit_event, _implicit_external, _implicit_freewheeling, _implicit_parentsync);
			END_TYPE
			";
		#endregion
	
		#region jitter distribution
		/// <summary>
		/// Three WORD counters per distribution entry; task structs point to an array of these and
		/// give its length in wNumOfJitterDistributions.
		/// </summary>
		internal const string JITTER_DISTRIBUTION_STRUCT = @"{attribute 'hide'}
			TYPE _Implicit_Jitter_Distribution:
			STRUCT
				wRangeMax: WORD;
				wCountJitterNeg: WORD;
				wCountJitterPos: WORD;
			END_STRUCT
			END_TYPE";
		#endregion
	
		#region task structure
		/// <summary>
		/// Base layout: function pointers are DWORD, name strings are POINTER TO STRING, and the
		/// struct ends at bWithinSPSTimeSlicing.
		/// </summary>
		internal const string TASK_STRUCT = @"{attribute 'hide'}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO STRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: DWORD;				
				pszExternalEvent: POINTER TO STRING;
				dwTaskEntryFunctionPointer: DWORD;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
			END_STRUCT
			END_TYPE";
		/// <summary>
		/// Same as the base layout plus byDummy, wDummy and dwIECCycleCount appended at the end, so
		/// earlier members keep their order.
		/// </summary>
		internal const string TASK_STRUCT_V3310 = @"{attribute 'hide'}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO STRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: DWORD;				
				pszExternalEvent: POINTER TO STRING;
				dwTaskEntryFunctionPointer: DWORD;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
				byDummy: BYTE;
				wDummy: WORD;
				dwIECCycleCount: DWORD;
			END_STRUCT
			END_TYPE";
		/// <summary>
		/// Same as the previous variant except that the event and entry function pointers become
		/// POINTER TO BYTE, so their size follows the pointer size of the target rather than
		/// staying 32 bits.
		/// </summary>
		internal const string TASK_STRUCT_V3500 = @"{attribute 'hide'}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO STRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: POINTER TO BYTE;				
				pszExternalEvent: POINTER TO STRING;
				dwTaskEntryFunctionPointer: POINTER TO BYTE;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
				byDummy: BYTE;
				wDummy: WORD;
				dwIECCycleCount: DWORD;
			END_STRUCT
			END_TYPE";
		/// <summary>
		/// Written as a composite format string: through string.Format the doubled braces yield
		/// literal braces and {0} receives extra member declarations before END_STRUCT; wDummy is
		/// replaced by the two BOOLs bShouldBlock and bActive. Used raw, the braces would stay
		/// doubled.
		/// </summary>
		internal const string TASK_STRUCT_VERSION2 = @"{{attribute 'hide'}}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO STRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: POINTER TO BYTE;				
				pszExternalEvent: POINTER TO STRING;
				dwTaskEntryFunctionPointer: POINTER TO BYTE;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
				byDummy: BYTE;
				bShouldBlock: BOOL;
				bActive : BOOL;
				dwIECCycleCount: DWORD;
{0}
			END_STRUCT
			END_TYPE";
		#endregion
	
		/// <summary>
		/// Describes a task group: options, a core limit in diMaxCores and a pointer to DWORD core
		/// bitmasks.
		/// </summary>
		internal const string TASKGROUP_STRUCT = @"{attribute 'hide'}
			TYPE _Implicit_TaskGroup_Info:
			STRUCT 
                 dwVersion: DWORD;
                 pszGroupName: POINTER TO STRING;
                 dwTaskGroupOptions: DWORD;
                 diMaxCores: DINT;
                 parrdwCoreBits: POINTER TO DWORD;
			END_STRUCT
			END_TYPE";
	
		/// <summary>
		/// Uses POINTER TO WSTRING for the name and external event, keeps DWORD function pointers,
		/// and holds a WORD wByteDummy where the STRING variants have byDummy BYTE.
		/// </summary>
		internal const string TASK_STRUCT_WITHOUT_BYTE = @"{attribute 'hide'}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO WSTRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: DWORD;				
				pszExternalEvent: POINTER TO WSTRING;
				dwTaskEntryFunctionPointer: DWORD;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
				wByteDummy: WORD;
				wDummy: WORD;
				dwIECCycleCount: DWORD;
			END_STRUCT
			END_TYPE";
	
	
		/// <summary>
		/// WSTRING layout with no padding members: the two BOOLs bShouldBlock and bActive sit
		/// before dwIECCycleCount, as in the format-string variant.
		/// </summary>
		internal const string TASK_STRUCT_WITHOUT_BYTE_V3560 = @"{attribute 'hide'}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO WSTRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: DWORD;				
				pszExternalEvent: POINTER TO WSTRING;
				dwTaskEntryFunctionPointer: DWORD;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
				bShouldBlock: BOOL;
				bActive: BOOL;
				dwIECCycleCount: DWORD;
			END_STRUCT
			END_TYPE";
		#region setup call POU
		/// <summary>
		/// Declares an empty PROGRAM whose name must equal the setup call POU name constant.
		/// </summary>
		internal const string SETUP_CALL_POU_INTERFACE = @"{implicit on}
			PROGRAM __Setup__Call__POU
			VAR
			END_VAR
			{implicit off}";
		#endregion
	
		#region sys setup tasks
		/// <summary>
		/// Declares the setup function taking one input of the task config info type; the name
		/// there must match the task config info name constant.
		/// </summary>
		internal const string SYS_SETUP_TASKS_INTERFACE = @"
				{implicit on}
		        {attribute 'signature_flag' := '4294967296'}
				FUNCTION __sys__setup__tasks : BOOL
				VAR_INPUT
					in: _Implicit_Task_Config_Info;
				END_VAR
				{implicit off}
			";
		#endregion
			
		#endregion
	
		#region object guid
		#region task constants
		/// <summary>
		/// GUIDs below are fixed identifiers for the generated objects; changing a value would stop
		/// any lookup by that identifier from finding the existing object.
		/// </summary>
		internal static readonly Guid KIND_OF_TASK_ENUM_GUID_OLD = new Guid("{44402ccb-57d1-47cb-931f-8927a96cac4d}");
		#endregion
	
		#region task jitter distribution constants
		/// <summary>
		/// Identifies the jitter distribution struct object.
		/// </summary>
		internal static readonly Guid JITTER_DISTRIBUTION_STRUCT_GUID_OLD = new Guid("{8A3358F3-BA48-4f0b-8E1D-754EF6C8EA72}");
		#endregion
	
		#region task config structure constants
		/// <summary>
		/// Identifies the task info struct object, shared by all its layout variants since they use
		/// one type name.
		/// </summary>
		internal static readonly Guid TASK_STRUCT_GUID_OLD = new Guid("{a9e11049-5b9f-42c8-8ce2-9973f57491a4}");
		internal static readonly Guid TASK_CONFIG_INFO_STRUCT_GUID_OLD = new Guid("{e988072d-e1c7-4ea2-82d0-011afa577a73}");
		#endregion
	
		#region task global variables constants
		/// <summary>
		/// Covers global task variables, for which no ST text or name constant appears in this
		/// class.
		/// </summary>
		internal static readonly Guid TASK_GLOBAL_VARS_GUID_OLD = new Guid("{632ad61f-598f-42ee-a96e-aa44c1098212}");
		#endregion
	
		#region Call POU constants
		/// <summary>
		/// Identifies the setup call program object.
		/// </summary>
		internal static readonly Guid SETUP_CALL_POU_GUID_OLD = new Guid("{215d82eb-2d15-4524-9e78-bcd14e13859c}");
		#endregion
	
		#region sys setup tasks constants
		/// <summary>
		/// Identifies the sys setup tasks function object.
		/// </summary>
		internal static readonly Guid SYS_SETUP_POU_GUID_OLD = new Guid("{68ea796b-115a-4a5f-aa98-d555241d8511}");
		#endregion
	
		#endregion
	}
}
