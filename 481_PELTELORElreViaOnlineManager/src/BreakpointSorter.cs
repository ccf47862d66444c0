/*
 * Groups a watch list's flow-monitored expressions into breakpoint records and picks a task index
 * for flow control. SortByBreakpoints takes the task either from the configured task object or, in
 * auto-select mode, from the watched expressions. FillBreakPointInfoToList builds the record list
 * through InsertBreakpointInfo, which merges breakpoints sharing a code location and instance
 * path. Along the way it collects each distinct instance path and compiled POU pair.
 * FillBreakpointInfoForInstancePaths then adds that POU's leading breakpoints for every pair, and
 * CheckFirstAndLastBreakpointForInstances asserts, in debug builds only, that each signature has
 * both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Keeps only the online application, whose flow control settings decide how the task index is
    /// chosen; no state survives between calls.
    /// </summary>
    public class BreakpointSorter
    {
        #region fields

        private readonly OnlineApplication _onlineApplication;

        #endregion

        #region constructor

        public BreakpointSorter(OnlineApplication onlineApplication)
        {
            _onlineApplication = onlineApplication;
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Passes a null compile context, so both task lookups yield -1 and only the breakpoint
        /// list is of use to the caller.
        /// </summary>
        internal LList<BreakpointFlows> SortByBreakpoints(WatchList watchlist)
        {
            int iTaskIndex;
            return SortByBreakpoints(watchlist, null, out iTaskIndex);
        }

        /// <summary>
        /// The task index comes out as -1 when no task can be determined; the steps below must run
        /// in this order because each one reads what the previous one filled into lbps or
        /// instancePathPOUs.
        /// </summary>
        internal LList<BreakpointFlows> SortByBreakpoints(WatchList watchlist, ICompileContext comcon, out int iTaskIndex)
        {
            var lbps = new LList<BreakpointFlows>();
            var expressions = watchlist.GetExpressions();
            var instancePathPOUs = new LDictionary<InstancePathPOU, int>();
            iTaskIndex = -1;

            // Outside auto-select mode the task is the one whose guid matches the configured task
            // object, found by position in the compile context's task array.
            if (!_onlineApplication.FlowControlAutoSelectTask)
            {
                iTaskIndex = GetFlowControlTaskIndex(_onlineApplication.FlowControlTaskObjectGuid, comcon);
            }

            var taskIndex = FillBreakPointInfoToList(comcon, expressions, lbps, instancePathPOUs);
            // In auto-select mode the index found from the expressions is used only when it is not
            // negative; in manual mode that value is ignored even if found.
            if (_onlineApplication.FlowControlAutoSelectTask && taskIndex >= 0)
            {
                iTaskIndex = taskIndex;
            }

            // Needs the instance path pairs gathered by the fill step; the breakpoints it adds
            // either merge into existing records or are appended with an empty flow list.
            FillBreakpointInfoForInstancePaths(instancePathPOUs, lbps);
            CheckFirstAndLastBreakpointForInstances(lbps);

            return lbps;
        }

        /// <summary>
        /// Tracks per POU signature whether a record holding that POU's first breakpoint and one
        /// matching its last-breakpoint test were seen; records without instance path, POU or
        /// breakpoint list are ignored.
        /// </summary>
        private static void CheckFirstAndLastBreakpointForInstances(LList<BreakpointFlows> lbps)
        {
            var assignmentCheckDictionary =
                new LDictionary<int, Tuple<bool, bool>>(); //[Key]  signatureID; [Value] beforeFound, afterFound

            foreach (var breakpointflows in lbps)
            {
                if (String.IsNullOrEmpty(breakpointflows._stInstancePath) || breakpointflows._cpou == null
                    || breakpointflows._cpou.BreakpointList == null)
                {
                    continue;
                }

                if (!assignmentCheckDictionary.ContainsKey(breakpointflows._cpou.SignatureId))
                {
                    assignmentCheckDictionary.Add(breakpointflows._cpou.SignatureId,
                        new Tuple<bool, bool>(false, false));
                }

                if (breakpointflows.IsFirstBreakpoint())
                {
                    // Tuples are immutable, so each flag update builds a new tuple that keeps the
                    // other flag.
                    assignmentCheckDictionary[breakpointflows._cpou.SignatureId] = new Tuple<bool, bool>
                        (true, assignmentCheckDictionary[breakpointflows._cpou.SignatureId].Item2);
                }

                if (breakpointflows.IsLastBreakpoint())
                {
                    assignmentCheckDictionary[breakpointflows._cpou.SignatureId] = new Tuple<bool, bool>
                        (assignmentCheckDictionary[breakpointflows._cpou.SignatureId].Item1, true);
                }
            }

            // Debug.Assert is compiled only into debug builds, so in release builds this method
            // has no effect.
            foreach (var signatureId in assignmentCheckDictionary.Keys)
            {
                Debug.Assert(assignmentCheckDictionary[signatureId].Item1 == true
                             && assignmentCheckDictionary[signatureId].Item2 == true);
            }
        }

        /// <summary>
        /// The dictionary values are unused; its keys deduplicate pairs by case-insensitive
        /// instance path and signature id. Passing null for expression and flow means a matching
        /// existing record is left unchanged and a new record gets no flows.
        /// </summary>
        private void FillBreakpointInfoForInstancePaths(LDictionary<InstancePathPOU, int> instancePaths, LList<BreakpointFlows> lbps)
        {
            foreach (var instancePathPOU in instancePaths.Keys)
            {
                if (instancePathPOU.POU.BreakpointList != null && instancePathPOU.POU.BreakpointList.Count > 0)
                {
                    InsertBreakpointInfo(instancePathPOU.POU.BreakpointList[0], lbps,
                        instancePathPOU.POU, instancePathPOU.InstancePath, null, null);
                }

                // The second insert runs only when the list has more than one entry; if First has
                // the same offset as entry 0, the insert merges and adds nothing.
                if (instancePathPOU.POU.BreakpointList != null && instancePathPOU.POU.BreakpointList.Count > 1)
                {
                    var breakpointList = instancePathPOU.POU.BreakpointList as IBreakpointList2;
                    if (breakpointList != null)
                    {
                        InsertBreakpointInfo(breakpointList.First, lbps,
                            instancePathPOU.POU, instancePathPOU.InstancePath, null, null);
                    }
                }
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// An expression takes part in flow control only when monitoring is not suspended and its
        /// reference is a flow reference with a non-null BreakpointsValue.
        /// </summary>
        private bool ToFlow(IMonitoringExpression exp)
        {
            if (exp.MonitoringSuspended)
            {
                return false;
            }
            var fvr = exp.VarRef as IFlowVarRef;
            if (fvr == null || fvr.BreakpointsValue == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// fill the watchlist items into a calculated cycle structure
        /// ALGORITHM
        /// <para>identify all breakpoints that correspond to the watched variables</para>
        /// <para>all breakpoints that have the same code address are combined into a single breakpoint</para>
        /// <para>this is done to avoid several breakpoints stopping on the same location</para>
        /// <para>All Watches of a single statement are stored in a LList of LPair|FlowType|elements</para>
        /// </summary>
        /// <param name="comcon"> compile context </param>
        /// <param name="expressions"> expressions </param>
        /// <param name="lbps"> output list of breakpoint flows</param>
        /// <param name="instancePaths"> instance paths </param>
        private int FillBreakPointInfoToList(ICompileContext comcon, IMonitoringExpression[] expressions, LList<BreakpointFlows> lbps,
            LDictionary<InstancePathPOU, int> instancePaths)
        {
            // One calculator is shared by all expressions of the call; the cast yields null for a
            // context that does not implement _ICompileContext.
            var taskIndexForInstancePath = new TaskIndexForInstanceCalculator(comcon as _ICompileContext);
            var usedTaskIndex = -1;

            foreach (var exp in expressions.Where(x => ToFlow(x)))
            {
                // The cast cannot fail because ToFlow already checked the reference type.
                var fvr = ((IFlowVarRef)exp.VarRef);
                // org breakpoint
                var bps = new LList<IBreakpoint> { fvr.Breakpoint };

                //other breakpoints with same addresses
                if (fvr.ReadAccess == false)
                {
                    // Read accesses contribute only their own breakpoint; other accesses also add
                    // every breakpoint in BreakpointsValue. A null own breakpoint is dropped later
                    // by InsertBreakpointInfo.
                    bps.AddRange(fvr.BreakpointsValue);
                }

                var cpou = fvr.CompiledPOU;
                var stInstancePath = fvr.InstancePath;
                var taskIndex = GetTaskIndex(comcon, fvr, stInstancePath, taskIndexForInstancePath);
                // The last expression yielding a task wins; for example indices 2 then -1 leave 2,
                // while 2 then 4 leave 4.
                if (taskIndex != -1)
                {
                    //some value of tasks stored
                    usedTaskIndex = taskIndex;
                }

                foreach (var bp in bps)
                {
                    InsertBreakpointInfo(bp, lbps, cpou, stInstancePath, exp, fvr);
                }

                if (stInstancePath != null)
                {
                    // Indexer assignment adds each pair once; repeated paths simply overwrite the
                    // unused value.
                    instancePaths[new InstancePathPOU(stInstancePath, cpou)] = 0;
                }
            }

            return usedTaskIndex;
        }
       
        /// <summary>
        /// Get TaskIndex for Watch
        /// </summary>
        /// <param name="comcon">compile context</param>
        /// <param name="fvr">flow variable reference</param>
        /// <param name="stInstancePath">instance path</param>
        private int GetTaskIndex(ICompileContext comcon, IFlowVarRef fvr, string stInstancePath, TaskIndexForInstanceCalculator taskIndexForInstancePath)
        {
            // Only in auto-select mode with a compile context is a task looked up: first the
            // signature's first task reference, then the task of the instance path, which
            // overrides when not -1. Example: references [3, 1] and instance result 0 give 0;
            // instance result -1 gives 3.
            var taskIndex = -1;
            if (comcon != null)
            {
                var sig = comcon.GetSignatureById(((IVarRef2)fvr).SignatureId);
                if (_onlineApplication.FlowControlAutoSelectTask && sig != null && sig.TaskReferenceList.Length != 0)
                {
                    //get task from the variable's POU
                    taskIndex = sig.TaskReferenceList[0];
                }
                if (_onlineApplication.FlowControlAutoSelectTask && stInstancePath != null)
                {
                    var taskIndex2 = taskIndexForInstancePath.GetTaskIndexForInstancePath(stInstancePath);
                    //variable inside a POU? get task for the instance in which the POU instance is used
                    if (taskIndex2 != -1)
                    {
                        taskIndex = taskIndex2;
                    }
                }
            }

            return taskIndex;
        }

        /// <summary>
        /// return the index of the Task that is attached to the variable visualization, if one is set.
        /// </summary>
        /// <param name="taskObjectGuid"> The guid of the task that should be returned</param>
        /// <param name="comcon"> Compile context </param>
        /// <returns> the chosen task's index</returns>
        private static int GetFlowControlTaskIndex(Guid taskObjectGuid, ICompileContext comcon)
        {
            // Returns the task's position in AllTasks, or -1 for an empty guid, a missing context
            // or no match.
            if (taskObjectGuid == Guid.Empty || comcon == null)
            {
                return -1;
            }
            var allTasks = comcon.AllTasks;
            for (var i = 0; i < allTasks.Length; i++)
            {
                if (allTasks[i].TaskGuid == taskObjectGuid)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// insert breakpoint info in list
        /// </summary>
        /// <param name="bp"> breakpoint</param>
        /// <param name="lbps"> breakpoint list</param>
        /// <param name="cpou"> compiled pou</param>
        /// <param name="stInstancePath"> instance path </param>
        /// <param name="exp"> monitoring expression </param>
        /// <param name="fvr"> flow variable reference</param>
        private void InsertBreakpointInfo(IBreakpoint bp, LList<BreakpointFlows> lbps, ICompiledPOU cpou, string stInstancePath, IMonitoringExpression exp, IFlowVarRef fvr)
        {
            // Linear search over the existing records: a breakpoint merges into a record with the
            // same breakpoint offset, the same compiled code area and offset, and the same
            // instance path (compared case-sensitively here, unlike InstancePathPOU).
            if (bp == null)
            {
                return;
            }
            var newBreakpoint = true;
            foreach (var bpflows in lbps)
            {
                // canonical optimization, if the address is the same as a breakpoint already in
                // the list then the flow breakpoint can be merged to that breakpoint      
                if (bpflows._bp.Offset == bp.Offset
                    && bpflows._cpou.CompiledCode.Location.Area == cpou.CompiledCode.Location.Area
                    && bpflows._cpou.CompiledCode.Location.Offset == cpou.CompiledCode.Location.Offset
                    && bpflows._stInstancePath == stInstancePath)
                {
                    if (exp != null && fvr != null)
                    {
                        // Adding to the list works although bpflows is a copy of the struct,
                        // because _lflows is a shared list reference; assigning a field of bpflows
                        // would not change the stored record.
                        bpflows._lflows.Add(new KeyValuePair<IMonitoringExpression, bool>
                            (exp, fvr.Breakpoint == bp));
                    }
                    newBreakpoint = false;
                    break;
                }
            }
            if (newBreakpoint)
            {
                var bpf = new BreakpointFlows
                {
                    _bp = bp,
                    _cpou = cpou,
                    _stInstancePath = stInstancePath,
                    _lflows = new LList<KeyValuePair<IMonitoringExpression, bool>>()
                };
                if (exp != null && fvr != null)
                {
                    bpf._lflows.Add(new KeyValuePair<IMonitoringExpression, bool>(exp, fvr.Breakpoint == bp));
                }
                //add bp to list
                lbps.Add(bpf);
            }
        }

        #endregion 
    }

    /// <summary>
    /// Struct to store breakpoint flows and instance path
    /// </summary>
    internal struct BreakpointFlows
    {
        #region fields

        /// <summary>
        /// The breakpoint this record stops at; several watched expressions can share it after
        /// merging.
        /// </summary>
        public IBreakpoint _bp;
        public ICompiledPOU _cpou;
        public String _stInstancePath;
        /// <summary>
        /// Each pair holds a watched expression and whether _bp is that expression's own
        /// breakpoint; empty for records added only for instance paths.
        /// </summary>
        public LList<KeyValuePair<IMonitoringExpression, bool>> _lflows;

        #endregion

        #region methods

        /// <summary>
        /// True when the POU's list is an IBreakpointList2 with entries and its First breakpoint
        /// has this record's offset; a null First gives a null offset that never matches. Requires
        /// _cpou to be set, which CheckFirstAndLastBreakpointForInstances ensures before calling.
        /// </summary>
        public bool IsFirstBreakpoint()
        {
            var breakpointList = _cpou.BreakpointList as IBreakpointList2;
            if ((breakpointList != null) && breakpointList.Count > 0)
            {
                var first = breakpointList.First?.Offset;
                if (first == _bp.Offset)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the POU's list is an IBreakpointList2 with entries and the entry at index 0
        /// has this record's offset.
        /// </summary>
        public bool IsLastBreakpoint()
        {
            var breakpointList = _cpou.BreakpointList as IBreakpointList2;
            if ((breakpointList != null) && breakpointList.Count > 0 && breakpointList[0].Offset == _bp.Offset)
            {
                return true;
            }
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Class to store an instance path and its compiled POU
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell",
        "S101:Types should be named in Pascal style",
        Justification = "POU is an abbreviation")]
    internal class InstancePathPOU
    {
        #region fields

        private readonly string _stInstancePath;
        private readonly ICompiledPOU _cpou;

        #endregion

        #region properties
        /// <summary>
        /// Both arguments must be non-null for Equals and GetHashCode; FillBreakPointInfoToList
        /// only creates instances for non-null instance paths.
        /// </summary>
        internal InstancePathPOU(string stInstancePath, ICompiledPOU cpou)
        {
            _stInstancePath = stInstancePath;
            _cpou = cpou;
        }
        internal string InstancePath => _stInstancePath;

        internal ICompiledPOU POU => _cpou;

        #endregion

        #region methods

        /// <summary>
        /// Paths are matched with invariant culture ignoring case, so two spellings of a path that
        /// differ only in case, under the same signature id, count as one key.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as InstancePathPOU;
            if (other == null)
            {
                return false;
            }
            return
                string.Equals(other._stInstancePath, _stInstancePath, StringComparison.InvariantCultureIgnoreCase)
                && other._cpou.SignatureId == _cpou.SignatureId;
        }

        public override int GetHashCode()
        {
            // Uses the same case-insensitive comparer as Equals, so equal keys always hash alike;
            // a null path would make the comparer throw.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(_stInstancePath) ^ _cpou.SignatureId.GetHashCode();
        }

        #endregion
    }
}
