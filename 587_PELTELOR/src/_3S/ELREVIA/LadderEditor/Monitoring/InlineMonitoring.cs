/*
 * Creates and tracks live value displays for a ladder editor while it is connected to a running
 * application: watch boxes for operands, watch boxes for user-entered expressions, and watch lines
 * drawn along rungs. Each expression string is turned into a variable reference, checked, and
 * registered as an online watch unless it is a literal. The watch is kept suspended until
 * something resumes it. Value changes from the online side come back through one shared handler,
 * which finds the matching box and raises Changed. Dispose unsubscribes and releases every
 * registered watch, and ReInitWatchLines resumes the watch lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ELREVIA.LadderObject;
using _3S.ELREVIA.LadderObjectAP;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;

namespace _3S.ELREVIA.LadderEditor.Monitoring
{
    /// <summary>
    /// Holds four maps for boxes: one by ladder path and one by online reference, for operands and
    /// for expressions each. Lookups by path serve the drawing code, and lookups by reference route
    /// change notifications. Literal boxes have no online reference, so they appear only in the
    /// path maps.
    /// </summary>
    public class InlineMonitoring : IDisposable
    {
        /// <summary>
        /// A single delegate instance, used for every += and -= on online references, so that
        /// unsubscribing matches the subscription.
        /// </summary>
        private readonly OnlineVarRefEventHandler _handler;
        private readonly LadderDataModel _dataModel;
        private readonly IIdentificationModel _identModel;
        private readonly Dictionary<ILadderPath, WatchBox> _elementToWatchBox = new Dictionary<ILadderPath, WatchBox>();
        private readonly Dictionary<IOnlineVarRef, WatchBox> _onlineVarRefToWatchBox = new Dictionary<IOnlineVarRef, WatchBox>();
        private readonly Dictionary<ILadderPath, WatchBox> _elementToExpWatchBox = new Dictionary<ILadderPath, WatchBox>();
        private readonly Dictionary<IOnlineVarRef, WatchBox> _onlineVarRefToExpWatchBox = new Dictionary<IOnlineVarRef, WatchBox>();
        /// <summary>
        /// Filled from outside through WatchExpressions; keys are paths with their part removed,
        /// and values are the expression text to monitor.
        /// </summary>
        private readonly Dictionary<ILadderPath, string> _watchExpressions = new Dictionary<ILadderPath, string>();
        /// <summary>
        /// Keyed by the full path passed in, part included, so one expression can back several
        /// lines if it is reached through different parts.
        /// </summary>
        private readonly Dictionary<ILadderPath, WatchLine> _watchLines = new Dictionary<ILadderPath, WatchLine>();
        private OnlineState _onlineState;
        private readonly bool _bFlowControlEnabled;
        private bool _bDisposed;
        private readonly BPHandler _breakpointHandler;

        public InlineMonitoring(OnlineState onlineState, LadderDataModel dataModel, IIdentificationModel identModel, Locus projectLocus)
        {
            _handler = OnOnlineVarRefChanged;

            _onlineState = onlineState;
            _dataModel = dataModel;
            _identModel = identModel;

            _breakpointHandler = new BPHandler(onlineState, identModel, projectLocus);

        }

        public BPHandler Breakpoints { get { return _breakpointHandler; } }

        internal Dictionary<ILadderPath, string> WatchExpressions
        {
            get { return _watchExpressions; }
        }

        #region IDisposable Members
        /// <summary>
        /// Guarded by _bDisposed, so repeated calls do nothing. Managed cleanup only runs when
        /// disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_bDisposed)
                return;
            if (disposing)
            {
                DisposeWatchBoxes();
                DisposeExpWatchboxes();
                DisposeWatchLines();
                _watchExpressions.Clear();
            }
            _bDisposed = true;
        }

        /// <summary>
        /// Boxes already released, or literal boxes without an online reference, are skipped. The
        /// event is detached before the reference is released, so no notification arrives for a
        /// released watch. Both maps are cleared because they hold the same boxes.
        /// </summary>
        private void DisposeWatchBoxes()
        {
            foreach (var watchBox in _elementToWatchBox.Values)
            {
                if (!watchBox.IsReleased() && watchBox.OnlineVarRef != null)
                {
                    watchBox.OnlineVarRef.Changed -= _handler;
                    watchBox.OnlineVarRef.Release();
                    watchBox.Release();
                }
            }
            _elementToWatchBox.Clear();
            _onlineVarRefToWatchBox.Clear();
        }

        private void DisposeExpWatchboxes()
        {
            foreach (var watchBox in _elementToExpWatchBox.Values)
            {
                if (!watchBox.IsReleased() && watchBox.OnlineVarRef != null)
                {
                    watchBox.OnlineVarRef.Changed -= _handler;
                    watchBox.OnlineVarRef.Release();
                    watchBox.Release();
                }
            }
            _elementToExpWatchBox.Clear();
            _onlineVarRefToExpWatchBox.Clear();
        }

        /// <summary>
        /// Unlike boxes, every line is suspended, including literal lines that have no online
        /// reference.
        /// </summary>
        private void DisposeWatchLines()
        {
            foreach (var watchLine in _watchLines.Values)
            {
                if (watchLine.OnlineVarRef != null)
                {
                    watchLine.OnlineVarRef.Changed -= _handler;
                    watchLine.OnlineVarRef.Release();
                }
                
                watchLine.Suspend(true);
            }
            _watchLines.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Members

        #region Event OnlineVarRefChanged
        public event InlineMonitoringEventHandler Changed;

        /// <summary>
        /// A reference can be registered in both the operand map and the expression map, and then
        /// one change raises two Changed events. References with no entry in either map raise
        /// nothing.
        /// </summary>
        private void OnOnlineVarRefChanged(IOnlineVarRef onlineVarRef)
        {
            WatchBox watchBox;
            _onlineVarRefToWatchBox.TryGetValue(onlineVarRef, out watchBox);
            if (watchBox != null)
                OnChanged(new InlineMonitoringEventArgs(watchBox));

            WatchBox watchBoxExp;
            _onlineVarRefToExpWatchBox.TryGetValue(onlineVarRef, out watchBoxExp);
            if (watchBoxExp != null)
                OnChanged(new InlineMonitoringEventArgs(watchBoxExp));
        }

        protected virtual void OnChanged(InlineMonitoringEventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }
        #endregion Event OnlineVarRefChanged

        /// <summary>
        /// Maps the numeric option to a display mode, with unknown values falling back to Unsigned.
        /// For example, 2 gives Hexadecimal, and 7 gives Unsigned.
        /// </summary>
        internal DisplayMode DisplayMode
        {
            get
            {
                switch (OnlineOptionsHelper.DisplayMode)
                {
                    case 0:
                        return DisplayMode.Signed;
                    case 1:
                        return DisplayMode.Unsigned;
                    case 2:
                        return DisplayMode.Hexadecimal;
                    default:
                        return DisplayMode.Unsigned;
                }
            }
        }

        /// <summary>
        /// Looks up the operand with the path part stripped and monitors its expression. It returns
        /// null when there is no data model, no operand, no usable variable reference, or when a
        /// non-literal watch cannot be created. When additionalPath is given, the same box is
        /// reachable under both paths.
        /// </summary>
        public WatchBox CreateOperandWatchBox(ILadderPath path, ILadderPath additionalPath)
        {
            if (_dataModel == null)
                return null;

            var operand = _identModel.GetObject(path.WithoutPart()) as Operand;
            if (operand == null)
                return null;

            var varRef = CreateWatchSubBoxGetVarRef(path, operand.Expression);
            if (varRef == null)
                return null;

            IOnlineVarRef onlineVarRef = null;
            // Literals need no online watch; they get a LiteralWatchBox that is stored only under
            // the path keys.
            var isLiteral = MonitoringHelper.CheckForLiterals(varRef, out string _);
            if (!isLiteral)
            {
                try
                {
                    // Any failure from the online manager is swallowed and turns into a null
                    // result below, rather than an exception for the caller.
                    onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
                }
                catch (Exception)
                {
                    onlineVarRef = null;
                }
            }

            if (onlineVarRef == null && !isLiteral)
                return null;

            var monitoringVariableParams = new MonitoringVariableParams { FlowControl = _bFlowControlEnabled };

            WatchBox watchBox;
            if (!isLiteral)
            {
                watchBox = new WatchBox(path, varRef, _onlineState, onlineVarRef, DisplayMode, monitoringVariableParams);
                _onlineVarRefToWatchBox[onlineVarRef] = watchBox;
                // The watch starts suspended, and the handler is attached only after the box is
                // mapped. That way a change that arrives immediately can already be routed to its
                // box.
                onlineVarRef.SuspendMonitoring();
                onlineVarRef.Changed += _handler;
            }
            else
            {
                watchBox = new LiteralWatchBox(path, varRef, _onlineState, monitoringVariableParams);
            }

            _elementToWatchBox[path] = watchBox;
            if (additionalPath != null)
                _elementToWatchBox[additionalPath] = watchBox;
            return watchBox;
        }

        /// <summary>
        /// Tries the expression stored under the stripped path first. Only when none exists does it
        /// try alternativePath, which is looked up as given, without stripping its part. The box is
        /// always keyed under the full path.
        /// </summary>
        public WatchBox CreateExpressionWatchBox(ILadderPath path, ILadderPath alternativePath)
        {
            if (_dataModel == null || path == null)
                return null;

            var monitoringVariableParams = new MonitoringVariableParams { FlowControl = _bFlowControlEnabled };

            var pureLightPath = path.WithoutPart();
            if (_watchExpressions.TryGetValue(pureLightPath, out var stExp))
            {
                var varRef = CreateWatchSubBoxGetVarRef(pureLightPath, stExp);
                return InitExpWatchBox(path, monitoringVariableParams, varRef, null);
            }
            else if (alternativePath != null && _watchExpressions.TryGetValue(alternativePath, out stExp))
            {
                var varRef = CreateWatchSubBoxGetVarRef(alternativePath, stExp);
                return InitExpWatchBox(path, monitoringVariableParams, varRef, alternativePath);
            }

            return null;
        }

        /// <summary>
        /// Same creation sequence as for operand boxes, but it registers into the expression maps.
        /// A null varRef, meaning the expression could not be resolved, yields null.
        /// </summary>
        private WatchBox InitExpWatchBox(ILadderPath path, MonitoringVariableParams wbParams, IVarRef varRef, ILadderPath alternativePath)
        {
            if (varRef == null)
                return null;

            IOnlineVarRef onlineVarRef = null;
            var isLiteral = MonitoringHelper.CheckForLiterals(varRef, out var _);
            if (!isLiteral)
            {
                try
                {
                    onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
                }
                catch (Exception)
                {
                    onlineVarRef = null;
                }

            }

            if (onlineVarRef == null && !isLiteral)
                return null;

            WatchBox watchBox;
            if (!isLiteral)
            {
                watchBox = new WatchBox(path, varRef, _onlineState, onlineVarRef, DisplayMode, wbParams);
                _onlineVarRefToExpWatchBox[onlineVarRef] = watchBox;
                onlineVarRef.SuspendMonitoring();
                onlineVarRef.Changed += _handler;
            }
            else
            {
                watchBox = new LiteralWatchBox(path, varRef, _onlineState, wbParams);
            }

            _elementToExpWatchBox[path] = watchBox;
            if (alternativePath != null)
                _elementToExpWatchBox[alternativePath] = watchBox;
            return watchBox;
        }

        /// <summary>
        /// Unlike CreateExpressionWatchBox, the alternative path is stripped of its part before the
        /// lookup. The stripped path is also the one used to resolve the variable reference.
        /// </summary>
        public WatchLine CreateExpressionWatchLine(ILadderPath path, ILadderPath alternativePath)
        {
            if (_dataModel == null || path == null)
                return null;

            var monitoringVariableParams = new MonitoringVariableParams { FlowControl = _bFlowControlEnabled };

            var pureLightPath = path.WithoutPart();
            if (_watchExpressions.TryGetValue(pureLightPath, out var stExp))
            {
                return TryToRegisterVarRef(path, monitoringVariableParams, pureLightPath, stExp);
            }
            else
            {
                if (alternativePath != null)
                {
                    var pureLightAltPath = alternativePath.WithoutPart();
                    if (_watchExpressions.TryGetValue(pureLightAltPath, out stExp))
                    {
                        return TryToRegisterVarRef(path, monitoringVariableParams, pureLightAltPath, stExp);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns an already registered line for the same full path without creating a second
        /// watch. A new line is stored only after its watch has been set up successfully.
        /// </summary>
        private WatchLine TryToRegisterVarRef(ILadderPath path, MonitoringVariableParams wbParams, ILadderPath purePath, string monitoringExpression)
        {
            if (_watchLines.TryGetValue(path, out var existingLine))
                return existingLine;
            var varRef = CreateWatchSubBoxGetVarRef(purePath, monitoringExpression);
            if (varRef == null)
            {
                return null;
            }

            IOnlineVarRef onlineVarRef = null;
            var isLiteral = MonitoringHelper.CheckForLiterals(varRef, out var _);
            if (!isLiteral)
            {
                try
                {
                    onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
                }
                catch (Exception)
                {
                    onlineVarRef = null;
                }
            }

            if (onlineVarRef == null && !isLiteral)
                return null;

            WatchLine watchLine;
            if (!isLiteral)
            {
                // Watch lines are not added to the reference-to-box maps, so OnOnlineVarRefChanged
                // finds no box for them.
                watchLine = new WatchLine(path, varRef, onlineVarRef, wbParams, DisplayMode);
                onlineVarRef.SuspendMonitoring();
                onlineVarRef.Changed += _handler;
            }
            else
            {
                watchLine = new LiteralWatchLine(path, varRef, wbParams);
            }

            if (!_watchLines.ContainsKey(path))
            {
                _watchLines.Add(path, watchLine);
            }

            return watchLine;
        }

        /// <summary>
        /// Resolution order: empty text gives null. Next it resolves in the current instance
        /// context, or as a flow reference when flow control is on. If that yields nothing, it
        /// falls back to resolving against the online application. Constants are rejected at both
        /// steps, so a constant expression ends up as null. Exceptions at either step are ignored,
        /// and the result finally passes the pointer check.
        /// </summary>
        private IVarRef CreateWatchSubBoxGetVarRef(ILadderPath path, string stExpression)
        {
            IVarRef varRef = null;

            if (string.IsNullOrEmpty(stExpression) == true)
            {
                return null;
            }

            try
            {
                if (_bFlowControlEnabled)
                    varRef = CreateWatchSubBoxGetFlowVarRef(path, stExpression);
                else
                    varRef = APEnvironment.LanguageModelMgr.GetVarReference(stExpression, _onlineState.InstancePath);

                if (varRef != null && varRef.GetFlag(VarRefFlag.Constant))
                    varRef = null;
            }
            catch
            { }
            if (varRef == null)
            {
                try
                {
                    // If GetVarReference returns null here, the flag check throws and the empty
                    // catch leaves varRef null.
                    varRef = APEnvironment.LanguageModelMgr.GetVarReference(_onlineState.OnlineApplication, stExpression);
                    if (varRef.GetFlag(VarRefFlag.Constant))
                        varRef = null;
                }
                catch
                { }
            }

            varRef = ValidateVarRefIsValidForMonitoring(varRef);
            return varRef;
        }

        /// <summary>
        /// A pointer is still accepted when its type class is Function or its address info is a
        /// function address. For example, a pointer-flagged reference whose type class is Function
        /// is returned unchanged. A null input returns null.
        /// </summary>
        private IVarRef ValidateVarRefIsValidForMonitoring(IVarRef varRef)
        {
            var typeClass = TypeClass.Undefined;
            if (varRef?.WatchExpression.Type != null)
                typeClass = varRef.WatchExpression.Type.Class;

            // if var = ptr -> invalid for Monitoring (#17161)
            if (varRef != null && varRef.GetFlag(VarRefFlag.Pointer) && typeClass != TypeClass.Function && !(varRef.AddressInfo is IFunctionAddressInfo))
                return null;
            return varRef;
        }

        /// <summary>
        /// Both overloads return null for a null element or path, or for a path that has no operand
        /// box.
        /// </summary>
        public WatchBox GetOperandWatchBox(ILayoutElementBase element)
        {
            if (element == null)
                return null;
            return GetOperandWatchBox(element.Path);
        }

        public WatchBox GetOperandWatchBox(ILadderPath path)
        {
            if (path != null && _elementToWatchBox.TryGetValue(path, out var watchBox))
                return watchBox;
            return null;
        }

        public WatchBox GetExpWatchBox(ILayoutElementBase element)
        {
            if (element == null)
                return null;
            return GetExpWatchBox(element.Path);
        }

        public WatchBox GetExpWatchBox(ILadderPath path)
        {
            if (path != null && _elementToExpWatchBox.TryGetValue(path, out var watchBox))
                return watchBox;
            return null;
        }

        /// <summary>
        /// Matches by the first point of the graphics path, so the path must contain at least one
        /// point. Among lines that contain that point, the first one found in dictionary
        /// enumeration order wins. The drawn path is then registered with it.
        /// </summary>
        public WatchLine GetExpWatchLine(System.Drawing.Drawing2D.GraphicsPath path, bool isParallel)
        {
            var pathStart = path.PathPoints[0];

            WatchLine watchLine = null;

            watchLine = (from x in _watchLines where x.Value.IsPartOfMonitoredLine(pathStart) select x.Value).FirstOrDefault();

            if (watchLine != null)
            {
                watchLine.RegisterPathIfNew(path, isParallel);
            }

            return watchLine;
        }

        /// <summary>
        /// Only paths whose part is Left, Operands or Undefined can mark the start of a watch line;
        /// any other part returns null without a lookup.
        /// </summary>
        public WatchLine GetExpWatchLineStart(ILadderPath ladderPath)
        {
            if (ladderPath == null || (ladderPath.Part != LadderPathPart.Left && ladderPath.Part != LadderPathPart.Operands && ladderPath.Part != LadderPathPart.Undefined))
                return null;

            _watchLines.TryGetValue(ladderPath, out var watchLine);
            return watchLine;
        }

        /// <summary>
        /// Operand boxes take precedence, and the expression box is returned only when no operand
        /// box exists for the path.
        /// </summary>
        public WatchBox GetWatchBox(ILadderPath path)
        {
            var watchBox = GetOperandWatchBox(path);
            if (watchBox == null)
                watchBox = GetExpWatchBox(path);
            return watchBox;
        }

        public WatchBox GetWatchBox(ILayoutElementBase element)
        {
            var watchBox = GetOperandWatchBox(element);
            if (watchBox == null)
                watchBox = GetExpWatchBox(element);
            return watchBox;
        }

        /// <summary>
        /// Converts the ladder path to a process id with argument 0 and resolves the expression as
        /// a flow reference in that context. Any exception gives null, which lets the caller fall
        /// back to the application-level lookup.
        /// </summary>
        private IVarRef CreateWatchSubBoxGetFlowVarRef(ILadderPath path, string stExpression)
        {
            try
            {
                var processId = _identModel.Convert(path, 0);
                return APEnvironment.LanguageModelMgr.GetFlowVarReference(stExpression, _onlineState.InstancePath, processId);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Resumes every registered watch line by calling Suspend(false). Lines from a disposed
        /// instance are gone, because DisposeWatchLines clears the map.
        /// </summary>
        internal void ReInitWatchLines()
        {
            foreach (var watchLine in _watchLines.Values)
            {
                watchLine.Suspend(false);
            }
        }
    }
}
