/*
 * Base class for the breakpoint painters, holding two lazily built caches: the breakpoints of the
 * current online application grouped by physical line, and the lines where a breakpoint may be
 * placed. Subclasses read them through GetActiveBreakpoints and IsValidBreakpointLine while
 * painting. Breakpoint set, cleared and changed events call Invalidate, which drops only the
 * per-line cache and repaints the margin. The valid-lines cache is dropped only when a caller
 * passes validBreakpoints true. Stored positions are split into a line id and an offset and mapped
 * to a physical line through the text document, while a position equal to the implicit return maps
 * to the last buffer line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal abstract class BreakpointExtension : TextAreaExtension
    {
        /// <summary>
        /// Set by Initialize; Invalidate and both lookups dereference it, so they all require
        /// Initialize first.
        /// </summary>
        protected IECTextEditor _textEditor;

        // Maps physical line number to list of active breakpoints (lazy computed, invalidated by event OnBPChanged)
        protected LDictionary<int, LList<IBP>> _activeBreakpointsPerLine;

        // All lines with valid breakpoints (lazy computed, invalidated by event OnBPChanged)
        protected LHashSet<int> _validBreakpointLines;

        public virtual void Initialize(IECTextEditor textEditor)
        {
            if (textEditor == null)
            {
                throw new ArgumentNullException("textEditor");
            }
            _textEditor = textEditor;

            APEnvironment.BPMgr.BreakpointSet += OnBreakpointSet;
            APEnvironment.BPMgr.BreakpointCleared += OnBreakpointCleared;
            APEnvironment.BPMgr.BreakpointChanged += OnBreakpointChanged;
        }

        /// <summary>
        /// Only detaches the handlers; the editor reference and both caches stay as they are.
        /// </summary>
        public virtual void Uninitialize()
        {
            APEnvironment.BPMgr.BreakpointSet -= OnBreakpointSet;
            APEnvironment.BPMgr.BreakpointCleared -= OnBreakpointCleared;
            APEnvironment.BPMgr.BreakpointChanged -= OnBreakpointChanged;
        }

        /// <summary>
        /// Each flag drops one cache, and the repaint happens in every case, so Invalidate(false,
        /// false) just repaints; the next paint rebuilds whatever was dropped.
        /// </summary>
        public void Invalidate(bool activeBreakpoints, bool validBreakpoints)
        {
            if (activeBreakpoints)
            {
                _activeBreakpointsPerLine = null;
            }
            if (validBreakpoints)
            {
                _validBreakpointLines = null;
            }

            _textEditor.SynEdControl.MarginArea.Repaint();
        }

        /// <summary>
        /// This is an iterator, so nothing here runs until the result is enumerated, and the cache
        /// is built on the first enumeration, not at the call.
        /// </summary>
        protected IEnumerable<IBP> GetActiveBreakpoints(int nPhysicalLine)
        {
            if (_activeBreakpointsPerLine == null)
            {
                // The map is created before the online check, so while no application is online it
                // stays empty and every lookup finds nothing until Invalidate clears it.
                _activeBreakpointsPerLine = new LDictionary<int, LList<IBP>>();

                if (_textEditor.OnlineState.OnlineApplication != Guid.Empty)
                {
                    IBP[] breakpoints = APEnvironment.BPMgr.GetBreakpoints(_textEditor.OnlineState.OnlineApplication, _textEditor.ProjectHandle, _textEditor.ObjectGuid);
                    Debug.Assert(breakpoints != null);

                    long implicitReturnPosition;
                    // The implicit return counts only when the manager reports its position and
                    // the editor does not hide it.
                    bool isImplicitReturnAvailable = APEnvironment.BPMgr.GetImplicitReturnPosition(_textEditor.ProjectHandle, _textEditor.ObjectGuid, out implicitReturnPosition, out var implicitReturnLength)
                        && !_textEditor.IsImplictReturnHiddden;

                    var document = _textEditor.GetTextDocument(false);
                    Debug.Assert(document != null);

                    foreach (IBP bp in breakpoints)
                    {
                        if (isImplicitReturnAvailable && implicitReturnPosition == bp.Position)
                        {
                            // TryGetValue leaves the list null when the line has no entry yet, so
                            // a new list is created and stored.
                            _activeBreakpointsPerLine.TryGetValue(_textEditor.SynEdControl.Buffer.LineCount - 1, out var listBreakpoints);
                            if (listBreakpoints == null)
                            {
                                listBreakpoints = new LList<IBP>();
                                _activeBreakpointsPerLine[_textEditor.SynEdControl.Buffer.LineCount - 1] = listBreakpoints;
                            }
                            listBreakpoints.Add(bp);
                        }
                        else
                        {
                            long id;
                            short offset;
                            PositionHelper.SplitPosition(bp.Position, out id, out offset);
                            int physicalLineOfBreakpoint = document.FindLineById(id);
                            // Breakpoints whose line id resolves to a negative line are dropped
                            // from the map.
                            if (physicalLineOfBreakpoint >= 0)
                            {
                                _activeBreakpointsPerLine.TryGetValue(physicalLineOfBreakpoint, out var listBreakpoints);
                                if (listBreakpoints == null)
                                {
                                    listBreakpoints = new LList<IBP>();
                                    _activeBreakpointsPerLine[physicalLineOfBreakpoint] = listBreakpoints;
                                }
                                listBreakpoints.Add(bp);
                            }
                        }
                    }
                }
            }

            _activeBreakpointsPerLine.TryGetValue(nPhysicalLine, out var breakpointsOfLine);
            if (breakpointsOfLine != null)
            {
                foreach (IBP bp in breakpointsOfLine)
                {
                    yield return bp;
                }
            }
        }

        protected bool IsValidBreakpointLine(int nPhysicalLine)
        {
            if (_validBreakpointLines == null)
            {
                _validBreakpointLines = new LHashSet<int>();

                // Fetched without the online check made above, and the second output is discarded.
                APEnvironment.BPMgr.GetBreakpointPositions(_textEditor.OnlineState.OnlineApplication, _textEditor.ProjectHandle, _textEditor.ObjectGuid, out var positions, out var _);
                if (positions != null)
                {
                    var document = _textEditor.GetTextDocument(false);
                    Debug.Assert(document != null);

                    for (int i = 0; i < positions.Length; i++)
                    {
                        PositionHelper.SplitPosition(positions[i], out var id, out var offset);
                        int nCurrentPhysicalLine = document.FindLineById(id);
                        if (nCurrentPhysicalLine >= 0)
                        {
                            _validBreakpointLines.Add(nCurrentPhysicalLine);
                        }
                    }
                }

                // Determine implicit return position.
                long implicitReturnPosition;
                // The same condition as in GetActiveBreakpoints, negated: hidden unless a position
                // is reported and the editor does not hide the implicit return.
                bool isImplicitReturnHidden = !((APEnvironment.BPMgr.GetImplicitReturnPosition(_textEditor.ProjectHandle, _textEditor.ObjectGuid, out implicitReturnPosition, out var implicitReturnLength))
                                                && (!_textEditor.IsImplictReturnHiddden));
                if (!isImplicitReturnHidden)
                {
                    //Use the last physical line for Breakpoints at the end of the POU
                    _validBreakpointLines.Add(_textEditor.SynEdControl.Buffer.LineCount - 1);
                }
            }

            // Breakpoint events do not reset this set, so it stays until Invalidate is called with
            // validBreakpoints true.
            return _validBreakpointLines.Contains(nPhysicalLine);
        }

        /// <summary>
        /// All three handlers do the same thing and leave the valid-lines cache in place.
        /// </summary>
        private void OnBreakpointSet(object sender, BPEventArgs e)
        {
            this.Invalidate(true, false);
        }

        private void OnBreakpointCleared(object sender, BPEventArgs e)
        {
            this.Invalidate(true, false);
        }

        private void OnBreakpointChanged(object sender, BPEventArgs e)
        {
            this.Invalidate(true, false);
        }
    }
}
