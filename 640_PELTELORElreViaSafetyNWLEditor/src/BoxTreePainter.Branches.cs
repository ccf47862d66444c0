/*
 * Paints parts of a box tree into graphical cells for a network editor, acting as a visitor for
 * branch connectors (demux), terminators and parallel branches, plus helpers that attach online
 * monitoring. Each visit places cells relative to `_currentLocation`, adds them to
 * `_containerCell`, and leaves its result in shared fields: `_formationLast`, `_rect`,
 * `_inLeftSideCell`/`_inRightSideCell`, `_sni` levels and alignments, and `_onlinePredecessor`. A
 * demux with an input stores the online value in `_branches`, and a demux without input reads it
 * back, so a value is only found when its source was visited first. The monitoring helpers turn a
 * box into an expression snippet or an EN/ENO variable name, resolve it to a variable reference,
 * and register it with `_monitor`. Layout runs leftwards: connectors are placed at X minus their
 * width, and a parallel block's closing brace lies left of its widest branch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;

using PELTELOR.ElreVia.Safety.NWLObject;
using Position = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    internal partial class BoxTreePainter : IBoxTreeVisitor4
    {

        #region IBoxTreeVisitor2 Members

        /// <summary>
        /// Handles both ends of a branch. With an Input, the demux is the source: it visits the
        /// input and saves the resulting online value in the `_branches` entry for its VarId.
        /// Without an Input, it is a reference to that branch: it records the in level and id,
        /// starts a new formation, and fetches the saved online value.
        /// </summary>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm.Input != null)
            {
                // Cleared before the input subtree is visited, so that subtree is painted as not
                // top-level.
                _bTopLevel = false;
                _sni.OutId = ibtdm.Id;
                ibtdm.Input.Visit(this);

                // A value of -1 means the input visit set no out level, so the middle of a
                // connector at the current row is used instead, e.g. Y 100 with connector height
                // 20 gives 110.
                if (_sni.YOutLevel == -1)
                {
                    _sni.YOutLevel = _currentLocation.Y + _iConnectorHeight / 2;
                }

                Debug.Assert(_branches != null);

                // The indexer throws if VarId has no entry; the asserts only act in debug builds.
                BranchInformation bi = _branches[ibtdm.VarId];

                Debug.Assert(bi != null);

                // Keeps the online value left by the input visit, so later references to this
                // branch can read it through GetBranchOnlineValue.
                bi.Online = _onlinePredecessor;
                _sni.OutputIsBoolean = _bBoolean;
            }
            else 
            {
                _bConnectedToSourceDemux = true;
                _sni.YInLevel = _currentLocation.Y + _iConnectorHeight / 2;
                _sni.InId = ibtdm.Id;
                // Whether the branch carries a boolean is taken from the input flag of the shared
                // subnetwork info, not from the tree.
                _bBoolean = _sni.InputIsBoolean;
                // An empty formation starts the chain, so elements painted after the branch
                // reference attach to it.
                Neutrino nonOperatorBranch = new Neutrino();
                _formationLast = nonOperatorBranch;

                
                // A null `_branches` table is treated as a damaged network; see the else part.
                if (_branches != null)
                {
                    if (_branches.ContainsKey(ibtdm.VarId))
                    {
                        // Null when no source demux for this VarId has stored a value yet.
                        _onlinePredecessor = GetBranchOnlineValue(ibtdm);

                        if (_bInsideOrBrace)
                        {
                            // Adjust the bounding box of the return value to the size of
                            // a bit operand.
                            _rect.Height += _iVariableOperandHeight + 2*_iHeight;
                        }
                    }
                }
                else
                {
                    // Only in the editing view is the warning icon added and the network set
                    // read-only; the online view shows the network unchanged.
                    if (!_bInOnlineView)
                    {
                        NWLInformationCell warningCell = new NWLInformationCell();
                        warningCell.Icon = Safety.Resources.InfoWarning;
                        // The formatted corruption warning, two line breaks, and the read-only
                        // notice are joined into one tooltip text.
                        warningCell.Text = String.Format(Safety.Strings.NWLWarnCorruptedNetwork, Safety.Strings.NWLWarnStandaloneBranchConnector) + "\r\n\r\n" + Safety.Strings.NWLNetworkReadOnly;
                        warningCell.OfferAutoRepair = false;
                        (_containerCell as NWLNetworkCell).IsReadOnly = true;
                        // Places the 16 by 16 icon above the current row, offset upwards by
                        // `_iHeight2` plus one pixel.
                        warningCell.Location = new Position(_currentLocation.X, _currentLocation.Y - _iHeight2 - 1);
                        warningCell.Size = new Size(16, 16);
                        (_containerCell as NWLNetworkCell).Cells.Add(warningCell);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null unless in online view and not commented out. Otherwise it builds the box's
        /// expression snippet, resolves it to a variable reference, wraps it in a monitor value,
        /// assigns that to the cell and registers it with `_monitor`.
        /// </summary>
        NWLVarRefOnlineValue SetBoxOutputMonitor(IBoxTreeBox ibtb, GfxCell cell)
        {
            NWLVarRefOnlineValue monitor = null;
            Debug.Assert(cell is IHasOnlineValue);
            if (_bInOnlineView && !_bOutCommented)
            {
                bool bOnActiveApp = false;
                // A box counts as on the active application only when that application's state is
                // run; a missing application leaves it false.
                IOnlineApplication12 oapp = APEnvironment.OnlineMgr.GetApplication(_onlineState.OnlineApplication) as IOnlineApplication12;
                if (oapp != null)
                    bOnActiveApp = oapp.ApplicationState == ApplicationState.run;
                // The same dictionary goes to both visitors below, so whatever the qualifier
                // records is available to the dequalifier.
                Dictionary<IBoxTreeOperand, string> cache = new Dictionary<IBoxTreeOperand, string>();
                // Names are qualified only when flow control is off or the application is running;
                // the second check uses the same condition, so every qualification is reversed.
                if (!_bFlowControlEnabled | bOnActiveApp)
                {
                    ISafetyNWLImplementationObject nwlImpl = _adapter.GetImplementationObject(false) as ISafetyNWLImplementationObject;
                    BoxTreeLocalVarQualifier varQualifier = new BoxTreeLocalVarQualifier(nwlImpl, cache);
                    ibtb.Visit(varQualifier);
                }
                // The snippet is taken between the two visits, so it holds the qualified names
                // while the box itself is restored afterwards.
                string snippet = GetBoxSnippet(ibtb);
                if (!_bFlowControlEnabled | bOnActiveApp)
                {
                    BoxTreeVarExternalDequalifier exvarDequalifier = new BoxTreeVarExternalDequalifier(cache);
                    ibtb.Visit(exvarDequalifier);
                }
                if (!String.IsNullOrEmpty(snippet))
                {
                    // The box id is passed along with the snippet text when the reference is
                    // looked up.
                    IVarRef varRef = GetVarRef(_onlineState, snippet, ibtb.Id);
                    IOnlineVarRef onlineVarRef = null;
                    if (varRef != null)
                    {
                        onlineVarRef = GetOnlineVarRef(varRef);
                    }
                    if (onlineVarRef != null)
                    {
                        monitor = new NWLVarRefOnlineValue(varRef, onlineVarRef);
                        (cell as IHasOnlineValue).Online = monitor;

                        // Registration ties the online reference to this cell so the monitor can
                        // update it.
                        _monitor.AddMonitorVariable(onlineVarRef, cell);
                    }
                }
            }
            return monitor;
        }

        IOnlineVarRef SetENMonitor(IBoxTreeBox ibtb, GfxCell cell)
        {
            IOnlineVarRef result = null;
            if ((_bInOnlineView && !_bOutCommented))
            {
                string varName;
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
                {
                    varName = "__ENENO";
                }
                else
                {
                    varName = "_ENENO";
                }
                if(_stActionName!=null)
                {
                    varName = varName + ibtb.Id.ToString() + "_" + _stActionName;
                }
                else
                {
                    varName = varName + ibtb.Id.ToString();
                }

                IVarRef varRef = GetVarRef(_onlineState, varName, -1);

                // A reference in error or without address information yields no online reference,
                // so the method returns null.
                if (varRef != null && !varRef.GetFlag(VarRefFlag.InError) && varRef.AddressInfo != null)
                {
                    IOnlineVarRef onlineVarRef = GetOnlineVarRef(varRef);
                    result = onlineVarRef;
                }
            }
            return result;
        }

        /// <summary>
        /// True only for a call box whose type name matches exactly one signature, when that
        /// signature has a variable with both the Retain flag and a dataflow attribute. It is false
        /// without a primary project, for non-call boxes, and when zero or several signatures
        /// match.
        /// </summary>
        bool FbContainsDataFlowAttribut(IBoxTreeBox ibtb, Guid guidObject)
        {
            bool bContainsAttribut = false;

            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return false;

            if (ibtb.CallType== Operator.Call)
            {
                ISignature[] signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidObject, ibtb.BoxType);
                if (signatures != null && signatures.Length == 1)
                {
                    ISignature2 signature = signatures[0] as ISignature2;
                    if (signature != null)
                    { 
                        IVariable2[] vars = Common.GetAllVariablesFromLanguageModel(signature, false);
                        if (vars != null)
                        {
                            foreach (IVariable2 var in vars)
                            {
                                if (var != null && var.HasFlag(VarFlag.Retain) && var.HasAttribute("dataflow"))
                                {
                                    bContainsAttribut = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return bContainsAttribut;
        }

        /// <summary>
        /// Only IFlags2 instances are handled; a plain IFlags changes nothing. Member modifiers set
        /// FlagEnabled and/or Negation, and otherwise a rising edge wins over a falling edge if
        /// both are set.
        /// </summary>
        void ApplyFlags(AbstractNWLConnectorCell connectorCell, IFlags flags)
        {
            IFlags2 flags2 = flags as IFlags2;
            if (flags2 != null)
            {
                switch (flags2.Modifier)
                {
                    case FlagsModifier.MemberSetAndNegation:
                        connectorCell.FlagEnabled = true;
                        connectorCell.Negation = true;
                        break;
                    case FlagsModifier.MemberSet:
                        connectorCell.FlagEnabled = true;
                        break;
                    case FlagsModifier.MemberNegation:
                        connectorCell.Negation = true;
                        break;
                    default:
                        if (flags.Rtrig)
                        {
                            connectorCell.Rtrig = true;
                        }
                        else if (flags.Ftrig)
                        {
                            connectorCell.Ftrig = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Index 0 is blocked when the box has EN. Extensible boxes accept any other index. MUX
        /// accepts indexes above 1 with EN and above 0 without, e.g. a MUX without EN rejects 0 and
        /// accepts 1. All other boxes are refused.
        /// </summary>
        bool CanInsertInput(IBoxTreeBox ibtb, int nInputIndex)
        {
            bool bHasEn = Common.GetEnByPropertyOrParam(ibtb);

            if (bHasEn && nInputIndex == 0)
            {
                return false;
            }

            if (_adapter.IsExtensibleBox(ibtb))
            {
                return true;
            }

            // The type name is compared case-insensitively and without surrounding spaces.
            string stBoxType = ibtb.BoxType.ToUpperInvariant().Trim();

            if (stBoxType == "MUX")
            {
                if (nInputIndex > (bHasEn?1:0))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// If the first input is a box with ENO, the EN/ENO variable name is returned, wrapped in
        /// NOT(...) when that input is negated. Otherwise the snippet helper renders the box. In
        /// non-bool mode, a snippet that parses to one assignment is cut down to its right-hand
        /// side.
        /// </summary>
        string GetBoxSnippet(IBoxTreeBox ibtb)
        {
            string stSnippet = String.Empty;

            if (ibtb.InputItemList.Length > 0)
            {
                // is EN part of EN/ENO?
                IBoxTreeBox firstInput = ibtb.InputItemList[0] as IBoxTreeBox;
                if (firstInput != null)
                {
                    bool bHasEnEno = Common.GetEnoByPropertyOrParam(firstInput);
                    if (bHasEnEno)
                    {
                        // This always uses the double-underscore prefix, with no compiler version
                        // check as in SetENMonitor.
                        string stVar = "__ENENO";
                        if( _stActionName!=null)
                        {
                            stVar = stVar + firstInput.Id.ToString() + "_" + _stActionName;
                        }
                        else
                        {
                            stVar = stVar + firstInput.Id.ToString();
                        }

                        if (Common.IsNegated(firstInput.Flags))
                        {
                            return "NOT(" + stVar + ")";
                        }

                        return stVar;
                    }
                }
            }

            bool bReplaceImplicitVars = _adapter.ReplaceImplicitVarsWithExistingVars();
            // Non-bool mode applies when implicit variables are replaced or when any input is an
            // assignment.
            bool isNonBool = bReplaceImplicitVars;
            if (!isNonBool)
            {
                foreach (IBoxTree child in ibtb.InputItemList)
                {
                    if (child is IBoxTreeAssign)
                    {
                        isNonBool = true;
                        break;
                    }
                }
            }

            // Any exception is swallowed. The result is then empty if rendering failed, or the
            // unparsed snippet if only the parsing step failed.
            try
            {
                ISnippet6 snippetHelper = APEnvironment.CreateSnippetHelper();
                Debug.Assert(snippetHelper != null);
                snippetHelper.SetImplObject(_implObj);
                stSnippet = ((ISnippetSafety)snippetHelper).GetSnippet(ibtb, false, false, isNonBool, true, true, bReplaceImplicitVars);

                if (isNonBool)
                {
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stSnippet.Trim(), false, false, false, false);
                    scanner.AllowMultipleUnderlines = true;
                    Debug.Assert(scanner != null);
                    IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
                    Debug.Assert(parser != null);
                    ISequenceStatement sequence = parser.ParseStatement();
                    // Anything other than exactly one expression statement holding an assignment
                    // leaves the rendered snippet unchanged.
                    if (sequence != null && sequence.Statements.Length == 1)
                    {
                        IStatement statement = sequence.Statements[0];
                        if (statement is IExpressionStatement)
                        {
                            IExpression expression = (statement as IExpressionStatement).Expr;
                            if (expression is IAssignmentExpression)
                            {
                                IAssignmentExpression assignment = expression as IAssignmentExpression;
                                stSnippet = assignment.RValue.ToString();
                            }
                        }
                    }
                }

            }
            catch
            {
            }

            return stSnippet;
        }


        /// <summary>
        /// Only a demux without input has a stored value to look up. A null demux, a demux with
        /// input, or an unknown VarId returns null.
        /// </summary>
        INWLOnlineValue GetBranchOnlineValue(IBoxTreeDemux ibtdm)
        {
            INWLOnlineValue onlinePred = null;

            if (ibtdm != null)
            {
                if (ibtdm.Input == null)
                {
                    Debug.Assert(_branches != null);
                    
                    BranchInformation bi;
                    if (_branches.TryGetValue(ibtdm.VarId, out bi))
                    {
                        Debug.Assert(bi != null);
                        
                        onlinePred = bi.Online;
                    }
                }
            }

            return onlinePred;
        }

        /// <summary>
        /// Mux nodes produce no cells here.
        /// </summary>
        public void VisitMux(IBoxTreeMux ibtm)
        {
        }

        /// <summary>
        /// In Normal mode it places a boolean connector left of the current location, optionally
        /// with a local power rail, and opens a left-alignment set. In other modes it paints a
        /// read-only TRUE operand instead and adjusts the connector that operand created.
        /// </summary>
        public void Visit(IBoxTreeTerminator ibtt)
        {
            if (_dm == NWLDisplayMode.Normal)
            {
                CellSet alignLeftItem = null;
                // The set starts at the current cell count; its EndIndex is set below, so it spans
                // exactly the cells added in between.
                alignLeftItem = new CellSet(_containerCell.Cells.Count, _currentLocation.Y + _iHeight2 - 2);
                
                #region Place output connector
                Position newLocation = new Position(_currentLocation.X, _currentLocation.Y);
                Atom atom = new Atom();

                NWLTerminatorConnectorCell connectorCellLeft = new NWLTerminatorConnectorCell(ibtt.Id);
                connectorCellLeft.Attributes = Attrs.Connector;
                connectorCellLeft.Width = _iConnectorWidth;
                connectorCellLeft.Height = _iConnectorHeight;
                connectorCellLeft.Accepts = Accepts.Contact | Accepts.Box;
                // Branches may only be attached in the initial subnetwork and outside a parallel
                // branch.
                connectorCellLeft.AcceptsBranch = _bInitialSubnetwork && !_bInParallelBranch;
                connectorCellLeft.Location = new Position(newLocation.X - _iConnectorWidth, newLocation.Y);

                connectorCellLeft.IsBoolean = true;
                connectorCellLeft.Online = _onlinePredecessor;

                if (!_bInParallelBranch)
                {
                    connectorCellLeft.CanDelete = true;
                }

                AddCell(connectorCellLeft, _containerCell, atom, ibtt);

                // The bounding box is one connector wide and three connector heights tall.
                Rectangle rectLower = new Rectangle(connectorCellLeft.Location, new Size(connectorCellLeft.Width, connectorCellLeft.Height * 3));
                if (_bCreateLocalPowerRail)
                {
                    NWLConnectionCell powerRailCell = new NWLConnectionCell();
                    powerRailCell.Attributes = Attrs.Connector;
                    powerRailCell.Tag = "P0";
                    // The rail starts `2 * _iHeight2 + 2` above the row and is three row heights
                    // tall, so it reaches above and below the connector.
                    powerRailCell.Location = new Position(newLocation.X - _iConnectorWidth, newLocation.Y - 2 * _iHeight2 - 2);
                    powerRailCell.Size = new Size(3, _iHeight * 3);
                    powerRailCell.Online = _onlinePowerRail;
                    AddCell(powerRailCell, _containerCell, atom, null);
                }

                #endregion Place output connector

                // The connector is both ends of this element, so neighbour links from either side
                // reach it.
                _inLeftSideCell = _inRightSideCell = connectorCellLeft;
                // Only the first terminator painted in the initial subnetwork becomes the
                // navigation start.
                if (_bInitialSubnetwork && _containerCell is NWLNetworkCell && (_containerCell as NWLNetworkCell).NavigationFirstCell == null)
                {
                    (_containerCell as NWLNetworkCell).NavigationFirstCell = connectorCellLeft;
                }

                _rect = rectLower;

                if (alignLeftItem != null)
                {
                    alignLeftItem.EndIndex = _containerCell.Cells.Count;
                    alignLeftItem.Margins = rectLower;
                    _sni.Alignments.Left.Add(alignLeftItem);
                    // Tells the enclosing parallel visit that an alignment set was just added, so
                    // it can attach its connection line to that set.
                    _bLeftAlignSetPacked = true;
                }
                // The input port sits at half connector height, matching the levels used
                // elsewhere.
                atom.Input = new Position(0, _iConnectorHeight / 2);
                _formationLast = atom;
            }
            else
            {
                IBoxTreeOperand operand = NWLEditor.GetBoxTreeOperand();
                operand.Id = ibtt.Id;
                operand.Operand.Id = ibtt.Id;
                operand.Operand.OperandExpr = "TRUE";
                // `_bReadOnly` is saved and restored around VisitOperand, so the operand is
                // painted read-only without changing the caller's state.
                bool bTemporaryReadOnly = _bReadOnly;
                _bReadOnly = true;
                VisitOperand(operand);
                _bReadOnly = bTemporaryReadOnly;

                if (_lastConnectorCell != null)
                {
                    // The connector created for the TRUE operand cannot be deleted and accepts
                    // branches only outside a parallel branch.
                    _lastConnectorCell.CanDelete = false;
                    _lastConnectorCell.AcceptsBranch = !_bInParallelBranch;
                    if (_bInitialSubnetwork && _containerCell is NWLNetworkCell && (_containerCell as NWLNetworkCell).NavigationFirstCell == null)
                    {
                        (_containerCell as NWLNetworkCell).NavigationFirstCell = _lastConnectorCell;
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// Builds an AND formation holding an OR formation, with braces in its auxiliary part and
        /// connection lines in its strings part. Each tree is painted from the same X, stacked
        /// downwards. The closing brace is placed left of the widest branch, and each branch's
        /// alignment set is shifted to reach it. An optional Input is then painted further left.
        /// The online values come from the P_IN and P_OUT variables.
        /// </summary>
        public void Visit(IBoxTreeParallel ibtp)
        {
            Position start = _currentLocation;
            bool bWasLocalPowerRail = _bCreateLocalPowerRail;
            // Branches must not draw their own power rail; the previous setting is restored after
            // the loop.
            _bCreateLocalPowerRail = false;

            INWLOnlineValue onlinePow = _onlinePredecessor;

            NWLBraceConnectorCell leftBrace = null;
            bool bInLadder = _bInLadder;

            _bThereIsClosedBranch = true;
            FormationAND f1 = new FormationAND();
            FormationOR f2 = new FormationOR();
            Formation f3 = new Formation();
            f2.Auxiliary = f3;
            f1.AddElement(f2);
            Formation f4 = new Formation();
            f2.Strings = f4;

            leftBrace = new NWLBraceConnectorCell(ibtp.Id, false);
            leftBrace.Doubled = false;
            leftBrace.Tag = NWLElementPosition.Combine(ibtp.Id, 0x900000000000L);
            leftBrace.Width = 3;
            leftBrace.Attributes = Attrs.Connector;
            leftBrace.Location = new Position(
                _currentLocation.X - leftBrace.Width / 2, 
                start.Y + _iConnectorHeight / 2);
            AddCell(leftBrace, _containerCell, f3, null);
            NWLBraceConnectorCell rightBrace = new NWLBraceConnectorCell(ibtp.Id, true);
            rightBrace.Doubled = false;
            rightBrace.Tag = NWLElementPosition.Combine(ibtp.Id, 0x800000000000L);
            rightBrace.Width = 3;
            rightBrace.Attributes = Attrs.Connector;
            int maxw = 0;
            int y = start.Y;
            _rect = Rectangle.Empty;
            bool bFirstBranch = true;

            _bInParallelBranch = true;

            // Marks where this block's alignment sets begin, so only sets added by its own
            // branches are shifted later.
            int count = _sni.Alignments.Left.Count;

            IVarRef varref = null;
            IOnlineVarRef ovarref = null;
            INWLOnlineValue onlinePredecessor = null;
            // A null action name concatenates as empty, e.g. id 5 gives `__P_IN5`.
            GetOnlineVarRef("__"+_stActionName + "P_IN" + ibtp.Id.ToString(), ibtp.Id, out varref, out ovarref);
            if( ovarref!=null)
            {
                onlinePredecessor = new NWLVarRefOnlineValue(varref, ovarref);
            }

            int yInLevel = _currentLocation.Y;

            foreach (IBoxTree ibt in ibtp.Trees)
            {
                _currentLocation.X = start.X;
                _currentLocation.Y = y;

                _bInLadder = false;

                // Every branch starts from the same online value, the block's input variable.
                _onlinePredecessor = onlinePredecessor;
                _bMayBeConnectedToParallelBranch = true;
                ibt.Visit(this);

                Rectangle boundsOne = _formationLast.BoundingBox;
                f2.AddElement(_formationLast);

                // Only the first branch gets two-way links with the braces; later branches just
                // point at them. The block's out level is taken from the first branch.
                if (bFirstBranch)
                {
                    bFirstBranch = false;
                    SetMutualHorizontalNeighborLinks(_inRightSideCell, leftBrace);
                    SetMutualHorizontalNeighborLinks(rightBrace, _inLeftSideCell);
                    yInLevel = _sni.YOutLevel;
                }
                else
                {
                    _inRightSideCell.RightCell = leftBrace;
                    _inLeftSideCell.LeftCell = rightBrace;
                }

                // Each branch moves y down by its height plus one connector height, e.g. heights
                // 40 and 30 with connector 20 put the second branch at start + 60.
                y += _rect.Height;

                NWLConnectionCell verticalOut = new NWLConnectionCell();
                verticalOut.Height = 0;
                // The horizontal line spans from the branch's right bounds to the left brace,
                // closing the branch on the right.
                verticalOut.Width = leftBrace.Left - boundsOne.Right;
                verticalOut.Attributes = Attrs.Connector;
                verticalOut.Online = _onlinePredecessor;
                Position pt = (_formationLast as AbstractFormation).OutputAbsolute;
                verticalOut.Location = pt;
                AddCell(verticalOut, _containerCell, f4, null);

                // Attaches this line to the alignment set the branch's terminator opened, so the
                // shift below can stretch it.
                if (_bLeftAlignSetPacked)
                {
                    _bLeftAlignSetPacked = false;
                    CellSet cs = _sni.Alignments.Left[_sni.Alignments.Left.Count - 1];
                    cs.ConnectionCell = verticalOut;
                }

                y += _iConnectorHeight;
                maxw = Math.Max(maxw, _rect.Width);
            }

            _bInParallelBranch = false;
            _bMayBeConnectedToParallelBranch = false;

            int rightPos = _sni.Alignments.Left.Count;

            {
                CellSet cs;
                Position posMargin;
                int deltaX;
                // Both brace heights run from half a connector below start.Y down to the last
                // branch's absolute input or output level.
                rightBrace.Height = (_formationLast as AbstractFormation).InputAbsolute.Y - _iConnectorHeight / 2 - start.Y;
                leftBrace.Height = (_formationLast as AbstractFormation).OutputAbsolute.Y - _iConnectorHeight/2 - start.Y;
                // For example, leftBrace X 200, widest branch 120 and brace width 3 give 200 - 120
                // - 1 = 79.
                int x = leftBrace.Location.X - maxw - rightBrace.Width / 2;
                rightBrace.Location = new Position(x, start.Y + _iConnectorHeight / 2);
                AddCell(rightBrace, _containerCell, f3, null);

                // Walks from the newest set backwards, so RemoveAt never moves a set that is still
                // to be visited.
                for (int i = rightPos - 1; i >= count; --i)
                {
                    cs = _sni.Alignments.Left[i];

                    posMargin = cs.Margins.Location;
                    // Aligns the set with the brace centre, less 2 without an Input or 1 with one.
                    // For example, brace Left 79 and Right 82 give centre 80; with margin X 120
                    // and no Input, deltaX is 80 - 120 - 2 = -42.
                    deltaX =
                         (rightBrace.Left + rightBrace.Right) / 2
                        - posMargin.X
                    
                        - (ibtp.Input==null?2:1);

                    Common.MoveCells(_containerCell, cs.StartIndex, cs.EndIndex, deltaX, 0);
                    
                    NWLConnectionCell outpc = cs.ConnectionCell;

                    if (outpc != null)
                    {
                        outpc.Location = new Position(outpc.Location.X + deltaX, outpc.Location.Y);
                        // The line grows by the distance its start moved, so its far end stays at
                        // the left brace.
                        outpc.Width += -deltaX;
                    }

                    // Each set is consumed once aligned, so outer blocks do not shift it again.
                    _sni.Alignments.Left.RemoveAt(i);

                    for (int j = i - 1; j >= 0; --j)
                    {
                        CellSet c = _sni.Alignments.Left[j];
                        if (cs.StartIndex <= c.StartIndex && cs.EndIndex >= c.EndIndex)
                        {
                            Rectangle rectMargin = c.Margins;
                            rectMargin.Offset(deltaX, 0);
                        }
                    }
                }

                _currentLocation = start;
                // The next element continues from the right brace's centre.
                _currentLocation.X = (rightBrace.Right + rightBrace.Left) / 2 - 1;

                _inRightSideCell = rightBrace;

                // The block's upper rectangle spans from the right brace to the left brace and
                // covers every branch row.
                Rectangle rectUpper = new Rectangle(_currentLocation, new Size(leftBrace.Location.X - rightBrace.Location.X, y - start.Y));
                _bCreateLocalPowerRail = bWasLocalPowerRail;

                // An Input is painted left of the right brace as the block's first formation
                // element. f1's input becomes that formation's input, offset by its origin
                // relative to f1's origin.
                if (ibtp.Input != null)
                {
                    _bInLadder = false;
                    _onlinePredecessor = onlinePow;
                    Formation branchFormation = new Formation();
                    f1.InsertElement(branchFormation, 0);
                    ibtp.Input.Visit(this);
                    branchFormation.AddElement(_formationLast);
                    
                    branchFormation.Input = _formationLast.Input;
                    Position origin = branchFormation.BoundingBox.Location;
                    Position newOrigin = origin;

                    Position pt2 = Position.Subtract(newOrigin, new Size(f1.BoundingBox.Location));
                    pt2.Offset(branchFormation.Input);
                    f1.Input = pt2;

                    // If the Input opened an alignment set, a zero-size line at the right brace is
                    // attached to it, so a later shift has a line to move.
                    if (_bLeftAlignSetPacked)
                    {
                        _bLeftAlignSetPacked = false;
                        NWLConnectionCell verticalOut = new NWLConnectionCell();
                        verticalOut.Height = 0;
                        verticalOut.Width = 0;
                        verticalOut.Attributes = Attrs.Connector;
                        verticalOut.Online = _onlinePredecessor;
                        verticalOut.Location = rightBrace.Location;
                        AddCell(verticalOut, _containerCell, null, null);
                        cs = _sni.Alignments.Left[_sni.Alignments.Left.Count - 1];
                        cs.ConnectionCell = verticalOut;
                    }

                    SetMutualHorizontalNeighborLinks(_inRightSideCell, rightBrace);
                    onlinePow = _onlinePredecessor;
                }
                else
                {
                    // Without an Input, the block takes its input port from the first branch, and
                    // the right brace is fed from the power rail.
                    f1.Input = f2.Elements[0].Input;
                    onlinePow = _onlinePowerRail;
                }

                Rectangle oldBox = _rect;
                _rect = Rectangle.Union(oldBox, rectUpper);
                _currentLocation.X += rectUpper.Width;

                _inRightSideCell = leftBrace;

                _bInLadder = bInLadder;
                // The out level is restored to the first branch's level, because painting the
                // Input may have changed it.
                _sni.YOutLevel = yInLevel;

                if (_bInOnlineView && !_bOutCommented)
                {
                    rightBrace.Online = onlinePow;

                    varref = null;
                    ovarref = null;
                    INWLOnlineValue onlinePredecessor1 = null;
                    // The output variable is named like the input one, with P_OUT instead of P_IN,
                    // and its value then becomes the predecessor for whatever follows.
                    GetOnlineVarRef("__" + _stActionName + "P_OUT" + ibtp.Id.ToString(), ibtp.Id, out varref, out ovarref);
                    if (ovarref != null)
                    {
                        onlinePredecessor1 = new NWLVarRefOnlineValue(varref, ovarref);
                    }
                    leftBrace.Online = onlinePredecessor1;
                    _onlinePredecessor = onlinePredecessor1;
                }

                // The OR formation uses the first branch's ports as its own.
                f2.Output = f2.Elements[0].Output;
                f2.Input = f2.Elements[0].Input;

                // Bounds are invalidated before f1.BoundingBox is read, so the recomputed box
                // includes any inserted Input formation.
                f1.InvalidateBounds();
                Position origin1 = f2.BoundingBox.Location;
                Position newOrigin1 = origin1;
                // f1's output is f2's origin relative to f1's origin plus f2's output, e.g.
                // origins (50,10) and (20,10) with output (5,8) give (35,8).
                Position pt3 = Position.Subtract(newOrigin1, new Size(f1.BoundingBox.Location));
                pt3.Offset(f2.Output);
                f1.Output = pt3;
                _formationLast = f1;
                // The left brace is the cell a following element connects to on the output side.
                _sni.CellConnectedToOutBranch = leftBrace;
            }
        }
    }
}
