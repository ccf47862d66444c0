using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Parser;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utils.Uuids;
using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    #region class ProfilerConfigObject
    /// <summary>
    /// class to configure the profiling mechanism in the task configuration
    /// 
    /// function IecTaskGetProfiling
    /// function blocak Profiler
    /// method Reset
    /// method StartTiming
    /// method StopTiming
    /// 
    /// global vars (instance data of the profiling mechanism)
    /// 
    /// init code -> measure the time of 1000 calls to calilbrate the profiling time
    /// cycle code -> reset all profiling data within the first call of each task cycle 
    /// </summary>
    internal class ProfilerConfigObject
    {
        /// <summary>the configure task configuration</summary>
        private TaskConfigObject _tco;

        /// <summary>
        /// Set only after the profiler parts have been generated, so the removal branch below runs
        /// once, the first time profiling goes inactive after having been active.
        /// </summary>
        bool _bLanguageModelAdded;
        private static readonly Guid ENABLE_PROFILING_GUID = new Guid("{14560DFC-A2E7-4398-B1B6-35C01F4F5E1C}");

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="tco">related task configuration object</param>
        public ProfilerConfigObject(TaskConfigObject tco)
        {
            _tco = tco;
        }

        #region GenerateCode

        /// <summary>
        /// generates the code in XML representation for the implicit part
        /// </summary>
        /// <param name="xmlwriter">target object string writer</param>
        /// <remarks>
        /// the following code is generated as additional module
        /// - external definition of the IecTaskGetProfiling function
        /// - Global instance data
        /// - Init_POU
        /// - Call_POU
        /// </remarks>
        public void GenerateCode(XmlWriter xmlwriter)
        {
            
            // if the profling is not supported on the target -> don't generat any code
            if (!_tco.ProfilingSupported())
            {
                return;
            }
            // if no tasks are configured -> don't generat any code
            if (_tco.Tasks == null || _tco.Tasks.Length == 0)
            {
                return;
            }
            Guid objGuid = _tco.MetaObject.ParentObjectGuid;
            int hProj = _tco.MetaObject.ProjectHandle;
            // The cast may give null if the returned profiler is not an IProfiler2;
            // such a profiler is treated as inactive.
            IProfiler2 profiler = APEnvironment.ProfilerMgr.GetProfiler(objGuid, hProj) as IProfiler2;
            // GetProfilingTask is checked first, so HasUnits is only asked of a profiler whose
            // current task belongs to this configuration.
            if (profiler != null && (GetProfilingTask(profiler) != null) 
                && profiler.HasUnits())
            {
                // Order matters for the generated module: the external function and the profiler
                // block type come before the globals that declare instances of __Profiler, and the
                // init and cycle code use those globals.
                AddExternalLinkedFunctions(xmlwriter);
                AddProfilerFB(xmlwriter);
                GenerateGlobalVars(xmlwriter, profiler);
                GenerateInitCode(xmlwriter);
                GenerateCycleCode(xmlwriter, profiler);
                _bLanguageModelAdded = true;
            }
            else if (_bLanguageModelAdded)
            {
                // Profiling is now off but earlier code was generated; every language model added
                // above is removed, so a stale profiler cannot stay in the build.
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(hProj, _tco.PROFILER_GLOBAL_VARS_GUID);
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(hProj, _tco.PROFILER_INIT_CODE_GUID);
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(hProj, _tco.PROFILER_CYCLE_CODE_GUID);
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(hProj, _tco.PROFILER_FB_GUID);
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(hProj, _tco.PROFILER_METHOD_RESET_GUID);
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(hProj, _tco.PROFILER_METHOD_STARTTIMING_GUID);
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(hProj, _tco.PROFILER_METHOD_STOPTIMING_GUID);
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(hProj, _tco.PROFILER_IECTASKGETPROFILING_GUID);
                _bLanguageModelAdded = false;
            }
        }

        #endregion

        #region private methods to generate the code part
        private void AddExternalLinkedFunctions(XmlWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("pou");
            xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
            xmlwriter.WriteAttributeString("id", _tco.PROFILER_IECTASKGETPROFILING_GUID.ToString());
            xmlwriter.WriteAttributeString("name", "IecTaskGetProfiling");
            // Declared external, so only the interface is emitted and no body is written.
            xmlwriter.WriteAttributeString("external", "true");
            string stInterface = @"{implicit on}
				FUNCTION IecTaskGetProfiling : BOOL
				VAR_INPUT
				END_VAR
				{implicit off}";
            xmlwriter.WriteElementString("interface", stInterface);
            xmlwriter.WriteEndElement();
        }

        public void AddProfilerFB(XmlWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("pou");
            xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
            xmlwriter.WriteAttributeString("id", _tco.PROFILER_FB_GUID.ToString());
            xmlwriter.WriteAttributeString("name", "__Profiler");
            xmlwriter.WriteElementString("interface", Implicit.PROFILER_FB_INTERFACE);
            // The block body is empty; all work is done in its three methods.
            xmlwriter.WriteElementString("body", ";");
            xmlwriter.WriteEndElement();
 
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
            xmlwriter.WriteAttributeString("id", _tco.PROFILER_METHOD_RESET_GUID.ToString());
            xmlwriter.WriteAttributeString("pou-id", _tco.PROFILER_FB_GUID.ToString());
            xmlwriter.WriteAttributeString("name", "__Reset");
            xmlwriter.WriteElementString("interface", Implicit.PROFILER_METHOD_RESET_INTERFACE);
            xmlwriter.WriteElementString("body", Implicit.PROFILER_METHOD_RESET_BODY);
            xmlwriter.WriteEndElement();

            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
            xmlwriter.WriteAttributeString("id", _tco.PROFILER_METHOD_STARTTIMING_GUID.ToString());
            xmlwriter.WriteAttributeString("pou-id", _tco.PROFILER_FB_GUID.ToString());
            xmlwriter.WriteAttributeString("name", "__StartTiming");
            xmlwriter.WriteElementString("interface", Implicit.PROFILER_METHOD_STARTTIMING_INTERFACE);
            xmlwriter.WriteElementString("body", Implicit.PROFILER_METHOD_STARTTIMING_BODY);
            xmlwriter.WriteEndElement();

            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
            xmlwriter.WriteAttributeString("id", _tco.PROFILER_METHOD_STOPTIMING_GUID.ToString());
            xmlwriter.WriteAttributeString("pou-id", _tco.PROFILER_FB_GUID.ToString());
            xmlwriter.WriteAttributeString("name", "__StopTiming");
            xmlwriter.WriteElementString("interface", Implicit.PROFILER_METHOD_STOPTIMING_INTERFACE);
            xmlwriter.WriteElementString("body", Implicit.PROFILER_METHOD_STOPTIMING_BODY);
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Unmarks all units first, because CallGVRecursive sets Mark on each visited node and
        /// would otherwise skip units marked by an earlier pass.
        /// </summary>
        public void GenerateGlobalVars(XmlWriter xmlwriter, IProfiler profiler)
        {
            // unmark all units
            profiler.UnmarkUnits();

            xmlwriter.WriteStartElement("global-interface");
            xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
            xmlwriter.WriteAttributeString("id", _tco.PROFILER_GLOBAL_VARS_GUID.ToString());
            xmlwriter.WriteAttributeString("name", "__Implicit_Profiler_Variables");
            StringBuilder stbDecl = new StringBuilder();
            stbDecl.Append(Implicit.GetMessageGuidPragma(_tco.MetaObject.ObjectGuid));
            stbDecl.Append("{implicit on}\r\n");
            stbDecl.Append("{attribute 'hide'}\r\n");
            stbDecl.Append("VAR_GLOBAL\r\n");

            // we use our recursive methods for two different purposes:
            // first to generate the variable declaration (CallGVRecursive)
            // second to generate the implicit cycle code (CallCCRecursive)
            // all functional blocks are globally instanciated
            // the active profiler is a member of that instance data
            // all coverage profilers are instanciated as global DWORD arrays
            // the count of array elements depends on the instance count (only required for root profiler)
            // the coverage array size depend on the code lines to be covered
            foreach (ITaskObject task in _tco.Tasks)
            {
                // the below variable may be null if the task profiling is inactive
                // and the task is running
                IProfilingInfoNode infonode = profiler.GetCallTree(task.Name);
                // A task with no call tree adds no declarations; the calibration variables below
                // are still always declared.
                if (infonode != null)
                {
                    CallGVRecursive(infonode, stbDecl);
                }
            }
            // the declaration for the profiler calibration structure
            stbDecl.Append(@"__PRF_CALIB:__PROFILER;
                    __PRF_CALIB_TIME: DWORD;
                    __PRF_RESET: BOOL := FALSE;
                    __PRF_ON: BOOL := FALSE;                    
					__PRF_STACK:ARRAY [0..999] OF INT;
					__PRF_STACKINDEX: INT :=0;
					{attribute 'init_on_onlchange'}
					__PRF_COUNT: DWORD :=1;
                    ");

            // END_VAR closes the VAR_GLOBAL block opened above, so every declaration has to be
            // appended before it.
            stbDecl.Append("END_VAR\r\n");
            stbDecl.Append("{implicit off}\r\n");

            xmlwriter.WriteElementString("interface", stbDecl.ToString());
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// generates the initialization code
        /// </summary>
        /// <param name="xmlwriter"></param>
        public void GenerateInitCode(XmlWriter xmlwriter)
        {
            // initial call of the POU in download segment 30001
            int nInitSlot = 30001;
            xmlwriter.WriteStartElement("pou");
            xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
            xmlwriter.WriteAttributeString("id", _tco.PROFILER_INIT_CODE_GUID.ToString());
            xmlwriter.WriteAttributeString("name", "__Profiling_Init_POU");
            xmlwriter.WriteAttributeString("download_slot", nInitSlot.ToString());

            string localDecl
                = @"i:INT;
value:LTIME;";

            xmlwriter.WriteElementString("interface",
                Implicit.GenerateInterfaceCode("__Profiling_Init_POU", localDecl,
                _tco.MetaObject.ObjectGuid));

            // generate callibration code
            StringBuilder stbCode = new StringBuilder();
            // Calibration: runs __STARTTIMING/__STOPTIMING 1000 times with profiling switched on
            // and stores the average cost of one pair. Example: 5000 time units over the loop give
            // __PRF_CALIB_TIME = 5. The division is integer, so a total below 1000 gives 0.
            stbCode.Append(@"{implicit on}value := LTIME();
                    __PRF_CALIB_TIME := LTIME_TO_DWORD(value);
							
					__PRF_ON := TRUE;
					__PRF_CALIB.bTest := TRUE;
					FOR i:=1 TO 1000 DO
                        __PRF_CALIB.__STARTTIMING();
                        __PRF_CALIB.__STOPTIMING();
                    END_FOR
					__PRF_ON := FALSE;

					value := LTIME();
                    __PRF_CALIB_TIME := (LTIME_TO_DWORD(value) - __PRF_CALIB_TIME) / 1000;
            ");

            xmlwriter.WriteElementString("body", stbCode.ToString());
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// generates the POU code to call in the task
        /// </summary>
        /// <param name="xmlwriter"></param>
        public void GenerateCycleCode(XmlWriter xmlwriter, IProfiler2 profiler)
        {
            // unmark all units
            profiler.UnmarkUnits();

            // only if so we can set the task id of the profiling pou
            ITaskObject taskProfiling = GetProfilingTask(profiler);
            if (taskProfiling == null)
            {
                return;
            }
            // call that POU in slot 30001 of the profiled task
            int nCycleSlot = 30001;
            xmlwriter.WriteStartElement("pou");
            xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
            xmlwriter.WriteAttributeString("id", _tco.PROFILER_CYCLE_CODE_GUID.ToString());
            xmlwriter.WriteAttributeString("name", "__Profiling_Cycle_POU");
            xmlwriter.WriteAttributeString("slot", nCycleSlot.ToString());
            xmlwriter.WriteAttributeString("task-id", taskProfiling.MetaObject.ObjectGuid.ToString());
            
            xmlwriter.WriteElementString("interface",
                Implicit.GenerateInterfaceCode("__Profiling_Cycle_POU", "", _tco.MetaObject.ObjectGuid));

            StringBuilder stbCode = new StringBuilder();
            stbCode.Append("{implicit on}\r\n");
            // __PRF_COUNT is incremented each cycle while profiling is on. A reset is requested
            // when it has wrapped round to 0, or when __PRF_RESET is set from outside.
            stbCode.Append(@"IF __PRF_ON THEN
								IF __PRF_COUNT = 0 THEN
									__PRF_RESET := TRUE;
								END_IF
								__PRF_COUNT :=__PRF_COUNT + 1;
							END_IF
							");
            stbCode.Append(@"IF __PRF_RESET = TRUE THEN
");

            // we use our recursive methods for two different purposes:
            // first to generate the variable declaration (CallGVRecursive)
            // second to generate the implicit cycle code (CallCCRecursive)
            foreach (ITaskObject task in _tco.Tasks)
            {
                // the below variable may be null if the task profiling is inactive
                // and the task is running
                IProfilingInfoNode infonode = profiler.GetCallTree(task.Name);
                if (infonode != null)
                {
                    CallCCRecursive(infonode, stbCode);
                }
            }
            // After the reset code, the flag is cleared and the counter restarts at 1, the same
            // start value as its declaration.
            stbCode.Append(@"__PRF_RESET := FALSE;
__PRF_COUNT := 1;
END_IF
");

            xmlwriter.WriteElementString("body", stbCode.ToString());
            xmlwriter.WriteEndElement();
        }

        #endregion

        // recursive local methods for generic profiler structure analysis

        private void CallGVRecursive(IProfilingInfoNode node, StringBuilder stb)
        {
            //don't handle the same unit twice
            if (node.Mark)
            {
                return;
            }
            // unit is included - we use its prefix as algorithm selector profiler
            if (node.Active)
            {
                stb.AppendFormat("{0}{1}:{2};\r\n", "__PRF_", node.Name, "__Profiler");
            }
            else if (node.Coverage)
            {
                // Example: 3 instances and 70 lines give ARRAY [0..2,0..2] OF DWORD, 32 line bits
                // per DWORD. With 0 instances the first bound is still 0, so one row always
                // exists.
                stb.AppendFormat("{0}{1}_LINES:ARRAY [0..{2},0..{3}] OF {4};\r\n",
                    "__PRF_", node.Name,
                    (node.Instances.Length > 0) ? node.Instances.Length - 1 : 0,
                    node.Lines / 32,
                    "DWORD");
                stb.AppendFormat("{0}{1}_INSTVAR:INT;\r\n", "__PRF_", node.Name);
            }

            // all defined subunitis of any active unit will be in the instance data
            // so go iterative within all children hierarchy
            foreach (IProfilingInfoNode infonode in node.Children)
            {
                CallGVRecursive(infonode, stb);
            }
            // all children are done, return
            node.Mark = true;
        }

        /// <summary>
        /// Emits the per-cycle reset code that matches the declarations of CallGVRecursive, walking
        /// the tree in the same way and guarded by the same Mark flag.
        /// </summary>
        private void CallCCRecursive(IProfilingInfoNode node, StringBuilder stb)
        {
            //don't handle the same unit twice
            if (node.Mark)
            {
                return;
            }
            // unit is included - we use its prefix as algorithm selector profiler
            if (node.Active)
            {
                // every cycle treatment
                stb.AppendFormat("\t{0}{1}.__RESET();","__PRF_" , node.Name);
            }
            else if (node.Coverage)
            {
                // Clears every row of the coverage array; the bounds match the upper indices in
                // the declaration.
                int nRows = (node.Instances.Length > 0) ? node.Instances.Length - 1 : 0;
                for (int j = 0; j <= nRows; j++)
                {
                    for (int i = 0; i <= (node.Lines / 32); i++)
                    {
                        stb.AppendFormat("\t{0}{1}_LINES[{3},{2}]:=0;", "__PRF_", node.Name, i, j);
                    }
                }
            }

            // all defined subunitis of any active unit will be in the instance data
            // so go iterative within all children hierarchy
            foreach (IProfilingInfoNode infonode in node.Children)
            {
                CallCCRecursive(infonode, stb);
            }
            // all children are done, return
            node.Mark = true;
        }

        /// <summary>
        /// Returns null if no configured task matches the profiler's current task, and then no
        /// profiling code is generated.
        /// </summary>
        private ITaskObject GetProfilingTask(IProfiler2 profiler)
        {
            foreach (ITaskObject task in _tco.Tasks)
            {
                if (task.MetaObject.ObjectGuid == profiler.CurrentTaskGuid)
                {
                    return task;
                }
            }
            return null;
        }
    }
    #endregion
}
