/*
 * Builds the drawable cells for one operand: a container that stacks optional rows for the operand
 * comment, symbol comment and address, then the operand expression cell with its monitoring cells
 * beside or below it. Rows are stacked downward with running Y offsets, the widest row sets the
 * container width, and each new row cell is linked vertically to the row above it. When no fixed
 * operand width is set, the rows are then realigned to the right or centre inside that width. The
 * last row cell becomes both _inLeftSideCell and _inRightSideCell, so neighbours can be linked to
 * it.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using Formation = PELTELOR.ElreVia.Controls.Controls.GfxCellCollection;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    internal partial class BoxTreePainter : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
    {
        /// <summary>
        /// Check if both neighbor objects exist. If yes, mutually connect them by setting the respective properties
        /// (from the one neighbor by setting its right neighbor to the other neighbor, and from this second neighbor by setting
        /// its left neighbor to the other one).
        /// </summary>
        static internal void SetMutualHorizontalNeighborLinks(INeighborCells leftNeighbor, INeighborCells rightNeighbor)
        {
            // Does nothing unless both are present. The `as GfxCell` casts give null for a
            // neighbour that is not a GfxCell, so such a neighbour clears the link instead of
            // setting it.
            if (leftNeighbor != null && rightNeighbor != null)
            {
                leftNeighbor.RightCell = rightNeighbor as GfxCell;
                rightNeighbor.LeftCell = leftNeighbor as GfxCell;
            }
        }

        /// <summary>
        /// Makes every INeighborCells in the collection point left to targetCell and skips the
        /// other cells. No right link is set back on targetCell, so these links go one way only.
        /// </summary>
        internal void SetLeftLinksForEmbeddedCells(GfxCellCollection cells, GfxCell targetCell)
        {
            foreach (GfxCell cell in cells)
            {
                if (cell is INeighborCells)
                {
                    (cell as INeighborCells).LeftCell = targetCell;
                }
            }
        }

        /// <summary>
        /// Read-only view of _bThereIsClosedBranch; it has no setter here.
        /// </summary>
        public bool HasClosedBranch
        {
            get
            {
                return _bThereIsClosedBranch;
            }
        }

        public bool AllowBranchEnd
        {
            get
            {
                return _bAllowBranchEnd;
            }

            set
            {
                _bAllowBranchEnd = value;
            }
        }

        /// <summary>
        /// Returns null and creates nothing for a null operand. Otherwise it returns the container,
        /// whose Height is the bottom of the last row and whose Width is the widest row.
        /// monitoringTextCell stays null unless a monitoring cell is built. Return and Jump
        /// operands can still get a comment row, but they get no symbol comment, address or
        /// expression cell.
        /// </summary>
        private GfxCell CreateOperandCell(IOperand operand, StringAlignment align, bool bNegation, NWLContactCell contact,
            string stMonitoringComponent, bool bInOut, AbstractTextCellContext context, IFormation parentFormation,
            bool bSourceIsSafe, out NWLMonitoringTextCell monitoringTextCell)
        {
            monitoringTextCell = null;
            if (operand == null)
            {
                return null;
            }

            IOperand5 oper5 = operand as IOperand5;
            // Trim makes a whitespace-only expression count as empty. That highlights the operand
            // cell and moves the far-aligned monitoring cell to the left edge.
            bool bEmpty = string.IsNullOrEmpty(operand.OperandExpr.Trim());

            GfxCell container = new GfxContainerCell(new GfxCellAttributes());
            // The container starts at zero size. Its final size is assigned from iWidth and iSongY
            // at the end.
            container.Width = container.Height = 0; // will be set later
            container.Attributes = Attrs.OperandContainer;
            // Each row of this operand combines the same Id with a different constant (the
            // expression cell uses 0), so the tags of the container and its rows differ.
            container.Tag = NWLElementPosition.Combine(operand.Id, 0xC00000000000L);
            // The container is added to _containerCell before any row, because every row cell is
            // then added into this container.
            AddCell(container, _containerCell, parentFormation, null);

            // iWidth is the running widest row; iCommentEndY is the bottom of the comment rows;
            // iOperandY is the top of the expression row; iSongY becomes the container height.
            int iWidth = 0, iCommentEndY = 0;
            NWLComplexMonitoringTextCell complexMonitoringTextCell = null;
            int iBottom = 0, iY = 0, iOperandY = 0, iSongY = 0;
            INeighborCells inTopLeft = null;
            NWLTextCell cell1 = null, cell2 = null, cell3 = null, cellOper = null;

            // Rows are placed relative to the container, starting at Y = 0.
            iY = iBottom;
            if (Options.Singleton.ShowOperandComment)
            {
                string stCmt = _adapter.BuildCommentString(operand.Comment, _iFixedOperandWidth, Options.Singleton.OperandCommentHeight);
                cell1 = new NWLTextCell();
                AddCell(cell1, container);
                cell1.Location = new Point(0, iY);
                cell1.Text = stCmt;
                cell1.Attributes = Attrs.Comment;
                cell1.Tag = NWLElementPosition.Combine(operand.Id, 0x700000000000L);
                cell1.Editable = !_bInOnlineView && !_bReadOnly;
                cell1.TextChanged += _ehHelper.TextChangedHandler;
                // A measured height of 0 falls back to _iHeight. Width is at least 4 * _iHeight,
                // e.g. 64 when _iHeight is 16.
                cell1.Size = _metrics.GetSize(cell1);
                if (cell1.Height == 0)
                {
                    cell1.Height = _iHeight;
                }

                if (cell1.Width < 4 * _iHeight)
                {
                    cell1.Width = 4 * _iHeight;
                }

                // -1 means no fixed width. With a fixed width the next row starts at the measured
                // height (e.g. 40); without one it starts one _iHeight lower (e.g. 16), whatever
                // was measured.
                if (_iFixedOperandWidth != -1)
                {
                    cell1.Width = _iFixedOperandWidth;
                    cell1.Alignment = align;
                    iY += cell1.Size.Height;
                }
                else
                {
                    iY += _iHeight;
                }
                iWidth = System.Math.Max(iWidth, cell1.Width);
                // inTopLeft always holds the lowest row created so far, so the next row can link
                // up to it.
                inTopLeft = cell1;
            }

            // iCommentEndY starts below the comment row, or at 0 if that row is hidden. The symbol
            // comment row moves it further down.
            iCommentEndY = iY;
            if (Options.Singleton.ShowSymbolComment && (!operand.Flags.Return) && (!operand.Flags.Jump))
            {
                // Uses IOperand5.TheSymbolComment when the operand implements it, otherwise
                // SymbolComment.
                string stCmt2 = _adapter.BuildCommentString(oper5 != null ? oper5.TheSymbolComment : operand.SymbolComment, _iFixedOperandWidth, Options.Singleton.SymbolCommentHeight);
                cell2 = new NWLTextCell();
                AddCell(cell2, container);
                cell2.Location = new Point(0, iY);
                cell2.Text = stCmt2;
                cell2.Tag = NWLElementPosition.Combine(operand.Id, 0x800000000000L);
                cell2.Attributes = Attrs.SymbolComment;
                cell2.Editable = false;
                cell2.Size = _metrics.GetSize(cell2);

                if (cell2.Width < 4 * _iHeight)
                {
                    cell2.Width = 4 * _iHeight;
                }

                if (cell2.Height == 0)
                {
                    cell2.Height = _iHeight;
                }

                if (_iFixedOperandWidth != -1)
                {
                    cell2.Width = _iFixedOperandWidth;
                    cell2.Alignment = align;
                    iCommentEndY += cell2.Size.Height;
                }
                else
                {
                    iCommentEndY += _iHeight;
                }

                if (iWidth < cell2.Width)
                {
                    iWidth = cell2.Width;
                }

                // Links the symbol comment below the comment cell. inTopLeft is null here when the
                // comment row is hidden.
                SetMutualVerticalNeighborLinks(cell2, inTopLeft);
                inTopLeft = cell2;
            }

            // The expression row starts below the comment rows; the address option moves it down
            // by one row.
            iOperandY = iCommentEndY;
            if (Options.Singleton.ShowSymbolAddress && !operand.Flags.Return && !operand.Flags.Jump)
            {
                // An address cell is built only when one of the two address sources is non-empty;
                // its text comes from TheAddress whenever the operand implements IOperand5.
                if ((oper5 != null && oper5.TheAddress != null && oper5.TheAddress.Length > 0) || (operand.Address != null && operand.Address.Length > 0))
                {
                    cell3 = new NWLTextCell();
                    AddCell(cell3, container);
                    // The address sits at iCommentEndY, and its height is not added there. Instead
                    // the expression row moves down one _iHeight.
                    cell3.Location = new Point(0, iCommentEndY);
                    cell3.Text = oper5 != null ? oper5.TheAddress : operand.Address;
                    cell3.Tag = NWLElementPosition.Combine(operand.Id, 0x900000000000L);
                    cell3.Attributes = Attrs.Address;
                    cell3.Editable = false;
                    cell3.Size = _metrics.GetSize(cell3);

                    if (cell3.Width < 4 * _iHeight)
                    {
                        cell3.Width = 4 * _iHeight;
                    }

                    if (_iFixedOperandWidth != -1)
                    {
                        cell3.Width = _iFixedOperandWidth;
                        cell3.Alignment = align;
                    }

                    if (iWidth < cell3.Width)
                    {
                        iWidth = cell3.Width;
                    }

                    SetMutualVerticalNeighborLinks(cell3, inTopLeft);
                    inTopLeft = cell3;
                }

                // This row is reserved whenever ShowSymbolAddress is on, even if no address cell
                // was created.
                iOperandY += _iHeight;
            }

            // Return and Jump operands end the container just above where the expression row would
            // be.
            if (operand.Flags.Return || operand.Flags.Jump)
            {
                iSongY = iOperandY;
            }
            else
            {
                cellOper = new NWLTextCell();
                // In online view an empty expression is not added to the container, but the cell
                // is still built, sized, positioned and linked below.
                if (!string.IsNullOrEmpty(operand.OperandExpr) || !_bInOnlineView) // do not create empty text cells (in online mode). QC check failed, i.e. objects with 0 width
                {
                    cellOper.SetContext(context);
                    AddCell(cellOper, container);
                    cellOper.Editable = !_bInOnlineView && !_bReadOnly;
                }
                cellOper.Location = new Point(0, iOperandY);
                string stTemp = operand.OperandExpr;
                // Online and not printing, a non-numeric array index is split into a complex
                // monitoring cell. For "Arr[i].x": '[' at 3, ']' at 5, index "i", LeftPart "[i",
                // RightPart "].x", text "Arr", length argument 8 - 3 = 5. "Arr[3]" and "Arr[]"
                // stay whole.
                if (_bInOnlineView && !_bPrint) // if online, extract the array index
                {
                    bool a = stTemp.Contains("[") && stTemp.Contains("]");
                    if (a)
                    {
                        int iPosFrom = stTemp.IndexOf("[");
                        int iPosTo = stTemp.IndexOf("]");
                        bool b = iPosFrom + 1 < iPosTo;
                        if (b)
                        {
                            string stArrayIdx = stTemp.Substring(iPosFrom + 1, (iPosTo - iPosFrom) - 1);
                            bool c = !MetricsHelper.IsNumber(stArrayIdx);
                            if (c)
                            {
                                complexMonitoringTextCell = GetComplexMonitoringTextCell(stArrayIdx, operand.Id, stTemp.Length - iPosFrom);
                                bool d = complexMonitoringTextCell != null;
                                if (d)
                                {
                                    complexMonitoringTextCell.LeftPart = "[" + stArrayIdx;
                                    complexMonitoringTextCell.RightPart = "]";
                                    bool e = stTemp.Length > iPosTo + 1;
                                    if (e)
                                    {
                                        complexMonitoringTextCell.RightPart += stTemp.Substring(iPosTo + 1);
                                    }
                                    stTemp = stTemp.Substring(0, iPosFrom);
                                }
                            }
                        }
                    }
                }
                Size cellOperSize = _metrics.GetSize(operand.OperandExpr, Attrs.Operand);
                cellOper.Text = stTemp;
                // The expression cell's tag uses constant 0 with the operand Id.
                long lTag = 0L;

                cellOper.Tag = NWLElementPosition.Combine(operand.Id, lTag);
                IModification2 mod = (operand as IModification2);
                // Only the first true state is shown, checked in the order Added, Deleted,
                // Changed, Accepted, Inserted.
                if (mod.Added)
                {
                    cellOper.Added = true;
                }
                else if (mod.Deleted)
                {
                    cellOper.Deleted = true;
                }
                else if (mod.Changed)
                {
                    cellOper.Changed = true;
                }
                else if (mod.Accepted)
                {
                    cellOper.Accepted = true;
                }
                else if (mod.Inserted)
                {
                    cellOper.Inserted = true;
                }

                // A safe item gets SafeOperand when the source is safe and SafeOperandIncorrect
                // when it is not.
                if (_adapter.GetItemSafe(operand))
                {
                    cellOper.Attributes = bSourceIsSafe ? Attrs.SafeOperand : Attrs.SafeOperandIncorrect;
                }
                else
                {
                    cellOper.Attributes = Attrs.Operand;
                }

                // TRUE or FALSE in any case and with surrounding spaces overrides the safe or
                // plain style set above with a literal style; the safety editor uses the safe
                // variant.
                string stUpper = operand.OperandExpr.ToUpperInvariant().Trim();
                if (stUpper == "FALSE" || stUpper == "TRUE")
                {
                    if (Ad.IsSafetyEditor)
                    {
                        cellOper.Attributes = Attrs.SafeBooleanLiteral;
                    }
                    else
                    {
                        cellOper.Attributes = Attrs.BooleanLiteral;
                    }
                }

                // Empty expressions are highlighted only when editing offline, not online and not
                // when printing.
                if (bEmpty && !_bInOnlineView && !_bPrint)
                {
                    cellOper.Highlight = true;
                }

                cellOper.TextChanged += _ehHelper.TextChangedHandler;
                cellOper.Size = _metrics.GetSize(cellOper);
                // bMove must be computed before the width is forced to _iFixedOperandWidth,
                // because it records that the right-aligned text was narrower. The cell is shrunk
                // by 3 further down.
                bool bMove = align == StringAlignment.Far && _iFixedOperandWidth != -1 && cellOper.Width < _iFixedOperandWidth;
                if (_iFixedOperandWidth != -1)
                {
                    cellOper.Width = _iFixedOperandWidth;
                    cellOper.Alignment = align;
                    // An empty cell at fixed width is given a height of _iHeight - 3.
                    if (cellOper.Text == "")
                    {
                        cellOper.Height = _iHeight - 3;
                    }
                }
                // A cell narrower than _iHeight is widened to _iHeight offline but keeps its width
                // online. In both cases its height becomes _iHeight - 3.
                if (cellOper.Width < _iHeight)
                {
                    if (!_bInOnlineView)
                    {
                        cellOper.Size = new Size(_iHeight, _iHeight - 3);
                    }
                    else
                    {
                        cellOper.Size = new Size(cellOper.Size.Width, _iHeight - 3);
                    }
                }
                SetMutualVerticalNeighborLinks(cellOper, inTopLeft);
                inTopLeft = cellOper;

                bool bContactCell = contact != null;
                // iSongWidth is this row's width: the expression cell, plus the complex cell for
                // contacts, plus 3 when highlighted.
                int iSongWidth = cellOper.Width;
                if (bContactCell && complexMonitoringTextCell != null)
                {
                    iSongWidth += complexMonitoringTextCell.Width;
                }
                if (cellOper.Highlight)
                {
                    iSongWidth += 3;
                }

                // Instance contexts get no monitoring cell. With flow control on, a variable
                // reference carrying FlowOut marks the network cell as FlowReached.
                bool onl = context is BoxInstanceTextCellContext;
                if (onl)
                {
                    // Since && binds tighter than ||, this is true for a non-blank expression or
                    // for a null monitoring component.
                    bool bIntHighMonitoringCondition = _bFlowControlEnabled && (operand.OperandExpr != null &&
                        operand.OperandExpr.Trim().Length > 0 || stMonitoringComponent == null);
                    if (bIntHighMonitoringCondition)
                    {
                        IVarRef reference = GetVarRef(_onlineState, operand.OperandExpr, operand.Id);
                        if (reference != null && _containerCell is NWLNetworkCell && reference.GetFlag(VarRefFlag.FlowOut))
                        {
                            (_containerCell as NWLNetworkCell).FlowReached = true;
                        }
                    }
                }
                else if (operand.OperandExpr != null && operand.OperandExpr.Trim().Length > 0 || stMonitoringComponent == null)
                {
                    monitoringTextCell = GetMonitoringTextCell(operand.OperandExpr, align, bNegation, bContactCell, true, operand.Id);
                }
                else
                {
                    // For a component "X" the text becomes "NOT(X)". Negation is then passed as
                    // false because it is already part of the text.
                    if (bNegation) // in the ladder diagram the contact is still open "N": .NOT.(TRUE)
                    {
                        stMonitoringComponent = "NOT(" + stMonitoringComponent + ")";
                    }

                    monitoringTextCell = GetMonitoringTextCell(stMonitoringComponent, align, false, bContactCell, true, -1L);
                }

                if (bContactCell)
                {
                    cellOper.MainRelatedCell = contact;
                }

                // The monitoring cell, and the complex cell if one exists, are added to the
                // container only when a monitoring cell was created.
                if (monitoringTextCell != null)
                {
                    AddCell(monitoringTextCell, container);
                    if (complexMonitoringTextCell != null)
                    {
                        AddCell(complexMonitoringTextCell, container);
                    }
                    monitoringTextCell.RelatedContact = contact;
                    if (contact != null)
                    {
                        contact.MonitoringCell = monitoringTextCell;
                        cellOper.MonitoringCell = monitoringTextCell;
                        // Only the first true flag sets the modifier, in the order Reset 'R', Set2
                        // 'S', Rtrig 'P', Ftrig 'N', Negation2 '/'.
                        var flags2 = operand.Flags as IFlags2;
                        if (flags2.Reset)
                        {
                            monitoringTextCell.ContactModifier = 'R';
                        }
                        else if (flags2.Set2)
                        {
                            monitoringTextCell.ContactModifier = 'S';
                        }
                        else if (flags2.Rtrig)
                        {
                            monitoringTextCell.ContactModifier = 'P';
                        }
                        else if (flags2.Ftrig)
                        {
                            monitoringTextCell.ContactModifier = 'N';
                        }
                        else if (flags2.Negation2)
                        {
                            monitoringTextCell.ContactModifier = '/';
                        }
                    }
                    // Default place: 2 pixels right of the expression, with its bottom 1 pixel
                    // above the expression's bottom. Later alignment may move it.
                    monitoringTextCell.Location = new Point(cellOper.Right + 2, cellOper.Bottom - monitoringTextCell.Height
                        - 1);
                    if (monitoringTextCell.AuxMonitoringCell != null)
                    {
                        AddCell(monitoringTextCell.AuxMonitoringCell, container);
                    }
                    // Both monitoring cells are registered with _monitor.
                    monitoringTextCell.Register(_monitor);
                    if (complexMonitoringTextCell != null)
                    {
                        complexMonitoringTextCell.Register(_monitor);
                    }
                    // Only non-contact rows widen by the monitoring cells plus an _iHeight2 gap
                    // each; a contact's monitoring cell is moved below the expression in the
                    // centred layout.
                    if (!bContactCell)
                    {
                        iSongWidth += monitoringTextCell.Width + _iHeight2;
                        if (complexMonitoringTextCell != null)
                        {
                            iSongWidth += complexMonitoringTextCell.Width + _iHeight2;
                        }
                    }
                }
                iWidth = System.Math.Max(iWidth, iSongWidth);
                // A comment cell narrower than 5 is stretched to the full row width and to the
                // expression's height.
                if (cell1 != null && cell1.Width < 5)
                {
                    cell1.Width = iWidth;
                    cell1.Height = cellOper.Height;
                }
                if (bMove)
                {
                    cellOper.Width = cellOper.Width - 3;
                }
                // Only without a fixed width are rows realigned. Far right-aligns each row: with
                // iWidth 100, a 64-wide cell moves to x 36. Near leaves rows at x 0.
                if (_iFixedOperandWidth == -1)
                {
                    if (align == StringAlignment.Far)
                    {
                        if (cell1 != null)
                        {
                            cell1.Location = new Point(iWidth - cell1.Width, cell1.Top);
                        }
                        if (cell2 != null)
                        {
                            cell2.Location = new Point(iWidth - cell2.Width, cell2.Top);
                        }
                        if (cell3 != null)
                        {
                            cell3.Location = new Point(iWidth - cell3.Width, cell3.Top);
                        }
                        if (monitoringTextCell != null)
                        {
                            int iLeft = iWidth - monitoringTextCell.Width;
                            // For an empty expression the monitoring cell starts at _iHeight2, and
                            // the expression cell is then placed directly left of it.
                            if (bEmpty)
                            {
                                iLeft = _iHeight2;
                            }
                            monitoringTextCell.Location = new Point(iLeft, monitoringTextCell.Top);
                            cellOper.Location = new Point(monitoringTextCell.Left - cellOper.Width, cellOper.Top);
                        }
                        else
                        {
                            cellOper.Location = new Point(iWidth - cellOper.Width, cellOper.Top);
                        }
                    }
                    else if (align == StringAlignment.Center)
                    {
                        // Centre: with iWidth 100 and a 64-wide row, x = (100 - 64) / 2 = 18.
                        if (cell1 != null)
                        {
                            cell1.Location = new Point((iWidth - cell1.Width) / 2, cell1.Top);
                        }

                        if (cell2 != null)
                        {
                            cell2.Location = new Point((iWidth - cell2.Width) / 2, cell2.Top);
                        }

                        if (cell3 != null)
                        {
                            cell3.Location = new Point((iWidth - cell3.Width) / 2, cell3.Top);
                        }

                        if (monitoringTextCell != null)
                        {
                            // For a contact the expression (plus any complex cell) is centred, and
                            // the monitoring cell shrinks to _iConnectorWidth + 1, grows 3 taller
                            // and sits centred just below. SizeOriginal stores this adjusted size.
                            // The auxiliary cell sits _iHeight - 1 to the right and _iHeight2
                            // higher.
                            if (bContactCell)
                            {
                                cellOper.Location = new Point((iWidth - (cellOper.Width + (complexMonitoringTextCell != null ? complexMonitoringTextCell.Width : 0))) / 2, cellOper.Top);
                                monitoringTextCell.Width = _iConnectorWidth + 1;
                                monitoringTextCell.Height += 3;
                                Point ptNewLocation = new Point(iWidth / 2 - _iHeight / 4 - 1, cellOper.Bottom + _iHeight - monitoringTextCell.Height + 1);
                                monitoringTextCell.Location = ptNewLocation;
                                monitoringTextCell.SizeOriginal = monitoringTextCell.Size;
                                if (monitoringTextCell.AuxMonitoringCell != null)
                                {
                                    monitoringTextCell.AuxMonitoringCell.Location = new Point(ptNewLocation.X + _iHeight - 1, ptNewLocation.Y - _iHeight2);
                                }
                            }
                            else
                            {
                                // Without a contact the expression and monitoring cell are centred
                                // as a pair, with the monitoring cell directly to the right.
                                cellOper.Location = new Point((iWidth - cellOper.Width - monitoringTextCell.Width) / 2, cellOper.Top);
                                monitoringTextCell.Location = new Point(cellOper.Bounds.Right, monitoringTextCell.Top);
                            }
                        }
                        else
                        {
                            cellOper.Location = new Point((iWidth - cellOper.Width) / 2, cellOper.Top);
                        }
                    }
                }
                else
                {
                    // With a fixed width only a contact's monitoring cell is moved: _iHeight / 2 -
                    // 1 wide and centred below the expression.
                    if (bContactCell && monitoringTextCell != null)
                    {
                        monitoringTextCell.Width = _iHeight / 2 - 1;
                        monitoringTextCell.Location = new Point(iWidth / 2 - _iHeight / 4, cellOper.Bottom + _iHeight - monitoringTextCell.Height);
                    }
                }
                // Contact: the complex cell overlaps the expression's right edge by 4, 1 pixel
                // lower. Far: it sits 2 left of the monitoring cell and the expression shifts left
                // by its width minus 2. Otherwise it follows the expression with 2 of overlap, and
                // the monitoring cell follows it.
                if (complexMonitoringTextCell != null && monitoringTextCell != null)
                {
                    if (bContactCell)
                    {
                        complexMonitoringTextCell.Location = new Point(cellOper.Right - 4, cellOper.Top + 1);
                    }
                    else if (align == StringAlignment.Far)
                    {
                        complexMonitoringTextCell.Location = new Point(monitoringTextCell.Location.X - complexMonitoringTextCell.Width - 2, monitoringTextCell.Location.Y);
                        cellOper.Location = new Point(cellOper.Location.X - complexMonitoringTextCell.Width + 2, cellOper.Location.Y);
                    }
                    else
                    {
                        complexMonitoringTextCell.Location = new Point(cellOper.Location.X + cellOper.Width - 2, monitoringTextCell.Location.Y);
                        monitoringTextCell.Location = new Point(complexMonitoringTextCell.Location.X + complexMonitoringTextCell.Width, monitoringTextCell.Location.Y);
                    }
                }
                // The container height ends at the expression's bottom, so a contact's monitoring
                // cell placed below it is not counted.
                iSongY = cellOper.Bottom;
            }
            container.Height = iSongY;
            container.Width = iWidth;
            // Both side links go to the lowest row: the expression cell, or for Return and Jump
            // the last comment or address row, or null when there is none.
            _inLeftSideCell = _inRightSideCell = inTopLeft;
            return container;
        }
    }
}
