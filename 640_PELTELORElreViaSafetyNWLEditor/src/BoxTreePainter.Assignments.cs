/*
 * Lays out one assignment node of a box tree as editor cells, working from right to left. The
 * outputs are stacked vertically at the right edge, a main connector goes to their left, and the
 * assigned expression (RValue) is then visited recursively into the space further left. A first
 * pass over the outputs fixes their vertical positions and finds the widest output (maxCF); a
 * second pass aligns every output to that width. The method shares painter state with the other
 * visitor methods: _currentLocation marks the right edge, and _bTopLevel, _onlinePredecessor,
 * _iMainBoxOutputConnectionOffset, _bSafe and _inRightSideCell are passed into the recursive visit
 * and read back afterwards. Once the child returns, the method wires online values, safety
 * attributes and neighbor links, shifts cells if the child reported an offset, and adds a Network
 * or FormationAND to _formationLast.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    internal partial class BoxTreePainter : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
    {
        /// <summary>
        /// Expects _currentLocation at the top right of this assignment's area and restores it
        /// before returning. Before the RValue visit it clears _bTopLevel, and on exit
        /// _formationLast holds a formation that includes this assignment, with _rect widened by
        /// its width.
        /// </summary>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            // The value captured into safe below comes from this line. _bSafeFeedback is replaced
            // with the assignment's own safety just before the RValue is visited.
            _bSafeFeedback = true;

            // iLast sizes every per-output array below. An entry stays null when that output is
            // drawn with a different kind of cell, so later loops must test each array for null.
            IOperand[] arIops = ibta.Outputs.List;
            int iLast = arIops.Length;

            // maxCF tracks the widest output column; every output and the main connector are later
            // placed relative to _currentLocation.X - maxCF.
            int maxCF = 0;
            int iVariableSize = 0;
            if (!_bTopLevel)
                iVariableSize = _iVariableOperandHeight;

            // The main connector is created before the outputs so each output cell can use it as
            // its left neighbor; its size and position are set only after maxCF is known.
            AbstractNWLConnectorCell pMainConnectorCell = new NWLMainConnectorCell(ibta.Id);
            GfxCell[] pVariableCells = new GfxCell[iLast];
            AbstractNWLConnectorCell[] pOperandCells = new AbstractNWLConnectorCell[iLast];
            NWLContactCell[] pContactCells = new NWLContactCell[iLast];
            NWLExecutionControlCell[] pFlowControlCells = new NWLExecutionControlCell[iLast];

            NWLMonitoringTextCell[] jmtVariableValues = new NWLMonitoringTextCell[iLast];

            // Collects the deleted-marker squares placed between outputs, so the second layout
            // pass can move them into the left column.
            LList<AbstractNWLConnectorCell> deletedCells = null;
            LegacyBranchCellsInfo seVariable = null;

            // Holds the legacy branch entry whose connection cell was created for an output, so
            // its Safe flag and position can be updated after the RValue has been visited.
            LegacyBranchCellsInfo lbciFixed = null;

            // Index of the output that matched a legacy branch by name; that output is never drawn
            // as a contact.
            int iDecentralizedOperatorIndex = 0;

            // Created only for a first top-level output drawn as contact, jump or return in
            // symbolic mode. It records a range of container cells and a margin rectangle for this
            // assignment.
            CellSet csTopOnlineClosedBracket = null;

            int ihMainBoxOutputConnector = _dm == NWLDisplayMode.Symbolic ? _iConnectorWidth * 2 + 1 : _iConnectorWidth; // only used for MainBox

            // If the assignment was deleted before, or its RValue deleted after, the main
            // connector shrinks to the connector height, a square like the deleted markers.
            if ((ibta as IModification).DeletedBefore || (ibta.RValue as IModification).DeletedAfter)
                ihMainBoxOutputConnector = _iConnectorHeight;

            // maxCrs is the next free y below the last placed row, and minCrs is the y where the
            // last output attaches, which becomes the bottom end of the vertical line nccCellFrom.
            // A nested assignment starts one _iHeight lower to leave a row for its horizontal line
            // nccCellToMax.
            int minCrs = _currentLocation.Y;
            int maxCrs = _currentLocation.Y;

            if (!_bTopLevel)
                maxCrs += _iHeight;

            // Snapshot of _bSafeFeedback, taken before it is overwritten ahead of the recursive
            // visit; it later decides whether nccCellToMax is marked safe.
            bool safe = _bSafeFeedback;

            bool nettop = _bTopLevel;
            Network net = null;
            Atom atom = null;
            FormationAND and = null;
            INeighborCells and_lcell = null;

            // Cells passed to AddCell with atom belong to this assignment's layout element, and
            // atom's bounding box supplies the input and output points at the end. At top level
            // atom is the destination of a Network; when nested it is combined with the previous
            // formation in a FormationAND.
            if (_bTopLevel)
            {
                net = new Network();
                atom = new Atom();
                net.Destination = atom;
            }
            else
            {
                and = new FormationAND();
                atom = new Atom();
                net = null;
                and_lcell = null;
            }

            // determine if any output is a jump or a return
            bool isFunction = false;
            // In the safety editor an assignment counts as a function when any output is a jump or
            // return, or when it is nested. Its connectors then do not offer Jump or Return as
            // drop targets.
            if (Ad.IsSafetyEditor)
                isFunction = arIops.Any(iop => iop != null && (iop.Flags.Return || iop.Flags.Jump)) || !nettop;


            // First pass: creates the cells for each output top to bottom and advances maxCrs row
            // by row, with an 8 pixel gap after each row. X positions set here are provisional.
            for (int iIndex = 0; iIndex < iLast; ++iIndex)
            {
                IOperand iopCurrent = arIops[iIndex];

                seVariable = FindByName(iopCurrent.OperandExpr); // local?

                // An output becomes a contact (coil) only in symbolic mode, when its type is BOOL
                // or SAFEBOOL, when it is not a jump or return, and when it is not the output
                // already bound to a legacy branch.
                bool bContact = (_dm == NWLDisplayMode.Symbolic 
                    && (iopCurrent.Type == "BOOL" || iopCurrent.Type == "SAFEBOOL") 
                    && (seVariable == null || iDecentralizedOperatorIndex != iIndex) 
                    && !iopCurrent.Flags.Jump && !iopCurrent.Flags.Return);

                IFlags2 flags2 = iopCurrent.Flags as IFlags2;
                System.Diagnostics.Debug.Assert(flags2 != null);
                // Negation2 decides the text indent of flow-control cells and is passed to
                // CreateOperandCell.
                bool bNegated = flags2.Negation2;

                // Working on output->
                StringAlignment alignNeg = StringAlignment.Near;
                NWLContactCell ncc = null;

                // Cleared for each output so that a side cell left over from the previous output
                // is not linked to this one.
                _inRightSideCell = _inLeftSideCell = null;

                if (bContact)
                {
                    // Contact text is centered over the coil symbol; all other outputs keep near
                    // alignment.
                    alignNeg = StringAlignment.Center;
                    ncc = new NWLContactCell(iopCurrent.Id);
                }

                if (_dm == NWLDisplayMode.Symbolic
                    && iIndex == 0
                    && _bTopLevel
                    && (bContact
                        || iopCurrent.Flags.Jump
                        || iopCurrent.Flags.Return))
                {
                    // The bracket records the current cell count as its start index and a y just
                    // above the first row; EndIndex, margins and the online value are filled in
                    // later.
                    csTopOnlineClosedBracket = new CellSet(_containerCell.Cells.Count, _currentLocation.Y + _iHeight2 - 2);
                    csTopOnlineClosedBracket.Online = null;

                    _sni.Alignments.Right.Add(csTopOnlineClosedBracket);
                }

                if (iopCurrent != null)
                {
                    seVariable = FindByName(iopCurrent.OperandExpr);

                    if (seVariable != null)
                    {
                        // The legacy branch output gets only a zero-height connection cell in the
                        // left column. It becomes the branch's CellFrom, and clearing seVariable
                        // keeps the branch from being bound again.
                        iDecentralizedOperatorIndex = iIndex;

                        NWLConnectionCell nccNonContact = new NWLConnectionCell();
                        nccNonContact.Height = 0;

                        // The first top-level output sits half a connector height lower so it
                        // lines up with the main connector row.
                        if (iIndex == 0 && _bTopLevel)
                            nccNonContact.Location = new Point(0, maxCrs + _iConnectorHeight / 2);
                        else
                            nccNonContact.Location = new Point(0, maxCrs + _iConnectorHeight);
                        nccNonContact.Attributes = Attrs.Connector;

                        minCrs = maxCrs = nccNonContact.Bottom;
                        maxCrs += _iConnectorHeight;

                        pVariableCells[iIndex] = nccNonContact;

                        AddCell(nccNonContact, _containerCell, null, null);

                        seVariable.CellFrom = nccNonContact;
                        lbciFixed = seVariable;
                        seVariable = null;
                    }
                    else
                    {
                        IModification2 modification = iopCurrent as IModification2;
                        // A deleted-before output gets a square deleted marker above it. maxCrs
                        // and minCrs move to the marker's bottom, plus the usual 8 pixel row gap.
                        if (modification.DeletedBefore)
                        {
                            AbstractNWLConnectorCell dcc = new NWLCommonConnectorCell();
                            dcc.Location = new Point(_currentLocation.X, maxCrs);
                            dcc.Width = _iConnectorHeight;
                            dcc.Height = _iConnectorHeight;
                            dcc.Attributes = Attrs.Connector;
                            dcc.Deleted = true;

                            AddCell(dcc, _containerCell, null, null);

                            maxCrs = dcc.Bottom;
                            minCrs = maxCrs;
                            maxCrs += 8;

                            if (deletedCells == null)
                                deletedCells = new LList<AbstractNWLConnectorCell>();
                            deletedCells.Add(dcc);
                        }

                        VariableTextCellContext context = null;
                        // A variable context is created only when a context factory exists; it
                        // records whether the output is an l-value.
                        if (_contexts != null)
                        {
                            bool isLValue = false;
                            IOperand2 iop2 = iopCurrent as IOperand2;
                            if(iop2 != null) isLValue = iop2.IsLValue;
                            context = _contexts.Create(ContextType.Variable) as VariableTextCellContext;
                            (context as VariableTextCellContext).IsLValue = isLValue;
                        }

                        //insert cell for the ouput, initialize later
                        bool deletedAfter = _adapter.GetItemSafe(ibta);

                        if(!deletedAfter && ibta.RValue.IsOperand() && (ibta.RValue as IBoxTreeOperand ).Operand.OperandExpr == NWLOptions.EmptyOperand)
                            deletedAfter = true;
                        // Builds the variable text cell for this output and returns its monitoring
                        // cell through jmtVariableValues, which later supplies a contact's own
                        // online value.
                        pVariableCells[iIndex] = CreateOperandCell(iopCurrent, alignNeg, bNegated, ncc, null, true, context, atom, deletedAfter, out jmtVariableValues[iIndex]);
                        // Points the left links of the variable cell's children at the main
                        // connector.
                        SetLeftLinksForEmbeddedCells(pVariableCells[iIndex].Cells, pMainConnectorCell);

                        // Jumps and returns are drawn as an execution control symbol under the
                        // variable text instead of a connector or coil.
                        if (iopCurrent.Flags.Return || iopCurrent.Flags.Jump) //if jump/return - use execution control cell
                        {

                            pFlowControlCells[iIndex] = new NWLExecutionControlCell(iopCurrent.Id, iopCurrent.Flags.Return);
                            pFlowControlCells[iIndex].Tag = NWLElementPosition.Combine(iopCurrent.Id, 0x600000000000L); //position in the boxtree of operand-connector
                            // The symbol is drawn as a safe connector only when both this output
                            // and the RValue are safe; otherwise it uses box attributes.
                            if (_adapter.GetItemSafe(iopCurrent) && _adapter.GetItemSafe(ibta.RValue))
                                pFlowControlCells[iIndex].Attributes = Attrs.SafeConnector;
                            else
                                pFlowControlCells[iIndex].Attributes = Attrs.Box;
                            pFlowControlCells[iIndex].Negation = bNegated;
                            pFlowControlCells[iIndex].VerticalSpace = _iHeight / 4;
                            pFlowControlCells[iIndex].TriangleSize = new Size(_iConnectorWidth - 2, _iConnectorHeight - 1);

                            // Only the first matching modification flag is copied, in this
                            // priority order: added, inserted, deleted, changed, accepted, deleted
                            // after, deleted before.
                            if (modification.Added)
                                pFlowControlCells[iIndex].Added = true;
                            else if (modification.Inserted)
                                pFlowControlCells[iIndex].Inserted = true;
                            else if (modification.Deleted)
                                pFlowControlCells[iIndex].Deleted = true;
                            else if (modification.Changed)
                                pFlowControlCells[iIndex].Changed = true;
                            else if (modification.Accepted)
                                pFlowControlCells[iIndex].Accepted = true;
                            else if (modification.DeletedAfter)
                                pFlowControlCells[iIndex].DeletedAfter = true;
                            else if (modification.DeletedBefore)
                                pFlowControlCells[iIndex].DeletedBefore = true;

                            AddCell(pFlowControlCells[iIndex], _containerCell, atom, iopCurrent);
                            // A return shows the fixed text RETURN. A jump gets an editable,
                            // single-line label cell that holds the jump target and raises
                            // TextChangedHandler on edits.
                            if (iopCurrent.Flags.Return)
                                pFlowControlCells[iIndex].Text = "RETURN";
                            else
                            {
                                NWLTextCell ntc = pFlowControlCells[iIndex].GetTextCell();
                                System.Diagnostics.Debug.Assert(ntc != null);
                                ntc.Tag = NWLElementPosition.Combine(iopCurrent.Id, 0L);
                                ntc.Editable = !_bInOnlineView && !_bReadOnly;
                                ntc.MultiLine = false;
                                ntc.Attributes = Attrs.Operand;
                                ntc.Alignment = StringAlignment.Near;

                                SetMutualHorizontalNeighborLinks(pFlowControlCells[iIndex], ntc);

                                LabelTextCellContext ltcc = null;
                                if (_contexts != null)
                                {
                                    ltcc = _contexts.Create(ContextType.Label) as LabelTextCellContext;
                                    ntc.SetContext(ltcc);
                                }

                                Size sz;
                                // When the target text is empty or blank, the label is measured
                                // with "0" and then given its real text, so it keeps the width of
                                // one character.
                                if (string.IsNullOrEmpty(iopCurrent.OperandExpr.Trim())) //do not allow creation of 0 width boxes
                                {
                                    ntc.Text = "0";
                                    sz = _metrics.GetSize(ntc);
                                    ntc.Text = iopCurrent.OperandExpr;
                                }
                                else
                                {
                                    ntc.Text = iopCurrent.OperandExpr;
                                    sz = _metrics.GetSize(ntc);
                                }
                                ntc.TextChanged += _ehHelper.TextChangedHandler;
                                ntc.Width = sz.Width;
                                ntc.Height = sz.Height;

                                // The label starts after the triangle, plus a second triangle
                                // width when negated. For example, with _iConnectorWidth 8 the
                                // triangle is 6 wide and the text starts at x 9, or x 15 when
                                // negated.
                                ntc.Location = new Point(pFlowControlCells[iIndex].TriangleSize.Width + 3 + (bNegated ? pFlowControlCells[iIndex].TriangleSize.Width : 0), pFlowControlCells[iIndex].VerticalSpace - 1);
                            }

                            Size flowControlPrefSize = pFlowControlCells[iIndex].GetPreferredSize(_metrics.Graphics);
                            // The cell's width is its preferred width plus one triangle width on
                            // each side.
                            pFlowControlCells[iIndex].Width = flowControlPrefSize.Width + 2 * pFlowControlCells[iIndex].TriangleSize.Width;
                            pFlowControlCells[iIndex].Height = flowControlPrefSize.Height;

                            // At top level the variable text is raised by the symbol's height, so
                            // the text-over-symbol pair ends near the main connector row.
                            // Otherwise the text starts at the current row.
                            if (iIndex == 0 && _bTopLevel)
                                pVariableCells[iIndex].Location = new Point(0, maxCrs + _iConnectorHeight - pVariableCells[iIndex].Height - pFlowControlCells[iIndex].Height + 1);
                            else
                                pVariableCells[iIndex].Location = new Point(0, maxCrs);

                            maxCrs = pVariableCells[iIndex].Bottom + 2; //offset to center cell in row

                            pFlowControlCells[iIndex].Location = new Point(0, maxCrs);

                            // minCrs is set near the symbol's vertical middle, where the vertical
                            // line from the main connector will end.
                            minCrs = pFlowControlCells[iIndex].Bottom - (_iConnectorHeight - 1) / 2 - 4; //offset to center cell in row
                            maxCrs = pFlowControlCells[iIndex].Bottom;

                            maxCrs += 8;
                            int cxAdd = _iConnectorWidth; //connector

                            // The column width adds room for the symbol. With _iConnectorWidth 8,
                            // a jump adds 24 and a return adds 32 to the wider of text and symbol.
                            if (iopCurrent.Flags.Jump) //offset because of jump symbol
                                cxAdd += 2 * _iConnectorWidth;
                            else if (iopCurrent.Flags.Return)
                                cxAdd += 3 * _iConnectorWidth;

                            maxCF = Math.Max(maxCF, pVariableCells[iIndex].Width + cxAdd);
                            maxCF = Math.Max(maxCF, pFlowControlCells[iIndex].Width + cxAdd);

                            ((INeighborCells)pFlowControlCells[iIndex]).LeftCell = pMainConnectorCell;
                            // and_lcell keeps the first output's symbol cell; it is linked
                            // horizontally to the main connector after the loop.
                            if (and_lcell == null)
                                and_lcell = pFlowControlCells[iIndex];
                            SetMutualVerticalNeighborLinks(pFlowControlCells[iIndex], _inLeftSideCell);

                            // The first top-level output becomes the network's navigation end, but
                            // only if none has been set yet.
                            if (iIndex == 0 && nettop && _containerCell is NWLNetworkCell && (_containerCell as NWLNetworkCell).NavigationLastCell == null)
                                (_containerCell as NWLNetworkCell).NavigationLastCell = pFlowControlCells[0];
                        }
                        else // no jumps returns
                        {
                            if (!bContact) // no contact
                            {
                                // A plain output gets a small operand connector at the bottom of
                                // its variable text.
                                pOperandCells[iIndex] = new NWLOperandConnectorCell(iopCurrent.Id, true, iIndex);
                                pOperandCells[iIndex].Width = _iConnectorWidth;
                                pOperandCells[iIndex].Height = _iConnectorHeight;

                                if (_adapter.GetItemSafe(iopCurrent) && _adapter.GetItemSafe(ibta.RValue))
                                    pOperandCells[iIndex].Attributes = Attrs.SafeConnector;
                                else
                                    pOperandCells[iIndex].Attributes = Attrs.Connector;
                                pOperandCells[iIndex].Tag = NWLElementPosition.Combine(iopCurrent.Id, 0x300000000000L); //position in the boxtree of operand-connector

                                pOperandCells[iIndex].Negation = flags2.Negation;
                                pOperandCells[iIndex].FlagEnabled = flags2.Set;

                                pOperandCells[iIndex].Accepts = Accepts.Assign;
                                // Jump and return can be dropped on this connector only when the
                                // assignment is not a function.
                                if (!isFunction)
                                    pOperandCells[iIndex].Accepts |= Accepts.Jump | Accepts.Return;

                                pOperandCells[iIndex].CanDelete = true;
                                pOperandCells[iIndex].DeletedBefore = (iopCurrent as IModification2).DeletedBefore;
                                pOperandCells[iIndex].DeletedAfter = (iopCurrent as IModification2).DeletedAfter;

                                // At top level the text is placed so that the connector below it
                                // starts at the row where maxCrs began, which is the main
                                // connector's row unless a deleted marker moved it.
                                if (iIndex == 0 && _bTopLevel) //align first operand in parallel to main connector
                                    pVariableCells[iIndex].Location = new Point(0, maxCrs + _iConnectorHeight - pVariableCells[iIndex].Height);
                                else
                                    pVariableCells[iIndex].Location = new Point(0, maxCrs);

								maxCrs = pVariableCells[iIndex].Bottom;
                                pOperandCells[iIndex].Location = new Point(0, maxCrs - _iConnectorHeight);

								minCrs = pOperandCells[iIndex].Top + _iConnectorHeight / 2;

                                if (seVariable != null && _dm == NWLDisplayMode.Symbolic)
                                    pOperandCells[iIndex].Online = _onlinePredecessor;

                                AddCell(pOperandCells[iIndex], _containerCell, atom, iopCurrent);

								maxCrs = pOperandCells[iIndex].Bottom;

                                maxCrs += 8;
                                int cxAdd = _iConnectorWidth; //connector
                                // Top-level outputs reserve a second connector width for icons.
                                // For example, text 50 wide with _iConnectorWidth 8 gives 66 at
                                // top level and 58 when nested.
                                if (_bTopLevel)
                                    cxAdd += _iConnectorWidth; // icons beside the connector

                                maxCF = Math.Max(maxCF, pVariableCells[iIndex].Width + cxAdd);

                                ((INeighborCells)pOperandCells[iIndex]).LeftCell = pMainConnectorCell;
                                if (and_lcell == null)
                                    and_lcell = pOperandCells[iIndex];

                                if (iIndex == 0 && nettop && _containerCell is NWLNetworkCell && (_containerCell as NWLNetworkCell).NavigationLastCell == null)
                                {
                                    // For navigation, the last child of the variable cell is
                                    // preferred, then the operand connector, then the main
                                    // connector.
                                    if (pVariableCells[0].Cells.Count > 0)
                                        (_containerCell as NWLNetworkCell).NavigationLastCell = pVariableCells[0].Cells[pVariableCells[0].Cells.Count - 1];
                                    else if (pOperandCells[0] != null)
                                        (_containerCell as NWLNetworkCell).NavigationLastCell = pOperandCells[0];
                                    else
                                        (_containerCell as NWLNetworkCell).NavigationLastCell = pMainConnectorCell;
                                }
                            }
                            else // contact ( ]..[, ]..[P, ]..[N )
                            {
                                Debug.Assert(ncc != null);
                                // A contact's text sits above the coil: raised by half a row at
                                // top level, or 2 pixels up otherwise. The coil then starts 2
                                // pixels below the text.
                                if (iIndex == 0 && _bTopLevel) // center it to line up with main conn symbol label text
                                    pVariableCells[iIndex].Location = new Point(0, maxCrs + _iConnectorHeight / 2 - _iHeight/2 - pVariableCells[iIndex].Height - 2);
                                else
                                    pVariableCells[iIndex].Location = new Point(0, maxCrs - 2); // upwards for contacts!
                                maxCrs = pVariableCells[iIndex].Bottom + 2; //fixes pos, offset to center cell in row

                                pContactCells[iIndex] = ncc;
                                pContactCells[iIndex].Coil = true;
                                // Coils are at least six row heights wide; the second pass widens
                                // every coil to maxCF anyway.
                                pContactCells[iIndex].Width = Math.Max(6 * _iHeight, pVariableCells[iIndex].Width);
                                pContactCells[iIndex].Height = _iHeight;
                                pContactCells[iIndex].Attributes = Attrs.Box;
                                pContactCells[iIndex].Tag = NWLElementPosition.Combine(iopCurrent.Id, 0x600000000000L); //position in the boxtree of operand-connector

                                // Only one modifier is shown, chosen in this order: reset R, set
                                // S, rising edge P, falling edge N, negation /.
                                if (flags2.Reset)
                                    pContactCells[iIndex].Modifier = 'R';
                                else if (flags2.Set2)
                                    pContactCells[iIndex].Modifier = 'S';
                                else if (flags2.Rtrig)
                                    pContactCells[iIndex].Modifier = 'P'; //see NWLContactCell.DrawModifier
                                else if (flags2.Ftrig)
                                    pContactCells[iIndex].Modifier = 'N';
                                else if (flags2.Negation2)
                                    pContactCells[iIndex].Modifier = '/';

                                AddCell(pContactCells[iIndex], _containerCell, atom, iopCurrent);

                                pContactCells[iIndex].Location = new Point(0, maxCrs);

                                minCrs = pContactCells[iIndex].Top + pContactCells[iIndex].Height / 2;

                                maxCF = Math.Max(maxCF, pContactCells[iIndex].Width);
                                maxCrs = pContactCells[iIndex].Bottom;

                                maxCrs += 8;

                                if (and_lcell == null)
                                    and_lcell = pContactCells[iIndex];

                                ((INeighborCells)pContactCells[iIndex]).LeftCell = pMainConnectorCell;
                                SetMutualVerticalNeighborLinks(pContactCells[iIndex], _inLeftSideCell);

                                if (iIndex == 0 && nettop && _containerCell is NWLNetworkCell && (_containerCell as NWLNetworkCell).NavigationLastCell == null)
                                    (_containerCell as NWLNetworkCell).NavigationLastCell = pContactCells[0];
                            }
                        }//<- else jump

                        // A deleted-after output gets a deleted marker centered on the row end.
                        // Its vertical middle becomes both minCrs and the base for the next row.
                        if ((iopCurrent as IModification).DeletedAfter)
                        {
                            AbstractNWLConnectorCell dcc = new NWLCommonConnectorCell();
                            dcc.Location = new Point(_currentLocation.X, maxCrs - _iConnectorHeight / 2);
                            dcc.Width = _iConnectorHeight;
                            dcc.Height = _iConnectorHeight;
                            dcc.Attributes = Attrs.Connector;
                            dcc.Deleted = true;

                            AddCell(dcc, _containerCell, null, null);

                            maxCrs = dcc.Top + dcc.Height / 2;
                            minCrs = maxCrs;

                            maxCrs += 8;

                            if (deletedCells == null)
                                deletedCells = new LList<AbstractNWLConnectorCell>();
                            deletedCells.Add(dcc);
                        }
                    }
                }// not null

            }// for

            // Second pass: now that maxCF is final, each output's cells are moved so their left
            // edges share the column at _currentLocation.X - maxCF. Their y positions are kept.
            for (int iIndex = 0; iIndex < iLast; ++iIndex)
            {
                IOperand iopCurrent = arIops[iIndex];
                seVariable = null;
                if (!iopCurrent.Flags.Jump && !iopCurrent.Flags.Return)
                    seVariable = FindByName(iopCurrent.OperandExpr);

                // bContact is recomputed with the same rule as the first pass, except that jumps
                // and returns skip the name lookup.
                bool bContact = _dm == NWLDisplayMode.Symbolic && (iopCurrent.Type == "BOOL" || iopCurrent.Type == "SAFEBOOL") && (seVariable == null || iDecentralizedOperatorIndex != iIndex ) && !iopCurrent.Flags.Jump && !iopCurrent.Flags.Return;

                if (bContact) //contact
                {
                    pContactCells[iIndex].Width = maxCF;
                    pContactCells[iIndex].Location = new Point(_currentLocation.X - maxCF, pContactCells[iIndex].Location.Y);
                    // The text is centered over the widened coil. With _currentLocation.X 500,
                    // maxCF 120 and text width 40, the coil spans 380 to 500 and the text starts
                    // at 420.
                    pVariableCells[iIndex].Location = new Point(pContactCells[iIndex].Location.X + pContactCells[iIndex].Width / 2 - pVariableCells[iIndex].Width / 2, pVariableCells[iIndex].Location.Y); // Center you, box
                }
                else if(iopCurrent.Flags.Return || iopCurrent.Flags.Jump)
                {
                    pFlowControlCells[iIndex].Location = new Point(_currentLocation.X - maxCF, pFlowControlCells[iIndex].Location.Y);
                    if(pVariableCells[iIndex] != null)
                        pVariableCells[iIndex].Location = new Point(_currentLocation.X - maxCF + 2, pVariableCells[iIndex].Location.Y);
                }
                else if (seVariable != null && iDecentralizedOperatorIndex == iIndex)
                {
                    // The legacy branch connection cell is stretched across the full output
                    // column.
                    pVariableCells[iIndex].Location = new Point(_currentLocation.X - maxCF, pVariableCells[iIndex].Location.Y);
                    pVariableCells[iIndex].Width = maxCF;
                }
                else
                {
                    // The operand connector sits at the column's left edge, and its variable text
                    // sits one connector width to the right.
                    if (pOperandCells[iIndex] != null)
                        pOperandCells[iIndex].Location = new Point(_currentLocation.X - maxCF, pOperandCells[iIndex].Location.Y);
                    if (pVariableCells[iIndex] != null)
                        pVariableCells[iIndex].Location = new Point(_currentLocation.X - maxCF + _iConnectorWidth, pVariableCells[iIndex].Location.Y);
                }                

            }

            Rectangle crSubNI = atom.BoundingBox;

            if (_bTopLevel)
            {
                Rectangle het = _sni.Margins;
                het.Width = Math.Max(0, maxCF - crSubNI.Width);
            }

            if (deletedCells != null)
            {
                foreach (AbstractNWLConnectorCell kcc in deletedCells)
                    kcc.Location = new Point(_currentLocation.X - maxCF, kcc.Location.Y);
            }

            pMainConnectorCell.Width = ihMainBoxOutputConnector;
            // The main connector sits just left of the output column at the assignment's top. For
            // example, X 500, maxCF 120 and a symbolic width of 2*8+1 = 17 place it at 363.
            pMainConnectorCell.Location = new Point(_currentLocation.X - maxCF - ihMainBoxOutputConnector, _currentLocation.Y);
            pMainConnectorCell.Height = _iConnectorHeight;
            pMainConnectorCell.Tag = NWLElementPosition.Combine(ibta.Id, 0x500000000000L); //position in the boxtree

            pMainConnectorCell.Attributes = Attrs.Connector;

            IFlags2 flagsRValue = ibta.RValue.Flags as IFlags2;
            Debug.Assert(flagsRValue != null);

            // Under the old semantics the connector shows the RValue's negation and edge flags,
            // and only when the RValue is not an operand or the mode is not symbolic. Under the
            // new semantics it shows the assignment's own flags.
            if (!_bNewSemantics)
            {
                if (!(ibta.RValue is IBoxTreeOperand) || _dm != NWLDisplayMode.Symbolic)
                {
                    pMainConnectorCell.Negation = flagsRValue.Negation2;
                    pMainConnectorCell.Rtrig = ibta.RValue.Flags.Rtrig;
                    pMainConnectorCell.Ftrig = ibta.RValue.Flags.Ftrig;
                }
            }
            else // semantic changes implemented:
            {
                pMainConnectorCell.Negation = Common.IsNegated(ibta.Flags);
                pMainConnectorCell.Rtrig = ibta.Flags.Rtrig;
                pMainConnectorCell.Ftrig = ibta.Flags.Ftrig;
            }
            AddCell(pMainConnectorCell, _containerCell, atom, ibta);
            SetMutualHorizontalNeighborLinks(pMainConnectorCell, and_lcell);
            // When the RValue is a demux with no input, the main connector is registered as the
            // cell that connects into the branch.
            if (ibta.RValue is IBoxTreeDemux && (ibta.RValue as IBoxTreeDemux).Input == null)
                _sni.CellConnectedToInBranch = pMainConnectorCell;

            // Top-level connectors accept contacts, boxes, assignments and branches, plus jump and
            // return when not a function. Nested connectors are limited to boxes and assignments,
            // which replaces any earlier value.
            if (_bTopLevel)
            {
                pMainConnectorCell.Accepts |= Accepts.Contact | Accepts.Box | Accepts.Assign | Accepts.Branch;
                if (!isFunction)
                    pMainConnectorCell.Accepts |= Accepts.Jump | Accepts.Return;
            }
            else
            {
                pMainConnectorCell.Accepts = Accepts.Box | Accepts.Assign;
            }
            (pMainConnectorCell as NWLMainConnectorCell).AcceptsParallelContact = _bTopLevel && _bInitialSubnetwork;

            // A branch end cannot be dropped on the assignment that contains the current start
            // point; elsewhere _bAllowBranchEnd decides.
            if (_startPoint != null
                && _startPoint.Parent is IBoxTreeAssign
                && ((INWLItem)_startPoint.Parent).Id == ibta.Id)
            {
                pMainConnectorCell.AcceptsBranchEnd = false;
            }
            else
                pMainConnectorCell.AcceptsBranchEnd = _bAllowBranchEnd;

            NWLConnectionCell nccCellFrom = new NWLConnectionCell();
            nccCellFrom.Location = new Point(_currentLocation.X - maxCF, _currentLocation.Y + _iConnectorHeight / 2);
            nccCellFrom.Width = 1;
            nccCellFrom.Height = minCrs - _currentLocation.Y - _iConnectorHeight / 2;
            nccCellFrom.VerticalLinePos = 0;
            nccCellFrom.Attributes = Attrs.Connector;
            nccCellFrom.Tag = "C0"; //must be a valid cell!

            AddCell(nccCellFrom, _containerCell, atom, null);

            NWLConnectionCell nccCellToMax = null;
            // Only a nested assignment gets a horizontal, zero-height line across the output
            // column at mid-connector height. It is created under the same condition as the
            // FormationAND, and its endpoints become the atom's input and output.
            if (!_bTopLevel)
            {
                nccCellToMax = new NWLConnectionCell();
                nccCellToMax.Location = new Point(_currentLocation.X - maxCF, _currentLocation.Y + _iConnectorHeight / 2);
                nccCellToMax.Height = 0;
                nccCellToMax.Width = maxCF;
                nccCellToMax.VerticalLinePos = 0;
                nccCellToMax.Attributes = Attrs.Connector;

                AddCell(nccCellToMax, _containerCell, atom, null);
            }

            // cx is the full width this assignment takes; cy is the height from its top down to
            // the last row plus its gap.
            int cx = maxCF + ihMainBoxOutputConnector;
            int cy = maxCrs - _currentLocation.Y;

            NWLConnectionCell nccToSignalCell = null;
            // In symbolic mode, a one-pixel cell at the main connector's left middle gives the
            // bracket and the left alignment set their x origin.
            if (_dm == NWLDisplayMode.Symbolic)
            {
                nccToSignalCell = new NWLConnectionCell();
                nccToSignalCell.Location = new Point(pMainConnectorCell.Left, pMainConnectorCell.Top + _iConnectorHeight / 2);
                nccToSignalCell.Width = 1;
                nccToSignalCell.Height = 0;
                nccToSignalCell.Attributes = Attrs.Connector;

                AddCell(nccToSignalCell, _containerCell, atom, null);
            }

            if (csTopOnlineClosedBracket != null)
            {
                // EndIndex is taken now, so the bracket's range covers the cells added for this
                // assignment so far and none added by the RValue visit.
                csTopOnlineClosedBracket.ConnectionCell = nccToSignalCell; // to give access to x origin
                csTopOnlineClosedBracket.EndIndex = _containerCell.Cells.Count; // to give access to end
                Rectangle het = csTopOnlineClosedBracket.Margins;
                het.Location = new Point(pMainConnectorCell.Left, _currentLocation.Y);
                het.Width = cx;
                het.Height = cy;
                csTopOnlineClosedBracket.Margins = het;
            }

            // From here on the RValue and any deeper assignment are laid out as nested.
            _bTopLevel = false;

            // The RValue is drawn to the left of the main connector by moving the right edge left
            // by cx. The saved point restores the right edge afterwards.
            Point p = _currentLocation;
            _currentLocation.X -= cx;

            // Cleared so that, after the visit, these fields hold only what the RValue visit
            // reported.
            _iMainBoxOutputConnectionOffset = 0;
            _bSafe = false;

            _inRightSideCell = _inLeftSideCell = null;

            // Now, recursively call IBoxTreeVisitor.VisitWhatever()
            // (VisitAssign, VisitOperand (contact), VisitExpression for operator box, etc.)
            // on the argument:

            _bSafeFeedback = _adapter.GetItemSafe(ibta);
            // The recursive visit draws the expression, extends _rect and sets _onlinePredecessor,
            // _formationLast, _inRightSideCell and the fields just cleared.
            ibta.RValue.Visit(this);

            _currentLocation = p;

            // Under the old semantics, a negated RValue that is not a pure ladder wraps the online
            // value before any cell receives it, so every cell here shows the negated value.
            if (!_bNewSemantics)
            {
                bool bPureLadder = ibta.RValue is IBoxTreeOperand
                    && _typeProvider.IsPureLadder(ibta.RValue, _dm, TypeHandlingMode.LaxConversion, true, _stLegacyBranches);
                if (flagsRValue.Negation2
                    && _onlinePredecessor != null
                    && !bPureLadder)
                    _onlinePredecessor = new NWLNegatedOnlineValue(_onlinePredecessor);
            }

            // The painter's extent grows by this assignment's width; its height is at least cy
            // plus one row.
            _rect.Width += cx;
            _rect.Height = Math.Max(_rect.Height, cy + _iHeight);

            // Update online values:
            nccCellFrom.Online = _onlinePredecessor;
            // The connector lines and the main connector receive the online value before any
            // new-semantics negation, so they show the un-negated input.
            pMainConnectorCell.Online = _onlinePredecessor;
            if (nccCellToMax != null)
                nccCellToMax.Online = _onlinePredecessor;
            if (nccToSignalCell != null)
                nccToSignalCell.Online = _onlinePredecessor;

            // Links the rightmost cell left by the RValue visit to the main connector. A nested
            // assignment then offers its main connector as the right-side cell for the enclosing
            // visit.
            SetMutualHorizontalNeighborLinks(_inRightSideCell, pMainConnectorCell);

            if (!nettop)
                _inRightSideCell = pMainConnectorCell;

            // _bBoolean as left by the RValue visit marks the main connector, and below the
            // operand connectors, as boolean.
            if (_bBoolean)
                pMainConnectorCell.IsBoolean = true;

            if (_bNewSemantics)
            {
                // Under the new semantics the negation is applied after the connectors have their
                // values, so only the output cells below get the negated value.
                if (Common.IsNegated(ibta.Flags) && _onlinePredecessor != null)
                    _onlinePredecessor = new NWLNegatedOnlineValue(_onlinePredecessor);
            }

            for (int iIndex = 0; iIndex < iLast; ++iIndex)
            {
                if (pContactCells[iIndex] != null)
                {
                    // With flow control enabled, a coil shows its own variable's monitored value
                    // when one exists; otherwise it shows the incoming value.
                    if (_bFlowControlEnabled && jmtVariableValues[iIndex] != null)
                        pContactCells[iIndex].Online = jmtVariableValues[iIndex].Online;
                    else
                        pContactCells[iIndex].Online = _onlinePredecessor;

                }
                if (pOperandCells[iIndex] != null)
                {
                    pOperandCells[iIndex].Online = _onlinePredecessor;
                    if (_bBoolean)
                        pOperandCells[iIndex].IsBoolean = true;
                }

                if (pFlowControlCells[iIndex] != null)
                    pFlowControlCells[iIndex].Online = _onlinePredecessor;
            }

            if (_dm == NWLDisplayMode.Symbolic)
            {
                for (int iIndex = 0; iIndex < iLast; ++iIndex)
                {
                    IOperand iopCurrent = arIops[iIndex];
                    seVariable = null;
                    if (!iopCurrent.Flags.Jump && !iopCurrent.Flags.Return)
                        seVariable = FindByName(iopCurrent.OperandExpr);
                }
            }

            if (csTopOnlineClosedBracket != null)
            {
                // The bracket's connect point moves by any offset the RValue visit reported, and
                // it takes the final online value.
                csTopOnlineClosedBracket.YConnect += _iMainBoxOutputConnectionOffset;
                csTopOnlineClosedBracket.Online = _onlinePredecessor;
            }
            if (lbciFixed != null)
            {
                // The legacy branch inherits the safety that the RValue visit reported in _bSafe,
                // and its cell is drawn as a safe connector when set.
                lbciFixed.Safe = _bSafe;
                if (_bSafe)
                    lbciFixed.CellFrom.Attributes = Attrs.SafeConnector;
            }
            NWLConnectionCell nccSafeOutput = null;
            // repositioning:
            if (_iMainBoxOutputConnectionOffset != 0)
            {
                if (_bStraightConnections)
                {
                    // Straight connections: every cell of this assignment, including the legacy
                    // branch cell, moves down by the offset.
                    pMainConnectorCell.Location = new Point(pMainConnectorCell.Location.X, pMainConnectorCell.Location.Y + _iMainBoxOutputConnectionOffset);
                    nccCellFrom.Location = new Point(nccCellFrom.Location.X, nccCellFrom.Location.Y + _iMainBoxOutputConnectionOffset);
                    for (int iIndex = 0; iIndex < iLast; ++iIndex)
                    {
                        if (pVariableCells[iIndex] != null)
                            pVariableCells[iIndex].Location = new Point(pVariableCells[iIndex].Location.X, pVariableCells[iIndex].Location.Y + _iMainBoxOutputConnectionOffset);
                        if (pOperandCells[iIndex] != null)
                            pOperandCells[iIndex].Location = new Point(pOperandCells[iIndex].Location.X, pOperandCells[iIndex].Location.Y + _iMainBoxOutputConnectionOffset);
                        if (pContactCells[iIndex] != null)
                            pContactCells[iIndex].Location = new Point(pContactCells[iIndex].Location.X, pContactCells[iIndex].Location.Y + _iMainBoxOutputConnectionOffset);
                        if (pFlowControlCells[iIndex] != null)
                            pFlowControlCells[iIndex].Location = new Point(pFlowControlCells[iIndex].Location.X, pFlowControlCells[iIndex].Location.Y + _iMainBoxOutputConnectionOffset);
                    }
                    if (nccToSignalCell != null)
                        nccToSignalCell.Location = new Point(nccToSignalCell.Location.X, nccToSignalCell.Location.Y + _iMainBoxOutputConnectionOffset);
                    if (lbciFixed != null)
                        lbciFixed.CellFrom.Location = new Point(lbciFixed.CellFrom.Location.X, lbciFixed.CellFrom.Location.Y + _iMainBoxOutputConnectionOffset);
                }
                else // straight connections not allowed -> add cell to left connector
                {
                    // Otherwise a vertical line is added just left of the main connector. It
                    // starts at the shifted level and its height is the negated offset, so it
                    // spans back to the original row.
                    nccSafeOutput = new NWLConnectionCell();
                    nccSafeOutput.Location = new Point(_currentLocation.X - maxCF - _iConnectorWidth, _currentLocation.Y + (_iHeight - 4) / 2 + _iMainBoxOutputConnectionOffset);
                    nccSafeOutput.Height = -_iMainBoxOutputConnectionOffset;
                    nccSafeOutput.Width = 0;
                    nccSafeOutput.VerticalLinePos = 0;
                    if (_adapter.GetItemSafe(ibta))
                        nccSafeOutput.Attributes = Attrs.SafeConnector;
                    else
                        nccSafeOutput.Attributes = Attrs.Connector;
                    nccSafeOutput.Online = _onlinePredecessor;
                    AddCell(nccSafeOutput, _containerCell, null, null);

                    // The offset is consumed here so enclosing visits do not shift again.
                    _iMainBoxOutputConnectionOffset = 0;
                }
            }

            if (_bLeftAlignSetPacked && !nettop)
            {
                _bLeftAlignSetPacked = false;
                // The most recent left alignment set, packed by a nested visit, takes this
                // assignment's signal cell as its x origin; the flag is cleared so this happens
                // once.
                CellSet cs = _sni.Alignments.Left[_sni.Alignments.Left.Count - 1];
                cs.ConnectionCell = nccToSignalCell;
            }

            //check and refine safe connectors
            if (_adapter.GetItemSafe(ibta))
            {
                if (!nettop)
                {
                    bool safe2 = false;
                    for(int i = 0; i < arIops.Length; ++i)
                    {
                        IOperand iop = arIops[i];
                        if (iop.Flags.Return) // ignore return outputs
                            continue;
                        
                        safe2 = safe2 || _adapter.GetItemSafe(iop);
                    }
                    if(safe2)
                        nccCellFrom.Attributes = Attrs.SafeConnector;
                }
                else
                {
                    nccCellFrom.Attributes = Attrs.SafeConnector;
                }

                pMainConnectorCell.Attributes = Attrs.SafeConnector;
                if (nccCellToMax != null && safe)
                    nccCellToMax.Attributes = Attrs.SafeConnector;
            }

            // The deleted-after state of the RValue is shown on the main connector itself.
            if ((ibta.RValue as IModification).DeletedAfter)
                pMainConnectorCell.Deleted = true;

            if ((ibta as IModification).DeletedBefore)
            {
                // A deleted-before assignment gets a deleted marker square drawn at the main
                // connector's position.
                AbstractNWLConnectorCell dcc = new NWLCommonConnectorCell();

                dcc.Location = pMainConnectorCell.Location;
                dcc.Width = _iConnectorHeight;
                dcc.Height = _iConnectorHeight;
                dcc.Attributes = Attrs.Connector;
                dcc.Deleted = true;

                AddCell(dcc, _containerCell, atom, null);
            }

            if (net != null)
            {
                // Top level: the Network runs from the RValue's formation to the atom, and its
                // input point is nccCellFrom's position relative to the atom's bounding box.
                net.Source = _formationLast;
                net.Destination.Input = Point.Subtract(nccCellFrom.Location, new Size (net.Destination.BoundingBox.Location));
                _formationLast = net;
            }
            else
            {
                // Nested: the previous formation and this atom are combined. Points are taken
                // relative to the atom and then moved into the AND's frame.
                and.AddElement(_formationLast);
                and.AddElement(atom);
                // For example, an atom box at (300,100) and nccCellToMax at (380,105) with width
                // 120 give output (200,5) and input (80,5). With the AND box at (200,90), pZero is
                // (100,10) and the AND output is (300,15).
                atom.Output = Point.Subtract(Point.Add(nccCellToMax.Location, new Size(nccCellToMax.Width, nccCellToMax.Height)), new Size(atom.BoundingBox.Location));
                atom.Input = Point.Subtract(nccCellToMax.Location, new Size(atom.BoundingBox.Location));
                Point pZero = Point.Subtract(atom.BoundingBox.Location, new Size( and.BoundingBox.Location));
                and.Output = Point.Add(pZero, new Size(atom.Output));
                and.Input = Point.Add(pZero, new Size(atom.Input));
                _formationLast = and;
            }
        }
    }
}
