// Written from its callers (the box painting of the box tree painter; no part holds it): the layout of one pin group of a
// box: the group's name row (a named group), the input pins with their name cells inside the box, their connectors
// on the box's left border and their input trees painted to the left of them, and the output pins with their name
// cells, connectors on the right border and output cells right of the box.
using System;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    internal partial class BoxTreePainter
    {
        private void PaintPinGroup(IPinGroup g, IBoxTreeBox ibtb, bool bEnVar, bool bEnoVar, bool bIsOperator, NWLBoxCell boxCell,
            NWLMonitoringTextCell monitoringInputTextCell, Cluster ca1, Atom at1, Formation fm1, GfxCell instanceCell, bool bTopLevel,
            bool bAllowOperandSplitting, NWLTextCell text1, INWLOnlineValue onlinePredOuter, bool bFBSafe, bool bSafeFeedbackLocal,
            int w, int lastHeight, Point location)
        {
            // The first row of a group lies below the box type row and the groups painted before it.
            int yGroupTop = _iHeight + lastHeight;
            GfxCell nameParent = boxCell;
            NamedPinGroup named = g as NamedPinGroup;
            if (named != null && named.PinGroupCell != null)
            {
                NWLPinGroupCell groupCell = named.PinGroupCell;
                AbstractNWLTextCell nameCell = groupCell.GroupNameTextCell;
                int iRows = g.State == GroupState.Expanded ? Math.Max(g.TotalHeight, 1) : 0;
                groupCell.Bounds = new Rectangle(0, yGroupTop, boxCell.Width, _iHeight + iRows * _iVariableOperandHeight);
                AddCell(groupCell, boxCell);
                if (nameCell != null)
                {
                    nameCell.Location = new Point(Math.Max(0, (boxCell.Width - nameCell.Width) / 2), 0);
                    AddCell(nameCell, groupCell);
                }
                if (g.State != GroupState.Expanded)
                    return;
                nameParent = groupCell;
                yGroupTop = _iHeight;
            }

            int yBoxTop = boxCell.Top + (nameParent == boxCell ? 0 : nameParent.Top);
            int iRow = 0;
            foreach (InputPin pin in g.InputPins)
            {
                int y = yGroupTop + iRow * _iVariableOperandHeight;
                if (pin.NameCell != null)
                {
                    pin.NameCell.Location = new Point(2, y - pin.NameCell.Height / 2);
                    AddCell(pin.NameCell, nameParent);
                }
                if (pin.ConnectorCell != null)
                {
                    pin.ConnectorCell.Location = new Point(boxCell.Left - pin.ConnectorCell.Width, yBoxTop + y - pin.ConnectorCell.Height / 2);
                    AddCell(pin.ConnectorCell, _containerCell, fm1);
                }
                // The input's tree is painted from the connector to the left, with the box's incoming online value.
                if (pin.InputTree != null)
                {
                    _currentLocation = new Point(boxCell.Left - _iConnectorWidth, yBoxTop + y);
                    _onlinePredecessor = onlinePredOuter;
                    _bTopLevel = false;
                    _bAllowOperandSplitting = bAllowOperandSplitting && pin.InputTree.IsOperand();
                    pin.InputTree.Visit(this);
                    if (_formationLast != null)
                        fm1.AddElement(_formationLast);
                }
                iRow++;
            }

            iRow = 0;
            foreach (OutputPin pin in g.OutputPins)
            {
                int y = yGroupTop + iRow * _iVariableOperandHeight;
                if (pin.NameCell != null)
                {
                    pin.NameCell.Location = new Point(nameParent.Width - pin.NameCell.Width - 2, y - pin.NameCell.Height / 2);
                    AddCell(pin.NameCell, nameParent);
                }
                if (pin.ConnectorCell != null)
                {
                    pin.ConnectorCell.Location = new Point(boxCell.Right, yBoxTop + y - pin.ConnectorCell.Height / 2);
                    AddCell(pin.ConnectorCell, _containerCell, at1);
                }
                // The output's operand follows the connector, in the output area right of the box (w wide).
                if (pin.OutputCell != null)
                {
                    pin.OutputCell.Location = new Point(boxCell.Right + _iConnectorWidth, yBoxTop + y - pin.OutputCell.Height / 2);
                    AddCell(pin.OutputCell, _containerCell, at1);
                }
                if (pin == g.OutputPins[0] && named == null)
                    _iMainBoxOutputConnectionOffset = y;
                iRow++;
            }
        }
    }
}
