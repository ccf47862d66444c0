/*
 * Keeps inline value displays (WatchBox objects) next to variable references in an IEC text editor
 * while an application is online. Refill discards every existing watch and builds new ones from
 * the language model's variable references. Each new watch is stored in several hashtables: one
 * keyed by end offset, one by online reference, one by variable reference, and one by line. New
 * watches start suspended, and SetMonitoringLines resumes or suspends them as lines become visible
 * or hidden. Online-manager events and per-watch Changed events are turned into this class's
 * Changed event, which carries a line number. The _bDuringRefill and _bDuringVacuuming flags
 * silence notifications while the tables are being rebuilt or released.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Resources;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.OnlineUI;
    using PELTELOR.ElreVia.TextDocument;
    using OnlineWin;

    /// <summary>
    /// Used for variables monitoring inside the text editor
    /// </summary>
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Will be fixed with FENVAVEL-79592")]
    public class InlineMonitoring : IDisposable
    {
        /// <summary>
        /// Subscribes to three online-manager events for the lifetime of the instance;
        /// Dispose(true) removes these subscriptions once its release loop completes.
        /// </summary>
        public InlineMonitoring(IECTextEditor owningTextEditor)
        {
            _owningTextEditor = owningTextEditor;
            // A single delegate instance is kept so that exactly the same handler can be added to
            // and removed from each IOnlineVarRef.Changed.
            _handler = new OnlineVarRefEventHandler(this.OnOnlineVarRefChanged);
            APEnvironment.OnlineMgr.OnChangingPreparedValues += new OnChangingPreparedValuesEventHandler(this.OnChangingPreparedValues);
            APEnvironment.OnlineMgr.OnWritingVariables += new OnWritingVariablesEventHandler(this.OnWritingVariables);
            APEnvironment.OnlineMgr.OnForcingVariables += OnForcingVariables;
        }


        /// <summary>
        /// When true and a localization manager exists, Refill recomputes a watch's end-offset key
        /// from the localized position and length instead of the source position.
        /// </summary>
        internal bool LocalizationActive { get; set; } = false;


        /// <summary>
        /// Read by Refill and handed to every WatchBox it creates, so it must be assigned before
        /// Refill runs for it to take effect.
        /// </summary>
        internal ThemeHelper ThemeHelper { get; set; }


        /// <summary>
        /// Swaps an online reference for a freshly created watch on the same variable and keeps the
        /// existing WatchBox. Only _onlineVarRefToWatchBox is re-keyed; the offset,
        /// variable-reference and line tables still point to the same WatchBox object.
        /// </summary>
        internal IOnlineVarRef ReCreateOnlineVarRefAfterDownload(IOnlineVarRef onlineVarRef, IVarRef varRef)
        {
            onlineVarRef.SuspendMonitoring();
            onlineVarRef.Release();
            onlineVarRef.Changed -= _handler;

            // Hashtable returns null for an unknown key, so a reference not created by Refill ends
            // up mapping the new watch to null.
            WatchBox wBox = (WatchBox)_onlineVarRefToWatchBox[onlineVarRef];
            _onlineVarRefToWatchBox.Remove(onlineVarRef);

            IOnlineVarRef newOnlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
            newOnlineVarRef.Changed += _handler;
            // The new watch resumes at once, whatever the visibility of its line.
            newOnlineVarRef.ResumeMonitoring();
            _onlineVarRefToWatchBox[newOnlineVarRef] = wBox;

            return newOnlineVarRef;
        }


        /// <summary>
        /// Rebuilds all watches for the given object. It returns early when the application and
        /// instance path match the previous state, unless bRefillAlways is set. Exceptions are
        /// swallowed by the outer catch, and the finally block always suspends visible lines and
        /// closes any progress dialogs.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with FENVAVEL-79592")]
        public void Refill(Guid objectguid, OnlineState onlineState, ITextDocument textDocument, bool bRefillAlways)
        {
            if (onlineState.OnlineApplication == _onlineState.OnlineApplication && onlineState.InstancePath == _onlineState.InstancePath && !bRefillAlways)
            {
                return;
            }

            IProgressCallback progress = null;
            IProgressCallback progress2 = null;
            try
            {
                // Blocks OnOnlineVarRefChanged and OnChangingPreparedValues from looking up the
                // tables while they are emptied and filled.
                _bDuringRefill = true;

                _onlineState = onlineState;

                // Remove all old watchboxes
                string sTaskName;
                int nCount = 0;

                // 3_0000 is 30000. Above that count, releasing shows a non-abortable progress
                // dialog, and _bDuringVacuuming makes GetWatchBox return null and ignores value
                // changes until the loop ends.
                if (_offsetToWatchBox.Count > 3_0000)
                {
                    _bDuringVacuuming = true;
                    progress2 = APEnvironment.Engine.StartLengthyOperation();
                    progress2.Abortable = false;
                    progress2.NextTask(Strings.LengthyOpReleasingVarRefs, _offsetToWatchBox.Count, Strings.LengthyOpUnit);
                }

                foreach (DictionaryEntry de in _offsetToWatchBox)
                {
                    WatchBox wb = (WatchBox)de.Value;
                    // The handler is detached before Release so that releasing cannot raise
                    // notifications into this instance.
                    wb.OnlineVarRef.Changed -= _handler;
                    try
                    {
                        // An ObjectDisposedException from a reference that is already disposed is
                        // only logged. Any other exception leaves the loop and reaches the outer
                        // catch.
                        wb.OnlineVarRef.Release();
                    }
                    catch (ObjectDisposedException ex)
                    {
                        System.Diagnostics.Debug.WriteLine("!!! Refilling monitoring in IEC Text Editor:" + ex.Message);
                    }

                    wb.Release();

                    if (progress2 != null)
                    {
                        // nCount++ is a post-increment, so the text shows the zero-based index
                        // while the absolute progress receives the count. For the first entry, the
                        // text shows 0 and the reported progress is 1.
                        sTaskName = string.Format(Strings.LengthyOpVarRef, nCount++, _offsetToWatchBox.Count);
                        if (progress2 is IProgressCallback2 progressCB)
                        {
                            progressCB.TaskProgressAbsolute(sTaskName, nCount);
                        }
                        else
                        {
                            progress2.TaskProgress(sTaskName);
                        }
                    }
                }

                _bDuringVacuuming = false;


                if (progress2 != null)
                {
                    progress2.Finish();
                    progress2 = null;
                }

                // All tables are cleared together, so no entry from the previous state survives
                // into the new one.
                _offsetToWatchBox.Clear();
                _onlineVarRefToWatchBox.Clear();
                _varRefToWatchBox.Clear();
                _lineToWatchBoxList.Clear();
                _visibleLines.Clear();

                // Add all new Watchboxes
                if (_onlineState.OnlineApplication != Guid.Empty && _onlineState.InstancePath != null && OptionsHelper.EnableInlineMonitoring)
                {
                    // The document is required only on this path, so a refill that goes offline
                    // may pass null.
                    if (textDocument == null)
                    {
                        throw new ArgumentNullException("textDocument");
                    }

                    DisplayMode displayMode;
                    // Maps the option's integer value to the editor's DisplayMode. Any value other
                    // than Decimal or Hex becomes Binary.
                    switch (OnlineOptionsHelper.DisplayMode)
                    {
                        case (int)Windows.DisplayMode.Decimal:
                            displayMode = DisplayMode.Decimal;
                            break;
                        case (int)Windows.DisplayMode.Hex:
                            displayMode = DisplayMode.Hex;
                            break;
                        default:
                            displayMode = DisplayMode.Binary;
                            break;
                    }

                    IOnlineApplication12 oa = APEnvironment.OnlineMgr.GetApplication(_onlineState.OnlineApplication) as IOnlineApplication12;
                    // An application object that is not an IOnlineApplication12 is treated as not
                    // flow-controlled.
                    bool bFlowControlled = oa != null && oa.FlowControlEnabled;

                    IVarRef[] varRefs = null;
                    if (bFlowControlled)
                    {
                        varRefs = APEnvironment.LanguageModelMgr.GetAllFlowVarReferences(objectguid, _onlineState.OnlineApplication, _onlineState.InstancePath, null);
                    }
                    else if (_onlineState.OnlineApplication != Guid.Empty)
                    {
                        varRefs = APEnvironment.LanguageModelMgr.GetAllVarReferences(objectguid, _onlineState.OnlineApplication, _onlineState.InstancePath, null);
                    }
                    else
                    {
                        varRefs = APEnvironment.LanguageModelMgr.GetAllVarReferences(objectguid, _onlineState.InstancePath, null);
                    }

                    if (varRefs != null)
                    {
                        // The progress dialog may be null here, so every later use checks it
                        // first.
                        if (varRefs.Length > 3_0000) // more than 30 000 values can get rather slow
                        {
                            progress = APEnvironment.Engine.StartLengthyOperation();
                            if (progress != null)
                            {
                                progress.NextTask(Strings.LengthyOpCreatingVarRefs, varRefs.Length, Strings.LengthyOpUnit);
                                progress.Abortable = false;
                            }
                        }

                        nCount = 0;
                        foreach (IVarRef varRef in varRefs)
                        {
                            if (progress != null)
                            {
                                sTaskName = string.Format(Strings.LengthyOpVarRef, nCount++, varRefs.Length);
                                if (progress is IProgressCallback2 progressCB)
                                {
                                    progressCB.TaskProgressAbsolute(sTaskName, nCount);
                                }
                                else
                                {
                                    progress.TaskProgress(sTaskName);
                                }
                            }

                            TypeClass typeClass = TypeClass.INVALID;
                            if (varRef.WatchExpression.Type != null)
                            {
                                typeClass = varRef.WatchExpression.Type.Class;
                            }

                            // Non-static references are always monitored. Static ones are
                            // monitored only if they are BIT-typed or have function address info.
                            if (!varRef.GetFlag(VarRefFlag.Static) || typeClass == TypeClass.BIT || varRef.AddressInfo is IFunctionAddressInfo)
                            {
                                // An exception for one reference is swallowed so that the
                                // remaining references are still processed.
                                try
                                {
                                    // Maps the position id to a line. A negative result means the
                                    // position is not in the document, and the reference is
                                    // skipped.
                                    int nLine = textDocument.FindLineById(varRef.Position.Position);
                                    if (nLine >= 0)
                                    {
                                        // The key is the absolute end offset. For example, a line
                                        // starting at 120 with PositionOffset 4 and Length 3 gives
                                        // nOffset 124 and key 127. GetWatchBox rebuilds the same
                                        // sum from line, line offset and length.
                                        int nOffset = textDocument.GetLineStartOffset(nLine) + varRef.Position.PositionOffset;
                                        int nKey = nOffset + varRef.Position.Length;

                                        int nLine2 = textDocument.FindLineByOffset(nOffset + varRef.Position.Length);
                                        // When the end of the reference lies on a later line, the
                                        // watch is attached to that line so that it is drawn where
                                        // the reference ends.
                                        if (nLine != nLine2) // variable appears in two lines (in a macro)
                                        {
                                            nLine = nLine2;
                                        }

                                        if (APEnvironment.LocalizationManagerOrNull != null && LocalizationActive && APEnvironment.LocalizationManagerOrNull.TryGetLocalizedPosition(objectguid, varRef.Position.Position, varRef.Position.PositionOffset, out short newLength, out int newPositionOffset))
                                        {
                                            // The localized key is taken relative to nLine, which
                                            // may already be the end line. For example, a line
                                            // start of 200, newPositionOffset 6 and newLength 5
                                            // give key 211.
                                            nKey = newPositionOffset + newLength + textDocument.GetLineStartOffset(nLine);
                                        }

                                        // Hidden references are dropped only after the key is
                                        // computed, so they never occupy a key.
                                        if (varRef.GetFlag(VarRefFlag.Hidden))
                                        {
                                            continue;
                                        }

                                        // Targets of assignments are skipped unless they are
                                        // property writes with extended property address info or a
                                        // non-void type, or callback pointers.
                                        if (varRef.GetFlag(VarRefFlag.AssignmentLeftSide))
                                        {
                                            if (varRef.GetFlag(VarRefFlag.PropertyWrite))
                                            {
                                                if (!(varRef.AddressInfo is IPropertyAddressInfoExtended || (varRef.WatchExpression.Type != null && varRef.WatchExpression.Type.Class != TypeClass.VOID)))
                                                {
                                                    continue;
                                                }
                                            }
                                            else if (!varRef.GetFlag(VarRefFlag.CallbackPointer))
                                            {
                                                continue;
                                            }
                                        }

                                        // The first reference with a given end offset wins, and
                                        // later ones with the same key get no watch.
                                        if (_offsetToWatchBox.ContainsKey(nKey))
                                        {
                                            continue;
                                        }

                                        // Each watch is registered in three lookup tables and in
                                        // the per-line list. It starts suspended and is resumed
                                        // only when SetMonitoringLines reports its line as
                                        // visible.
                                        IOnlineVarRef monitoredVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
                                        var wb = new WatchBox(nLine, varRef, monitoredVarRef, displayMode, bFlowControlled, ThemeHelper, this)
                                        {
                                            ZoomFactor = OptionsEditorView.GetZoomFactor(objectguid),
                                        };

                                        _offsetToWatchBox[nKey] = wb;
                                        _onlineVarRefToWatchBox[monitoredVarRef] = wb;
                                        _varRefToWatchBox[varRef] = wb;

                                        monitoredVarRef.SuspendMonitoring();
                                        monitoredVarRef.Changed += _handler;

                                        // _lineToWatchBoxList holds one ArrayList of WatchBox per
                                        // line, created on first use.
                                        ArrayList wbList = (ArrayList)_lineToWatchBoxList[nLine];
                                        if (wbList == null)
                                        {
                                            wbList = new ArrayList();
                                            _lineToWatchBoxList[nLine] = wbList;
                                        }
                                        wbList.Add(wb);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Suspends the watches on any lines still marked visible and clears that set.
                // After a refill, the caller must call SetMonitoringLines again before values are
                // monitored.
                ResetVisibleMonitoringLines();
                if (progress != null)
                {
                    progress.Finish();
                }

                if (progress2 != null)
                {
                    progress2.Finish();
                }

                // Cleared in finally so that notifications resume even after a failed refill.
                _bDuringRefill = false;
            }
        }


        /// <summary>
        /// Stops monitoring on all lines and clears <see cref="_visibleLines"/>
        /// </summary>
        private void ResetVisibleMonitoringLines()
        {
            // Lines without a watch list are skipped, because they have nothing to suspend.
            foreach (int currentLine in _visibleLines.Keys)
            {
                ArrayList wbList = (ArrayList)_lineToWatchBoxList[currentLine];
                if (wbList != null)
                {
                    foreach (WatchBox wb in wbList)
                    {
                        wb.OnlineVarRef.SuspendMonitoring();
                    }
                }
            }

            _visibleLines.Clear();
        }


        public void SetMonitoringLines(ICollection lines)
        {
            if (lines == null)
            {
                throw new ArgumentNullException("lines");
            }

            // A nested call made while this method runs returns without changing anything.
            if (_bDuringSetMonitoringLines)
            {
                return;
            }

            bool bForceUpdate = false;

            try
            {
                _bDuringSetMonitoringLines = true;

                // _newVisibleLines is reused scratch space. Only its keys matter, so duplicate
                // line numbers collapse into one entry.
                _newVisibleLines.Clear();
                foreach (int line in lines)
                {
                    _newVisibleLines[line] = null;
                }

                foreach (int currentLine in _visibleLines.Keys)
                {
                    if (!_newVisibleLines.ContainsKey(currentLine))
                    {
                        ArrayList wbList = (ArrayList)_lineToWatchBoxList[currentLine];
                        if (wbList != null)
                        {
                            foreach (WatchBox wb in wbList)
                            {
                                wb.OnlineVarRef.SuspendMonitoring();
                            }
                        }
                    }
                }

                foreach (int currentLine in _newVisibleLines.Keys)
                {
                    if (!_visibleLines.ContainsKey(currentLine))
                    {
                        ArrayList wbList = (ArrayList)_lineToWatchBoxList[currentLine];
                        if (wbList != null)
                        {
                            foreach (WatchBox wb in wbList)
                            {
                                wb.OnlineVarRef.ResumeMonitoring();

                                // If any resumed watch is in AUTO_UPDATE state, the editor's
                                // online mode is adapted once after the update.
                                if (VarRefState.AUTO_UPDATE == wb.OnlineVarRef.State)
                                {
                                    bForceUpdate = true;
                                }
                            }
                        }
                    }
                }

                _visibleLines.Clear();
                foreach (int newline in _newVisibleLines.Keys)
                {
                    _visibleLines[newline] = null;
                }
            }
            finally
            {
                _bDuringSetMonitoringLines = false;
            }

            if (bForceUpdate)
            {
                // Runs after the finally block, so the re-entrancy flag is already cleared when
                // the editor is called back.
                APEnvironment.Engine.InvokeInPrimaryThread(new AdaptOnlineModeInPrimaryDelegate(AdaptOnlineMode), new object[0], true);
            }
        }


        private delegate void AdaptOnlineModeInPrimaryDelegate();


        /// <summary>
        /// Marshalled to the primary thread by SetMonitoringLines and forwarded to the owning
        /// editor.
        /// </summary>
        private void AdaptOnlineMode()
        {
            _owningTextEditor.AdaptOnlineMode();
        }

        /// <summary>
        /// Finds the watch whose key equals line start plus line offset plus length, matching
        /// Refill's key. It returns null during vacuuming, when no entry exists, when the watch is
        /// released, or when the lookup throws, for example on an invalid line.
        /// </summary>
        public WatchBox GetWatchBox(ITextDocument textDocument, int nLine, int nLineOffset, int nLength)
        {
            if (textDocument == null)
            {
                throw new ArgumentNullException("textDocument");
            }

            if (_bDuringVacuuming)
            {
                return null;
            }

            try
            {
                int nOffset = textDocument.GetLineStartOffset(nLine) + nLineOffset;

                // A missing int key yields null, which fails the pattern and falls through to the
                // null result.
                if (_offsetToWatchBox[nOffset + nLength] is WatchBox wb && !wb.IsReleased())
                {
                    return wb;
                }
            }
            catch
            {
            }

            return null;
        }


        /// <summary>
        /// Raised with a line number and a flag. The flag is false for a value change of a watch
        /// and true for prepared values, writing and forcing.
        /// </summary>
        public event InlineMonitoringEventHandler Changed;


        protected virtual void OnChanged(InlineMonitoringEventArgs e)
        {
            Changed?.Invoke(this, e);
        }


        /// <summary>
        /// Ignored during a refill or vacuuming. A reference with no table entry raises nothing.
        /// </summary>
        private void OnOnlineVarRefChanged(IOnlineVarRef varRef)
        {
            if (!_bDuringRefill && !_bDuringVacuuming)
            {
                WatchBox wb = (WatchBox)_onlineVarRefToWatchBox[varRef];
                if (wb != null)
                {
                    OnChanged(new InlineMonitoringEventArgs(wb.Line, false));
                }
            }
        }


        /// <summary>
        /// Only the refill flag is checked here. The lookup is by language-model reference, not by
        /// online reference.
        /// </summary>
        private void OnChangingPreparedValues(object sender, IVarRef varRef)
        {
            if (!_bDuringRefill)
            {
                WatchBox wb = (WatchBox)_varRefToWatchBox[varRef];
                if (wb != null)
                {
                    OnChanged(new InlineMonitoringEventArgs(wb.Line, true));
                }
            }
        }


        private void OnForcingVariables(object sender, OnlineEventArgs e)
        {
            UpdateAllWatchBoxes();
        }


        private void OnWritingVariables(object sender, OnlineEventArgs e)
        {
            UpdateAllWatchBoxes();
        }


        private void UpdateAllWatchBoxes()
        {
            Hashtable currentLines = new Hashtable();
            foreach (WatchBox wb in _varRefToWatchBox.Values)
            {
                currentLines[wb.Line] = null;
            }

            foreach (int currentLine in currentLines.Keys)
            {
                OnChanged(new InlineMonitoringEventArgs(currentLine, true));
            }
        }


        /// <summary>
        /// Runs the real cleanup and skips the finalizer, since the cleanup has already happened.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Dispose(false) does no work, because all cleanup sits in the bDisposing branch.
        /// </summary>
        ~InlineMonitoring()
        {
            Dispose(false);
        }


        /// <summary>
        /// Releases every watch and then unsubscribes from the online manager and sets _bDisposed.
        /// Above 30000 entries the progress dialog is abortable. An abort returns before
        /// unsubscribing and before _bDisposed is set, and no entries are removed, so a later call
        /// runs the whole loop again.
        /// </summary>
        private void Dispose(bool bDisposing)
        {
            if (bDisposing && !_bDisposed)
            {
                IProgressCallback progress = null;

                int nCount = 0;
                string sTaskName = string.Empty;

                if (_offsetToWatchBox.Count > 3_0000) // more than 30 000 values can get rather slow
                {
                    _bDuringVacuuming = true;
                    progress = APEnvironment.Engine.StartLengthyOperation();
                    progress.Abortable = true;
                    progress.NextTask(Strings.LengthyOpReleasingVarRefs, _offsetToWatchBox.Count, Strings.LengthyOpUnit);
                }

                foreach (DictionaryEntry hashEntry in _offsetToWatchBox)
                {
                    WatchBox wb = (WatchBox)hashEntry.Value;
                    wb.OnlineVarRef.Changed -= _handler;

                    try
                    {
                        wb.OnlineVarRef.Release();
                    }
                    catch (ObjectDisposedException ex)
                    {
                        System.Diagnostics.Debug.WriteLine("!!! Disposing monitoring in IEC Text Editor:" + ex.Message);
                    }

                    wb.Release();

                    if (progress != null)
                    {
                        sTaskName = string.Format(Strings.LengthyOpVarRef, nCount++, _offsetToWatchBox.Count);
                        if (progress is IProgressCallback2 progressCB)
                        {
                            progressCB.TaskProgressAbsolute(sTaskName, nCount);
                        }
                        else
                        {
                            progress.TaskProgress(sTaskName);
                        }

                        // Checked after each released entry, so an abort takes effect between two
                        // releases.
                        if (progress.Aborting)
                        {
                            progress.Finish();
                            _bDuringVacuuming = false;
                            return;
                        }
                    }
                }

                _bDuringVacuuming = false;

                if (progress != null)
                {
                    progress.Finish();
                    progress = null;
                }

                // A new delegate instance can be removed because delegates compare equal by target
                // and method.
                APEnvironment.OnlineMgr.OnChangingPreparedValues -= new OnChangingPreparedValuesEventHandler(this.OnChangingPreparedValues);
                APEnvironment.OnlineMgr.OnWritingVariables -= new OnWritingVariablesEventHandler(this.OnWritingVariables);
                APEnvironment.OnlineMgr.OnForcingVariables -= OnForcingVariables;
                _bDisposed = true;
            }
        }

        private readonly IECTextEditor _owningTextEditor;

        private readonly OnlineVarRefEventHandler _handler;

        /// <summary>
        /// Maps an absolute end offset (int) to a WatchBox. This is the key that GetWatchBox
        /// rebuilds.
        /// </summary>
        private readonly Hashtable _offsetToWatchBox = new Hashtable();
        /// <summary>
        /// Maps an IOnlineVarRef to its WatchBox, for value-change notifications.
        /// </summary>
        private readonly Hashtable _onlineVarRefToWatchBox = new Hashtable();
        /// <summary>
        /// Maps a language-model IVarRef to its WatchBox, for prepared values and bulk updates.
        /// </summary>
        private readonly Hashtable _varRefToWatchBox = new Hashtable();
        /// <summary>
        /// Maps a line number to an ArrayList of the WatchBox objects on that line.
        /// </summary>
        private readonly Hashtable _lineToWatchBoxList = new Hashtable();
        /// <summary>
        /// Set of lines currently resumed. Only the keys are used, and the values are null.
        /// </summary>
        private readonly Hashtable _visibleLines = new Hashtable();
        private readonly Hashtable _newVisibleLines = new Hashtable();

        /// <summary>
        /// The state of the last Refill, compared against the next one for the early return.
        /// </summary>
        private OnlineState _onlineState;
        private bool _bDisposed;
        private bool _bDuringVacuuming;
        private bool _bDuringRefill;
        private bool _bDuringSetMonitoringLines;
    }
}
