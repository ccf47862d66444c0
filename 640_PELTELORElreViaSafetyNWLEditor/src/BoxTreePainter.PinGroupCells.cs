/*
 * Builds the display cells for one pin group of a box. For an expanded group, each pin gets an
 * unselectable name cell sized by _metrics and a connector cell, and both are stored back on the
 * pin. An output pin may also get an operand cell from CreateOperandCell, unless FindByName
 * matches its operand expression. Connector tags, safe attributes and boolean marks come from the
 * operand, or from the box and pin type when there is no operand expression. Named groups also get
 * a group-name cell wrapped in a pin group cell.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
  /// <summary>
  /// The box tree painter visits nodes in the box tree and organizes the layout
  /// </summary>
  partial class BoxTreePainter: IBoxTreeVisitor4
  {
    /// <summary>
    /// Combined with an element id to tag output connectors: this one when the output has an
    /// operand, the box one otherwise.
    /// </summary>
    private const long OperandPositionType = 52776558133248L;
    private const long BoxConnectorPositionType = 35184372088832L;

/// <summary>
/// Results are written onto the pins and the named group rather than returned; atomBox is passed
/// only to CreateOperandCell.
/// </summary>
private void CreateGroupCells(IPinGroup pinGroup, IBoxTreeBox ibtb, Atom atomBox)
{
// A group with no pin list gets no cells at all, not even a group name cell.
if (pinGroup.AllPins == null) return;

				// Pins of a group in any other state are left untouched here.
				if (pinGroup.State == GroupState.Expanded)
				{
					foreach (AbstractPin ap in pinGroup.AllPins)
					{
						bool bIsInput = ap.Input;
						int index = ap.Index;
						
						AbstractNWLTextCell ntc = new NWLUnselectableTextCell();

						ntc.Attributes = Attrs.Operand;
						// The safe attribute replaces the default one when Common.IsSafeType
						// accepts the pin type.
						if (Common.IsSafeType(ap.Type)) ntc.Attributes = Attrs.SafeOperand;

						ntc.Text = ap.Name;
						ntc.Tag = ap.Hint;
						Size size = _metrics.GetSize(ntc);
						// Height is at least _iHeight - 3; for example, a measured height of 12
						// with _iHeight 20 becomes 17.
						size.Height = Math.Max(size.Height, _iHeight - 3);
						ntc.Size = size;
						ntc.Editable = false;

						// Option 5 -> output variables expandable
						ntc.Alignment = (bIsInput) ? StringAlignment.Near : StringAlignment.Far;

						ap.NameCell = ntc;

						// extensible ?
						if (bIsInput && ibtb is IBoxTreeBox6 && _adapter.FlagExtensible(((IBoxTreeBox6)ibtb).InputFlags[index]))
							((NWLUnselectableTextCell)ntc).Extensible = true;
						
						NWLBoxConnectorCell bc =
							new NWLBoxConnectorCell(ibtb.Id, bIsInput, index);

						bc.Width = _iConnectorWidth;
						bc.Height = _iConnectorHeight;

						ap.ConnectorCell = bc;

						OutputPin op = ap as OutputPin;
						if (op != null)
						{
							IOperand oper = op.OutputOperand;

							// By operator precedence, this holds when an operand exists or when
							// both top level and online view are set.
							if ((oper != null) || _bTopLevel && _bInOnlineView)
							{
							  // A missing operand at top level is replaced by a new one with an
							  // empty expression and the box id.
							  if (oper == null && _bTopLevel)
							  {
							    // generate variable instance
							    oper = NWLEditor.GetOperand();
							    oper.OperandExpr = "";
							    oper.Id = ibtb.Id;
							  }

								// When a match is found, the output gets no operand cell and no
								// neighbor link.
								LegacyBranchCellsInfo sg = FindByName(oper.OperandExpr);

								if (sg != null)
								{
									op.OutputCell = null;
								}
								else
								{
									VariableTextCellContext context = null;
									if (_contexts != null)
										context = _contexts.Create(ContextType.Variable)
										          as VariableTextCellContext;

									string namehint = GetBoxComponent(ibtb, ap.Name);

									bool isNegated = false;
									if (oper == null)
									  isNegated = Common.IsNegated(ibtb.Flags) && _bNewSemantics;
									else
									  isNegated = Common.IsNegated(oper.Flags);

		        NWLMonitoringTextCell mtc;
								  op.OutputCell = CreateOperandCell(
												oper,
												StringAlignment.Near,
												isNegated,
												null,
												namehint,
												true,
												context,
												atomBox,
												Common.IsSafeType(op.Type),
		        out mtc);

									// The connector is linked to _inLeftSideCell only when an
									// operand cell was actually created.
									if (op.OutputCell != null)
										SetMutualHorizontalNeighborLinks(bc, _inLeftSideCell);
								}
							}

							// set tag
							if (oper != null)
								bc.Tag = NWLElementPosition.Combine(oper.Id, OperandPositionType);
							else
								bc.Tag = NWLElementPosition.Combine(ibtb.Id, BoxConnectorPositionType);

							// set safe attribute
							if ((oper != null) && _adapter.GetItemSafe(oper))
								bc.Attributes = Attrs.SafeConnector;
							else
								bc.Attributes = Attrs.Connector;
	
							// indicate boolean property at outputs
							if ((oper != null) && !string.IsNullOrEmpty(oper.OperandExpr))
							{
							  if (Common.IsBoolean(oper))
							    bc.IsBoolean = true;
							}
							else
							{
							  // Without an operand expression, the pin type decides; the
							  // comparison ignores case, so "bool" also sets the flag.
							  if (op.Type.Equals("BOOL", StringComparison.OrdinalIgnoreCase))
							    bc.IsBoolean = true;

							  // In online display, a box of type "???" clears the flag that was
							  // set just above.
							  if ((ibtb.BoxType == "???") && (_dm == NWLDisplayMode.Online))
							    bc.IsBoolean = false;
							}
						}
					}
				}

				// This runs whatever the group's state, so a named group that is not expanded
				// still gets its name cell.
				if (pinGroup is NamedPinGroup)
				{
					NWLPinGroupNameTextCell pngntc = new NWLPinGroupNameTextCell(pinGroup.Name, pinGroup.State);

					pngntc.Editable = false;
					pngntc.Attributes = Attrs.PinGroupName;
					pngntc.Alignment = StringAlignment.Center;
					pngntc.Size = pngntc.GetPreferredSize(_metrics.Graphics);
					NWLPinGroupCell png = new NWLPinGroupCell(pinGroup);
					png.GroupNameTextCell = pngntc;
					((NamedPinGroup)pinGroup).PinGroupCell = png;
				}
		}
	}
}
