/*
 * Keeps the debugger's breakpoints and drives them on logged-in applications. One list holds the
 * registered breakpoint objects: they are created, set (registered), enabled on the device,
 * disabled, cleared, and saved to option storage after each set, clear or change. Position lists
 * for editors are built from compiled POUs and cached per object, with a timestamp check. Stepping
 * and run-to-cursor place temporary breakpoints at successor positions taken from compiled
 * breakpoint lists and the call stack, then start the application. OnAllSystemInstancesAvailable
 * must run first; its event subscriptions drive reloading, disabling on download, reset and
 * logout, and restoring watchpoints the device kept active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Command;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Command;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OptionStorage;
using PELTELOR.ElreVia.Core.TextDocument;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
    [TypeGuid("{18EF5579-8207-4afe-AB64-A397A3D53BF9}")]
    [SystemInterface("PELTELOR.ElreVia.Breakpoints.IBPManager")]
    public partial class BPManager : IBPManager8, ISystemInstanceRequiresInitialization
    {
        #region Public Methods

        #region ISystemInstanceRequiresInitialization implementation

        /// <summary>
        /// Initializes the component after all System(-singleton)-Components are instantiated.
        /// </summary>
        /// <remarks>
        /// Because it's called when the whole environment is already initialized, you can now safely use the ComponentManager inside it.
        /// </remarks>
        public void OnAllSystemInstancesAvailable()
        {
            // None of the event-driven behaviour below runs until these subscriptions exist.
            // Option writes under the breakpoint sub key lead to ReloadBreakpoints, unless
            // SaveBreakpoints made them itself (_bSelfie). An option value in the
            // compile-definitions subtree leads to the logging-library insertion for every
            // top-level application.
            APEnvironment.OptionStorage.OptionChanged += this.OnOptionChanged;
            APEnvironment.OptionStorage.OptionCreated += this.OnOptionCreated;

            // After the primary project changes, the stored breakpoint list is read again against
            // the new project's handle.
            APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += this.OnPrimaryProjectSwitched;

            APEnvironment.LanguageModelMgr.CompiledPOUChanged += this.OnCompiledPOUChanged;

            // The wrapper is kept in _svcLogin. Its CompoundLoginFinished event is where
            // watchpoints that stayed active on the device are claimed back after a login (see
            // OnAfterSvcLogin).
            this._svcLogin = APEnvironment.CreateLoginServiceWrapper();
            this._svcLogin.CompoundLoginFinished += this.OnAfterSvcLogin;

            // A download disables and prunes breakpoints. Before a logout, the user may be asked
            // whether execution points stay active. After a logout, local state is reset. Position
            // changes move the "hit" mark. A reset disables breakpoints. Before a login, the
            // remain-active flag is armed.
            APEnvironment.OnlineMgr.AfterApplicationDownload2 += OnAfterApplicationDownload;
            APEnvironment.OnlineMgr.BeforeApplicationLogout += OnBeforeApplicationLogout;
            APEnvironment.OnlineMgr.AfterApplicationLogout += OnAfterApplicationLogout;
            APEnvironment.OnlineMgr.CurrentPositionChanged += OnCurrentPositionChanged;
            APEnvironment.OnlineMgr.OperatingStateChanged += OnOperatingStateChanged;
            APEnvironment.OnlineMgr.BeforeApplicationLogin += OnBeforeApplicationLogin;
        }

        /// <summary>
        /// Either loads or unloads the breakpoint logging placeholder library for one application,
        /// depending on whether execution-point logging is enabled for it. The library always goes
        /// into the primary project, whatever project the application guid came from.
        /// </summary>
        private static void InsertBPLoggingLibIfRequired(Guid appGuid)
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            string stName = "BreakpointLogging";
            string stDesc = "Breakpoint Logging Functions, 3.5.5.0 (PELTELOR - Smart Software Solutions GmbH)";
            // The choice is made per application. When logging is on, the placeholder library is
            // loaded. Guid.Empty is passed for the further guid argument.
            if (APEnvironment.LanguageModelMgr.ExecutionpointLoggingEnabled(appGuid))
            {
                APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stName, stDesc, nProjectHandle,
                    appGuid, Guid.Empty, true);
            }
            else
            {
                string stLibPathResolved;
                bool bAlreadyInserted;
                // When logging is off, the placeholder is resolved and then unloaded by the same
                // name, project and application. The resolved path and the already-inserted flag
                // are not used afterwards.
                APEnvironment.LibraryLoader.ResolvePlaceholderLibrary(nProjectHandle,
                    appGuid, stName, stDesc, false, APEnvironment.LibraryLoader.DefaultPlaceholderResolverTypeGuid,
                    out stLibPathResolved, out bAlreadyInserted);
                APEnvironment.LibraryLoader.UnloadSystemPlaceholderLibrary(stName, nProjectHandle, appGuid,
                    Guid.Empty);
            }
        }

        /// <summary>
        /// Runs InsertBPLoggingLibIfRequired for each top-level application object in the project's
        /// structure, inside a lengthy-operation progress display. Progress advances once per
        /// application handled.
        /// </summary>
        private static void InsertBPLoggingLibInAllApps(int nProjectHandle)
        {
            IProgressCallback pcallback = null;
            try
            {
                // NextTask gets -1 as its unit count, since the number of applications is not
                // counted before the walk. TaskProgress is then called once per application.
                pcallback = APEnvironment.Engine.StartLengthyOperation();
                pcallback.NextTask(Strings.LOBPLoggingTaskText, -1, Strings.LOBPLoggingUnitText);

                foreach (var node in APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle).GetAllNodes())
                {
                    // The node's object type is checked before the object is loaded, so only
                    // application nodes are loaded at all.
                    if (typeof(IApplicationObject).IsAssignableFrom(node.ObjectType))
                    {
                        var appObj = node.GetObject(false) as IApplicationObject;
                        if (appObj != null)
                        {
                            // Only applications without a parent application get the library;
                            // child applications are skipped. The cast to IOnlineApplicationObject
                            // throws InvalidCastException for an application object that does not
                            // implement it.
                            if (appObj.ParentApplicationGuid == Guid.Empty)
                            {
                                InsertBPLoggingLibIfRequired(((IOnlineApplicationObject)appObj).ApplicationGuid);
                                pcallback.TaskProgress(Strings.LOBPLoggingTaskText);
                            }
                        }
                    }
                }
            }
            finally
            {
                // The progress display is finished in the finally block, so an exception during
                // the walk still closes it.
                if (pcallback != null)
                {
                    pcallback.Finish();
                }
            }
        }

        /// <summary>
        /// Gets breakpoint positions for object-guid.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="positions"></param>
        /// <param name="lengths"></param>
        /// <returns></returns>
        [Obsolete("use version with application guid")]
        public bool GetBreakpointPositions(int nProjectHandle, Guid objectGuid, out long[] positions, out int[] lengths)
        {
            // Guid.Empty as the application makes CreateBreakpointPositionListInternal take the
            // BreakpointCollector path instead of the compiled POU's own breakpoint list.
            return GetBreakpointPositions(Guid.Empty, nProjectHandle, objectGuid, out positions, out lengths);
        }

        /// <summary>
        /// Gets breakpoint positions for object-guid.
        /// </summary>
        /// <param name="guidApplication"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="positions"></param>
        /// <param name="lengths"></param>
        /// <returns></returns>
        public bool GetBreakpointPositions(Guid guidApplication, int nProjectHandle, Guid objectGuid, out long[] positions, out int[] lengths)
        {
            // Every public entry maps the project handle to its compiled-library handle first, so
            // cache keys and compiled-POU lookups use the same handle. The result is true only if
            // at least one position exists. For example, positions {120, 340} with lengths {5, 8}
            // give true; an empty list gives false with two empty arrays.
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            BreakpointPositionList plist = GetBreakpointPositionListForObjectGuid(guidApplication, nProjectHandle, objectGuid);
            Debug.Assert(plist != null);
            positions = plist.Positions;
            lengths = plist.Lengths;
            Debug.Assert(positions != null);
            Debug.Assert(lengths != null);
            Debug.Assert(positions.Length == lengths.Length);
            return (positions.Length > 0);
        }

        /// <summary>
        /// Gets position of implicit return.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="nPosition"></param>
        /// <param name="nLength"></param>
        /// <returns></returns>
        public bool GetImplicitReturnPosition(int nProjectHandle, Guid objectGuid, out long nPosition, out int nLength)
        {
            // Finds the compiled POU through the pre-compile context returned by a signature
            // lookup for the object guid. If the context, the POU or its implicit return snippet
            // is null, the outputs are -1 and 0 and the result is false.
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            IPreCompileContext lpcc;
            APEnvironment.LanguageModelMgr.FindSignature(
                           objectGuid,
                           out lpcc);
            var cpou = (lpcc != null) ? lpcc.GetCompiledPOU(objectGuid) : null;

            var posISnippet = (cpou != null) ? cpou.ImplicitReturnPosition : null;
            // CombinePosition packs the source position and its short offset into one long. This
            // is the same form used in breakpoint positions, so the value compares directly with
            // nPosition in IsBreakpointPosition.
            nPosition = (posISnippet != null
                ? PositionHelper.CombinePosition(posISnippet.Position, posISnippet.PositionOffset)
                : -1);
            nLength = (posISnippet != null ? posISnippet.Length : 0);

            return (posISnippet != null);
        }

        /// <summary>
        /// Checks if a specified source position is the beginning of a breakpoint location
        /// or the end of a location where a software breakpoint can be set.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="nPosition">Position to check.</param>
        /// <param name="nStartPosition"></param>
        /// <param name="nLength"></param>
        /// <returns></returns>
        [Obsolete("use version with application guid")]
        public bool IsBreakpointPosition(int nProjectHandle, Guid objectGuid, long nPosition, out long nStartPosition, out int nLength)
        {
            // Guid.Empty again selects the collector-based position list, not the application's
            // compiled breakpoint list.
            return IsBreakpointPosition(Guid.Empty, nProjectHandle, objectGuid, nPosition, out nStartPosition, out nLength);
        }

        /// <summary>
        /// Checks if a specified source position is the beginning of a breakpoint location
        /// or the end of a location where a software breakpoint can be set.
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="nPosition">Position to check.</param>
        /// <param name="nStartPosition"></param>
        /// <param name="nLength"></param>
        /// <returns></returns>
        public bool IsBreakpointPosition(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, out long nStartPosition, out int nLength)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            BreakpointPositionList plist = GetBreakpointPositionListForObjectGuid(applicationGuid, nProjectHandle, objectGuid);
            Debug.Assert(plist != null);
            // The regular position list is tried first. plist.IsPosition fills the start position
            // and length when it matches.
            if (plist.IsPosition(nPosition, out nStartPosition, out nLength))
                return true;
            long implicitReturnPos;
            int implicitReturnLength;
            // If no listed position matches, the implicit return position is accepted only when it
            // equals nPosition exactly. Its start and length then become the outputs. Otherwise
            // the method returns false with the values IsPosition left in the outputs.
            if (GetImplicitReturnPosition(nProjectHandle, objectGuid, out implicitReturnPos, out implicitReturnLength))
            {
                if (implicitReturnPos == nPosition)
                {
                    nStartPosition = implicitReturnPos;
                    nLength = implicitReturnLength;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the position list for a registered breakpoint. With an application guid, the
        /// compiled POU is found from the breakpoint itself (LMHelper.FindCompiledPOU), not from
        /// the object guid. RemoveBreakpointsWithUnknownPosition uses this after a download.
        /// </summary>
        private BreakpointPositionList GetBreakpointPositionList(Guid guidApplication,
            IBP8 bp)
        {
            int nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(bp.ProjectHandle);
            ICompiledPOU cpou = null;
            if (guidApplication != Guid.Empty)
            {
                var cc = LMHelper.GetCompileContext(guidApplication);
                if (cc != null)
                    cpou = LMHelper.FindCompiledPOU(cc, bp);
            }
            return GetBreakpointPositionListInternal(guidApplication, cpou, nProjectHandle, bp.ObjectGuid);
        }

        /// <summary>
        /// Same as GetBreakpointPositionList, but the compiled POU is looked up by project handle
        /// and object guid. A null compile context leaves cpou null, and the internal method then
        /// falls back to the pre-compile context.
        /// </summary>
        private BreakpointPositionList GetBreakpointPositionListForObjectGuid(Guid guidApplication, int nProjectHandle, Guid objectGuid)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            ICompiledPOU cpou = null;
            if (guidApplication != Guid.Empty)
            {
                var cc = LMHelper.GetCompileContext(guidApplication);
                if (cc != null)
                    cpou = LMHelper.FindCompiledPOUForObjectGuid(cc, nProjectHandle, objectGuid);
            }
            return GetBreakpointPositionListInternal(guidApplication, cpou, nProjectHandle, objectGuid);
        }

        /// <summary>
        /// Serves position lists from _cachedBreakpointPositions, keyed by project handle and
        /// object guid. The key has no application guid, so one entry serves every application for
        /// that object. A cached list is dropped and rebuilt when no compiled POU can be found or
        /// when its timestamp is older. For example, cached timestamp 5 against POU timestamp 7
        /// rebuilds; 7 against 7 reuses.
        /// </summary>
        private BreakpointPositionList GetBreakpointPositionListInternal(Guid guidApplication, ICompiledPOU compiledPOU, int nProjectHandle, Guid objectGuid)
        {
            ObjectId oid = new ObjectId(nProjectHandle, objectGuid);

            BreakpointPositionList plist = null;
            _cachedBreakpointPositions.TryGetValue(oid, out plist);
            // Without a compiled POU from the caller, the one from the pre-compile context is
            // used. It also supplies the timestamp that the staleness check below compares
            // against.
            if (compiledPOU == null)
            {
                IPreCompileContext pcc;
                APEnvironment.LanguageModelMgr.FindSignature(
                               objectGuid,
                               out pcc);
                compiledPOU = (pcc != null) ? pcc.GetCompiledPOU(objectGuid) : null;
            }

            if (plist != null)
            {
                if (compiledPOU == null
                    || plist.TimeStamp < compiledPOU.TimeStamp)
                {
                    plist = null;
                }
            }

            if (plist == null)
            {
                plist = CreateBreakpointPositionListInternal(guidApplication, compiledPOU, oid);
            }

            return plist;
        }

        /// <summary>
        /// Builds a new position list and stores it in the cache, overwriting any older entry for
        /// the key. With an application guid and a compiled POU, the positions come from that POU's
        /// breakpoint list. Otherwise BreakpointCollector computes them, possibly from a null POU.
        /// </summary>
        private BreakpointPositionList CreateBreakpointPositionListInternal(Guid guidApplication,
            ICompiledPOU compiledPOU, ObjectId oid)
        {
            BreakpointPositionList plist;
            if (guidApplication != Guid.Empty && compiledPOU != null)
            {
                var bl = compiledPOU.BreakpointList;
                // A POU without code gets a fresh empty list with timestamp 0, and it is not
                // cached. So each request for such a POU builds a new empty list.
                if (bl == null)
                {
                    // POU without code
                    return new BreakpointPositionList(new long[0], new int[0], 0);
                }
                else
                {
                    // The SortedList keyed by code offset orders the output by code offset,
                    // whatever order the breakpoint list has. For example, offsets 40, 8, 24 come
                    // out as 8, 24, 40, each with its combined source position and length. Offsets
                    // must be unique, because SortedList.Add throws ArgumentException on a
                    // duplicate key.
                    var posOffset = new SortedList<long, Tuple<long, int>>();
                    foreach (IBreakpoint bp in bl)
                    {
                        posOffset.Add(bp.Offset, new Tuple<long, int>(bp.Position.PositionCombination, bp.Position.Length));
                    }
                    long[] lpositions = new long[posOffset.Values.Count];
                    int[] lengths = new int[posOffset.Values.Count];
                    for (int i = 0; i<posOffset.Values.Count; ++i)
                    {
                        lpositions[i] = posOffset.Values[i].Item1;
                        lengths[i]    = posOffset.Values[i].Item2;
                    }
                    // The compiled POU's timestamp is stored, so a later compile with a newer
                    // timestamp makes GetBreakpointPositionListInternal discard this entry.
                    plist = new BreakpointPositionList(lpositions, lengths, compiledPOU.TimeStamp);
                    _cachedBreakpointPositions[oid] = plist;
                }
            }
            else
            {
                long[] lpositions;
                int[] lengths;
                // The collector fills both arrays. The asserts expect them non-null and of equal
                // length. A null POU gets timestamp 0, and the next lookup rebuilds the list
                // anyway because the compiled POU is still null.
                BreakpointCollector.Run(compiledPOU, out lpositions, out lengths);
                Debug.Assert(lpositions != null);
                Debug.Assert(lengths != null);
                Debug.Assert(lpositions.Length == lengths.Length);
                plist = new BreakpointPositionList(lpositions, lengths,
                    (compiledPOU != null) ? compiledPOU.TimeStamp : 0);
                _cachedBreakpointPositions[oid] = plist;
            }

            return plist;
        }

        /// <summary>
        /// Builds a new breakpoint.
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="nPosition">Position in the object.</param>
        /// <param name="stInstancePath"></param>
        /// <param name="tasks"></param>
        /// <param name="hitCountCondition"></param>
        /// <param name="nHitCount"></param>
        /// <returns></returns>
        public IBP CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount)
        {
            // Only constructs a BP with the compiled-library handle. It is not registered until
            // SetBreakpoint adds it, and not sent to a device until EnableBreakpoint runs.
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            return new BP(applicationGuid, nProjectHandle, objectGuid, nPosition, stInstancePath, tasks, hitCountCondition, nHitCount, false);
        }

        /// <summary>
        /// Builds a new monitor/watchpoint.
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="nPosition">Position in the object.</param>
        /// <param name="stInstancePath"></param>
        /// <param name="tasks"></param>
        /// <param name="hitCountCondition"></param>
        /// <param name="nHitCount"></param>
        /// <param name="bWatchpoint"></param>
        /// <returns></returns>
        public IBP2 CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            return new BP(applicationGuid, nProjectHandle, objectGuid, nPosition, stInstancePath, tasks, hitCountCondition, nHitCount, bWatchpoint);
        }

        /// <summary>
        /// Adds variable expression to watchpoint. That's a convenience setter method for
        /// instant reaction in GUI (re-set BP).
        /// </summary>
        /// <param name="bp"></param>
        /// <param name="stExpression"></param>
        /// <returns></returns>
        public IVarRef AddWatchVariable(IBP4 bp, string stExpression)
        {
            // Adds the expression and then disables and re-enables the breakpoint, so the device
            // gets the new watch code. Any exception, including a parse error or
            // DisableBreakpoint's not-set exception, is swallowed. So varref is null if the add
            // failed, and still returned if only the re-set failed. The re-enable runs whatever
            // the earlier enabled state was.
            IVarRef varref = null;
            try
            {
                varref = bp.AddWatchVariable(stExpression);
                DisableBreakpoint(bp);
                EnableBreakpoint(bp);
            }
            catch (Exception)
            {
                // allow parse-errors, because otherwise no watchexpr could be entered
            }
            return varref;
        }

        /// <summary>
        /// Removes variable expression from watchpoint. That's a convenience setter method for
        /// instant reaction in GUI (re-set BP).
        /// </summary>
        /// <param name="bp"></param>
        /// <param name="stExpression"></param>
        public void RemoveWatchVariable(IBP4 bp, string stExpression)
        {
            // Only registered breakpoints are touched. Disabling before removal makes the device
            // clear happen while the old watch configuration still applies. The earlier enabled
            // state is restored afterwards, so a disabled watchpoint stays disabled.
            if (bp.IsSet)
            {
                bool isEnabled = bp.IsEnabled;
                DisableBreakpoint(bp);
                bp.RemoveWatchVariable(stExpression);
                if (isEnabled) EnableBreakpoint(bp);
            }
        }

        /// <summary>
        /// Update (clears) the monitor/watchpoint hitcount and reached/executed ststus
        /// </summary>
        /// <param name="guidApplication"></param>
        /// <param name="usAreaBP"></param>
        /// <param name="uiOffsetBP"></param>
        /// <param name="bReached"></param>
        /// <param name="bExecuted"></param>
        /// <param name="iCurrentHitCount"></param>
        public void UpdateBreakpointHitCount(Guid guidApplication, ushort usAreaBP, uint uiOffsetBP,
                bool bReached, bool bExecuted, int iCurrentHitCount)
        {
            // Resolves the device breakpoint from the area and offset the runtime reported,
            // together with the signature of its compiled POU. For a method instance named __MAIN,
            // the parent signature is used instead, so its object guid matches the guid stored in
            // source breakpoints.
            ISignature sign = null;
            IBreakpoint bpDevice = GetBreakpointByAreaOffset(guidApplication, usAreaBP, uiOffsetBP, out sign);

            if (sign != null && sign.POUType == Operator.CMPMETHODINST && sign.Name == "__MAIN")
            {
                var cc = LMHelper.GetCompileContext(guidApplication);
                if (cc != null)
                    sign = cc.GetSignatureById(sign.ParentSignatureId);
            }

            // find breakpoint
            IBP[] rggbp = GetBreakpoints(guidApplication);
            Debug.Assert(rggbp != null);

            BP bp = null;
            // There is no break, so the last matching breakpoint in list order wins. Data
            // breakpoints are compared by area and offset. Others are compared by object guid plus
            // the split source position and offset of the device breakpoint.
            foreach (BP b in rggbp)
            {
                if (b.IsDataBreakpoint())
                {
                    int nArea = -1;
                    int nOffset = -1;
                    if (b.GetAreaAndOffset(out nArea, out nOffset)
                        && nArea == usAreaBP && nOffset == uiOffsetBP)
                    {
                        bp = b;
                    }
                }
                else
                {
                    long lSourcePos;
                    short shOffset;
                    // Breakpoint positions are stored combined. Splitting gives the source
                    // position and short offset that the device breakpoint keeps as separate
                    // fields.
                    PositionHelper.SplitPosition(b.Position, out lSourcePos, out shOffset);
                    if (bpDevice != null
                        && sign.ObjectGuid == b.ObjectGuid
                        && bpDevice.Position.Position == lSourcePos
                        && bpDevice.Position.PositionOffset == shOffset)
                    {
                        bp = b;
                    }
                }
            }
            // Only a matched breakpoint is updated. If the report matches none, it is ignored.
            if (bp != null)
            {
                // update
                bp.UpdateHitCount(iCurrentHitCount);
                bp.Reached = bReached;
                bp.Executed = bExecuted;
            }
        }

        /// <summary>
        /// The public form sums the watchpoints that are enabled now.
        /// </summary>
        public uint GetExecutionpointsCRC(Guid guidApplication)
        {
            return GetExecutionpointsCRC(guidApplication, true);
        }

        /// <summary>
        /// Computes a CRC32 over the binary-serialized watchpoints of one application, taken in
        /// list order. Selection uses the current enabled flag, or with bCurrentEnabled false the
        /// WasEnabledAtLastLogin flag. Non-watchpoints never count. With no selected watchpoint,
        /// the result is the finished CRC of no data.
        /// </summary>
        private uint GetExecutionpointsCRC(Guid guidApplication, bool bCurrentEnabled)
        {
            IBP[] rgbp = GetBreakpoints(guidApplication);
            Debug.Assert(rgbp != null);

            CRCSum crc = new CRCSum();
            foreach (BP bp in rgbp)
            {
                if (bp.Watchpoint == false)
                {
                    continue;
                }

                if (bCurrentEnabled && bp.IsEnabled == false
                    || bCurrentEnabled == false && bp.WasEnabledAtLastLogin == false)
                {
                    continue;
                }

                // WasEnabledAtLastLogin is forced to false while serializing, so that flag does
                // not change the bytes. A CRC of the "enabled now" set at logout and of the
                // "enabled at last login" set at the next login then match for the same
                // watchpoints. The old value is restored after serialization.
                bool bOld = bp.WasEnabledAtLastLogin;
                bp.WasEnabledAtLastLogin = false;
                var str = new ChunkedMemoryStream();
                var writer = APEnvironment.CreateNewBinaryArchiveWriter();
                Debug.Assert(writer != null, "writer != null");
                writer.Initialize(str, System.Text.Encoding.Unicode);
                writer.Save(bp);
                var data = str.ToArray();
                // Only str.Length bytes are summed, so the sum covers exactly the serialized
                // bytes. The stream is closed after each breakpoint.
                crc.CRC32Update(data, (int)str.Length);
                str.Close();

                bp.WasEnabledAtLastLogin = bOld;
            }
            return crc.CRC32Finish();
        }

        /// <summary>
        /// Decides whether a new breakpoint may be registered while its application is logged in.
        /// The application must be known to the online manager. Non-data breakpoints and disabled
        /// data breakpoints always pass. An enabled data breakpoint is counted against the device's
        /// data-breakpoint limit.
        /// </summary>
        private bool CanSetBreakpoint(BP bp)
        {
            if (APEnvironment.OnlineMgr.GetApplication(bp.ApplicationGuid) == null)
                return false;

            if (!bp.IsDataBreakpoint())
                return true;    // non-data bps are allowed

            if (!bp.IsEnabled)
                return true;    // setting not enabled bps is allowed

            // The count covers every application on the same device, since the limit is per
            // device. For example, with a limit of 2 and two enabled data breakpoints on sibling
            // applications, a third is refused. A breakpoint not yet in _breakpoints is not part
            // of nEnabled.
            var appGuids = Common.GetAllApplications(ObjectIdApplication.GetDeviceObjectGuid(ObjectId.InPrimaryProject(bp.ApplicationGuid).As<IApplicationObject>()));
            // count data breakpoints which are enabled
            int nEnabled = 0;

            foreach (BP b in _breakpoints)
            {
                if (b.IsDataBreakpoint() && b.IsEnabled)
                {
                    foreach (var guid in appGuids)
                    {
                        if (b.ApplicationGuid == guid)
                        {
                            nEnabled++;
                            break;
                        }
                    }
                }
            }

            int nMax = ObjectIdApplication.GetDataBreakpointCount(ObjectId.InPrimaryProject(bp.ApplicationGuid).As<IApplicationObject>());
            if (nEnabled >= nMax)
                return false;

            return true;
        }

        /// <summary>
        /// Sets a breakpoint.
        /// </summary>
        /// <param name="ibp"></param>
        /// <returns>True if successful, otherwise false.</returns>
        public bool SetBreakpoint(IBP ibp)
        {
            // Registers a breakpoint. Only BP instances are accepted; anything else throws
            // ArgumentNullException even if not null. A new breakpoint on a logged-in application
            // must pass CanSetBreakpoint. A code breakpoint must also map to a compiled
            // breakpoint. Without a logged-in application it is registered unchecked, so offline
            // editing works.
            BP bp = ibp as BP;
            if (bp == null)
                throw new ArgumentNullException("bp");

            // IsSet uses ArrayList.IndexOf, so "already set" means Equals returns true for a
            // stored entry, not necessarily the same instance.
            if (!IsSet(bp)) //neuer Breakpoint
            {
                // there are no warnings for interfaces, so just check if a online application is availabe.
                if (GetOnlineApplication(bp) != null) // can not check interfaces
                {
                    if (!CanSetBreakpoint(bp))
                    {
                        string sreason = string.Empty;
                        if (bp.IsDataBreakpoint())
                            sreason = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MaxNumOfDataBreakpointsReached");
                        else
                            sreason = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MaxNumOfBreakpointsReached");

                        APEnvironment.MessageService.Warning(sreason, "CannotSetBreakpoint");
                        return false;
                    }

                    // Data breakpoints skip the compiled-position check because they have no
                    // source position. Registration does not enable anything on the device.
                    // OnBreakpointSet saves the list and raises BreakpointSet.
                    if (HasOnlineBreakpoint(bp) || bp.IsDataBreakpoint())
                    {
                        _breakpoints.Add(bp);
                        OnBreakpointSet(new BPEventArgs(bp));
                        return true;
                    }
                    string s = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotSetBreakpoint");
                    string location = bp.GetLocationText();
                    string s2 = string.Format(s, location);
                    APEnvironment.MessageService.Warning(s2, "CannotSetBreakpoint", location);

                    return false;
                }

                _breakpoints.Add(bp);
                OnBreakpointSet(new BPEventArgs(bp));
                return true;
            }
            else //Breakpoint existiert
            {
                // For an equal breakpoint already registered, the same instance counts as success.
                // A different but equal instance succeeds only with an equal configuration. Either
                // way the passed object is not stored, so the registered instance stays
                // authoritative.
                IBP bpOld = GetBreakpointByPosition(bp);

                if (bp != bpOld)
                {
                    if (!HasEqualConfiguration(bpOld as IBP6, bp))
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Two breakpoints count as equal if either is null, or if their instance paths, code to
        /// execute, condition and visibility agree. Hit counts and tasks are not compared. The path
        /// test checks the counts and that nothing in bp1 is absent from bp2. For example, {a, a,
        /// b} against {a, b, b} passes: both counts are 3 and the Except result is empty.
        /// </summary>
        internal bool HasEqualConfiguration(IBP6 bp1, IBP6 bp2)
        {
            if (bp1 != null && bp2 != null)
            {
                // compare instance paths
                if (bp1.InstancePaths.Count() != bp2.InstancePaths.Count()
                    || bp1.InstancePaths.Except(bp2.InstancePaths).Any())
                {
                    return false;
                }

                // compare code to execute
                if (bp1.CodeToExecute != bp2.CodeToExecute)
                {
                    return false;
                }

                // compare conditional expression
                if (bp1.Condition != bp2.Condition)
                {
                    return false;
                }

                // compare visibility on watch points view
                if (bp1.Visible != bp2.Visible)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the registered instance that Equals the argument, or null. Callers that hold an
        /// equal copy can then act on the stored object.
        /// </summary>
        private IBP GetBreakpointByPosition(IBP bp)
        {
            int nIndex = _breakpoints.IndexOf(bp);
            if (nIndex >= 0)
                return _breakpoints[nIndex] as IBP;
            return null;
        }

        /// <summary>
        /// Clears a breakpoint.
        /// </summary>
        /// <param name="ibp"></param>
        public void ClearBreakpoint(IBP ibp)
        {
            // Locked breakpoints are left in place. An enabled breakpoint is disabled on the
            // device first. If that throws OnlineManagerException, the enabled flag is restored,
            // since DisableBreakpoint's finally cleared it. An error is shown and the breakpoint
            // stays registered.
            BP bp = ibp as BP;
            if (bp == null)
                throw new ArgumentNullException("bp");

            if (bp.Locked)
                return;

            int nIndex = _breakpoints.IndexOf(bp);
            if (nIndex >= 0)
            {
                bool bIsEnabled = bp.IsEnabled;
                try
                {
                    if (bIsEnabled)
                        DisableBreakpoint(bp);
                }
                catch (OnlineManagerException)
                {
                    bp.IsEnabled = bIsEnabled; //reset flag
                    string sText = Strings.ErrorClearBreakpoint;
                    APEnvironment.MessageService.Error(sText, "Breakpoints");
                    return;
                }
                // The index is re-checked against the count before removal, so RemoveAt is skipped
                // if the list has shrunk below that index during the disable.
                if (_breakpoints.Count > nIndex)
                    _breakpoints.RemoveAt(nIndex);
                // The cleared event saves the shortened list to options, unless a reload has
                // suppressed saving.
                OnBreakpointCleared(new BPEventArgs(bp));
            }
        }

        /// <summary>
        /// Enables a breakpoint, which has to be set before.
        /// </summary>
        /// <param name="ibp"></param>
        public bool EnableBreakpoint(IBP ibp)
        {
            // Enables a registered breakpoint on its logged-in application. Unregistered
            // breakpoints throw, and locked ones return false. All further work uses the stored
            // instance. Without a logged-in application the flag is cleared and the result is
            // false.
            if (ibp == null)
            {
                throw new ArgumentNullException("ibp");
            }

            if (!IsSet(ibp))
            {
                throw new InvalidOperationException("A breakpoint which is not set cannot be enabled.");
            }

            if (ibp is IBP6 && (ibp as IBP6).Locked)
            {
                return false;
            }

            BP bp = GetBreakpointByPosition(ibp) as BP;
            if (bp == null)
            {
                throw new ArgumentNullException("bp");
            }

            IOnlineApplication online = GetOnlineApplication(bp);
            if (online != null)
            {
                IBP5 ibpData = ibp as IBP5;
                // Data breakpoints go to EnableDataBreakpoint, which addresses them by memory area
                // and offset instead of a compiled source position.
                if (ibpData != null && ibpData.IsDataBreakpoint())
                {
                    return EnableDataBreakpoint(bp, online);
                }
                else
                {
                    ICompiledPOU cpou;
                    IBreakpoint breakpoint;
                    if (GetOnlineBreakpoint(bp, out cpou, out breakpoint))
                    {
                        // A watchpoint on a device older than the version checked here returns
                        // false before any device call. IsEnabled is left as it was.
                        if (bp.Watchpoint)
                        {
                            if (ObjectIdApplication.GetDeviceVersion(ObjectId.InPrimaryProject(online.ApplicationGuid).As<IApplicationObject>()) < new Version(3, 5, 5, 0))
                            {
                                return false;  // no device support, set permanent breakpoint instead
                            }
                        }

                        try
                        {
                            // conditional breakpoint
                            IExpression expr = null;
                            string stCondition = string.Empty;
                            string stInstancePath = string.Empty;
                            // With CmpMonitor2, the instance paths are folded into the condition
                            // expression, so the instance path argument stays empty. Without it,
                            // only the first instance path is sent, and the string condition stays
                            // empty.
                            if (ObjectIdApplication.CmpMonitor2Available(ObjectId.InPrimaryProject(online.ApplicationGuid).As<IApplicationObject>()))
                            {
                                expr = ConditionalBreakpoint.AddInstancesToCondition(bp, cpou.SignatureId, online.ApplicationGuid);
                                stCondition = (expr != null) ? expr.ToString() : string.Empty;
                            }
                            else if (bp.InstancePaths.Any())
                            {
                                // first found instance path for the online actions
                                stInstancePath = bp.InstancePaths.First();
                            }

                            // Watch variable code is appended to the user code, so one code string
                            // carries both to the device.
                            string stCodeToExecute = bp.CodeToExecute + bp.GetWatchVariableCode();

                            // The flag is set before the device call. Both catch blocks clear it
                            // again if the call is cancelled or fails. A cancellation then
                            // continues to the true return below.
                            bp.IsEnabled = true;

                            // store modified length (maximum length is required for OPC-UA)
                            bp.Length = breakpoint.Position.Length;

                            // The richest interface the online application offers is chosen.
                            // IOnlineApplication22 takes the expression object.
                            // IOnlineApplication18 takes the string condition, code and log
                            // format. IOnlineApplication17 takes the raw Condition property.
                            // Otherwise only a permanent breakpoint with bp.InstancePath is set,
                            // with no condition or code.
                            if (online is IOnlineApplication22)
                            {
                                (online as IOnlineApplication22).SetConditionalBreakpoint(cpou, breakpoint, stInstancePath, bp.Tasks,
                                    bp.HitCountCondition, bp.HitCount, bp.Watchpoint, expr, stCodeToExecute, bp.LogMessageFormat);
                            }
                            else if (online is IOnlineApplication18)
                            {
                                (online as IOnlineApplication18).SetConditionalBreakpoint(cpou, breakpoint, stInstancePath, bp.Tasks,
                                    bp.HitCountCondition, bp.HitCount, bp.Watchpoint, stCondition, stCodeToExecute, bp.LogMessageFormat);
                            }
                            else
                            {
                                if (online is IOnlineApplication17)
                                {
                                    (online as IOnlineApplication17).SetConditionalBreakpoint(cpou, breakpoint, stInstancePath, bp.Tasks,
                                        bp.HitCountCondition, bp.HitCount, bp.Condition);
                                }
                                else
                                {
                                    online.SetPermanentBreakpoint(cpou, breakpoint, bp.InstancePath, bp.Tasks,
                                        bp.HitCountCondition, bp.HitCount);
                                }
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            bp.IsEnabled = false;
                        }
                        catch (Exception ex)
                        {
                            bp.IsEnabled = false;
                            throw ex;
                        }

                        // enabled
                        return true;
                    }
                    else
                    {
                        // When no compiled breakpoint matches the source position, the location
                        // text goes into the error message, the flag is cleared and the result is
                        // false.
                        string s = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotEnableBreakpoint");
                        string location = bp.GetLocationText();
                        string s2 = string.Format(s, location);
                        APEnvironment.MessageService.Error(s2, "CannotEnableBreakpoint");
                        bp.IsEnabled = false;
                        return false;
                    }
                }
            }
            bp.IsEnabled = false;
            return false;
        }

        /// <summary>
        /// Sets a data breakpoint by memory area, offset and data length. The flag is set first and
        /// cleared on any failure. A missing area/offset or a non-debuggable application raises
        /// ApplicationException, which the same catch handles: it shows an error with the data
        /// expression and returns false.
        /// </summary>
        private static bool EnableDataBreakpoint(BP bp, IOnlineApplication onlineApplication)
        {
            IBP5 ibp = bp;
            try
            {
                bp.IsEnabled = true;

                int nArea = -1;
                int nOffset = -1;
                bool bOk = bp.GetAreaAndOffset(out nArea, out nOffset);
                var onlApp = onlineApplication as IDebuggableOnlineApplication;
                if (bOk && onlApp != null)
                {
                    onlApp.SetDataBreakpoint(nArea, nOffset, ibp.DataLength,
                        bp.Tasks, bp.HitCountCondition, bp.HitCount, bp.Watchpoint, ibp.Condition, ibp.CodeToExecute + bp.GetWatchVariableCode(), ibp.LogMessageFormat);
                }
                else
                {
                    throw new ApplicationException();
                }
            }
            catch (Exception ex)
            {
                bp.IsEnabled = false;
                string sText = Strings.ErrorSetDataBreakpoint + "\r\n'" + ibp.Data + "'";
                // The exception text is appended only for OnlineManagerException. Other failures
                // show just the generic text and the data expression.
                sText += (ex is OnlineManagerException ? Environment.NewLine + Environment.NewLine + ex.Message : string.Empty);
                APEnvironment.MessageService.Error(sText, "Breakpoints");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disables a breakpoint.
        /// </summary>
        /// <param name="ibp"></param>
        public void DisableBreakpoint(IBP ibp)
        {
            // Disables a registered breakpoint. Locked breakpoints are left alone, and
            // unregistered ones throw. bIsEnabled is read from the passed instance before the
            // stored instance replaces bp. The device is contacted only if the application is
            // logged in and that flag was set.
            BP bp = ibp as BP;
            if (bp == null)
                throw new ArgumentNullException("bp");

            if (bp.Locked) { return; }

            bool bIsEnabled = bp.IsEnabled;
            if (!IsSet(bp))
                throw new InvalidOperationException("A breakpoint which is not set cannot be disabled.");

            bp = GetBreakpointByPosition(ibp) as BP;
            if (bp == null)
                throw new ArgumentNullException("bp");

            try
            {
                IOnlineApplication online = GetOnlineApplication(bp);
                if (online != null && bIsEnabled)
                {
                    if (bp.IsDataBreakpoint())
                    {
                        // Clearing a data breakpoint is best effort. Any exception is swallowed,
                        // and an error is shown only if IsEnabled is still true, which it is at
                        // this point because the finally block has not yet run.
                        try
                        {
                            // clear data breakpoint on device
                            int nArea = -1;
                            int nOffset = -1;
                            bp.GetAreaAndOffset(out nArea, out nOffset);
                            ((IDebuggableOnlineApplication)online).ClearDataBreakpoint(nArea, nOffset, bp.DataLength);
                        }
                        catch
                        {
                            // Remarks:
                            //     Catches an exception with ill-defined context information, because positively
                            //     the action will be performed 'on the best effort'.
                            if (bp.IsEnabled)
                            {
                                string sText = Strings.ErrorClearDataBreakpoint + "\r\n'" + bp.Data + "'";
                                APEnvironment.MessageService.Error(sText, "Breakpoints");
                            }
                        }
                        return;
                    }

                    ICompiledPOU cpou;
                    IBreakpoint breakpoint;
                    if (GetOnlineBreakpoint(bp, out cpou, out breakpoint))
                    {
                        // Watchpoints on an IOnlineApplication18 are cleared as execution points.
                        // Everything else is cleared as a permanent breakpoint. A breakpoint that
                        // no longer maps to compiled code gets no device call.
                        if (bp.Watchpoint && online is IOnlineApplication18)
                        {
                            (online as IOnlineApplication18).ClearExecutionpoint(cpou, breakpoint);
                            return;
                        }
                        online.ClearPermanentBreakpoint(cpou, breakpoint);
                    }
                }
            }
            finally
            {
                // The flag is cleared even when a device call throws. ClearBreakpoint relies on
                // this and restores the flag itself after an OnlineManagerException.
                bp.IsEnabled = false;
            }
        }

        /// <summary>
        /// Gets all existing breakpoints.
        /// </summary>
        /// <returns></returns>
        public IBP[] GetBreakpoints()
        {
            // Returns a copy, so callers such as ReloadBreakpoints can clear breakpoints while
            // they walk the result.
            IBP[] ibps = new IBP[_breakpoints.Count];
            _breakpoints.CopyTo(ibps);
            return ibps;
        }

        /// <summary>
        /// Gets all existing breakpoints.
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <returns></returns>
        public IBP[] GetBreakpoints(Guid applicationGuid)
        {
            // _breakpoints only gets entries from SetBreakpoint, which accepts BP instances only.
            // That is why the foreach can cast each entry to BP.
            ArrayList lst = new ArrayList();
            foreach (BP b in _breakpoints)
            {
                if (b.ApplicationGuid == applicationGuid)
                    lst.Add(b);
            }
            IBP[] ibps = new IBP[lst.Count];
            lst.CopyTo(ibps);
            return ibps;
        }

        /// <summary>
        /// Gets all existing breakpoints with a given instance path.
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="stInstancePath"></param>
        /// <returns></returns>
        public IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid, string stInstancePath)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            ArrayList lst = new ArrayList();
            // The instance path is normalized for the application before comparing.
            // IsSetForInstance then decides whether each breakpoint applies to that instance.
            string stValidInstancePath = InstancePathHelper.ExtractValidInstancePath(applicationGuid, stInstancePath);
            foreach (BP b in _breakpoints)
            {
                if (b.ApplicationGuid == applicationGuid
                    && b.ProjectHandle == nProjectHandle
                    && b.ObjectGuid == objectGuid
                    && b.IsSetForInstance(stValidInstancePath))
                {
                    lst.Add(b);
                }
            }
            IBP[] ibps = new IBP[lst.Count];
            lst.CopyTo(ibps);
            return ibps;
        }

        /// <summary>
        /// Gets all existing breakpoints for source.
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            ArrayList lst = new ArrayList();
            foreach (BP b in _breakpoints)
            {
                if (b.ApplicationGuid == applicationGuid
                    && b.ProjectHandle == nProjectHandle
                    && b.ObjectGuid == objectGuid)
                {
                    lst.Add(b);
                }
            }
            IBP[] ibps = new IBP[lst.Count];
            lst.CopyTo(ibps);
            return ibps;
        }

        /// <summary>
        /// Checks whether the current application is in the correct operating state or not.
        /// </summary>
        /// <returns>
        /// True if the step can be performed otherwise false.
        /// </returns>
        public bool CanRunToCursor(Guid applicationGuid)
        {
            // True only if the application is known, has a current position, and reports Running.
            // All four Can… checks use exactly this test.
            IOnlineApplication iAppl = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            return (iAppl != null
                    && iAppl.CurrentPosition != null
                    && iAppl.ApplicationState == ApplicationState.Running);
        }

        /// <summary>
        /// Checks whether the current application is in the correct operating state or not.
        /// </summary>
        /// <returns>
        /// True if the step can be performed otherwise false.
        /// </returns>
        public bool CanStepInto(Guid applicationGuid)
        {
            IOnlineApplication iAppl = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            return (iAppl != null
                    && iAppl.CurrentPosition != null
                    && iAppl.ApplicationState == ApplicationState.Running);
        }

        /// <summary>
        /// Checks whether the current application is in the correct operating state or not.
        /// </summary>
        /// <returns>
        /// True if the step can be performed otherwise false.
        /// </returns>
        public bool CanStepOver(Guid applicationGuid)
        {
            IOnlineApplication iAppl = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            return (iAppl != null
                    && iAppl.CurrentPosition != null
                    && iAppl.ApplicationState == ApplicationState.Running);
        }

        /// <summary>
        /// Checks whether the current application is in the correct operating state or not.
        /// </summary>
        /// <returns>
        /// True if the step can be performed otherwise false.
        /// </returns>
        public bool CanStepOut(Guid applicationGuid)
        {
            IOnlineApplication iAppl = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            return (iAppl != null
                    && iAppl.CurrentPosition != null
                    && iAppl.ApplicationState == ApplicationState.Running);
        }

        /// <summary>
        /// Collects every signature that implements the given interface. Each signature's base
        /// chain is walked through the global scope. The signature is added if any level lists the
        /// interface id, or is an interface instance whose base is the interface. The walk ends at
        /// the first hit or when the scope lookup returns null.
        /// </summary>
        private static void FindImplementingPOUsInterfaces(
                    ICompileContext comcon,
                    ISignature signInterface,
                    List<ISignature> signFound)
        {
            var gs = comcon.CreateGlobalIScope();
            foreach (ISignature sign in comcon.AllSignatures)
            {
                ISignature signTmp = sign;
                bool bIsFound = false;
                while (signTmp != null)
                {
                    foreach (int id in signTmp.InterfaceIds)
                    {
                        if (id == signInterface.Id)
                        {
                            signFound.Add(sign);
                            bIsFound = true;
                        }
                    }

                    if (signTmp.POUType == Operator.CMPITFINST &&
                        signTmp.BaseSignatureId == signInterface.Id)
                    {
                        signFound.Add(sign);
                        bIsFound = true;
                    }

                    if (bIsFound) break;
                    signTmp = gs[signTmp.BaseSignatureId];
                }
            }
        }

        /// <summary>
        /// Places the step-into temporary breakpoints. First the step-over set is placed. Then, for
        /// each step-in successor, the callee signatures are gathered by call kind, and a temporary
        /// breakpoint is set at each callee's entry breakpoint. LHashSet keeps each signature id
        /// once, even if several successors reach the same callee.
        /// </summary>
        public void SetStepIntoBreakpoints(IOnlineApplication onlappl,
                    ICompileContext comcon,
                    ICompiledPOU cpou,
                    IBreakpoint breakpoint)
        {
            SetStepOverBreakpoints(onlappl, comcon, cpou, breakpoint);

            IStepInPosition[] successors = breakpoint.StepInSuccessors;
            if (successors == null)
                return;

            var signSource = new LHashSet<int>();
            foreach (var successor in successors)
            {
                switch (successor.KindOfCall)
                {
                    case KindOfCall.CALL:
                    case KindOfCall.CALLI:
                        ISignature signature = comcon.GetSignatureById(successor.SignatureId);
                        if (signature == null)
                            continue;
                        signSource.Add(signature.Id);
                        break;

                    // A virtual call may land in any override. The called method and every
                    // same-named method of classes derived from its parent are collected. For
                    // example, M defined in A, with C extending B extending A: C's base chain
                    // reaches A, so C's sub-signature M is added.
                    case KindOfCall.CALLVIRT:
                        ISignature signMethod = comcon.GetSignatureById(successor.SignatureId);
                        var asignTmp = comcon.AllSignatures;
                        signSource.Add(signMethod.Id);
                        foreach (ISignature sign in asignTmp)
                        {
                            // search all POUs, which are inherited from the method parent
                            int baseSignIdTmp = sign.BaseSignatureId;
                            bool methodSignFound = false;
                            // -1 marks the end of the base chain. An unresolved base id also stops
                            // the walk for this signature.
                            while (baseSignIdTmp != -1)
                            {
                                if (baseSignIdTmp == signMethod.ParentSignatureId)
                                {
                                    methodSignFound = true;
                                    break;
                                }
                                else
                                {
                                    ISignature signTmp = comcon.GetSignatureById(baseSignIdTmp);
                                    if (signTmp == null)
                                        break;
                                    baseSignIdTmp = signTmp.BaseSignatureId;
                                }
                            }
                            if (methodSignFound)
                            {
                                foreach (ISignature signSub in sign.SubSignatures)
                                {
                                    if (signSub.Name == signMethod.Name)
                                    {
                                        signSource.Add(signSub.Id);
                                        break;
                                    }
                                }
                            }
                        }
                        break;

                    // For an interface call, FindImplementingPOUsMethod resolves the implementing
                    // methods from the interface and its parent signature. Their ids join the
                    // callee set.
                    case KindOfCall.CALLITF:
                        ISignature signInterface = comcon.GetSignatureById(successor.SignatureId);
                        if (signInterface != null)
                        {
                            ISignature signInterfaceParent = comcon.GetSignatureById(signInterface.ParentSignatureId);
                            var implementingPOUsInterfaces = new List<ISignature>();
                            FindImplementingPOUsMethod(comcon,
                                signInterfaceParent,
                                signInterface,
                                implementingPOUsInterfaces);

                            signSource.AddRange(implementingPOUsInterfaces.Select(
                                s => s.Id));
                        }
                        break;

                    default:
                        break;
                }
            }

            var signatures = from id in signSource
                             let signature = comcon.GetSignatureById(id)
                             where signature != null
                             select signature;
            // Callees without compiled code or without breakpoints are skipped. IBreakpointList2
            // supplies the entry breakpoint directly. Otherwise the last breakpoint in the list is
            // used.
            foreach (var signature in signatures)
            {
                var cpouTmp = comcon.GetCompiledPOUById(signature.Id);
                if (cpouTmp == null || cpouTmp.BreakpointList == null || cpouTmp.BreakpointList.Count == 0)
                    continue;

                IBreakpoint bpn = null;
                if (cpouTmp.BreakpointList is IBreakpointList2)
                {
                    bpn = (cpouTmp.BreakpointList as IBreakpointList2).First;
                }
                else
                {
                    // as fallback we select the last breakpoint
                    bpn = cpouTmp.BreakpointList[cpouTmp.BreakpointList.Count - 1];
                }
                onlappl.SetTemporaryBreakpoint((ICompiledPOU)cpouTmp, bpn, null, null);
            }
        }

        /// <summary>
        /// IBreakpoint3 gives the index of the breakpoint where exception handling continues. Only
        /// an index in [0, Count) of this POU's breakpoint list is used. Negative or larger values
        /// mean no handler here, and the result is false.
        /// </summary>
        public bool SetExceptionHandlingBreakpoint(IOnlineApplication onlappl, ICompileContext comcon, ICompiledPOU cpou, IBreakpoint breakpoint)
        {
            var bp3 = breakpoint as IBreakpoint3;
            if (bp3 != null)
            {
                var exhSuccessor = bp3.ExceptionHandlingSuccessor;
                if (exhSuccessor >= 0 && exhSuccessor < cpou.BreakpointList.Count)
                {
                    var bpn = cpou.BreakpointList[exhSuccessor];
                    onlappl.SetTemporaryBreakpoint((ICompiledPOU)cpou, bpn, null, null);
                    return true;
                }
            }
            return false;
        }

        public void SetExceptionHandlingBreakpoints(IOnlineApplication onlappl, ICompileContext comcon,
            ICompiledPOU cpou, IBreakpoint breakpoint)
        {
            // If the current breakpoint has no handler in its own POU, the callers are searched
            // instead. Entry 0 is the current frame, so the walk starts at 1 and needs at least
            // two entries. The cpou parameter is overwritten per entry. A null breakpoint makes
            // the single-breakpoint call return false, and the walk moves on.
            if (breakpoint is IBreakpoint3 && !SetExceptionHandlingBreakpoint(onlappl, comcon, cpou, breakpoint))
            {
                // Analyze the calling entries on the call stack to find the breakpoint
                // for the exception handling.
                var callStack = onlappl.CallStack;
                if (callStack == null || callStack.Length < 2)
                {
                    return;
                }

                for (int entry = 1; entry < callStack.Length; ++entry)
                {
                    IBreakpoint bpn = GetBreakpointByCallStackEntry(callStack[entry],
                        comcon, out cpou);

                    if (SetExceptionHandlingBreakpoint(onlappl, comcon, cpou, bpn))
                    {
                        // found breakpoint for exception handling
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets breakpoints for single stepping.
        /// </summary>
        /// <param name="onlappl"></param>
        /// <param name="comcon"></param>
        /// <param name="cpou"></param>
        /// <param name="breakpoint"></param>
        public void SetStepOverBreakpoints(IOnlineApplication onlappl,
                    ICompileContext comcon,
                    ICompiledPOU cpou,
                    IBreakpoint breakpoint)
        {
            // Successors are indices into this POU's breakpoint list. A statement without
            // successors is the end of the POU, so stepping over it becomes a step out. After the
            // successor breakpoints, an exception-handling breakpoint is added, so a thrown
            // exception also stops.
            int[] successors = breakpoint.Successors;
            if (successors == null || successors.Length == 0)
            {
                SetStepOutBreakpoints(onlappl, comcon);
                return;
            }

            foreach (int successor in successors)
            {
                IBreakpoint bpn = cpou.BreakpointList[successor];
                onlappl.SetTemporaryBreakpoint(cpou, bpn, null, null);
            }

            SetExceptionHandlingBreakpoints(onlappl, comcon, cpou, breakpoint);
        }

        /// <summary>
        /// Returns a breakpoint by it's location within a call stack entry.
        /// </summary>
        /// <param name="csEntry"></param>
        /// <param name="comcon"></param>
        /// <returns></returns>
        public IBreakpoint GetBreakpointByCallStackEntry(ICallStackEntry csEntry,
                    ICompileContext comcon, out ICompiledPOU cpou)
        {
            // Maps a call-stack entry to a breakpoint. The entry's code address selects the POU.
            // It is then made relative to the POU's code start, for example 0x1A40 minus 0x1A00
            // gives 0x40. That offset is looked up as a statement position first and as a step-out
            // position second. A POU without a breakpoint list gives null.
            IDataLocation dataloc = csEntry.LocationPOU;
            cpou = comcon.GetPOUByCodePosition(dataloc.Area, (uint)dataloc.Offset);

            if (cpou == null)
            {
                return null;
            }

            IBreakpoint bpn = null;
            ISignature sign = comcon.GetSignatureById(cpou.SignatureId);
            if (cpou.BreakpointList == null)
            {
                // POU without code or interface
                return null;
            }
            else
            {
                int nOffset = dataloc.Offset - cpou.CompiledCode.Location.Offset;
                bpn = cpou.BreakpointList.GetByCodePosition(nOffset);
                if (bpn == null)
                {
                    IStepInPosition sip;
                    bpn = cpou.BreakpointList.GetByStepOutPosition(nOffset, out sip);
                }
            }

            return bpn;
        }

        /// <summary>
        /// Sets breakpoints for single stepping out (return).
        /// </summary>
        /// <param name="onlappl"></param>
        /// <param name="comcon"></param>
        public void SetStepOutBreakpoints(IOnlineApplication onlappl, ICompileContext comcon)
        {
            // Places one temporary breakpoint at the first caller frame that can take one. At
            // least two stack entries are needed, since entry 0 is the current frame. cpouCur, the
            // POU at the current position, is needed to find the following task when returning
            // from a task cycle.
            ICallStackEntry[] callStack = onlappl.CallStack;
            if (callStack == null || callStack.Length < 2)
            {
                return;
            }

            ICompiledPOU cpouCur = comcon.GetPOUByCodePosition(onlappl.CurrentPosition.Area,
                         (uint)onlappl.CurrentPosition.Offset);

            for (int nStackEntry = 1; nStackEntry < callStack.Length; ++nStackEntry)
            {
                IDataLocation dataloc = callStack[nStackEntry].LocationPOU;

                ICompiledPOU cpou = comcon.GetPOUByCodePosition(dataloc.Area, (uint)dataloc.Offset);

                if (cpou != null)
                {
                    IBreakpoint bpn = null;
                    ISignature sign = comcon.GetSignatureById(cpou.SignatureId);

                    // A caller counts as a task frame if its compiled name starts with CALLTASK__
                    // or its signature has the task-cycle attribute. For example,
                    // "CALLTASK__MainTask" compares equal over the first ten characters.
                    bool bIsTaskID = String.Compare(cpou.Name, 0, "CALLTASK__",
                                                    0, "CALLTASK__".Length) == 0;
                    if (!bIsTaskID &&
                        sign.HasAttribute(CompileAttributes.ATTRIBUTE_TASKCYCLE) == true)
                    {
                        bIsTaskID = true;
                    }

                    if (bIsTaskID)
                    {
                        // Returning from a task stops at the last breakpoint of the task that
                        // follows. If no following task is found, the frame is handled like any
                        // other caller below.
                        ICompiledPOU successorTask = comcon.GetTaskSuccessor(cpouCur, sign);
                        if (successorTask != null)
                        {
                            // post end of task -- return from task
                            // for downward compatibility take the last breakpoint
                            bpn = successorTask.BreakpointList[successorTask.BreakpointList.Count - 1];
                            onlappl.SetTemporaryBreakpoint(successorTask, bpn, null, null);
                            break;
                        }
                    }

                    // The return address in the caller usually maps to a step-out position, not a
                    // statement start. The stored StepOutBreakpoint of that position is used then.
                    // The first frame that yields a breakpoint ends the loop.
                    if (cpou.BreakpointList != null)
                    {
                        int nOffset = dataloc.Offset - cpou.CompiledCode.Location.Offset;
                        bpn = cpou.BreakpointList.GetByCodePosition(nOffset);
                        if (bpn != null)
                        {
                            onlappl.SetTemporaryBreakpoint(cpou, bpn, null, null);
                            break;
                        }
                        else
                        {
                            IStepInPosition sip;
                            bpn = cpou.BreakpointList.GetByStepOutPosition(nOffset, out sip);
                            if (bpn != null && sip != null)
                            {
                                onlappl.SetTemporaryBreakpoint(cpou, sip.StepOutBreakpoint, null, null);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Execute to the next statement (in a subordinate POU).
        /// </summary>
        /// <param name="applicationGuid"></param>
        public void StepInto(Guid applicationGuid)
        {
            // Stepping needs a logged-in application that is halted at a position while reporting
            // Running, plus a compile context. If no breakpoint exists at the current position, no
            // temporary breakpoints are set, but the application is still started.
            IOnlineApplication onlappl = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            if (onlappl != null)
            {
                if (!onlappl.IsLoggedIn) { return; }
                if (onlappl.CurrentPosition == null || onlappl.ApplicationState != ApplicationState.Running) { return; }

                ICompileContext comcon = LMHelper.GetCompileContext(applicationGuid);
                if (comcon == null) { return; }

                ICompiledPOU cpou;
                IBreakpoint breakpoint = comcon.GetBreakpointByCodePosition(onlappl.CurrentPosition.Area,
                     (uint)onlappl.CurrentPosition.Offset, out cpou);

                if (breakpoint != null)
                {
                    SetStepIntoBreakpoints(onlappl, comcon, cpou, breakpoint);
                }

                // Start must come after the temporary breakpoints are placed, or execution would
                // not halt at them.
                onlappl.Start();
            }
        }

        /// <summary>
        /// Execute to the next statement (at the same level of POUs).
        /// </summary>
        /// <param name="applicationGuid"></param>
        public void StepOver(Guid applicationGuid)
        {
            IOnlineApplication onlappl = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            if (onlappl != null)
            {
                if (!onlappl.IsLoggedIn) { return; }
                if (onlappl.CurrentPosition == null || onlappl.ApplicationState != ApplicationState.Running) { return; }

                ICompileContext comcon = LMHelper.GetCompileContext(applicationGuid);
                if (comcon == null) { return; }

                ICompiledPOU cpou;
                IBreakpoint breakpoint = comcon.GetBreakpointByCodePosition(onlappl.CurrentPosition.Area,
                     (uint)onlappl.CurrentPosition.Offset, out cpou);

                if (breakpoint != null)
                {
                    SetStepOverBreakpoints(onlappl, comcon, cpou, breakpoint);
                }

                onlappl.Start();
            }
        }

        /// <summary>
        /// Execute to the next statement after returning from a subordinate POU (level up).
        /// </summary>
        /// <param name="applicationGuid"></param>
        public void StepOut(Guid applicationGuid)
        {
            IOnlineApplication onlappl = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            if (onlappl != null)
            {
                if (!onlappl.IsLoggedIn) { return; }
                if (onlappl.CurrentPosition == null || onlappl.ApplicationState != ApplicationState.Running) { return; }

                ICompileContext comcon = LMHelper.GetCompileContext(applicationGuid);
                if (comcon == null) { return; }

                // Step out needs no breakpoint at the current position. It works only from the
                // call stack.
                SetStepOutBreakpoints(onlappl, comcon);

                onlappl.Start();
            }
        }

        /// <summary>
        /// Turns the caret of the front editor into a compiled breakpoint. The editor must be in
        /// online mode, as the asserts expect. The selection start may be adjusted by an editor
        /// with modifiable breakpoints. A temporary BP is created at the matched start position but
        /// never registered. The result is null when the position is not a breakpoint position or
        /// has no compiled breakpoint.
        /// </summary>
        public IBreakpoint GetBreakpointByCurrentEditorPosition(out ICompiledPOU cpou, out IBP theBp)
        {
            var ev = APEnvironment.Engine.Frame.EditorViewInFront;
            var ihom = ev as IHasOnlineMode;
            Debug.Assert(ihom != null);
            Debug.Assert(ihom.OnlineState.OnlineApplication != Guid.Empty);
            ev.GetSelection(out var nPosition, out var nLength);
            if (ev is IHasModifiableBreakpoints)
            {
                nPosition = (ev as IHasModifiableBreakpoints).ModifyPositionForBreakpoint(nPosition);
            }

            cpou = null;
            theBp = null;
            if (IsBreakpointPosition(ihom.OnlineState.OnlineApplication, ev.Editor.ProjectHandle, ev.Editor.ObjectGuid, nPosition, out var nStartPos, out nLength))
            {
                theBp = CreateBreakpoint(ihom.OnlineState.OnlineApplication, ev.Editor.ProjectHandle, ev.Editor.ObjectGuid, nStartPos, ihom.OnlineState.InstancePath, null, HitCountCondition.None, -1);
            }

            return ((theBp != null && GetOnlineBreakpoint(theBp as BP, out cpou, out var breakpoint2))? breakpoint2 : null);
        }

        /// <summary>
        /// runs to the cursor of the active editor.
        /// </summary>
        /// <param name="guidApplication"></param>
        public void RunToCursor(Guid guidApplication)
        {
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
            Debug.Assert(APEnvironment.Engine.Frame != null);

            ICompiledPOU cpou;
            IBP bpTmp;
            var breakpoint = GetBreakpointByCurrentEditorPosition(out cpou, out bpTmp);

            // Runs only when a compiled breakpoint and POU were found. A temporary breakpoint is
            // set with the first instance path and the tasks, then the application is started.
            if (breakpoint != null && cpou != null && bpTmp is IBP6)
            {
                IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(Common.ActiveApplicationGuid);
                string stInstancePath = string.Empty;
                if ((bpTmp as IBP6).InstancePaths.Count() > 0)
                {
                    // use first instance path for the online actions
                    stInstancePath = (bpTmp as IBP6).InstancePaths.First();
                }
                app.SetTemporaryBreakpoint(cpou, breakpoint, stInstancePath, bpTmp.Tasks);
                app.Start();
            }
        }

        /// <summary>
        /// Adds one or more instance paths to a running breakpoint.
        /// </summary>
        /// <param name="bp"></param>
        /// <param name="instancePaths"></param>
        internal void AddInstancePaths(BP bp, string[] instancePaths)
        {
            // The breakpoint is disabled and enabled again so the device gets the new instance
            // list. The re-enable runs whatever the earlier enabled state was. The change event
            // saves the list.
            bp.AddInstancePaths(instancePaths);
            DisableBreakpoint(bp);
            EnableBreakpoint(bp);
            RaiseBreakpointChanged(new BPEventArgs(bp));
        }

        /// <summary>
        /// Removes one or more instance from a running breakpoint.
        /// </summary>
        /// <param name="bp"></param>
        /// <param name="instancePaths"></param>
        internal void RemoveInstancePaths(BP bp, string[] instancePaths)
        {
            bp.RemoveInstancePaths(instancePaths);
            // After removal, the breakpoint is re-enabled only if at least one instance path
            // remains. If none remain, it stays disabled.
            DisableBreakpoint(bp);
            if (bp.InstancePaths.Count() > 0)
                EnableBreakpoint(bp);
            RaiseBreakpointChanged(new BPEventArgs(bp));
        }

        /// <summary>
        /// Directly sets the instance paths of a breakpoint without triggering the modification actions.
        /// </summary>
        /// <param name="bp"></param>
        /// <param name="instancePaths"></param>
        internal void SetInstancePaths(BP bp, string[] instancePaths)
        {
            // Only the stored paths and the saved options change. No disable/enable cycle runs, so
            // a breakpoint already on the device keeps its old instance set there.
            bp.InstancePaths = instancePaths;
            RaiseBreakpointChanged(new BPEventArgs(bp));
        }

        /// <summary>
        /// Gets current statement (breakpoint hit).
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="nPosition"></param>
        /// <param name="nLength"></param>
        /// <param name="stInstancePath"></param>
        /// <param name="stTask"></param>
        /// <param name="nCurrentHitCount"></param>
        /// <returns></returns>
        public bool GetCurrentStatement(Guid applicationGuid, out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nLength,
            out string stInstancePath, out string stTask, out int nCurrentHitCount)
        {
            ISignature sign;

            // The current statement is the first call-stack entry that carries source information.
            // The hit count comes from the online application even when no breakpoint is found.
            IBreakpoint breakpoint = GetBreakpointByCurrentStatement(applicationGuid, out sign, out nCurrentHitCount, out stInstancePath);

            return GetStatementByBreakpoint(applicationGuid, breakpoint, sign, out nProjectHandle, out objectGuid, out nPosition,
                out nLength, out stTask);
        }

        /// <summary>
        /// Gets statement from current call stack.
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="nPosition"></param>
        /// <param name="nLength"></param>
        /// <param name="stInstancePath">Editor instance path</param>
        /// <param name="stTask"></param>
        /// <param name="nCurrentHitCount"></param>
        /// <param name="bIsOnStackTop">true, if statement is top of stack (in application)</param>
        /// <returns></returns>
        public bool GetStatementOnCallstack(Guid applicationGuid, out int nProjectHandle, out Guid objectGuid,
            out long nPosition, out int nLength, out string stInstancePath, out string stTask,
            out int nCurrentHitCount, out bool bIsOnStackTop)
        {
            ISignature sign;
            // Unlike GetCurrentStatement, this uses the call-stack entry selected by position
            // changes or by SetCurrentCallstackEntry. That entry may be below the top of the
            // stack.
            IBreakpoint breakpoint = GetBreakpointByActiveCallstackEntry(applicationGuid, out sign, out nCurrentHitCount, out stInstancePath, out bIsOnStackTop);
            return GetStatementByBreakpoint(applicationGuid, breakpoint, sign, out nProjectHandle, out objectGuid, out nPosition,
                                            out nLength, out stTask);
        }

        /// <summary>
        /// Turns a compiled breakpoint into a source location. The defaults (-1, Guid.Empty, -1, 0,
        /// null) are returned when the breakpoint or signature is null or the POU cannot be found.
        /// The project handle is mapped back to the source-library handle, the reverse of the
        /// mapping applied on entry elsewhere. stTask is always null.
        /// </summary>
        private bool GetStatementByBreakpoint(Guid applicationGuid, IBreakpoint breakpoint, ISignature signature,
            out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nLength, out string stTask)
        {
            //initialize default return values
            nProjectHandle = -1;
            objectGuid = Guid.Empty;
            nPosition = -1;
            nLength = 0;
            stTask = null;

            if (breakpoint != null && signature != null)
            {
                ICompiledPOU cpou = LMHelper.GetCompileContext(applicationGuid).GetCompiledPOUById(signature.Id);
                if (cpou == null)
                {
                    return false;
                }

                ISourcePosition spos = cpou.GetSourcePositionOfBreakpoint(breakpoint);
                nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetSourceLibraryProjectHandle(spos.ProjectHandle);
                objectGuid = spos.ObjectGuid;
                nPosition = PositionHelper.CombinePosition(spos.Position, spos.PositionOffset);
                nLength = spos.Length;
                stTask = null;

                return true;
            }
            return false;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Each event keeps its handlers in a WeakMulticastDelegate field through CombineUnique and
        /// Remove. The On… methods raise them with Invoke and an object array of sender and
        /// arguments.
        /// </summary>
        public event BPEventHandler BreakpointSet
        {
            add
            {
                _ehBreakpointSet
                    = WeakMulticastDelegate.CombineUnique(_ehBreakpointSet, value);
            }
            remove
            {
                _ehBreakpointSet
                    = WeakMulticastDelegate.Remove(_ehBreakpointSet, value);
            }
        }

        public event BPEventHandler BreakpointCleared
        {
            add
            {
                _ehBreakpointCleared
                    = WeakMulticastDelegate.CombineUnique(_ehBreakpointCleared, value);
            }
            remove
            {
                _ehBreakpointCleared
                    = WeakMulticastDelegate.Remove(_ehBreakpointCleared, value);
            }
        }

        public event BPEventHandler BreakpointChanged
        {
            add
            {
                _ehBreakpointChanged
                    = WeakMulticastDelegate.CombineUnique(_ehBreakpointChanged, value);
            }
            remove
            {
                _ehBreakpointChanged
                    = WeakMulticastDelegate.Remove(_ehBreakpointChanged, value);
            }
        }

        public event EventHandler CurrentStatementChanged
        {
            add
            {
                _ehCurrentStatementChanged
                    = WeakMulticastDelegate.CombineUnique(_ehCurrentStatementChanged, value);
            }
            remove
            {
                _ehCurrentStatementChanged
                    = WeakMulticastDelegate.Remove(_ehCurrentStatementChanged, value);
            }
        }

        public event EventHandler ActiveExecutionpointsRestored
        {
            add
            {
                _ehActiveExecutionpointsRestored
                    = WeakMulticastDelegate.CombineUnique(_ehActiveExecutionpointsRestored, value);
            }
            remove
            {
                _ehActiveExecutionpointsRestored
                    = WeakMulticastDelegate.Remove(_ehActiveExecutionpointsRestored, value);
            }
        }

        public event EventHandler<OnlineEventArgs> ExecutionpointsRestored
        {
            add { _ehExecutionpointsRestored = WeakMulticastDelegate.CombineUnique(_ehExecutionpointsRestored, value); }
            remove { _ehExecutionpointsRestored = WeakMulticastDelegate.Remove(_ehExecutionpointsRestored, value); }
        }
        public event EventHandler<OnlineEventArgs> BeforeCheckExecutionpointsRemainActive
        {
            add { _ehBeforeCheckExecutionpointsRemainActive = WeakMulticastDelegate.CombineUnique(_ehBeforeCheckExecutionpointsRemainActive, value); }
            remove { _ehBeforeCheckExecutionpointsRemainActive = WeakMulticastDelegate.Remove(_ehBeforeCheckExecutionpointsRemainActive, value); }
        }

        #endregion

        #endregion

        #region Protected

        /// <summary>
        /// Raises the event <see cref="BreakpointSet"/>.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnBreakpointSet(BPEventArgs e)
        {
            // The list is saved before listeners run, so handlers that read options see the new
            // state. SaveBreakpoints does nothing while a reload suppresses saving.
            SaveBreakpoints();

            if (_ehBreakpointSet != null)
            {
                _ehBreakpointSet.Invoke(new object[] { this, e });
            }
        }

        /// <summary>
        /// Raises the event <see cref="BreakpointCleared"/>.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnBreakpointCleared(BPEventArgs e)
        {
            SaveBreakpoints();

            if (_ehBreakpointCleared != null)
            {
                _ehBreakpointCleared.Invoke(new object[] { this, e });
            }
        }

        /// <summary>
        /// Raises the event <see cref="BreakpointChanged"/>.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnBreakpointChanged(BPEventArgs e)
        {
            // Changes raised by RaiseBreakpointChanged, for instance from the instance-path
            // methods, reach options through this save.
            SaveBreakpoints();

            if (_ehBreakpointChanged != null)
            {
                _ehBreakpointChanged.Invoke(new object[] { this, e });
            }
        }

        /// <summary>
        /// Raises the event <see cref="CurrentStatementChanged"/>.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCurrentStatementChanged(EventArgs e)
        {
            if (_ehCurrentStatementChanged != null)
            {
                _ehCurrentStatementChanged.Invoke(new object[] { this, e });
            }
        }

        /// <summary>
        /// The execution-point restore events only notify. Nothing is saved here.
        /// </summary>
        protected virtual void OnActiveExecutionpointsRestored(EventArgs e)
        {
            if (_ehActiveExecutionpointsRestored != null) { _ehActiveExecutionpointsRestored.Invoke(new object[] { this, e }); }
        }

        protected virtual void OnExecutionpointsRestored(OnlineEventArgs e)
        {
            if (_ehExecutionpointsRestored != null) { _ehExecutionpointsRestored.Invoke(new object[] { this, e }); }
        }

        protected virtual void OnBeforeCheckExecutionpointsRemainActive(OnlineEventArgs e)
        {
            if (_ehBeforeCheckExecutionpointsRemainActive != null) { _ehBeforeCheckExecutionpointsRemainActive.Invoke(new object[] { this, e }); }
        }

        #endregion

        #region Internal Methods

        internal void RaiseBreakpointChanged(BPEventArgs e)
        {
            OnBreakpointChanged(e);
        }

        /// <summary>
        /// Membership is decided by Equals through ArrayList.IndexOf, not by reference.
        /// </summary>
        internal bool IsSet(IBP bp)
        {
            return _breakpoints.IndexOf(bp) >= 0;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Finds the compiled POU and compiled breakpoint for a registered breakpoint in its
        /// application's compile context. Any exception gives false with both outputs null.
        /// Step-into breakpoints use the step-into lookup when the list supports
        /// IBreakpointCollection. All others look up by the combined source position.
        /// </summary>
        private bool GetOnlineBreakpoint(BP bp, out ICompiledPOU compiledPOU, out IBreakpoint breakpoint)
        {
            Debug.Assert(bp != null);

            compiledPOU = null;
            breakpoint = null;

            try
            {
                ICompileContext cc = LMHelper.GetCompileContext(bp.ApplicationGuid);
                if (cc == null)
                {
                    return false;
                }

                compiledPOU = LMHelper.FindCompiledPOU(cc, bp);
                if (compiledPOU == null)
                {
                    return false;
                }

                var bpl = compiledPOU.BreakpointList;
                if (bpl == null)
                {
                    return false;
                }
                else if (bp.StepIntoBreakpoint && bpl is IBreakpointCollection)
                {
                    breakpoint = (bpl as IBreakpointCollection).GetStepIntoBreakpointBySourcePosition(
                        new MySourcePosition(bp.ProjectHandle, bp.ObjectGuid, bp.Position));
                }
                else
                {
                    breakpoint = bpl.FindBySourcePosition(
                        new MySourcePosition(bp.ProjectHandle, bp.ObjectGuid, bp.Position));
                }

                return breakpoint != null;
            }
            catch
            {
                return false;
            }
        }

        private bool HasOnlineBreakpoint(BP bp)
        {
            ICompiledPOU compiledPOU;
            IBreakpoint breakpoint;

            return GetOnlineBreakpoint(bp, out compiledPOU, out breakpoint);
        }

        /// <summary>
        /// Gets the online application for a BP. If the application isn't logged in, it returns null.
        /// </summary>
        /// <param name="bp"></param>
        /// <returns></returns>
        private IOnlineApplication GetOnlineApplication(IBP bp)
        {
            // Only logged-in applications are considered. If listing them throws, the result is
            // treated as an empty list, so the method returns null. CanSetBreakpoint, by contrast,
            // asks GetApplication, which also finds applications that are not logged in.
            Debug.Assert(bp != null);

            IOnlineApplication[] appls;
            try
            {
                appls = APEnvironment.OnlineMgr.GetLoggedInApplications(false);
            }
            catch
            {
                appls = new IOnlineApplication[0];
            }
            foreach (IOnlineApplication appl in appls)
            {
                if (appl.ApplicationGuid == bp.ApplicationGuid)
                {
                    return appl;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a breakpoint by using it's area/offset.
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <param name="usAreaBP"></param>
        /// <param name="uiOffsetBP"></param>
        /// <returns></returns>
        private IBreakpoint GetBreakpointByAreaOffset(Guid applicationGuid, ushort usAreaBP,
            uint uiOffsetBP, out ISignature sign)
        {
            // Without a compile context, both outputs are null. The signature is set only when a
            // POU was found at that code position.
            var cc = LMHelper.GetCompileContext(applicationGuid);
            ICompiledPOU cpou = null;
            sign = null;
            if (cc != null)
            {
                IBreakpoint bp = cc.GetBreakpointByCodePosition(usAreaBP,
                    uiOffsetBP, out cpou);
                if (cpou != null)
                {
                    sign = cc.GetSignatureById(cpou.SignatureId);
                }
                return bp;
            }
            return null;
        }

        /// <summary>
        /// Resolves a code location to a breakpoint and builds the instance path shown for it. A
        /// masked state equal to OperatingState.Unknown means the flag is not set. In simulation,
        /// ICompileContext2 is searched with its extra flag set; without that interface, the
        /// breakpoint stays null.
        /// </summary>
        private IBreakpoint GetBreakpointByLocation(IDataLocation dataLoc,
            IOnlineApplication onlineApp, ICompileContext cc,
            out ISignature signature, out string stInstancePath)
        {
            signature = null;
            stInstancePath = null;
            if (dataLoc != null && cc != null)
            {
                ICompiledPOU cpou = null;
                IBreakpoint bp = null;
                if ((onlineApp.OperatingState & OperatingState.SimulationActive) != OperatingState.Unknown)
                {
                    // simulated target/device-> search also for internal exceptions
                    var cc2 = cc as ICompileContext2;
                    if (cc2 != null)
                    {
                        bp = cc2.FindBreakpointByCodePosition(dataLoc.Area,
                                (uint)dataLoc.Offset, true, out cpou);
                    }
                }
                else
                {
                    bp = cc.GetBreakpointByCodePosition(dataLoc.Area,
                                (uint)dataLoc.Offset, out cpou);
                }
                if (bp != null && cpou != null)
                {
                    signature = cc.GetSignatureById(cpou.SignatureId);
                    stInstancePath = onlineApp.CurrentInstancePath;
                    string stAppName = ObjectIdApplication.GetApplicationName(ObjectId.InPrimaryProject(onlineApp.ApplicationGuid).As<IApplicationObject>());
                    // Without a current instance path from the device, one is built from the
                    // application name. A program or configuration POU adds its library namespace,
                    // if it comes from a library, and then its name, for example "App.PLC_PRG". An
                    // FB or method instance adds its parent's name, and its own name too unless
                    // the parent is a global instance. Other POU types get just the application
                    // name.
                    if (stInstancePath == null)
                    {
                        stInstancePath = stAppName;
                        if (signature.POUType == Operator.CMPPROGRAM
                            || signature.POUType == Operator.CMPCONFIGPOU)
                        {
                            if (cc is ICompileContext8 && !string.IsNullOrEmpty(signature.LibraryPath))
                                stInstancePath += "." + ((cc as ICompileContext8).GetLibraryNamespace(signature.LibraryPath)) + "." + signature.OrgName;
                            else
                                stInstancePath += "." + signature.OrgName;
                        }
                        else if (signature.POUType == Operator.CMPFBINST || signature.POUType == Operator.CMPMETHODINST)
                        {
                            ISignature signInst = cc.GetSignatureById(signature.ParentSignatureId);
                            if (signInst != null)
                            {
                                stInstancePath += "." + signInst.OrgName;
                            }
                            if (signInst.POUType != Operator.CMPGLOBALINST)
                            {
                                stInstancePath += "." + signature.OrgName;
                            }
                        }
                    }
                    else
                    {
                        // A device-supplied instance path is only prefixed with the application
                        // name, for example "Main.fb1" becomes "App.Main.fb1".
                        stInstancePath = stAppName + "." + stInstancePath;
                    }

                    return bp;
                }
            }
            return null;
        }

        private IBreakpoint GetBreakpointByCurrentStatement(Guid applicationGuid, out ISignature signature,
            out int nCurrentHitCount, out string stInstancePath)
        {
            stInstancePath = null;
            signature = null;
            nCurrentHitCount = -1;

            var onlApp = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            if (onlApp == null)
            {
                return null;
            }

            nCurrentHitCount = onlApp.CurrentHitCount;

            stInstancePath = null;
            var callStack = onlApp.CallStack;
            var cc = LMHelper.GetCompileContext(applicationGuid);

            // The stack is searched only while the application is halted at a position. Only
            // ICallStackEntry2 entries carry location information. The first one with a source
            // position decides the result, and later entries are ignored.
            if (onlApp.CurrentPosition != null)
            {
                foreach (var ce in callStack)
                {
                    IDataLocation dataLoc = null;
                    IDataLocationInformation info = null;
                    if (ce is ICallStackEntry2)
                    {
                        dataLoc = (ce as ICallStackEntry2).LocationPOU;
                        info = (ce as ICallStackEntry2).LocationInformation;
                    }
                    if (info != null && info.SourcePosition != null)
                    {
                        return GetBreakpointByLocation(dataLoc, onlApp, cc, out signature, out stInstancePath);
                    }
                }
            }
            signature = null;
            return null;
        }

        private IBreakpoint GetBreakpointByActiveCallstackEntry(Guid applicationGuid, out ISignature signature,
            out int nCurrentHitCount, out string stInstancePath, out bool bIsOnStackTop)
        {
            nCurrentHitCount = -1;
            stInstancePath = null;
            signature = null;
            bIsOnStackTop = false;

            // Returns the breakpoint of the selected call-stack entry. An entry that names a
            // different application is ignored; entries without that interface are not filtered.
            if (_currentCallstackEntry == null)
            {
                return null;
            }
            if (_currentCallstackEntry is IDataLocationInformation3 && (_currentCallstackEntry as IDataLocationInformation3).ApplicationGuid != applicationGuid)
            {
                return null;
            }

            var onlApp = APEnvironment.OnlineMgr.GetApplication(applicationGuid);
            if (onlApp == null)
            {
                return null;
            }

            var cc = LMHelper.GetCompileContext(applicationGuid);
            if (cc == null)
            {
                return null;
            }

            stInstancePath = _currentCallstackEntry.EditorInstancePath;
            signature = cc.GetSignatureById(_currentCallstackEntry.CompiledPOU.SignatureId);

            //if the induvidual bp should also be visible where it is stopped in a conditional breakpoint compare the instance paths
            IDataLocationInformation cs = (onlApp.CallStack.Length > 0) ? (onlApp.CallStack[0] as ICallStackEntry2).LocationInformation : null;
            IDataLocationInformation info = _currentCallstackEntry;
            if (_currentCallstackEntry is DataLocationInformationForCallStackEntry)
                info = (_currentCallstackEntry as DataLocationInformationForCallStackEntry).BaseInformation;
            if (cs != null && cs.Equals(info))
            {
                nCurrentHitCount = onlApp.CurrentHitCount;
                bIsOnStackTop = true;
            }
            return _currentCallstackEntry.Breakpoint;

        }

        public IDataLocationInformation GetCurrentCallstackEntry(Guid applicationGuid)
        {
            if (_currentCallstackEntry == null)
            {
                return null;
            }
            // Same application filter as GetBreakpointByActiveCallstackEntry: only entries that
            // carry an application guid can be rejected.
            if (_currentCallstackEntry is IDataLocationInformation3 && (_currentCallstackEntry as IDataLocationInformation3).ApplicationGuid != applicationGuid)
            {
                return null;
            }
            return _currentCallstackEntry;
        }

        private void SaveBreakpoints()
        {
            if (!_bDoNotSaveBreakpoints)
            {
                // _bSelfie is set while the list is written, so OnOptionChanged and
                // OnOptionCreated do not reload in response to this write. Without it, every save
                // would clear and re-set all breakpoints.
                _bSelfie = true;
                OptionsHelper.BreakpointList = _breakpoints;
                _bSelfie = false;
            }
        }

        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            string stCompileDefinition = "EnableBreakpointLogging";
            string stCompileDefinitionsSubTree = "{E709B08B-B6E4-4966-8EED-D793A13114C6}";
            // A change to the breakpoint sub key from elsewhere reloads all breakpoints. A change
            // in the compile-definitions subtree whose value is the logging definition inserts or
            // removes the logging library in every top-level application.
            if (e.OptionKey.Name == OptionsHelper.SUB_KEY && APEnvironment.Engine.Projects.PrimaryProject != null && !_bSelfie)
            {
                ReloadBreakpoints(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            }
            else if (e.OptionKey.Name == stCompileDefinitionsSubTree
                && e.Value == stCompileDefinition
                && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                InsertBPLoggingLibInAllApps(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            }
        }

        private void OnOptionCreated(object sender, OptionEventArgs e)
        {
            // Creating the breakpoint option key from elsewhere also triggers a full reload.
            if (e.OptionKey.Name == OptionsHelper.SUB_KEY && APEnvironment.Engine.Projects.PrimaryProject != null && !_bSelfie)
            {
                ReloadBreakpoints(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            }
        }

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject != null)
            {
                ReloadBreakpoints(newProject.Handle);
            }
        }

        /// <summary>
        /// Replaces the registered breakpoints with the stored list. Saving is suppressed
        /// throughout. Otherwise each clear would write the shrinking list back to options, and the
        /// read that follows would return an empty list. The flag is reset in finally, and no save
        /// happens at the end.
        /// </summary>
        private void ReloadBreakpoints(int nProjectHandle)
        {
            IProgressCallback pcallback = null;
            try
            {
                _bDoNotSaveBreakpoints = true;

                var passiveBreakpoints = GetBreakpoints();
                Debug.Assert(passiveBreakpoints != null);
                // The snapshot from GetBreakpoints allows clearing while iterating. Locked
                // breakpoints survive the clear, so re-setting their stored copies goes through
                // the equal-configuration path of SetBreakpoint.
                foreach (var bp in passiveBreakpoints)
                    ClearBreakpoint(bp);

                ArrayList bps = OptionsHelper.BreakpointList;
                Debug.Assert(bps != null);

                if (bps.Count > 0)
                {
                    pcallback = APEnvironment.Engine.StartLengthyOperation();
                    pcallback.NextTask(Strings.LOBreakpointsTaskText, bps.Count, Strings.LOBreakpointsUnitText);
                }

                // Only breakpoints whose application object exists in this project are set. Their
                // project handle is rewritten to this project. Progress advances for every stored
                // entry, including skipped ones.
                foreach (BP bp in bps)
                {
                    if (bp != null && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, bp.ApplicationGuid))
                    {
                        bp.ProjectHandle = nProjectHandle;
                        SetBreakpoint(bp);
                    }

                    if (pcallback != null)
                    {
                        pcallback.TaskProgress(Strings.LOBreakpointsTaskText);
                    }
                }
            }
            finally
            {
                _bDoNotSaveBreakpoints = false;
                if (pcallback != null)
                {
                    pcallback.Finish();
                }
            }
        }

        private void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            // Source-only downloads change nothing. A full download, or arguments without a
            // download kind, also clears the watch variables and the last-login flags. Other
            // download kinds only disable. Breakpoints whose position is gone from the new code
            // are then removed.
            bool bDownload = true;
            OnlineDownloadEventArgs ode = e as OnlineDownloadEventArgs;
            if (ode != null)
            {
                if (ode.KindOf == KindOfDownloadCommand.ProjectSource)
                    return; // no actions (no breakpoints on server)
                bDownload = (ode.KindOf == KindOfDownloadCommand.Full);
            }

            DisableAllBreakpointsForApplication(e.GuidObject, bDownload);
            RemoveBreakpointsWithUnknownPosition(e.GuidObject);
        }

        /// <summary>
        /// Disables all breakpoints for an application.
        /// </summary>
        /// <param name="appGuid"></param>
        /// <param name="bDownload">If true, watchpoint values are also resetted.</param>
        private void DisableAllBreakpointsForApplication(Guid appGuid, bool bDownload)
        {
            // Only local state changes, with no device calls. Each breakpoint is marked disabled
            // with hit count 0. With bDownload, the watch state and last-login flag are reset too.
            IBP[] bps = GetBreakpoints(appGuid);
            Debug.Assert(bps != null);
            foreach (BP bp in bps)
            {
                bp.IsEnabled = false;
                bp.UpdateHitCount(0);
                if (bDownload)
                {
                    bp.WasEnabledAtLastLogin = false;
                    bp.ClearWatchVariables();
                }
            }
        }

        /// <summary>
        /// Removes breakpoints whose exact position and length no longer appear in the freshly
        /// built position list. For example, a breakpoint at P with length 5 is removed if the new
        /// list has P only with length 7. Matches are collected first and cleared afterwards, and
        /// ClearBreakpoint skips locked ones.
        /// </summary>
        private void RemoveBreakpointsWithUnknownPosition(Guid appGuid)
        {
            var unknownPositionBreakpoints = new List<IBP5>();

            foreach (IBP8 bp in GetBreakpoints(appGuid).OfType<IBP8>())
            {
                BreakpointPositionList plist = GetBreakpointPositionList(appGuid, bp);
                bool bContainsBpPosition = false;
                for (int i = 0; i < plist.Positions.Length; ++i)
                {
                    if (plist.Positions[i] == bp.Position && plist.Lengths[i] == bp.Length)
                        bContainsBpPosition = true;
                }
                if (!bContainsBpPosition)
                {
                    // breakpoint is not contained in new project
                    unknownPositionBreakpoints.Add(bp);
                }
            }

            // remove unknown breakpoints when loading new project
            foreach (IBP5 bp in unknownPositionBreakpoints)
            {
                ClearBreakpoint(bp);
            }
        }

        private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            // Execution points are set to remain active by default. Watchpoint restoring is armed
            // for the login that follows.
            IOnlineApplication18 onlineApp = APEnvironment.OnlineMgr.GetApplication(e.ObjectGuid) as IOnlineApplication18;
            if (onlineApp != null)
            {
                onlineApp.ExecutionpointsRemainActive = true;
                _bLoadActiveWatchPointsFromSPS = true;
            }
        }

        private void OnAfterSvcLogin(object sender, LoginServiceEventArgs e)
        {
            // After the login service finishes, each listed application that is logged in tries to
            // claim back its watchpoints, but only while restoring is armed.
            foreach (Guid guid in e.ApplicationObjectGuids)
            {
                IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(guid);
                if ((onlApp != null)
                    && onlApp.IsLoggedIn && _bLoadActiveWatchPointsFromSPS)
                {
                    RestoreActiveWatchPointsFromSPS(guid);
                }
            }
        }

        private void OnBeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            // Listeners are told first, so they can act before the remain-active question is
            // asked.
            OnBeforeCheckExecutionpointsRemainActive(new OnlineEventArgs(e.ObjectGuid));
            if (CheckExecutionpointsRemainActive(e.ObjectGuid) == false)
            {
                e.Cancel(new ApplicationException("Logout aborted"));
            }
        }

        private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            // After logout, every breakpoint of the application is marked disabled with hit count
            // 0. Enabled watchpoints record WasEnabledAtLastLogin when execution points remain
            // active, so the next login can claim them. Otherwise their watch variables are
            // cleared.
            IBP[] bps = GetBreakpoints(e.GuidObject);
            Debug.Assert(bps != null);

            bool bActivate = false;

            IOnlineApplication18 onlApp = APEnvironment.OnlineMgr.GetApplication(e.GuidObject) as IOnlineApplication18;
            if (onlApp != null)
            {
                bActivate = onlApp.ExecutionpointsRemainActive;
            }

            foreach (BP bp in bps)
            {
                if (bp.Watchpoint && bp.IsEnabled)
                {
                    if (bActivate)
                    {
                        bp.WasEnabledAtLastLogin = true;
                    }
                    else
                    {
                        bp.WasEnabledAtLastLogin = false;
                        bp.ClearWatchVariables();
                    }
                }

                bp.IsEnabled = false;
                bp.UpdateHitCount(0);
            }

            // The compile context's watch variables are removed, and restoring is armed for the
            // next login.
            var cc = APEnvironment.LanguageModelMgr.GetCompileContext(e.GuidObject) as ICompileContext13;
            if (cc != null)
                cc.RemoveWatchVariables();

            _bLoadActiveWatchPointsFromSPS = true;
        }

        private void OnOperatingStateChanged(object sender, OnlineEventArgs e)
        {
            // A reset disables everything locally. The restore is tried on every state change
            // while the arm flag is set, so it can complete once the application reports Running.
            DisableBreakpointsOnReset(e.GuidObject);

            if (_bLoadActiveWatchPointsFromSPS)
                RestoreActiveWatchPointsFromSPS(e.GuidObject);
        }

        private void DisableBreakpointsOnReset(Guid appGuid)
        {
            IOnlineApplication18 oa = APEnvironment.OnlineMgr.GetApplication(appGuid) as IOnlineApplication18;
            if (oa != null)
            {
                // only online-way (a task-restart(online) also ends in state running)
                if ((oa.OperatingState & OperatingState.Reset) != OperatingState.Unknown)
                {
                    DisableAllBreakpointsForApplication(appGuid, false);
                }
            }

        }

        /// <summary>
        /// Asks whether execution points stay active on the device. The question comes only when
        /// the application is logged in, Running, and has at least one enabled watchpoint. With
        /// none, the flag is simply set to true. Yes and No set it accordingly; any other answer
        /// leaves it unchanged.
        /// </summary>
        private bool CheckExecutionpointsRemainActive(Guid appGuid)
        {
            IOnlineApplication18 onlineApp = APEnvironment.OnlineMgr.GetApplication(appGuid) as IOnlineApplication18;
            if (onlineApp != null
                && onlineApp.IsLoggedIn && ((onlineApp.OperatingState & OperatingState.Running) != OperatingState.Unknown))
            {
                bool bActiveWatches = false;
                foreach (IBP bp in GetBreakpoints(appGuid))
                {
                    if (bp.IsEnabled && (bp is IBP4) && ((bp as IBP4).Watchpoint))
                    {
                        bActiveWatches = true;
                        break;
                    }
                }
                if (bActiveWatches == false)
                {
                    onlineApp.ExecutionpointsRemainActive = true;
                    return true;
                }
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
                PromptResult decision = APEnvironment.MessageService.Prompt(
                    string.Format(PELTELOR.ElreVia.Breakpoints.Strings.LeaveExecutionpointsActive, mos.Name),
                    PromptChoice.YesNo, PromptResult.Yes, "LeaveExecutionpointsActive");
                if (decision == PromptResult.Yes)
                    onlineApp.ExecutionpointsRemainActive = true;
                else if (decision == PromptResult.No)
                    onlineApp.ExecutionpointsRemainActive = false;
            }
            return true;
        }

        /// <summary>
        /// Claims execution points still active on a running device. The CRC of the watchpoints
        /// enabled at last login goes to ClaimExecutionpoints. The device accepts only if it
        /// matches what is active there. An exception counts as refusal. Non-running applications
        /// only update the arm flag and the GUI event.
        /// </summary>
        private void RestoreActiveWatchPointsFromSPS(Guid appGuid)
        {
            IOnlineApplication18 onlineApp = APEnvironment.OnlineMgr.GetApplication(appGuid) as IOnlineApplication18;
            if (onlineApp == null)
                return;
            if ((onlineApp.OperatingState & OperatingState.Running) != OperatingState.Unknown)
            {
                bool bOk = false;
                try
                {
                    uint nCRC = GetExecutionpointsCRC(onlineApp.ApplicationGuid, false);
                    bOk = onlineApp.ClaimExecutionpoints(nCRC);
                }
                catch (Exception)
                {
                }

                IBP[] bps = GetBreakpoints(onlineApp.ApplicationGuid);
                Debug.Assert(bps != null);

                // On success, each watchpoint that re-enables counts, and the restored event is
                // raised if any did. On refusal, every watchpoint is marked as failed and the
                // compile context's watch variables are removed.
                if (bOk)
                {
                    int numActiveWatchpoints = 0;
                    foreach (BP bp in bps)
                    {
                        if (bp.Watchpoint && bp.EnableActiveExecutionpoint())
                            ++numActiveWatchpoints;
                    }

                    if (numActiveWatchpoints > 0)
                        OnActiveExecutionpointsRestored(EventArgs.Empty);
                }
                else
                {
                    foreach (BP bp in bps)
                    {
                        if (bp.Watchpoint)
                            bp.EnablingActiveExecutionpointFailed();
                    }
                    // remove global var from compile context
                    // if download succeeds and TRK_ClaimExecutionpoints command fails
                    var cc = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid) as ICompileContext13;
                    if (cc != null)
                        cc.RemoveWatchVariables();
                }
            }
            // Restoring is disarmed only when the state is known and not Running. A stopped
            // application ends the attempts, while the arm flag stays set after a Running-state
            // attempt.
            if (((onlineApp.OperatingState & OperatingState.Running) == OperatingState.Unknown) && (onlineApp.OperatingState != OperatingState.Unknown))
            {
                _bLoadActiveWatchPointsFromSPS = false;
            }

            // update gui
            OnExecutionpointsRestored(new OnlineEventArgs(appGuid));
        }

        /// <summary>
        /// Handles the CurrentPositionChanged event of the
        /// <see cref="PELTELOR.ElreVia.OnlineCommands.OnlineManager"/>-intance.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCurrentPositionChanged(object sender, OnlineEventArgs e)
        {
            // Moves the "hit" mark to the breakpoint at the new current statement. The marked
            // breakpoint is then found among the application's breakpoints. The method selects the
            // top call-stack entry and raises CurrentStatementChanged. A data-breakpoint hit also
            // gets a message.
            if (e == null)
                throw new ArgumentNullException("e");

            // get current statement
            ISignature sign;
            int nCurrentHitCount;
            string stInstancePath;
            IBreakpoint breakpoint = GetBreakpointByCurrentStatement(e.GuidObject, out sign, out nCurrentHitCount, out stInstancePath);

            BP bpOld = null;
            BP bpNew = null;

            // find breakpoint
            IBP[] rggbp = GetBreakpoints(e.GuidObject);
            Debug.Assert(rggbp != null);

            // As in UpdateBreakpointHitCount, a __MAIN method instance is replaced by its parent,
            // so the object guid comparison below matches.
            if (sign != null && sign.POUType == Operator.CMPMETHODINST && sign.Name == "__MAIN")
            {
                var cc = LMHelper.GetCompileContext(e.GuidObject);
                if (cc != null)
                    sign = cc.GetSignatureById(sign.ParentSignatureId);
            }

            foreach (BP b in rggbp)
            {
                //check for the position of the app. start stop at the editor
                if (b.IsHit)
                {
                    // At most one breakpoint is expected to be marked hit at a time. The assert
                    // checks this in debug builds.
                    Debug.Assert(bpOld == null);
                    bpOld = b;
                }

                // Data breakpoints match the area and offset carried by BreakpointEventArgs. Other
                // arguments cannot match them.
                if (b.IsDataBreakpoint())
                {
                    BreakpointEventArgs bea = e as BreakpointEventArgs;
                    if (bea != null)
                    {
                        int nArea = -1;
                        int nOffset = -1;
                        if (b.GetAreaAndOffset(out nArea, out nOffset)
                            && bea.AreaDataBP == nArea && bea.OffsetDataBP == nOffset)
                        {
                            bpNew = b;
                        }
                    }
                }
                else
                {
                    long lSourcePos;
                    short shOffset;
                    PositionHelper.SplitPosition(b.Position, out lSourcePos, out shOffset);
                    // Code breakpoints match on the object guid or the compiled POU guid, and then
                    // on the split source position and offset.
                    if (breakpoint != null)
                    {
                        if (sign.ObjectGuid == b.ObjectGuid
                        || sign.ObjectGuid == b.CompiledPOUGuid)
                        {
                            if (breakpoint.Position.Position == lSourcePos
                                && breakpoint.Position.PositionOffset == shOffset)
                            {
                                bpNew = b;
                            }
                        }
                    }
                }
            }

            // update
            if (bpOld != bpNew && bpOld != null)
            {
                // The old hit mark is removed only when a different breakpoint, or none, is hit
                // now. Hit records the hit count from the statement lookup.
                bpOld.Unhit();
            }
            if (bpNew != null)
            {
                bpNew.Hit(nCurrentHitCount);
            }

            // The selection is reset to the top stack entry, or to null when the application is
            // not halted. GetStatementOnCallstack then follows the new stop.
            _currentCallstackEntry = null;
            IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(e.GuidObject);
            if (onlApp != null && onlApp.CurrentPosition != null)
            {
                if (onlApp.CallStack.Length > 0 && typeof(ICallStackEntry2).IsAssignableFrom(onlApp.CallStack[0].GetType()))
                    _currentCallstackEntry = (onlApp.CallStack[0] as ICallStackEntry2).LocationInformation;
            }

            // raise changed event
            OnCurrentStatementChanged(EventArgs.Empty);

            // A data-breakpoint hit writes a formatted message with the data expression into the
            // event arguments.
            if (bpNew != null && bpNew.IsDataBreakpoint())
            {
                BreakpointEventArgs bea = e as BreakpointEventArgs;
                if (bea != null)
                {
                    bea.Message = string.Format(Strings.DataBreakpointHit, bpNew.Data);
                }
            }
        }

        internal bool HasSourceLibrary(int nCompiledProjectHandle)
        {
            return APEnvironment.ReloadedSourceLibraries.HasSourceLibrary(nCompiledProjectHandle);
        }

        internal int GetSourceLibraryProjectHandle(int nCompiledProjectHandle)
        {
            return APEnvironment.ReloadedSourceLibraries.GetSourceLibraryProjectHandle(nCompiledProjectHandle);
        }

        /// <summary>
        /// Builds through the IBP6 overload with no instance paths and then assigns stInstancePaths
        /// directly. These paths are not normalized by ExtractValidInstancePath, and blank ones are
        /// not dropped. The cast holds because that overload constructs a BP.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S107:Methods should not have too many parameters",
            Justification = "Each breakpoint needs a lot of parameters, which must not be forgotten to be set during creation.")]
        public IBP6 CreateBreakpoint(string stCondition, int nProjectHandle, Guid objectGuid, long nPosition,
            int length, LList<string> stInstancePaths, string[] tasks, int nHitCount,
            HitCountCondition hitCountCondition, bool bStepIntoBP, Guid appGuid, bool isWatchPoint,
            string stCodeToExecute, string stLogMessageFormat)
        {
            var bp = (BP)CreateBreakpoint(appGuid, nProjectHandle, objectGuid, nPosition, Enumerable.Empty<string>(),
                              tasks, hitCountCondition, nHitCount, isWatchPoint, stCondition, stCodeToExecute, stLogMessageFormat);
            bp.InstancePaths = stInstancePaths;
            bp.Length = length;
            bp.StepIntoBreakpoint = bStepIntoBP;
            return bp;
        }

        /// <summary>
        /// Builds a new monitor/watchpoint.
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="nPosition">Position in the object.</param>
        /// <param name="stInstancePath"></param>
        /// <param name="tasks"></param>
        /// <param name="hitCountCondition"></param>
        /// <param name="nHitCount"></param>
        /// <param name="bWatchpoint"></param>
        /// <returns></returns>
        public IBP3 CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition)
        {
            // Like the watchpoint overload, plus a condition set by the object initializer.
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            return new BP(applicationGuid, nProjectHandle, objectGuid, nPosition, stInstancePath, tasks, hitCountCondition, nHitCount, bWatchpoint)
            {
                Condition = stCondition,
            };
        }

        /// <summary>
        /// Builds a new monitor/watchpoint.
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="nPosition">Position in the object.</param>
        /// <param name="stInstancePath"></param>
        /// <param name="tasks"></param>
        /// <param name="hitCountCondition"></param>
        /// <param name="nHitCount"></param>
        /// <param name="bWatchpoint"></param>
        /// <returns></returns>
        public IBP4 CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition,
            string stCodeToExecute, string stLogMessageFormat)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            return new BP(applicationGuid, nProjectHandle, objectGuid, nPosition, stInstancePath, tasks, hitCountCondition, nHitCount, bWatchpoint)
            {
                Condition = stCondition,
                CodeToExecute = stCodeToExecute,
                LogMessageFormat = stLogMessageFormat
            };
        }

        /// <summary>
        /// Builds a new data breakpoint.
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="stData"></param>
        /// <param name="nDataLength"></param>
        /// <param name="tasks"></param>
        /// <param name="hitCountCondition"></param>
        /// <param name="nHitCount"></param>
        /// <param name="bWatchpoint"></param>
        /// <param name="stCondition"></param>
        /// <returns></returns>
        public IBP5 CreateDataBreakpoint(Guid applicationGuid, int nProjectHandle, string stData, int nDataLength, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition,
            string stCodeToExecute, string stLogMessageFormat)
        {
            // Data breakpoints carry a data expression and length instead of an object and
            // position. They are addressed by memory area and offset when enabled.
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            return new BP(applicationGuid, nProjectHandle, stData, nDataLength, tasks, hitCountCondition, nHitCount, bWatchpoint)
            {
                Condition = stCondition,
                CodeToExecute = stCodeToExecute,
                LogMessageFormat = stLogMessageFormat
            };
        }

        /// <summary>
        /// Builds a new monitor/watchpoint.
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="nPosition">Position in the object.</param>
        /// <param name="instancePaths"></param>
        /// <param name="tasks"></param>
        /// <param name="hitCountCondition"></param>
        /// <param name="nHitCount"></param>
        /// <param name="bWatchpoint"></param>
        /// <returns></returns>
        public IBP6 CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, IEnumerable<string> instancePaths, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition,
            string stCodeToExecute, string stLogMessageFormat)
        {
            // The BP starts with no instance path. Blank entries are skipped, and the others are
            // normalized for the application before being added.
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            BP bp = new BP(applicationGuid, nProjectHandle, objectGuid, nPosition, null, tasks, hitCountCondition, nHitCount, bWatchpoint)
            {
                Condition = stCondition,
                CodeToExecute = stCodeToExecute,
                LogMessageFormat = stLogMessageFormat
            };
            foreach (string stInstancePath in instancePaths)
            {
                if (!string.IsNullOrWhiteSpace(stInstancePath))
                {
                    string stValidInstancePath = InstancePathHelper.ExtractValidInstancePath(applicationGuid, stInstancePath);
                    bp.AddInstancePath(stValidInstancePath);
                }
            }
            return bp;
        }

        public IBP7 CreateStepIntoBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, IEnumerable<string> instancePaths, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition,
            string stCodeToExecute, string stLogMessageFormat)
        {
            nProjectHandle = APEnvironment.ReloadedSourceLibraries.GetCompiledLibraryProjectHandle(nProjectHandle);
            // StepIntoBreakpoint makes GetOnlineBreakpoint use the step-into lookup by source
            // position when the compiled list supports it.
            BP bp = new BP(applicationGuid, nProjectHandle, objectGuid, nPosition, null, tasks, hitCountCondition, nHitCount, bWatchpoint)
            {
                Condition = stCondition,
                CodeToExecute = stCodeToExecute,
                LogMessageFormat = stLogMessageFormat,
                StepIntoBreakpoint = true
            };
            foreach (string stInstancePath in instancePaths)
            {
                if (!string.IsNullOrWhiteSpace(stInstancePath))
                {
                    string stValidInstancePath = InstancePathHelper.ExtractValidInstancePath(applicationGuid, stInstancePath);
                    bp.AddInstancePath(stValidInstancePath);
                }
            }
            return bp;
        }

        public IBPHelper CreateBreakpointHelper()
        {
            return new BreakpointHelper();
        }

        /// <summary>
        /// Selects a call-stack entry, for example a lower frame, and raises
        /// CurrentStatementChanged. GetStatementOnCallstack and GetCurrentCallstackEntry then
        /// report that frame.
        /// </summary>
        internal void SetCurrentCallstackEntry(IDataLocationInformation info)
        {
            _currentCallstackEntry = info;
            OnCurrentStatementChanged(EventArgs.Empty);
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Position lists per compiled project handle and object guid. Entries are overwritten when
        /// rebuilt. A list counts as stale when its timestamp is older than the compiled POU's.
        /// </summary>
        LDictionary<ObjectId, BreakpointPositionList> _cachedBreakpointPositions
            = new LDictionary<ObjectId, BreakpointPositionList>();

        /// <summary>
        /// The registered breakpoints, all BP instances, in registration order. Order matters for
        /// the execution-point CRC.
        /// </summary>
        ArrayList _breakpoints = new ArrayList();

        /// <summary>
        /// True only during ReloadBreakpoints. SaveBreakpoints does nothing while it is set.
        /// </summary>
        bool _bDoNotSaveBreakpoints;

        /// <summary>
        /// True only while SaveBreakpoints writes options. The option handlers skip reloading while
        /// it is set.
        /// </summary>
        bool _bSelfie;

        WeakMulticastDelegate _ehBreakpointSet;

        WeakMulticastDelegate _ehBreakpointCleared;

        WeakMulticastDelegate _ehBreakpointChanged;

        WeakMulticastDelegate _ehCurrentStatementChanged;

        WeakMulticastDelegate _ehActiveExecutionpointsRestored;

        WeakMulticastDelegate _ehExecutionpointsRestored;

        WeakMulticastDelegate _ehBeforeCheckExecutionpointsRemainActive;

        /// <summary>
        /// Starts true, so the first login or state change after startup tries to claim active
        /// watchpoints. Logout and login arm it again; a known non-running state disarms it.
        /// </summary>
        bool _bLoadActiveWatchPointsFromSPS = true;

        ILoginService _svcLogin;

        /// <summary>
        /// The call-stack entry reported as the current statement. It is set to the top entry on
        /// each position change, to null when not halted, or directly by SetCurrentCallstackEntry.
        /// </summary>
        IDataLocationInformation _currentCallstackEntry;

        #endregion

    }
}
