using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using NWLPositionType = PELTELOR.ElreVia.Safety.NWLElementPosition.NWLPositionType;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// Class for painting the elements of a graphical network.
	/// </summary>
	internal partial class BoxTreePainter : IBoxTreeVisitor4
	{
		#region Visitor for box type with box pins

		/// <summary>
		/// Paint the tree being currently visited.
		/// </summary>
		public void VisitBox(IBoxTreeBox ibtb)
		{
			_bSafeFeedback = true;
			bool bSafeFeedbackLocal = _bSafeFeedback;

			IBoxTree[] ibts = ibtb.InputItemList;

			bool bWiredOr = false; // A box type "OR" is wired with another OR or an AND or if the nested elements are wired.
			if (_typeProvider != null)
			{
				bWiredOr = _typeProvider.Wired(ibtb, _dm, TypeHandlingMode.Complete, true, _stLegacyBranches);
			}

			IOnlineVarRef enVarRef = null;
			bool bTopLevel = _bTopLevel;
			bool bAllowOperandSplitting = false;
			bool bIsOperator = Common.GetOperator(ibtb.BoxType) != 0;
			_bLeftAlignSetPacked = false;

			// Remember top-level online predecessor (e.g. for testing flow control of boolean boxes)
			// to be used as predecessor for OR boxes and boxes without inputs
			INWLOnlineValue onlinePredOuter = null;

			// Remember position of starting power rail of a parallel branch path when inserting into a subordinate network,
			// also needed for correct online positioning
			int iIndexOfParallelBranchPath = -1;
			for (int i = 0; i < ibts.Length; i++)
			{
				if (ibts[i] is IBoxTreeDemux && (ibts[i] as IBoxTreeDemux).Input == null)
				{
					iIndexOfParallelBranchPath = i;
					break;
				}
			}

			if (iIndexOfParallelBranchPath > -1 && _bInOnlineView && !_bOutCommented)
			{
				IBoxTreeDemux pathDemux = ibts[iIndexOfParallelBranchPath] as IBoxTreeDemux;
				onlinePredOuter = _onlinePredecessor = GetBranchOnlineValue(pathDemux);
			}
			else
			{
				onlinePredOuter = _onlinePredecessor; // remember incoming online predecessor and set as predecessor for all elements; will be saved for a box with inputs
			}

			// Save global variables that will be overwritten when visiting child boxes.
			bool bInLadder = _bInLadder;
			bool bInsideOrBrace = _bInsideOrBrace;
			bool bFirstAndOuter = _bFirstAnd; // First box element inside an "AND" with a parallel branch path
			bool bMayBeConnectedToParallelBranch = _bMayBeConnectedToParallelBranch;

			// An OR that holds the parallel branch path is painted as a general box rather than as
			// a subnetwork, so that its height lines up with the surrounding AND.
			if (bWiredOr && iIndexOfParallelBranchPath > -1 && ibtb.BoxType.ToUpperInvariant().Trim() == "OR")
			{
				// In the case of a parallel branch path, "OR" boxes receiving a contact must be painted without the
				// subordinate network formation, in order to achieve the correct height alignment.
				// Surrounding "AND" boxes are painted using a subordinate network for better height alignment together with "OR"s
				bWiredOr = false;
			}

			if (bWiredOr)
			{
				if (ibtb.BoxType.ToUpperInvariant().Trim() == "AND")
				{
					#region Wired "AND"

					// cleared in subordinated elements
					Rectangle rectLefts = Rectangle.Empty;
					Point the_location = _currentLocation;
					CellSet cellsetLeftAligns = null;
					int iStartIndex = _containerCell.Cells.Count;
					int iLeftAlignIndex = -1;
					if (!_bInLadder && _typeProvider.IsPureLadder(ibts[0], _dm, TypeHandlingMode.Complete, false, _stLegacyBranches) == true)
					{
						cellsetLeftAligns = new CellSet(_containerCell.Cells.Count, _currentLocation.Y + _iHeight2 - 2);
						_sni.Alignments.Left.Add(cellsetLeftAligns);
					}

					iLeftAlignIndex = _sni.Alignments.Left.Count;

					FormationAND formationAND = new FormationAND();

					INeighborCells prev = null;
					INeighborCells inLeftSideCell = null;

					for (int i = 0; i < ibts.Length; i++)
					{
						int iStartIndexAnd = _containerCell.Cells.Count;
						int iLeftAlignIndexAnd = _sni.Alignments.Left.Count;

						// Only the first AND element can be the first element; inside a ladder it
						// also has to inherit the incoming _bFirstAnd, so nested ANDs keep the
						// flag only along the leftmost path.
						_bFirstAnd = i == 0 && (!_bInLadder || _bFirstAnd);
						_bInLadder = true;
						_bTopLevel = false;

						if (i == ibts.Length - 1) // the last element
							_sni.YOutLevel = -1;

						// Box operands may be splitted up
						_bAllowOperandSplitting = bAllowOperandSplitting && ibts[i].IsOperand();
						// The parallel branch path element never gets a local power rail, because
						// it already starts from the branch's own power rail.
						_bCreateLocalPowerRail = (i != iIndexOfParallelBranchPath) && !_bInitialSubnetwork && _bFirstAnd && !_bInsideOrBrace;

						_bMayBeConnectedToParallelBranch = bMayBeConnectedToParallelBranch && i == 0;

						ibts[i].Visit(this);
						// Splitting of operands is accumulated across elements: once any element
						// is connected to a source demux, every later operand may be split.
						bAllowOperandSplitting |= _bConnectedToSourceDemux;
						formationAND.AddElement(_formationLast);

						if (i == 0)
							inLeftSideCell = _inLeftSideCell;

						if (i > 0)
							SetMutualHorizontalNeighborLinks(prev, _inLeftSideCell);

						prev = _inRightSideCell;

						if (i == ibts.Length - 1) // the last element
						{
							// Left-to-right AND layout: each element is visited at the current
							// location, then the cells of all earlier elements are shifted left by
							// the width of the element just painted. The first element is never
							// shifted on its own pass, and the last element also triggers a shift.
							for (int z = iStartIndex; z < iStartIndexAnd; z++)
							{
								GfxCell c1 = _containerCell.Cells[z];
								c1.Location = new Point(c1.Location.X - _rect.Width, c1.Location.Y);
							}
							for (int z = iLeftAlignIndex; z < iLeftAlignIndexAnd; z++)
							{
								// Left alignment sets created while visiting earlier elements must
								// move with their cells, otherwise their margins would point at
								// stale positions after the shift.
								_sni.Alignments.Left[z].Margins.Offset(-_rect.Width, 0);
							}
						}
						else
						{
							if (i != 0)
							{
								for (int z = iStartIndex; z < iStartIndexAnd; z++)
								{
									GfxCell c1 = _containerCell.Cells[z];
									c1.Location = new Point(c1.Location.X - _rect.Width, c1.Location.Y);
								}
								for (int z = iLeftAlignIndex; z < iLeftAlignIndexAnd; z++)
								{
									_sni.Alignments.Left[z].Margins.Offset(-_rect.Width, 0);
								}
							}
						}

						// The parallel branch path is left out of the accumulated width so that
						// the left alignment margins only cover the series elements that are
						// actually drawn.
						if (i != iIndexOfParallelBranchPath)
						{
							if (rectLefts.IsEmpty == true)
							{
								rectLefts = _rect;
							}
							else
							{
								rectLefts.Width += _rect.Width;
								// The rectangle grows to the left because elements are laid out
								// from right to left; for example, widths 40 then 30 starting at
								// X=100 give X=70 and Width=70.
								rectLefts.X -= _rect.Width;

								if (_rect.Height > rectLefts.Height)
								{
									rectLefts.Height = _rect.Height;
								}
							}
						}
					}

					_bConnectedToSourceDemux = bAllowOperandSplitting;
					_bAllowOperandSplitting = false; // cancels potential left alignment setting
					if (cellsetLeftAligns != null)
					{
						cellsetLeftAligns.EndIndex = _containerCell.Cells.Count;
						cellsetLeftAligns.Margins = rectLefts;
						_bLeftAlignSetPacked = true;
					}

					_inLeftSideCell = inLeftSideCell;

					// Elements is non-empty here only when the box has at least one input, since
					// every element visited adds one formation.
					formationAND.Input = formationAND.Elements[0].Input;
					Point pt1 = formationAND.Elements[formationAND.Elements.Length - 1].Output;

					formationAND.InvalidateBounds();
					// The AND output is the last element's output point, translated from that
					// element's bounding box into the coordinates of the combined bounding box.
					// InvalidateBounds must run first so BoundingBox is current.
					Point pt2 = Point.Subtract(formationAND.Elements[formationAND.Elements.Length - 1].BoundingBox.Location, new Size(formationAND.BoundingBox.Location));
					pt2.Offset(pt1);
					formationAND.Output = pt2;
					formationAND.Online = ((AbstractFormation)formationAND.Elements[formationAND.Elements.Length - 1]).Online;
					_formationLast = formationAND;

					// reset global variables
					_currentLocation = the_location;
					// Restore the entry location so the caller continues from the right edge of
					// the AND; _rect then reports the union of the series elements.
					_rect = rectLefts;

					#endregion
				}
				else if (ibtb.BoxType.ToUpperInvariant().Trim() == "OR")
				{
					#region Wired "OR"

					// cleared in subordinated elements
					Rectangle rectLefts = Rectangle.Empty;
					Point the_location = _currentLocation;

					NWLConnectionCell[] cellsInputWidths = new NWLConnectionCell[ibts.Length];
					int[] iFirstInputCellIndices = new int[ibts.Length];
					int[] iLastInputCellIndices = new int[ibts.Length];
					int[] iLastInputWidths = new int[ibts.Length];
					int[] iBlockLeftAlignIndicesStart = new int[ibts.Length];
					int[] iBlockLeftAlignIndicesEnd = new int[ibts.Length];

					CellSet cellsetLeftAligns = null; // Additional block per parallel path is used only outside ladder

					NWLBraceConnectorCell bcLeft = new NWLBraceConnectorCell(ibtb.Id, true);
					NWLBraceConnectorCell bcRight = new NWLBraceConnectorCell(ibtb.Id, false);

					bool bParallelBranchSource = false;
					// The right brace accepts an assignment only when this OR is the last input of
					// an enclosing ladder OR, or when it is the box being painted itself.
					if (_ibt is IBoxTreeBox
						&& (_ibt as IBoxTreeBox).CallType == Operator.Or && _bInLadder)
					{
						IBoxTreeBox ibtbSubnetwork = _ibt as IBoxTreeBox;
						IBoxTreeBox ibtbLast = ibtbSubnetwork.InputItemList[ibtbSubnetwork.InputItemList.Length - 1] as IBoxTreeBox;
						bParallelBranchSource = ibtbLast != null && ibtbLast.Id == ibtb.Id;
					}
					else
					{
						bParallelBranchSource = _ibt is IBoxTreeBox && (_ibt as IBoxTreeBox).CallType == Operator.Box && _ibt.Id == ibtb.Id;
					}

					if (!_bInLadder) // In a box body we have to manage the common alignment of the ORs branches
					{
						cellsetLeftAligns = new CellSet(_containerCell.Cells.Count, _currentLocation.Y + _iHeight2 - 2);
					}

					NWLCalculatedOnlineValue ovValue = null;

					if (_bInOnlineView && !_bOutCommented)
					{
						ovValue = new NWLCalculatedOnlineValue(ibts.Length, "OR", ibtb.Id, _ovTable, _bFlowControlEnabled);
					}

					FormationOR formationOR = new FormationOR();
					_bInsideOrBrace = true;
					_inCellLeftOrBrace = bcLeft;

					int interSetAlignRightY = -1;
					for (int i = 0; i < ibts.Length; i++)
					{
						// Every OR branch starts from the same outer predecessor, because parallel
						// paths share their input value.
						_onlinePredecessor = onlinePredOuter;

						// set the left start position for align info.
						iBlockLeftAlignIndicesStart[i] = _sni.Alignments.Left.Count;

						bool bStandby = _bNoBoxDrop;

						_bInLadder = true;
						// Box drop is suppressed in every branch unless this OR is the first AND
						// element; the previous state is restored after each branch.
						_bNoBoxDrop = _bNoBoxDrop || !_bFirstAnd;

						iFirstInputCellIndices[i] = _containerCell.Cells.Count;

						_bTopLevel = false;

						bool createPowerRail = false;
						if (ibts[i].IsOperand())
						{
							IOperand dm = (ibts[i] as IBoxTreeOperand).Operand;
							createPowerRail = _dm == NWLDisplayMode.LD
								&& (dm.Type == "BOOL"
									|| dm.Type == "SAFEBOOL");
						}

						_inCellLeftOrBrace = bcLeft;
						_inLeftSideCell = bcLeft;
						_inRightSideCell = bcRight;

						if (i == 0)
						{
							_bFirstParallelBranch = true;

							_sni.YOutLevel = -1;
						}
						else
						{
							_bFirstParallelBranch = false;
						}

						_bCreateLocalPowerRail = createPowerRail && !_bInitialSubnetwork && iIndexOfParallelBranchPath == -1 && _bFirstAnd;

						ibts[i].Visit(this);
						bAllowOperandSplitting |= _bConnectedToSourceDemux;
						// Online wiring of ORs input, before creating output. Before that the different instances of inputs
						// for this operation has to be set correctly. This is done in the corresponding online wiring calculation.
						if (_onlinePredecessor != null && ovValue != null)
						{
							_onlinePredecessor.WiredOr = ovValue;
							ovValue.SetInput(i, _onlinePredecessor);
						};

						// set the right end position for align info.
						iLastInputCellIndices[i] = _containerCell.Cells.Count;

						_bNoBoxDrop = bStandby;
						iBlockLeftAlignIndicesEnd[i] = _sni.Alignments.Left.Count;
						formationOR.AddElement(_formationLast);

						cellsInputWidths[i] = new NWLConnectionCell();
						// The X of 111 is only provisional; the real X and width are set in the
						// second loop, once the widest branch is known.
						cellsInputWidths[i].Location = new Point(111, _currentLocation.Y + _iHeight2 - 2);
						cellsInputWidths[i].Height = 0;
						cellsInputWidths[i].Attributes = Attrs.Connector;
						cellsInputWidths[i].Online = ovValue;

						// Branches are stacked vertically, each one placed below the previous
						// branch by that branch's height.
						_currentLocation.Y += _rect.Height;

						iLastInputWidths[i] = _rect.Width;

						if (rectLefts.IsEmpty == true)
						{
							rectLefts = _rect;
						}
						else
						{
							rectLefts.Height += _rect.Height;

							if (_rect.Width > rectLefts.Width)
							{
								rectLefts.Width = _rect.Width;
								rectLefts.X = _rect.X;
							}
						}

						if (i == 0)
						{
							// The OR output lines up with the first branch's output level, which
							// is restored after the loop has overwritten it.
							interSetAlignRightY = _sni.YOutLevel;
						}

						if (i == 0)
						{
							// The right brace links back to the first branch only; every branch
							// links forward to the brace.
							bcRight.LeftCell = _inRightSideCell as GfxCell;
						}

						_inRightSideCell.RightCell = bcRight;
					}

					_bInsideOrBrace = false;
					_inLeftSideCell = bcLeft;
					_inRightSideCell = bcRight;
					_sni.YOutLevel = interSetAlignRightY;

					Formation fm1 = new Formation();
					formationOR.Auxiliary = fm1;

					Formation fmLastCell = new Formation();
					formationOR.Strings = fmLastCell;
					for (int i = 0; i < ibts.Length; i++)
					{
						// Narrower branches are right-aligned to the widest one and the gap is
						// filled with a connector line. For example, widest 120 and branch 80 give
						// a 40-wide filler, and that branch's cells move 40 to the left.
						int iOffsetX = rectLefts.Width - iLastInputWidths[i];
						cellsInputWidths[i].Width = iOffsetX;
						cellsInputWidths[i].Location = new Point(rectLefts.Right - iOffsetX, cellsInputWidths[i].Location.Y);

						if (iOffsetX > 0)
						{
							for (int j = iFirstInputCellIndices[i]; j < iLastInputCellIndices[i]; j++)
							{
								GfxCell c1 = _containerCell.Cells[j];
								c1.Location = new Point(c1.Location.X - iOffsetX, c1.Location.Y);
							}

							for (int j = iBlockLeftAlignIndicesStart[i]; j < iBlockLeftAlignIndicesEnd[i]; j++)
							{
								CellSet cstemp = _sni.Alignments.Left[j];
								Debug.Assert(cstemp != null);
								cstemp.Margins.Offset(iLastInputWidths[i] - rectLefts.Width, 0);
							}

							AddCell(cellsInputWidths[i], _containerCell, fmLastCell);
						}
						else
						{
							// A null placeholder keeps Strings indices aligned with branch indices
							// when no filler is needed.
							fmLastCell.AddElement(null);
						}
					}

					_bConnectedToSourceDemux = bAllowOperandSplitting;
					bcLeft.Tag = NWLElementPosition.Combine(((INWLItem)ibtb).Id, (long)NWLPositionType.LocalBranch);
					bcLeft.Location = new Point(the_location.X - rectLefts.Width - _iConnectorWidth / 2, the_location.Y + _iHeight2 - 2 + _iMainBoxOutputConnectionOffset);
					bcLeft.Width = _iConnectorWidth;
					// Both braces span from the top of the first branch to the top of the last
					// branch. _currentLocation.Y is past the last branch, so the last branch's
					// height is subtracted.
					bcLeft.Height = _currentLocation.Y - _rect.Height - the_location.Y;
					bcLeft.Attributes = Attrs.Connector;
					bcLeft.Online = onlinePredOuter;
					AddCell(bcLeft, _containerCell, fm1);
					bcRight.Tag = NWLElementPosition.Combine(((INWLItem)ibtb).Id, (long)(NWLPositionType.LocalBranch | NWLPositionType.Right));
					bcRight.Location = new Point(the_location.X - _iConnectorWidth / 2, the_location.Y + _iHeight2 - 2 + _iMainBoxOutputConnectionOffset);
					bcRight.Width = _iConnectorWidth;
					bcRight.Height = _currentLocation.Y - _rect.Height - the_location.Y;
					bcRight.Attributes = Attrs.Connector;
					bcRight.Online = ovValue;
					AddCell(bcRight, _containerCell, fm1);

					// This is always true here, since _bInsideOrBrace was reset just above.
					if (!_bInsideOrBrace)
					{
						bcRight.Accepts = Accepts.Box | Accepts.Branch;
					}

					if (bParallelBranchSource)
					{
						bcRight.AcceptsAssignment = true;
						if (_containerCell is NWLNetworkCell && (_containerCell as NWLNetworkCell).NavigationLastCell == null)
						{
							(_containerCell as NWLNetworkCell).NavigationLastCell = bcRight;
						}
					}

					_sni.CellConnectedToOutBranch = bcRight;

					formationOR.InvalidateBounds();
					formationOR.Online = ovValue;
					_onlinePredecessor = ovValue;
					_currentLocation = the_location;
					_rect = rectLefts;
					formationOR.Input = formationOR.Elements[0].Input;
					// The OR output sits at the full width, at the height of the first branch's
					// output.
					formationOR.Output = new Point(rectLefts.Width, formationOR.Elements[0].Output.Y);

					_formationLast = formationOR;

					if (cellsetLeftAligns != null)
					{
						cellsetLeftAligns.EndIndex = _containerCell.Cells.Count;
						cellsetLeftAligns.Margins = rectLefts;
						_sni.Alignments.Left.Add(cellsetLeftAligns);
						_bLeftAlignSetPacked = true;
					}

					#endregion
				}

				_bBoolean = true;
			}
			else
			{
				#region General box type

				bool bEnVar = Common.GetEnByPropertyOrParam(ibtb);
				bool bEnoVar = Common.GetEnoByPropertyOrParam(ibtb);
				bool bFBSafe = _adapter.PaintBoxSafe(ibtb);

				#region Create helper object for editing box pin groups and name cells
				// Note: to be able to keep track of which object a particular box pin group belongs to when the box is being edited in situ and some box pin group gets modified,
				// we need to have some object that is shared between box pin group, but which is not attached to a particular network cell; the PinGroupInfo class serves for that purpose.

				BoxPinGroups pings;
				PrimaryPinGroup p0; // main pin group

				if (_pinGroupsOfObject != null)
				{
					// The dictionary lookup throws if this box id has no entry, so the dictionary
					// must hold every box that gets painted.
					pings = _pinGroupsOfObject[ibtb.Id]; // get existing helper object from dictionary
					p0 = pings.PrimaryPinGroup;
				}
				else
				{
					p0 = Common.CreateMainPinGroup(ibtb);
					pings = new BoxPinGroups(p0);
				}
				#endregion

				bool instanceWithExpression = ibtb.Instance != null && ibtb.Instance.OperandExpr != null;

				#region Create context objects for TextCells with editable text
				BoxTypeTextCellContext context = null;
				BoxInstanceTextCellContext instanceContext = null;
				if (_contexts != null)
				{
					context = _contexts.Create(ContextType.BoxType) as BoxTypeTextCellContext;
					context.FunctionBlockOnly = false;

					instanceContext = _contexts.Create(ContextType.BoxInstance) as BoxInstanceTextCellContext;
					if (instanceWithExpression)
					{
						IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(ibtb.BoxType, false, false, false, false);
						IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
						ICompiledType type = parser.ParseTypeDeclaration();
						instanceContext.FilteredBoxType = type;
					}
				}
				#endregion

				NWLMonitoringTextCell monitoringInputTextCell = null; // remember monitoring cell to share with EN monitor
				Point location = _currentLocation;
				NWLBoxCell boxCell = new NWLBoxCell(ibtb.Id);
				boxCell.Tag = NWLElementPosition.Combine(ibtb.Id, (long)NWLPositionType.MainBox);
				if (bFBSafe)
					boxCell.Attributes = Attrs.SafeBox;
				else
					boxCell.Attributes = Attrs.Box;

				//The box symbol was implemented for SFC Editor.
				//To prevent that SFC symbols are loaded as IO state diagram in safety editors the " Options.Singleton.ShowBoxIcon" property was added.
				if ((Options.Singleton.ShowBoxIcon) && (ibtb is IBoxTreeBox3))
					boxCell.Image = (ibtb as IBoxTreeBox3).Image;

				if (_bInOnlineView && !_bOutCommented)
				{
					boxCell.Online = new NWLConstantOnlineValue(1);
				}

				if (_ehHelper.DoubleClickHandler != null)
				{
					boxCell.DoubleClick += _ehHelper.DoubleClickHandler;
				}

				Atom at1 = new Atom();
				AddCell(boxCell, _containerCell, at1, ibtb);

				Cluster ca1 = new Cluster();
				ca1.Main = at1;

				Formation fm1 = new Formation();
				ca1.Strings = fm1;

				boxCell.Extensible = _adapter.IsExtensibleBox(ibtb) || _adapter.ContainsExtensibleInputs(ibtb);

				// The code assumes every box implements IModification2; otherwise the access below
				// throws.
				IModification2 mod = ibtb as IModification2;
				// Only one of Added, Changed or Accepted is set by precedence, but Changed is then
				// overwritten directly from mod.
				if (mod.Added)
				{
					boxCell.Added = true;
				}
				else if (mod.Changed)
				{
					boxCell.Changed = true;
				}
				else if (mod.Accepted)
				{
					boxCell.Accepted = true;
				}
				boxCell.Changed = mod.Changed;
				boxCell.Inserted = mod.Inserted;

				boxCell.AllowParallelBranch = true;

				// A parallel branch is allowed only when every input after the first is an
				// operand.
				for (int i = 1; i < ibts.Length; i++)
				{
					if (!ibts[i].IsOperand())
					{
						boxCell.AllowParallelBranch = false;
					}
				}

				if (!bIsOperator)
				{
					boxCell.CanUpdate = true;
				}

				NWLTextCell text1 = new NWLTextCell();
				if (context != null) text1.SetContext(context);
				text1.Text = ibtb.BoxType;
				text1.Bounds = new Rectangle(2, 2, _iNetworkLabelWidth, _iHeight - 2);
				text1.Editable = !_bInOnlineView && !_bReadOnly;
				text1.TextChanged += _ehHelper.TextChangedHandler;
				text1.Tag = NWLElementPosition.Combine(((INWLItem)ibtb).Id, (long)NWLPositionType.NamePinGroup);
				text1.Attributes = Attrs.BoxType;
				AddCell(text1, boxCell);

				GfxCell instanceCell = null;
				bool bInstanceTextCell = false;
				if (instanceWithExpression)
				{
					instanceCell = CreateOperandCell(ibtb.Instance, StringAlignment.Center, false, null, null, false, instanceContext, at1, false, out NWLMonitoringTextCell monitorCell);
				}
				else
				{
					// When an instance text cell is already on the left side, the type cell must
					// not be linked below it.
					if (_inLeftSideCell is NWLTextCell && (_inLeftSideCell as NWLTextCell).IsInstanceTextCell) // remember and skip instance cell, box cell is created below it
					{
						bInstanceTextCell = true;
					}
				}

				// concatenate box cell, either to the (optional) instance text cell or to the box type cell
				if (!bInstanceTextCell)
				{
					SetMutualVerticalNeighborLinks(text1, _inLeftSideCell);
				}

				SetMutualVerticalNeighborLinks(boxCell, text1);

				#region Paint groups
				foreach (IPinGroup g in pings.AllPinGroups)
				{
					CreateGroupCells(g, ibtb, at1);
				}
				#endregion

				#region compute extent of box
				int iInputRegionRows = p0.TotalHeight;
				int height = _metrics.StandardHeight;

				int width = _iNetworkLabelWidth;
				// Inner height is one row per input pin plus top and bottom rows. For example, 3
				// rows with an operand height of 20 and _iHeight of 15 give 2*20+30=70.
				int innerheight = (iInputRegionRows - 1) * _iVariableOperandHeight + 2 * _iHeight;

				#region Adapt the height and width to the desired image size.
				if (instanceCell != null)
				{
					width = Math.Max(width, instanceCell.Width + _iHeight);
				}

				if (boxCell.Image != null)
				{
					// With an image, height becomes 16/9 of the standard height, and the box width
					// must fit the image between the widest name column doubled.
					height = (_metrics.StandardHeight - _metrics.StandardHeight / 9) * 2;
					width = Math.Max(width, Math.Max(p0.InputNameCellsWidth, p0.OutputNameCellsWidth) * 2 + height); // set to the maximum of the namecell width (both input and output side) and the image size.
					innerheight = Math.Max(innerheight, height + _metrics.StandardHeight); // at least one row is needed for the box type.
					int imageXPosition = width / 2 - height / 2;
					boxCell.ImageLocation = new Rectangle(imageXPosition, _iHeight, height, height);
				}
				#endregion

				int wOut = p0.OutputItemsCellsWidth; // maximum width of left aligned output pin group names (left to the longest output pin node)
				int wInGroupSumm = 0;  // width of input groups
				int hInGroupSumm = 0;  // height of input groups

				foreach (IPinGroup g in pings.NamedPinGroups)
				{
					int iWidth = 0;
					int iHeight = 0;
					NamedPinGroup g0 = g as NamedPinGroup;
					System.Diagnostics.Debug.Assert(g0 != null);

					if (g.State == GroupState.Expanded)
					{
						iWidth = g0.InputNameCellsWidth + g0.OutputNameCellsWidth + _iHeight2;
						iWidth = Math.Max(iWidth, g0.PinGroupCell.GroupNameTextCell.Width + _iHeight2);

						iHeight = (g.TotalHeight - 1) * _iVariableOperandHeight + 2 * _iHeight;
						wOut = Math.Max(wOut, g0.OutputItemsCellsWidth);
					}
					else if (g.State == GroupState.Collapsed)
					{
						iWidth = g0.PinGroupCell.GroupNameTextCell.Width + _iHeight2;
						// A collapsed group takes one name row; a hidden group adds nothing.
						iHeight = _iHeight; // group name row + margin to borders (margins only added once and given to main box height below)
					}
					else
					{
						// hidden, no height added
					}

					wInGroupSumm = Math.Max(wInGroupSumm, iWidth);
					hInGroupSumm += iHeight;
				}

				width = Math.Max(width, p0.InputNameCellsWidth + p0.OutputNameCellsWidth + height); // set to the maximum of the namecell width (both input and output side) and the image size.
				width = Math.Max(width, _metrics.GetSize(text1).Width + height);
				width = Math.Max(width, wInGroupSumm); // input group is wider than rest

				innerheight += hInGroupSumm; // height for input groups
				// At least two rows are always reserved for the result type selector.
				innerheight = Math.Max(2 * _iHeight, innerheight); // result type selector needs two rows, may not be enough because of input groups

				int w = wOut;
				w += _iConnectorWidth; // the part of the network with the connection to ENO.
				int mon_width = 0;

				// calling of the monitoring visitor.
				string snippet = null;
				// Boxes with EN are not monitored here. Only operators and standalone boxes get an
				// input monitoring cell.
				if (_bInOnlineView && !_bOutCommented && !bEnVar /* do not monitor box with enabled EN at all */
					&& (bIsOperator /* all elements with side effects (e.g. SR box) */ || ibtb.CallType == Operator.StandaloneBox /* functions and function blocks */))
				{
					snippet = GetBoxSnippet(ibtb);
					monitoringInputTextCell = GetMonitoringTextCell(snippet, StringAlignment.Near, false, false, false, ((INWLItem)ibtb).Id);

					if (monitoringInputTextCell != null && monitoringInputTextCell.Online != null)
					{
						// The cell is registered even when it is not shown, so values keep
						// updating.
						if ((!Ad.IsSafetyEditor || _bFlowControlEnabled) && monitoringInputTextCell.Online.Type != NWLOnlineValueType.TypeUnknown)
						{
							AddCell(monitoringInputTextCell, _containerCell, at1);
							mon_width = monitoringInputTextCell.Width;
							monitoringInputTextCell.Location = new Point(_currentLocation.X - monitoringInputTextCell.Width, _currentLocation.Y);
						}
						monitoringInputTextCell.Register(_monitor);
					}
				}

				w += mon_width;

				// The box is placed to the left of the output area: the output names, the ENO
				// connector and the optional monitoring width.
				_currentLocation.X = _currentLocation.X - w;

				NWLSTSnippetCell stcell = null;
				if (ibtb is IBoxTreeBox8 && (ibtb as IBoxTreeBox8).ProvidesSTSnippet)
				{
					stcell = new NWLSTSnippetCell(_guidObject, ibtb, ((IEmbeddedObject)_implObj).OwnerObject?.UniqueIdGenerator);
					stcell.Location = new Point(2, 35);
					stcell.Text = (ibtb as IBoxTreeBox8).STSnippet != null && string.IsNullOrEmpty(_adapter.GetSnippetText(ibtb)) ? Strings.NWLStSnippetCellDefaultText : _adapter.GetSnippetText(ibtb);
					stcell.Attributes = Attrs.STSnippet;
					stcell.Tag = ((ibtb as IBoxTreeBox8).STSnippet as INWLItem).Id;
					stcell.Editable = true;
					stcell.TextChanged += _ehHelper.TextChangedHandler;
					Size size = stcell.GetPreferredSize(((System.Windows.Forms.Control)boxCell.Control).CreateGraphics());
					stcell.Size = size;
					innerheight += size.Height + 20;
					if (size.Width > width)
						width += (size.Width + 3) - width;
					else
						stcell.Size = new Size(width - 3, size.Height);
					AddCell(stcell, boxCell);
				}

				boxCell.Location = new Point(_currentLocation.X - width, _currentLocation.Y - _iHeight);
				boxCell.Size = new Size(width, innerheight);

				if (instanceCell != null)
				{
					instanceCell.Location = new Point((boxCell.Bounds.Left + boxCell.Bounds.Right - instanceCell.Width) / 2,
						boxCell.Bounds.Top - _iVariableOperandHeight);
				}

				text1.Width = boxCell.Width - 3;

				int lastHeight = 0;
				int groupOutputConnectionOffset = 0;

				// The main pin group is painted first at offset 0, then named groups are stacked
				// below it using the accumulated lastHeight.
				PaintPinGroup(p0, ibtb, bEnVar, bEnoVar, bIsOperator, boxCell, monitoringInputTextCell, ca1, at1, fm1, instanceCell, bTopLevel, bAllowOperandSplitting, text1, onlinePredOuter, bFBSafe, bSafeFeedbackLocal, w, lastHeight, location);
				lastHeight += p0.BoundingBoxOverall.Height + _iHeight2; // extra margin to bottom border
				groupOutputConnectionOffset = _iMainBoxOutputConnectionOffset;

				Rectangle r1 = p0.BoundingBoxOverall;
				boxCell.Height = r1.Height + _iHeight + _iHeight2;

				if (stcell != null)
				{
					boxCell.Height += stcell.Height;
				}

				#region for each input of the box
				foreach (IPinGroup g in pings.NamedPinGroups)
				{
					PaintPinGroup(g, ibtb, bEnVar, bEnoVar, bIsOperator, boxCell, monitoringInputTextCell, ca1, at1, fm1, instanceCell, bTopLevel, bAllowOperandSplitting, text1, onlinePredOuter, bFBSafe, bSafeFeedbackLocal, w, lastHeight, location);

					r1 = g.BoundingBoxOverall;

					boxCell.Height += r1.Height;
					lastHeight += r1.Height;

					// The box output connection uses the largest offset reported by any group.
					groupOutputConnectionOffset = Math.Max(groupOutputConnectionOffset, _iMainBoxOutputConnectionOffset);
				}

				_iMainBoxOutputConnectionOffset = groupOutputConnectionOffset;

				#endregion

				#region for ENO
				if (bEnoVar)
				{
					// The EN monitor attaches to the first input pin's name cell, so the main
					// group must have at least one input whenever ENO is present.
					enVarRef = SetENMonitor(ibtb, p0.InputPins[0].NameCell);
					if (enVarRef != null)
					{
						_monitor.AddMonitorEnVariable(enVarRef, p0.InputPins[0].NameCell);
					}
				}

				#endregion

				SetVerticalNeighborLinksForBoxConnectors(pings);

				OutputPin pout = pings.MainOutput;
				if (pout != null)
				{
					_inRightSideCell = pout.ConnectorCell;
				}

				_formationLast = ca1;

				// Only a top-level call box with no inputs under flow control gets a hidden
				// monitoring cell. It is added only when an EN reference exists.
				if (_ibt == ibtb && ibtb.InputItemList.Count() == 0 && _bFlowControlEnabled && ibtb.CallType == Operator.Call)
				{
					IVarRef varRef = GetVarRef(_onlineState, ibtb.BoxType, ((INWLItem)ibtb).Id);
					if (varRef != null)
					{
						IOnlineVarRef rawVarRef = GetOnlineVarRef(varRef);
						if (enVarRef != null)
						{
							NWLVarRefOnlineValue ov = new NWLVarRefOnlineValue(varRef, rawVarRef);
							NWLMonitoringTextCell invisibleCell = new NWLMonitoringTextCell(ov);
							invisibleCell.Bounds = Rectangle.Empty;
							invisibleCell.LocalVisible = false;
							invisibleCell.Register(_monitor);
							AddCell(invisibleCell, _containerCell);
						}
					}
				}

				_currentLocation = location;
				#endregion
				#endregion
			}

			#region Reset global variables overwritten in this function
			// Restore the flags that visiting the child boxes overwrote, so sibling elements see
			// the caller's state.
			_bFirstAnd = bFirstAndOuter;
			_bInsideOrBrace = bInsideOrBrace;
			_bInLadder = bInLadder;
			#endregion
		}

		#endregion
	}
}
