#region Using directives

using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Gui.Common.LanrovelExtension.PseudoInheritance;
using Lanrovel.Motion.Gui.Common.SafeMethodInvoke;
using Lanrovel.Motion.Gui.GraphControl.Implementation;
using Lanrovel.Motion.Gui.TableControl.Implementation;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;
using Lanrovel.Motion.Implementations.View.Controls;
using Lanrovel.Motion.Implementations.View.Manager;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace Lanrovel.Motion.Implementations.View.Views
{
    /// <summary>
    /// This class is used for notify presenter for the modifications made by user in "Table View".
    /// </summary>
    public partial class TableView : ViewBase, IContextMenuSupported
    {
        /// <summary>
        /// Restores one table cell from the segment's adapter after a rejected edit: its value,
        /// read-only flag and whether the column applies to this segment. Only the named column is
        /// touched; an unknown column name leaves the row unchanged.
        /// </summary>
        private void RevertToPreviosValue(string columnName, IDiscreteObjectAdapter discreteObjectAdapter)
        {
            // The segment id is looked up before the null check, so both lookups run even when the
            // row is missing.
            Row rowData = _tableManager.GetData(discreteObjectAdapter.ComponentId);
            int selectedSegmentId =
                _graphAdapter.GetSegmentIdByComponentId(discreteObjectAdapter.ComponentId);

            // No row for this component means nothing is shown to revert, so the method returns
            // quietly.
            if (rowData == null)
            {
                return;
            }
            switch (columnName)
            {
                case "CurveType":
                    // Maps the adapter's model key back to its display name; if no supported curve
                    // type matches, the cell becomes null, and more than one match throws from
                    // SingleOrDefault.
                    rowData["CurveType"].Val =
                        _supportedCurveTypes.Where(g => g.ModeId == discreteObjectAdapter.ModelTypeKey).Select(g => g.ModeName)
                            .SingleOrDefault();
                    break;
                case "X0":
                    // Formatted with the current culture so the reverted text matches what the
                    // user sees and types in the table.
                    rowData["X0"].Val = discreteObjectAdapter.Position.X.ToString(CultureInfo.CurrentCulture);
                    // The start X is locked on the first segment, and on every segment while the
                    // graph is locked; X1 below follows the same rule for the last segment.
                    rowData["X0"].ReadOnly = _graphAdapter.IsFirstSegment(selectedSegmentId) || _graphAdapter.IsSegmentLocked;
                    rowData["X0"].IsApplicable = true;
                    break;
                case "Y0":
                    rowData["Y0"].Val = discreteObjectAdapter.Position.Y.ToString(CultureInfo.CurrentCulture);
                    // Positions on the Y axis are always editable, whatever segment or lock state
                    // applies.
                    rowData["Y0"].ReadOnly = false;
                    rowData["Y0"].IsApplicable = true;
                    break;
                case "X1":
                    rowData["X1"].Val = discreteObjectAdapter.EndPosition.X.ToString(CultureInfo.CurrentCulture);
                    rowData["X1"].ReadOnly = _graphAdapter.IsLastSegment(selectedSegmentId) || _graphAdapter.IsSegmentLocked;
                    rowData["X1"].IsApplicable = true;
                    break;
                case "Y1":
                    rowData["Y1"].Val = discreteObjectAdapter.EndPosition.Y.ToString(CultureInfo.CurrentCulture);
                    rowData["Y1"].ReadOnly = false;
                    rowData["Y1"].IsApplicable = true;
                    break;
                case "V0":
                    // Velocity, acceleration and jerk cells exist only for segments whose adapter
                    // implements the matching information interface; each kinematic column below
                    // follows this same pattern.
                    if (discreteObjectAdapter is IGraphDrawSegmentInformation info)
                    {
                        // The "S" format specifier is passed to the condition's own ToString, so
                        // the text depends on how that type handles "S".
                        rowData["V0"].Val = info.VelocityStartCondition.ToString("S", CultureInfo.CurrentCulture);
                        rowData["V0"].ReadOnly = info.IsVelocityStartConditionReadOnly;
                        rowData["V0"].IsApplicable = true;
                    }
                    else
                    {
                        // A segment without this condition gets an empty, non-applicable cell;
                        // ReadOnly is cleared so the flag does not linger from an earlier state,
                        // and applicability decides whether the cell can be used.
                        rowData["V0"].Val = String.Empty;
                        rowData["V0"].ReadOnly = false;
                        rowData["V0"].IsApplicable = false;
                    }
                    break;
                case "A0":
                    if (discreteObjectAdapter is IGraphDrawAccelerationInformation accelerationInformation)
                    {
                        rowData["A0"].Val = accelerationInformation.AccelerationStartCondition.ToString("S", CultureInfo.CurrentCulture);
                        rowData["A0"].ReadOnly = accelerationInformation.IsAccelerationStartConditionReadOnly;
                        rowData["A0"].IsApplicable = true;
                    }
                    else
                    {
                        rowData["A0"].Val = String.Empty;
                        rowData["A0"].ReadOnly = false;
                        rowData["A0"].IsApplicable = false;
                    }
                    break;
                case "J0":
                    if (discreteObjectAdapter is IGraphDrawJerkInformation jerSegmentInformation)
                    {
                        rowData["J0"].Val = jerSegmentInformation.JerkStartCondition.ToString("S", CultureInfo.CurrentCulture);
                        rowData["J0"].ReadOnly = jerSegmentInformation.IsJerkStartConditionReadOnly;
                        rowData["J0"].IsApplicable = true;
                    }
                    else
                    {
                        rowData["J0"].Val = String.Empty;
                        rowData["J0"].ReadOnly = false;
                        rowData["J0"].IsApplicable = false;
                    }
                    break;
                case "V1":
                    if (discreteObjectAdapter is IGraphDrawVelocityEndConditionInformation velocityEndSegmentInformation)
                    {
                        rowData["V1"].Val = velocityEndSegmentInformation.VelocityEndCondition.ToString("S", CultureInfo.CurrentCulture);
                        rowData["V1"].ReadOnly = velocityEndSegmentInformation.IsVelocityEndConditionReadOnly;
                        rowData["V1"].IsApplicable = true;
                    }
                    else
                    {
                        rowData["V1"].Val = String.Empty;
                        rowData["V1"].ReadOnly = false;
                        rowData["V1"].IsApplicable = false;
                    }
                    break;
                case "A1":
                    if (discreteObjectAdapter is IGraphDrawAccelerationEndConditionInformation accelerationEndSegmentInformation)
                    {
                        rowData["A1"].Val = accelerationEndSegmentInformation.AccelerationEndCondition.ToString("S", CultureInfo.CurrentCulture);
                        rowData["A1"].ReadOnly = accelerationEndSegmentInformation.IsAccelerationEndConditionReadOnly;
                        rowData["A1"].IsApplicable = true;
                    }
                    else
                    {
                        rowData["A1"].Val = String.Empty;
                        rowData["A1"].ReadOnly = false;
                        rowData["A1"].IsApplicable = false;
                    }
                    break;
                case "J1":
                    if (discreteObjectAdapter is IGraphDrawJerkEndConditionInformation jerkEndSegmentInformation)
                    {
                        rowData["J1"].Val = jerkEndSegmentInformation.JerkEndCondition.ToString("S", CultureInfo.CurrentCulture);
                        rowData["J1"].ReadOnly = jerkEndSegmentInformation.IsJerkEndConditionReadOnly;
                        rowData["J1"].IsApplicable = true;
                    }
                    else
                    {
                        rowData["J1"].Val = String.Empty;
                        rowData["J1"].ReadOnly = false;
                        rowData["J1"].IsApplicable = false;
                    }
                    break;
            }
        }

    }
}
