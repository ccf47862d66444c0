/*
 * Lays out one operand of a box tree as graphic cells in the network view. VisitOperand takes one
 * of three paths: it draws the operand as a contact with its text above, or wires it to an entry
 * found by name, or draws it as plain text with an output connector to its right. Cells are placed
 * to the left of _currentLocation. The method publishes its results through shared fields: _rect
 * (bounds), _formationLast (connection points and online value), _sni (branch levels and
 * alignment) and _inLeftSideCell/_inRightSideCell (navigation). _onlinePredecessor carries the
 * power-flow online value from one operand to the next, so contacts in series chain their AND
 * values.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    #region using

    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Commands;
    using PELTELOR.ElreVia.Compiler;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.MessageService;
    using PELTELOR.ElreVia.MessageStorage;
    using PELTELOR.ElreVia.Online;
    using PELTELOR.ElreVia.OptionStorage;
    using PELTELOR.ElreVia.OptionStorageWin;
    using PELTELOR.ElreVia.Safety;
    using PELTELOR.ElreVia.Safety.NWLObject;
    using PELTELOR.ElreVia.SafetyChecker;
    using PELTELOR.ElreVia.UndoManager;
    using PELTELOR.ElreVia.Utilities;

    #endregion using

    #region NWLBoxtreeAnalyzers

    internal partial class BoxTreePainter : IBoxTreeVisitor4
    {
        /// <summary>
        /// Two safety flags are kept apart. _bSafe comes from the declared type and picks the
        /// contact or connector attribute. The local bSafe comes from the adapter and is passed to
        /// the text cell. In the named-entry path, _bSafe is overwritten by that entry's Safe
        /// value.
        /// </summary>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            _bSafeFeedback = true;
            _bSafe = ibto.Operand.Type == "SAFEBOOL";
            bool bSafe = _adapter.GetItemSafe(ibto);

            // A non-null result means the expression matches a named entry. The operand is then
            // not drawn as text or as a contact but joined to that entry by a connector.
            LegacyBranchCellsInfo bti = FindByName(ibto.Operand.OperandExpr);
            StringAlignment sa = StringAlignment.Far;
            // The upper-cased, trimmed text is used only to recognise the literal constants TRUE
            // and FALSE further down.
            string stOperand = ibto.Operand.OperandExpr.ToUpperInvariant().Trim();
            bool bIsEmptyOperand = string.IsNullOrEmpty(ibto.Operand.OperandExpr);
            bool bIsBoolean = ibto.Operand.Type == "BOOL" || ibto.Operand.Type == "SAFEBOOL";
            _bBoolean = bIsBoolean;
            IFlags2 ibtFlags = ibto.Flags as IFlags2;
            Debug.Assert(ibtFlags != null);
            bool bNegated = false;
            // Under new semantics the negation flag is read for every operand. Under old semantics
            // it is read only on the contact path (see below), so plain text operands are never
            // drawn negated there.
            if (_bNewSemantics)
            {
                bNegated = ibtFlags.Negation2;
            }

            bool bPossiblyContact = false;
            // A contact is possible only in NWL mode with straight connections. An empty boolean
            // operand becomes a contact when in a ladder or inside an OR brace. Otherwise it needs
            // to be the selected item, or the right side of a selected assignment. A non-empty
            // operand qualifies when it is boolean and matches no named entry. Example: "xStart"
            // of type BOOL with no match gives a contact; an empty SAFEBOOL at top level that is
            // not selected does not.
            if (_dm == NWLDisplayMode.NWL && _bStraightConnections
                && (bIsEmptyOperand && bIsBoolean
                    ? (_bInLadder || _bInsideOrBrace ? true : _ibt is IBoxTreeOperand && _ibt.Id == ibto.Id || _ibt is IBoxTreeAssign && (_ibt as IBoxTreeAssign).RValue is IBoxTreeOperand && ((_ibt as IBoxTreeAssign).RValue as IBoxTreeOperand).Id == ibto.Id)
                    : bIsBoolean && bti == null))
            {
                bPossiblyContact = true;
            }
            // _bPreventContact overrides the whole test above.
            if (_bPreventContact)
            {
                bPossiblyContact = false;
            }
            _bConnectedToSourceDemux = false;

            GfxCell gcOperand = null;
            _bLeftAlignSetPacked = false;
            // Collects the input point, output point and online value of this operand; it is
            // handed on through _formationLast at the end.
            Atom fld = new Atom();
            NWLContactCell nwlcc = null;
            NWLOperandConnectorCell occ = null;
            if (bPossiblyContact)
            {
                sa = StringAlignment.Center;
                if (!_bNewSemantics)
                {
                    bNegated = ibtFlags.Negation2;
                }
                CellSet cs = null;
                // Outside a ladder, the cells added for this contact are grouped for left
                // alignment. The start index is the current cell count; the end index is filled in
                // once all cells are added.
                if (!_bInLadder)
                {
                    cs = new CellSet(_containerCell.Cells.Count, _currentLocation.Y + _iHeight2 - 2);
                }

                if (_bCreateLocalPowerRail)
                {
                    // We promote the power rail cell to sub-network predecessor in order
                    // to obtain the correct in-online-value for insertion below.
                    _onlinePredecessor = _onlinePowerRail;
                }
                nwlcc = new NWLContactCell(ibto.Id);
                AddCell(nwlcc, _containerCell, fld, ibto);


                VariableTextCellContext vtcc = null;
                // A variable context is created only when a context factory exists; it records
                // whether the operand is an l-value.
                if (_contexts != null)
                {
                    bool bIsLValue = false;
                    IOperand2 op = ibto.Operand as IOperand2;
                    if (op != null)
                    {
                        bIsLValue = op.IsLValue;
                    }
                    vtcc = _contexts.Create(ContextType.Variable) as VariableTextCellContext;
                    vtcc.IsLValue = bIsLValue;
                }
                // textCell comes back non-null when a monitoring text cell exists for the operand.
                // That decides which online value the contact gets below.
                gcOperand = CreateOperandCell(ibto.Operand, sa, bNegated, nwlcc, null, true, vtcc, fld, bSafe, out NWLMonitoringTextCell textCell);


                // The contact is at least six rows wide, or the text width plus one row if that is
                // wider. Example: _iHeight 10 and text width 80 give max(90, 60) = 90; text width
                // 30 gives 60. The contact ends at _currentLocation.X.
                int iWidth = Math.Max(gcOperand.Width + _iHeight, 6 * _iHeight);
                nwlcc.Location = new Point(_currentLocation.X - iWidth, _currentLocation.Y - 2
                    + _iMainBoxOutputConnectionOffset);
                nwlcc.Width = iWidth;
                nwlcc.Height = _iHeight;
                nwlcc.AllowSplit = !_bInsideOrBrace && (_bAllowOperandSplitting
                     || _bInitialSubnetwork) && !_bInParallelBranch; // left most parallel branch cannot be selected alone
                // Only the first operand after an OR brace is linked to it, because the brace
                // reference is cleared afterwards. Only the first parallel branch sets the brace's
                // right neighbour.
                if (_inCellLeftOrBrace != null)
                {
                    nwlcc.LeftCell = _inCellLeftOrBrace as GfxCell;
                    SetLeftLinksForEmbeddedCells(gcOperand.Cells, _inCellLeftOrBrace as GfxCell);

                    if (_bFirstParallelBranch)
                    {
                        _inCellLeftOrBrace.RightCell = nwlcc;
                        _bFirstParallelBranch = false;
                    }
                    _inCellLeftOrBrace = null;
                }
                // Links the contact vertically to the last embedded text cell so keyboard
                // navigation can move between them.
                if (gcOperand.Cells.Count > 0)
                {
                    SetMutualVerticalNeighborLinks(nwlcc, gcOperand.Cells[gcOperand.Cells.Count - 1] as INeighborCells);
                }
                // The first navigation cell of the network is set only once, by the earliest
                // contact in the initial subnetwork.
                if (_bInitialSubnetwork && _containerCell is NWLNetworkCell
                    && (_containerCell as NWLNetworkCell).NavigationFirstCell == null)
                {
                    (_containerCell as NWLNetworkCell).NavigationFirstCell = nwlcc;
                }

                if (textCell != null)
                {
                    // Variable monitoring.
                    INWLOnlineValue ovBool = null;
                    IVarRef vr = null;
                    IOnlineVarRef ovr = null;
                    string stTrigonometrySuffix = null;
                    // Ftrig is checked before Rtrig, so only one suffix is used. An edge contact
                    // is monitored through the Q output of a generated trigger instance, not
                    // through the variable.
                    if (ibtFlags.Ftrig)
                    {
                        stTrigonometrySuffix = "_FT";
                    }
                    else if (ibtFlags.Rtrig)
                    {
                        stTrigonometrySuffix = "_RT";
                    }
                    if (!string.IsNullOrEmpty(stTrigonometrySuffix))
                    {
                        string stFtTypeInstance;
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
                        {
                            if (string.IsNullOrEmpty(_stActionName))
                            {
                                stFtTypeInstance = "_" + stTrigonometrySuffix + ibto.Id;
                            }
                            else
                            {
                                stFtTypeInstance = "__" + _stActionName + "_" + stTrigonometrySuffix + ibto.Id;
                            }
                        }
                        else
                        {
                            string stMonitoringExt = string.IsNullOrEmpty(_stActionName) ? string.Empty : ("_" + _stActionName);
                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
                            {
                                stTrigonometrySuffix = "_" + stTrigonometrySuffix;
                            }
                            stFtTypeInstance = stTrigonometrySuffix + ibto.Id + stMonitoringExt;
                        }
                        GetOnlineVarRef(stFtTypeInstance + ".Q", ibto.Id, out vr, out ovr);
                        ovBool = new NWLVarRefOnlineValue(vr, ovr);
                    }
                    else
                    {
                        ovBool = textCell.Online;
                    }
                    // The contact's online value is the AND of the incoming power flow and the
                    // variable. Storing it as the new predecessor lets the next contact in series
                    // AND onto it.
                    NWLCalculatedOnlineValue ov = new NWLCalculatedOnlineValue(2, "AND", ibto.Id, _ovTable, _bFlowControlEnabled);
                    ov.SetInput(0, _onlinePredecessor); // may be modified by FormationConnectors painters of subnetwork
                    ov.SetInput(1, ovBool);
                    nwlcc.Online = ov;
                    fld.Online = ov;
                    _onlinePredecessor = ov;
                }
                else if (_bInOnlineView && !_bOutCommented && (stOperand == "FALSE" || stOperand == "TRUE"))
                {
                    // A literal TRUE or FALSE with no monitoring cell still shows power flow in
                    // online view: the predecessor is ANDed with the constant 1 or 0. Flow control
                    // is not applied here.
                    NWLCalculatedOnlineValue ov = new NWLCalculatedOnlineValue(2, "AND", ibto.Id, _ovTable, false);
                    ov.SetInput(0, _onlinePredecessor);
                    NWLConstantOnlineValue ovConstant = new NWLConstantOnlineValue((uint)(stOperand == "FALSE" ? 0 : 1));
                    ovConstant.Valid = true;
                    ovConstant.Type = NWLOnlineValueType.TypeBool;
                    ov.SetInput(1, ovConstant);
                    nwlcc.Online = ov;
                    fld.Online = ov;
                    _onlinePredecessor = ov;
                }
                else
                {
                    // With no known value the chain is broken, so later operands get no online
                    // value from this one.
                    _onlinePredecessor = null;
                }


                if (_bSafe)
                {
                    nwlcc.Attributes = Attrs.SafeConnector;
                }
                else
                {
                    nwlcc.Attributes = Attrs.Box;
                }
                // The tag joins the operand id with the in-box position so that hit tests can find
                // the element.
                nwlcc.Tag = NWLElementPosition.Combine(ibto.Id, (long)NWLNotisOperandPosition.InBox);
                nwlcc.NoDropBoxes = _bNoBoxDrop;
                // Only one modifier letter is shown, taken in this order: Reset, Set, rising edge,
                // falling edge, then negation.
                if (ibtFlags.Reset)
                {
                    nwlcc.Modifier = 'R';
                }
                else if (ibtFlags.Set2)
                {
                    nwlcc.Modifier = 'S';
                }
                else if (ibtFlags.Rtrig)
                {
                    nwlcc.Modifier = 'P';
                }
                else if (ibtFlags.Ftrig)
                {
                    nwlcc.Modifier = 'N';
                }
                else if (ibtFlags.Negation2)
                {
                    nwlcc.Modifier = '/';
                }
                // Centres the text over the contact with a 2-pixel gap. Example: contact X 100,
                // width 90, text width 40 gives a text X of 100 + 45 - 20 = 125.
                gcOperand.Location = new Point(nwlcc.Location.X + iWidth / 2 - gcOperand.Width / 2, nwlcc.Location.Y - gcOperand.Height - 2);
                // The element's bounds reach up by the text area and down by one extra row. The
                // connection points below are measured from this rectangle's top.
                _rect = nwlcc.Bounds;
                _rect.Y -= _iVariableOperandHeight;
                _rect.Height += _iVariableOperandHeight + _iHeight;

                // Input and output sit at the same height, on the left and right edges of _rect.
                // Example: height 40, _iHeight 10, _iHeight2 5 gives y = 40 - 10 - 5 - 1 = 24.
                fld.Input = new Point(0, _rect.Height - _iHeight - _iHeight2 - 1);
                fld.Output = new Point(_rect.Width, _rect.Height - _iHeight - _iHeight2 - 1);
                // A local power rail is drawn as a 3-pixel-wide connector three rows tall at the
                // left edge of the element. It is tagged "P0" and carries the rail's online value.
                if (_bCreateLocalPowerRail)
                {
                    NWLConnectionCell ncc = new NWLConnectionCell();
                    ncc.Attributes = Attrs.Connector;
                    ncc.Tag = "P0";
                    ncc.Location = new Point(_currentLocation.X - _rect.Width, _currentLocation.Y - 2 * _iHeight2 - 2);
                    ncc.Size = new Size(3, _iHeight * 3);
                    ncc.Online = _onlinePowerRail;
                    AddCell(ncc, _containerCell, fld, null);
                }
                // When a NOT box in a ladder is selected, this operand counts as selected if it is
                // the box's last input. Otherwise it must itself be the selected operand.
                bool bIsSelected = false;
                if (_ibt is IBoxTreeBox && (_ibt as IBoxTreeBox).CallType == Operator.NOT && _bInLadder)
                {
                    IBoxTreeBox ibtBox = _ibt as IBoxTreeBox;
                    IBoxTreeOperand ibtOperand = ibtBox.InputItemList[ibtBox.InputItemList.Length - 1] as IBoxTreeOperand;
                    bIsSelected = ibtOperand != null && ibtOperand.Id == ibto.Id;
                }
                else
                {
                    bIsSelected = _ibt is IBoxTreeOperand && _ibt.Id == ibto.Id;
                }
                if (bIsSelected)
                {
                    // In edit view a drop target is placed just right of the selected contact,
                    // accepting the listed element kinds. In online view or print there is no drop
                    // target and the contact itself becomes the navigation end.
                    if (!_bInOnlineView && !_bPrint)
                    {
                        NWLDropTargetConnectorCell nwldtcc = new NWLDropTargetConnectorCell(ibto.Id);
                        nwldtcc.Location = new Point(_currentLocation.X + 5, _currentLocation.Y + 3 + _iMainBoxOutputConnectionOffset);
                        nwldtcc.Size = new Size(_metrics.StandardHeight, _metrics.StandardHeight / 2);
                        nwldtcc.Tag = NWLElementPosition.Combine(_ibt.Id, (long)NWLSelectedElementPosition.OutPlusOne);
                        nwldtcc.Accepts = Accepts.Contact | Accepts.Box | Accepts.Assign | Accepts.Jump | Accepts.Return | Accepts.Branch;
                        nwldtcc.AcceptsBranchEnd = _bAllowBranchEnd;
                        AddCell(nwldtcc, _containerCell, fld, null);
                        if (_containerCell is NWLNetworkCell && (_containerCell as NWLNetworkCell).NavigationLastCell == null)
                        {
                            (_containerCell as NWLNetworkCell).NavigationLastCell = nwldtcc;
                        }
                        SetMutualHorizontalNeighborLinks(nwlcc, nwldtcc);
                        _inLeftSideCell = nwlcc;
                        _inRightSideCell = nwldtcc;
                    }
                    else
                    {
                        if (_containerCell is NWLNetworkCell && (_containerCell as NWLNetworkCell).NavigationLastCell == null)
                        {
                            (_containerCell as NWLNetworkCell).NavigationLastCell = nwlcc;
                        }
                        _inLeftSideCell = _inRightSideCell = nwlcc;
                    }
                }
                else
                {
                    _inLeftSideCell = _inRightSideCell = nwlcc;
                }

                // Closes the alignment group over all cells added since it was opened, including a
                // drop target if one was added.
                if (cs != null)
                {
                    cs.EndIndex = _containerCell.Cells.Count;
                    cs.Margins = _rect;
                    _sni.Alignments.Left.Add(cs);
                    _bLeftAlignSetPacked = true;
                }
            }
            else
            {
                // Outside the contact path the power flow starts fresh. It is set again only from
                // a named entry, a monitoring cell or a constant.
                _onlinePredecessor = null;
                // A zero-height connector at the entry's level joins this operand to the named
                // entry. It is registered with the entry, and its cell index and Y level are
                // recorded as the incoming branch connection.
                if (bti != null)
                {
                    _bSafe = bti.Safe;
                    NWLConnectionCell mi = new NWLConnectionCell();
                    mi.Location = new Point(_currentLocation.X, _currentLocation.Y + _iHeight2 - 2);
                    mi.Width = 1;
                    mi.Height = 0;
                    if (_bSafe)
                    {
                        mi.Attributes = Attrs.SafeConnector;
                    }
                    else
                    {
                        mi.Attributes = Attrs.Connector;
                    }
                    mi.Online = bti.Online;
                    AddCell(mi, _containerCell, fld, null);
                    bti.AddConnection(mi);

                    _sni.InBranchConnectionCell = _containerCell.Cells.Count - 1;
                    _sni.YInLevel = _currentLocation.Y + _iHeight2 - 2;
                    _onlinePredecessor = bti.Online;
                }
                else
                {
                    // An empty operand shows the monitoring component name instead of a variable.
                    string stMonitoringNameOrVariable = null;
                    if (bIsEmptyOperand)
                    {
                        stMonitoringNameOrVariable = _stMonitoringComponent;
                    }
                    VariableTextCellContext vtcc = null;
                    if (_contexts != null)
                    {
                        bool bIsLValue = false;
                        IOperand2 op = ibto.Operand as IOperand2;
                        if (op != null)
                        {
                            bIsLValue = op.IsLValue;
                        }
                        vtcc = _contexts.Create(ContextType.Variable) as VariableTextCellContext;
                        vtcc.IsLValue = bIsLValue;
                    }
                    gcOperand = CreateOperandCell(ibto.Operand, sa, bNegated, null, stMonitoringNameOrVariable, true, vtcc, fld, bSafe, out NWLMonitoringTextCell textCell);
                    // The text is placed to the left of the connector, half a row short of
                    // _currentLocation.X.
                    gcOperand.Location = new Point(_currentLocation.X - gcOperand.Width - _iHeight2, _currentLocation.Y - _iVariableOperandHeight + _iHeight);
                    // In online view the power flow is taken from the monitored variable, or from
                    // a literal TRUE (1) or FALSE (0).
                    if (_onlinePredecessor == null && _bInOnlineView && !_bOutCommented)
                    {
                        if (textCell != null)
                        {
                            if (textCell.Online != null)
                            {
                                _onlinePredecessor = textCell.Online;
                                fld.Online = textCell.Online;
                            }
                        }
                        else if (stOperand == "FALSE" || stOperand == "TRUE")
                        {
                            NWLConstantOnlineValue ovConstant = new NWLConstantOnlineValue((uint)(stOperand == "TRUE" ? 1 : 0));
                            ovConstant.Valid = true;
                            ovConstant.Type = NWLOnlineValueType.TypeBool;
                            fld.Online = ovConstant;
                            _onlinePredecessor = ovConstant;
                        }
                    }
                }
                // Only a non-empty operand gets an output connector. At top level it accepts
                // boxes, assignments, jumps, returns and branches; nested, it accepts only
                // branches.
                if (!bIsEmptyOperand)
                {
                    occ = new NWLOperandConnectorCell(ibto.Id, false, 0);
                    occ.Location = new Point(_currentLocation.X - _iHeight2, _currentLocation.Y);
                    occ.Width = _iConnectorWidth;
                    occ.Height = _iConnectorHeight;
                    occ.Tag = NWLElementPosition.Combine(ibto.Id, (long)NWLNotisOperandPosition.RestOfInstruction);
                    if (_bTopLevel)
                    {
                        occ.Accepts = Accepts.Box | Accepts.Assign | Accepts.Jump | Accepts.Return | Accepts.Branch;
                    }
                    else
                    {
                        occ.Accepts = Accepts.Branch;
                    }
                    occ.AcceptsBranch = _bInitialSubnetwork && !_bInParallelBranch; // left most parallel branch cannot be selected alone
                    occ.CanDelete = true;
                    occ.Online = _onlinePredecessor;
                    occ.IsBoolean = Common.IsBoolean(ibto.Operand);
                    if (_bNewSemantics)
                    {
                        ApplyFlags(occ, ibto.Flags);
                    }
                    // The output point is relative to the text cell and lies at the connector's
                    // right middle. Example: connector at (100,50), text at (40,30), width 8,
                    // height 10 give (60,20) + (8,5) = (68,25).
                    Point ptOut = Point.Empty;
                    if (gcOperand != null)
                    {
                        ptOut = Point.Subtract(occ.Location, new Size(gcOperand.Location));
                    }
                    ptOut.Offset(_iConnectorWidth, _iConnectorHeight / 2);
                    fld.Output = ptOut;
                    // The connector is drawn as safe only when the adapter reports the item safe
                    // and _bSafeFeedback is still set.
                    if (_adapter.GetItemSafe(ibto) && _bSafeFeedback)
                    {
                        occ.Attributes = Attrs.SafeConnector;
                    }
                    else
                    {
                        occ.Attributes = Attrs.Connector;
                    }
                    occ.Deleted = (ibto as IModification2).Deleted;
                    AddCell(occ, _containerCell, fld, ibto);
                    // The connector becomes the new right-hand navigation cell, chained after the
                    // previous one.
                    _lastConnectorCell = occ;
                    SetMutualHorizontalNeighborLinks(_inRightSideCell, occ);
                    _inRightSideCell = occ;
                    if (_bInitialSubnetwork && _containerCell is NWLNetworkCell
                        && (_containerCell as NWLNetworkCell).NavigationFirstCell == null)
                    {
                        (_containerCell as NWLNetworkCell).NavigationFirstCell = occ;
                    }
                }
                else
                {
                    // With no connector, the output point is placed as if a connector stood at the
                    // text origin.
                    fld.Output = new Point(_iConnectorWidth, _iConnectorHeight / 2);
                    if (_bInitialSubnetwork && _containerCell is NWLNetworkCell
                        && (_containerCell as NWLNetworkCell).NavigationFirstCell == null)
                    {
                        (_containerCell as NWLNetworkCell).NavigationFirstCell = _inLeftSideCell as GfxCell;
                    }
                }
                // The element's bounds run from the text's left edge to the current X. Without
                // text, a one-row-high rectangle of zero width is used.
                if (gcOperand != null)
                {
                    _rect = gcOperand.Bounds;
                    _rect.Width = _currentLocation.X - _rect.Left;
                }
                else
                {
                    _rect = new Rectangle(_currentLocation.X - _iHeight, _currentLocation.Y, 0, _iHeight);
                }
            }
            // Hands this operand's connection points and online value to whatever is laid out
            // next.
            _formationLast = fld;
            // -1 marks an unset output level, so only the first operand in the subnetwork fixes
            // it, at the middle of the connector height.
            if (_sni.YOutLevel == -1)
            {
                _sni.YOutLevel = _currentLocation.Y + _iConnectorHeight / 2;
            }
            // The out branch attaches to the contact or to the connector. For an empty operand
            // that is not a contact, this is null.
            if (bPossiblyContact)
            {
                _sni.CellConnectedToOutBranch = nwlcc;
            }
            else
            {
                _sni.CellConnectedToOutBranch = occ;
            }
        }
    }
}

#endregion
