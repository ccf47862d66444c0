/*
 * Builds the XML language-model text for a task configuration object and returns it as a string.
 * GetLanguageModel opens one shared XmlTextWriter and, in a fixed order, writes the task list, one
 * POU per task with an optional event function, implicit data types, a global variable interface
 * and setup POUs, then lets the system-events and profiler helpers append their own elements. If
 * the task configuration check fails, it writes a single error POU instead. Device-dependent
 * choices such as byte support, cycle control, simplified cycle and simulation come from the first
 * device object found above this object in the parent chain, and from that device's target
 * settings. The DEBUG define keeps the Debug.Assert calls in this file active.
 */
#define DEBUG

using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskConfigObject
{
	class LanguageModelProvider
	{
		readonly TaskConfigObject _tco;
        readonly LanguageModelContents _languageModelContents;
		/// <summary>
		/// Holds the object guid while GetLanguageModel is generating and Guid.Empty otherwise; a
		/// call that arrives for the same object before generation ends gets an empty string.
		/// </summary>
		private Guid _currentGuid = Guid.Empty;
        /// <summary>
        /// Receives this provider in its constructor and writes its elements into the same writer
        /// near the end of the full model.
        /// </summary>
        readonly SystemEventsLanguageModelProvider _systemEventsLanguageModelProvider;
        readonly ProfilerConfigObject _profilerObject;

		/// <summary>
		/// Slot value shared by every task POU and the error POU; the setup call POU uses it as its
		/// download_slot instead.
		/// </summary>
		private const int TASKCONFIG_SLOT = 30000;

        internal LanguageModelProvider(TaskConfigObject tco, LanguageModelContents languageModelContents)
		{
			_tco = tco;
		    _languageModelContents = languageModelContents;
            _profilerObject = new ProfilerConfigObject(tco);
            _systemEventsLanguageModelProvider = new SystemEventsLanguageModelProvider(tco, this);
        }
        
		internal string GetLanguageModel()
		{
            // The project is looked up from the meta object's project handle, so library projects
            // are recognised before any other work is done.
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_tco.MetaObject.ProjectHandle);
            Debug.Assert(project != null);
		    // Library projects get null (no model at all), which differs from the empty string
		    // returned on a repeated call for the same object.
		    if(project.Library)
                return null;

		    if (_tco.MetaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");

            // No model is produced while the kind-of-task type id is empty, because every
            // generated task info struct refers to that type.
            if( _tco.KIND_OF_TASK_ENUM_GUID == Guid.Empty)
               return null;

            Debug.Assert(_tco.MetaObject.ParentObjectGuid != Guid.Empty);
            Core.Objects.IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(_tco.MetaObject.ProjectHandle, _tco.MetaObject.ParentObjectGuid);
            Debug.Assert(parent != null);
            Debug.Assert(parent.Object is IApplicationObject);

		    // The simplified-cycle setting is read before the repeat guard, so every call walks
		    // the parent chain at least once.
		    bool bSimple = Simplified();

            // prevent double creation
            if (_currentGuid == _tco.MetaObject.ObjectGuid)
                return string.Empty;

            _currentGuid = _tco.MetaObject.ObjectGuid;

            Guid guidParent = parent.ObjectGuid;
			// Runs before either branch because both the error POU and the removal of an earlier
			// error model are keyed by _tco.ErrorGuid.
			_tco.CreateErrorGuidIfNotSerialized();
			var sw = new StringWriter();
			var xmlwriter = new XmlTextWriter(sw);
            
			// Root element that wraps everything below; it is closed only after the chosen branch
			// finishes, so the error model also sits inside it.
			xmlwriter.WriteStartElement("language-model");
			xmlwriter.WriteAttributeString("application-id" , guidParent.ToString());
            bool bByteSupport = HasByteSupport();
										 
           	string stErrors;
			// A failed check yields a model holding only the error POU, with the error text as its
			// body; a passing check generates the full model.
			if(!_tco.CheckTaskConfig(out stErrors))
				AddErrorLanguageModel(bSimple, xmlwriter, stErrors);
			else
			{
				// Drops any error model left by an earlier failed check, so the error POU and the
				// real task POUs do not coexist.
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_tco.MetaObject.ProjectHandle, _tco.ErrorGuid);

            	// The task-list element is written first, and the returned array holds exactly the
            	// tasks listed in it, so each listed task gets a matching POU here.
            	foreach(ITaskObject task in AddTaskListLanguageModel(xmlwriter))
            	{
            	    xmlwriter.WriteStartElement("pou");
    	            xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
            	    xmlwriter.WriteAttributeString("id", task.MetaObject.ObjectGuid.ToString());

					string POUName = LanguageModelContents.GetTaskPOUName(task.Name);
            	    xmlwriter.WriteAttributeString("name", POUName);

            	    xmlwriter.WriteAttributeString("slot", TASKCONFIG_SLOT.ToString());

                    xmlwriter.WriteAttributeString("task-id", task.MetaObject.ObjectGuid.ToString());
					// HasCycleControl is evaluated anew for the interface and again for the body,
					// each time walking the parent chain to the device.
					xmlwriter.WriteElementString("interface", LanguageModelContents.CreateTaskPOUInterface(task.Name, HasCycleControl(), bSimple));

                    xmlwriter.WriteElementString("body", _languageModelContents.CreateTaskPOUBody(task, HasCycleControl()));

            	    xmlwriter.WriteEndElement();

					// An extra POU is written only for tasks that need an event function; it has
					// its own id, task.EventPOUGuid, and carries no slot or task-id.
					if(LanguageModelContents.NeedsEventFunction(task))
					{
						xmlwriter.WriteStartElement("pou");
						xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
						xmlwriter.WriteAttributeString("id", task.EventPOUGuid.ToString());
						xmlwriter.WriteAttributeString("name", LanguageModelContents.EventFunctionName(task));
						xmlwriter.WriteElementString("interface", LanguageModelContents.CreateEventFunctionInterface(task));
						xmlwriter.WriteElementString("body", LanguageModelContents.CreateEventFunctionBody(task));
						xmlwriter.WriteEndElement();
					}
            	}

                // Defines _Implicit_KindOfTask, which the KindOf field of the task info struct
                // uses.
                AddImplicitKindOfTaskLanguageModel(xmlwriter);

				xmlwriter.WriteStartElement("data-type");
    			xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
				// The jitter struct is referenced by the pJitterDistribution pointer in every task
				// info struct variant.
				xmlwriter.WriteAttributeString("id", _tco.JITTER_DISTRIBUTION_STRUCT_GUID.ToString());
				xmlwriter.WriteAttributeString("name", "_Implicit_Jitter_Distribution");

                xmlwriter.WriteElementString("interface",
@"{attribute 'hide'}
			TYPE _Implicit_Jitter_Distribution:
			STRUCT
				wRangeMax: WORD;
				wCountJitterNeg: WORD;
				wCountJitterPos: WORD;
			END_STRUCT
			END_TYPE");

    			xmlwriter.WriteEndElement();

                AddImplicitTaskInfoStructLanguageModel(xmlwriter, bByteSupport);

                // Writes the task group struct only under certain settings; every task info layout
                // that points to it (version 4 and above) is chosen only when one of those
                // settings is on.
                AddImplicitTaskGroupInfoLanguageModel(xmlwriter);

				xmlwriter.WriteStartElement("data-type");
    			xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
				xmlwriter.WriteAttributeString("id", _tco.TASK_CONFIG_INFO_STRUCT_GUID.ToString());
				xmlwriter.WriteAttributeString("name", "_Implicit_Task_Config_Info");

				xmlwriter.WriteElementString("interface", LanguageModelContents.CreateTaskConfigInfoStruct(_tco, bByteSupport));

    			xmlwriter.WriteEndElement();

				xmlwriter.WriteStartElement("global-interface");
    			xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
				xmlwriter.WriteAttributeString("id", _tco.TASK_GLOBAL_VARS_GUID.ToString());
				// The global interface takes its name from the task language-model service rather
				// than a literal, and online change is inhibited for it.
				xmlwriter.WriteAttributeString("name",  APEnvironment.LMServiceProvider.TaskLMService.GeneratedTaskConfigStruct);
				xmlwriter.WriteAttributeString("inhibit-online-change", XmlConvert.ToString(true));
				// The generated variables depend on profiling support, simplified cycle, byte
				// support and simulation mode of the found device.
				xmlwriter.WriteElementString("interface", _languageModelContents.CreateTaskConfigVariables(_tco, _tco.ProfilingSupported(), bSimple, bByteSupport, SimulationMode));
    			xmlwriter.WriteEndElement();

				xmlwriter.WriteStartElement("pou");
				xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
				xmlwriter.WriteAttributeString("id", _tco.SETUP_CALL_POU_GUID.ToString());
				xmlwriter.WriteAttributeString("download_slot", (TASKCONFIG_SLOT).ToString());
				xmlwriter.WriteAttributeString("name", "__Setup__Call__POU");
				xmlwriter.WriteElementString("interface", @"{implicit on}
			PROGRAM __Setup__Call__POU
			VAR
			END_VAR
			{implicit off}");
				xmlwriter.WriteElementString("body", LanguageModelContents.Get_Setup_Call_Body());
    			xmlwriter.WriteEndElement();

				// Declared external with only an interface and no body; its single input is the
				// _Implicit_Task_Config_Info struct written above.
				xmlwriter.WriteStartElement("pou");
				xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
				xmlwriter.WriteAttributeString("id", _tco.SYS_SETUP_POU_GUID.ToString());
				xmlwriter.WriteAttributeString("external", XmlConvert.ToString(true));
				xmlwriter.WriteAttributeString("name", "__sys__setup__tasks");
				xmlwriter.WriteElementString("interface", @"
				{implicit on}
		        {attribute 'signature_flag' := '4294967296'}
				FUNCTION __sys__setup__tasks : BOOL
				VAR_INPUT
					in: _Implicit_Task_Config_Info;
				END_VAR
				{implicit off}
			");
    			xmlwriter.WriteEndElement();

                // Both helpers append inside the still-open root element, so they must run before
                // it is closed.
                _systemEventsLanguageModelProvider.AddLanguageModel(xmlwriter);

                _profilerObject.GenerateCode(xmlwriter);
		    }

            // Closes the root element on both branches; the string is complete only after the
            // writer is flushed and closed.
            xmlwriter.WriteEndElement();

			xmlwriter.Flush();
			xmlwriter.Close();
            // Clearing the guard lets the next call for this object generate the model again.
            _currentGuid = Guid.Empty;
			return sw.ToString();
		}

        void AddImplicitTaskGroupInfoLanguageModel(XmlTextWriter xmlwriter)
        {
            // The task group struct is only emitted when a task info layout can point to it, which
            // happens with task groups, with the parent sync task type or with configurable stack size.
            if( _tco.UseTaskGroups
                || _tco.SupportNewParentSyncTaskType
                || _tco.SupportsConfigurableStackSize )
            {
                xmlwriter.WriteStartElement("data-type");
                xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
                // The id is a version 5 name-based guid built from the type guid, this object's
                // guid and a fixed name, so the same object always gets the same id without
                // storing it.
                Guid guid1 = GuidHelper.CreateNameBasedGuid(AddTaskConfigListener.TYPEGUID, _tco.MetaObject.ObjectGuid, "TASKGROUP_STRUCT_GUID", GuidHelper.UUIDVersion.Version5);
                xmlwriter.WriteAttributeString("id", guid1.ToString() );
                xmlwriter.WriteAttributeString("name", "_Implicit_TaskGroup_Info");
                xmlwriter.WriteElementString("interface",
@"{attribute 'hide'}
			TYPE _Implicit_TaskGroup_Info:
			STRUCT 
                 dwVersion: DWORD;
                 pszGroupName: POINTER TO STRING;
                 dwTaskGroupOptions: DWORD;
                 diMaxCores: DINT;
                 parrdwCoreBits: POINTER TO DWORD;
			END_STRUCT
			END_TYPE");
                xmlwriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the _Implicit_KindOfTask enumeration; the parent-sync member is appended last
        /// only when that task type is supported, so the first four members keep their positions in
        /// both variants.
        /// </summary>
        private void AddImplicitKindOfTaskLanguageModel(XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("data-type");
            xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
            xmlwriter.WriteAttributeString("id", _tco.KIND_OF_TASK_ENUM_GUID.ToString());
            xmlwriter.WriteAttributeString("name", "_Implicit_KindOfTask");

		    if(_tco.SupportNewParentSyncTaskType)
            xmlwriter.WriteElementString("interface",
		        @"{attribute 'hide'}
			TYPE _Implicit_KindOfTask: 
				(_implicit_cyclic, _implicit_event, _implicit_external, _implicit_freewheeling, _implicit_parentsync);
			END_TYPE
			");
            else
                xmlwriter.WriteElementString("interface",
@"{attribute 'hide'}
			TYPE _Implicit_KindOfTask: 
				(_implicit_cyclic, _implicit_event, _implicit_external, _implicit_freewheeling);
			END_TYPE
			");

            xmlwriter.WriteEndElement();
        }

		/// <summary>
		/// Used when the task configuration check fails: it removes the language model of every
		/// task, including tasks excluded from build, then writes one POU under ErrorGuid whose
		/// body is the error text.
		/// </summary>
		private void AddErrorLanguageModel(bool bSimple, XmlTextWriter xmlwriter, string stErrors)
		{
			foreach(ITaskObject taskChild in _tco.Tasks)
			{
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_tco.MetaObject.ProjectHandle, taskChild.MetaObject.ObjectGuid);
			}

            xmlwriter.WriteStartElement("pou");
			xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
			xmlwriter.WriteAttributeString("id", _tco.ErrorGuid.ToString());
			// POUName is derived from the configuration object's own name; the name attribute
			// wraps it once more via GetTaskPOUName.
			string POUName = TaskConfigObject.GetErrorPOUName(_tco.MetaObject.Name);
			xmlwriter.WriteAttributeString("name", LanguageModelContents.GetTaskPOUName(POUName));
			xmlwriter.WriteAttributeString("slot", TASKCONFIG_SLOT.ToString());

			xmlwriter.WriteAttributeString("task-id", _tco.ErrorGuid.ToString());

            if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
            {
			    xmlwriter.WriteElementString("interface", "{attribute 'force_precompile_checks'} {implicit on}" + "FUNCTION CallTask__TaskConfiguration__ERROR: BOOL" + "{implicit off}");
            }
			else if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
			{
			    xmlwriter.WriteElementString("interface", "{implicit on}" + "FUNCTION CallTask__TaskConfiguration__ERROR: BOOL" + "{implicit off}");
			}
			else
			{
				xmlwriter.WriteElementString("interface", LanguageModelContents.CreateTaskPOUInterface(POUName, HasCycleControl(), bSimple));
			}
			
			xmlwriter.WriteElementString("body", stErrors);

			xmlwriter.WriteEndElement();
		}

		/// <summary>
		/// Writes a task element for each task not excluded from build and returns the same array,
		/// so the caller's POU loop and this list always match.
		/// </summary>
		private ITaskObject[] AddTaskListLanguageModel(XmlTextWriter xmlwriter)
		{
            xmlwriter.WriteStartElement("task-list");
            xmlwriter.WriteAttributeString("id", _tco.MetaObject.ObjectGuid.ToString());
			xmlwriter.WriteAttributeString("name", LanguageModelContents.GetTaskPOUName(_tco.MetaObject.Name));

            ITaskObject[] tasks = _tco.TasksNotExcludedFromBuild;

		    foreach(ITaskObject task in tasks)
            {
                xmlwriter.WriteStartElement("task");
                xmlwriter.WriteAttributeString("id", task.MetaObject.ObjectGuid.ToString());
                xmlwriter.WriteAttributeString("name", task.Name);
				//#12774 write parent sync task type only, if task type parent sync is set
				if(task.KindOf == KindOfTask.ParentSynchron && task is ITaskObject4)
		            xmlwriter.WriteAttributeString("parent-synch-task", (task as ITaskObject4).ParentSynchronTask);
                xmlwriter.WriteEndElement();
            }
            xmlwriter.WriteEndElement();

		    return tasks;
		}
       
		private void AddImplicitTaskInfoStructLanguageModel(XmlTextWriter xmlwriter, bool bByteSupport)
		{
			xmlwriter.WriteStartElement("data-type");
			xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
			xmlwriter.WriteAttributeString("id", _tco.TASK_STRUCT_GUID.ToString());
			xmlwriter.WriteAttributeString("name", "_Implicit_Task_Info");

			xmlwriter.WriteElementString("interface", GetImplicitTaskInfoStructureDeclaration(bByteSupport));
			xmlwriter.WriteEndElement();
		}

        string GetImplicitTaskInfoStructureDeclaration(bool bByteSupport)
        {
            if (bByteSupport == false)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
                {
                    return
                    @"{attribute 'hide'}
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
                }
                return
    			@"{attribute 'hide'}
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
            }
            else
            {
                //enhanced task info struct version
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 21, 0))
                {
                    // Checks run from the largest layout down, so the first supported feature
                    // wins; stack size support gives version 6 even if task groups or parent sync
                    // are also on.
                    if(_tco.SupportsConfigurableStackSize)
                        return GetImplicitTaskInfoStructureDeclaration(6);
                    if (_tco.SupportNewParentSyncTaskType)
                        return GetImplicitTaskInfoStructureDeclaration(5);
                    if (_tco.UseTaskGroups)
                        return GetImplicitTaskInfoStructureDeclaration(4);
                    return GetImplicitTaskInfoStructureDeclaration(2);//Version for 3.5.21.0
                }
                else if(_tco.SupportNewParentSyncTaskType)
                {
                    return GetImplicitTaskInfoStructureDeclaration(5);
                }
                return GetImplicitTaskInfoStructureDeclarationLegacy();
            }
        }

        /// <summary>
        /// Builds a byte-support task info struct for version 2 or higher; each version adds its
        /// fields on top of all lower ones, after dwIECCycleCount. Version 2 adds nothing, version
        /// 3 adds the two core fields, and version 5 adds the core fields, pTaskGroup and
        /// pszParentTaskName. Versions above 6 add nothing more.
        /// </summary>
        private static string GetImplicitTaskInfoStructureDeclaration(int iWhichVersion)
        {
            Debug.Assert(2 <= iWhichVersion);
            StringBuilder sb = new StringBuilder();
            if (3 <= iWhichVersion)
            {
                sb.Append(
@"                nCoreConfigured: INT;
                nCoreCurrent: INT;
");
            }
            if (4 <= iWhichVersion)
            {
                sb.Append(
@"                pTaskGroup: POINTER TO _Implicit_TaskGroup_Info;                
");
            }
            if (5 <= iWhichVersion)
            {
                sb.Append(
                    @"				pszParentTaskName : POINTER TO STRING;            
");
            }
            if (6 <= iWhichVersion)
            {
                //#22275 implicit struct enhacement for stack size
                sb.Append(
@"				dwStackSize : DWORD;
");
            }
            return string.Format
            (
@"{{attribute 'hide'}}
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
			END_TYPE"
             , sb.ToString()
            );
        }

        private string GetImplicitTaskInfoStructureDeclarationLegacy()
        {
		    if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
            {
                if(_tco.UseTaskGroups)
                    return GetImplicitTaskInfoStructureDeclaration(4);//Version for 3.5.12.0
                return GetImplicitTaskInfoStructureDeclaration(2);//Version for 3.5.11.0
            }
		    if( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0 ) )
            {
                if(_tco.MultiCore)
                    return GetImplicitTaskInfoStructureDeclaration(3);
                return GetImplicitTaskInfoStructureDeclaration(2);
            }
		    if( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 9, 0 ) )
            {
                return GetImplicitTaskInfoStructureDeclaration(3);
            }
		    if( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) )
            {
                return GetImplicitTaskInfoStructureDeclaration(2);
            }
		    if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
            {
                return
                @"{attribute 'hide'}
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
            }
			else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
			{
                return
                @"{attribute 'hide'}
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
            }
            // Older compilers get the shortest layout, ending at bWithinSPSTimeSlicing.
            return
			@"{attribute 'hide'}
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
        }	

		/// <summary>
		/// Climbs the parent chain through meta object stubs, so types can be checked without
		/// loading each object. Only the nearest ancestor whose type is a device object is loaded.
		/// It returns null if there is no such ancestor or if that object cannot be read.
		/// </summary>
		internal IDeviceObject FindDeviceObject()
		{
			int handle = _tco.MetaObject.ProjectHandle;
			Guid parentGuid = _tco.MetaObject.ParentObjectGuid;
			while (parentGuid != Guid.Empty)
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, parentGuid);
				if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
				{
					IMetaObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(handle, parentGuid);
					if (deviceObject == null)
						return null;

					return deviceObject.Object as IDeviceObject;
				}
				// Moving to the stub's parent ends the loop once the root is reached, where the
				// parent guid is empty.
				parentGuid = stub.ParentObjectGuid;
			}
			return null;
		}

        /// <summary>
        /// With no device above this object, cycle control counts as off; otherwise the
        /// CycleControlInIec target setting of the device identification decides.
        /// </summary>
        bool HasCycleControl()
        {
			IDeviceObject deviceObject = FindDeviceObject();

			if (deviceObject == null)
				return false;

        	var deviceIdentification = deviceObject.DeviceIdentification;

        	ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
        	return LocalTargetSettings.CycleControlInIec.GetBoolValue(settings);
        }

		bool HasByteSupport()
		{
			IDeviceObject deviceObject = FindDeviceObject();

			if (deviceObject == null)
				return false;

			var deviceIdentification = deviceObject.DeviceIdentification;
            // A device that implements IDeviceObject5 is looked up by its identification without
            // simulation, so the byte support answer comes from that device's settings rather than
            // the simulation identification.
            if (deviceObject as IDeviceObject5 != null)
                deviceIdentification = (deviceObject as IDeviceObject5).DeviceIdentificationNoSimulation;

			ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
			return LocalTargetSettings.ByteSupport.GetBoolValue(settings);
		}

        /// <summary>
        /// Counts as false unless the found device implements IDeviceObject4, which exposes the
        /// simulation flag.
        /// </summary>
        bool SimulationMode
        {
            get
            {
                IDeviceObject4 deviceObject = FindDeviceObject() as IDeviceObject4;
                if( deviceObject == null )
                    return false;
                
                return deviceObject.SimulationMode;
            }
        }

        /// <summary>
        /// Reads the SimpleCycle target setting of the found device by its plain identification,
        /// and returns false when no device is found.
        /// </summary>
        bool Simplified()
        {
            IDeviceObject deviceObject = FindDeviceObject();
            if (deviceObject == null)
                return false;

            var deviceIdentification = deviceObject.DeviceIdentification;
            ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
            return LocalTargetSettings.SimpleCycle.GetBoolValue(settings);
        }
    }
}
