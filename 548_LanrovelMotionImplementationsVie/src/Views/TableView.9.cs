namespace Lanrovel.Motion.Implementations.View.Views
{
    #region using...

    using System;
    using System.ComponentModel;
    using System.Linq;
    using Contracts.Presenter;
    using Contracts.Presenter.Adapters;
    using Contracts.Presenter.Profile;
    using Contracts.Presenter.Registry;
    using Contracts.View;
    using Contracts.View.Enums;
    using Contracts.View.Strings;
    using Infrastructure;
    using Gui.GraphControl.Base;
    using Gui.GraphControl.GraphImplementation;
    using Gui.GraphControl.Implementation;
    using Gui.GraphControl.Implementation.Data;
    using Gui.GraphControl.Implementation.EventArguments;
    using Gui.GraphControl.Interfaces;
    using Gui.Styles;
    using Gui.TableControl.Implementation;
    using Common;
    using Rails.Units.Math;
    using Gui;
    using Gui.Common;
    using Gui.Common.Caching;
    using Gui.Common.Events;
    using Gui.Users;
    using Gui.Users.EventArguments;
    using Presenter;
    using TableValue = Contracts.Presenter.Adapters.TableValue<System.Tuple<Rails.Units.Math.Millimeter, Rails.Units.Math.Millimeter>>;
    using Profile = Contracts.View.Profile;
    using Contracts.View.Properties;
    using Requests;
    using Motion.Contracts.Math.Util;
    using Gui.Common.EventArguments;
    using TableAdapters;
    using System.Globalization;
    using Row = Gui.TableControl.Implementation.Data.Row;

    #endregion

    /// <summary>
    /// Tabelle für eine <see cref="Implementations.Presenter.Presenters.Views.TableView"/>
    /// </summary>
    public partial class TableView : ViewBase, IContextMenuSupported
    {
        #region methods

        /// <summary>
        /// Fills one table row from the adapter and adds it. Cells are filled in the order curve
        /// type, positions, boundary conditions, then ranges, and the selection is set last.
        /// </summary>
        private void AddRowTableView(Contracts.Presenter.Adapters.IDiscreteValueAdapter discreteAdapter)
        {
            Row data = _tableManager.CreateData(discreteAdapter.ComponentId);
            // CreateData can return null. In that case no row is added and no cell is touched.
            if (data == null)
            {
                return;
            }

            // The same number format and the current UI culture apply to every numeric cell, so
            // decimal separators follow the user's locale.
            var format = _numberFactory.NumberDisplayFormatString;

            // Yields null when no supported curve type has this ModeId. SingleOrDefault throws if
            // two entries share the same ModeId.
            data["CurveType"].Val = _supportedCurveTypes.Where(g => g.ModeId == discreteAdapter.ModelTypeKey).Select(g => g.ModeName).SingleOrDefault();
            data["CurveType"].ReadOnly = false;
            data["CurveType"].IsApplicable = true;

            var lastSegmentTable = _graphAdapter.GetSegmentIdByComponentId(discreteAdapter.ComponentId);

            data["X0"].Val = discreteAdapter.Position.X.ToString(format, System.Globalization.CultureInfo.CurrentCulture);

            // The start position is fixed on the first segment or while segments are locked,
            // because there is no preceding segment boundary to move.
            data["X0"].ReadOnly = _graphAdapter.IsFirstSegment(lastSegmentTable) || _graphAdapter.IsSegmentLocked;
            data["X0"].IsApplicable = true;

            data["Y0"].Val = discreteAdapter.Position.Y.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["Y0"].ReadOnly = false;
            data["Y0"].IsApplicable = true;

            data["X1"].Val = discreteAdapter.EndPosition.X.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            // The end position is fixed on the last segment or while segments are locked,
            // mirroring the X0 rule.
            data["X1"].ReadOnly = _graphAdapter.IsLastSegment(lastSegmentTable) || _graphAdapter.IsSegmentLocked;
            data["X1"].IsApplicable = true;

            data["Y1"].Val = discreteAdapter.EndPosition.Y.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["Y1"].ReadOnly = false;
            data["Y1"].IsApplicable = true;

            // Each boundary-condition cell is applicable only if the adapter is of the matching
            // checkable type. An adapter can be several of these types, so any mix of V0, A0, J0,
            // V1, A1 and J1 may be active.
            var positionTableValueChecked = (discreteAdapter as PositionCheckableTableValueViewAdapter);
            if (positionTableValueChecked != null)
            {
                data["V0"].Val = positionTableValueChecked.VelocityStartCondition.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
                data["V0"].ReadOnly = positionTableValueChecked.IsVelocityStartConditionReadOnly;
                data["V0"].IsApplicable = true;
            }
            else
            {
                // A condition that does not apply is shown empty and marked not applicable.
                // ReadOnly is reset here, so a reused row keeps no stale lock.
                data["V0"].Val = string.Empty;
                data["V0"].ReadOnly = false;
                data["V0"].IsApplicable = false;
            }

            var accelerationTableValueChecked = (discreteAdapter as AccelerationCheckableTableValueViewAdapter);
            if (accelerationTableValueChecked != null)
            {
                data["A0"].Val = accelerationTableValueChecked.AccelerationStartCondition.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
                data["A0"].ReadOnly = accelerationTableValueChecked.IsAccelerationStartConditionReadOnly;
                data["A0"].IsApplicable = true;
            }
            else
            {
                data["A0"].Val = string.Empty;
                data["A0"].ReadOnly = false;
                data["A0"].IsApplicable = false;
            }

            var jerkTableValueChecked = (discreteAdapter as JerkCheckableTableValueViewAdapter);
            if (jerkTableValueChecked != null)
            {
                data["J0"].Val = jerkTableValueChecked.JerkStartCondition.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
                data["J0"].ReadOnly = jerkTableValueChecked.IsJerkStartConditionReadOnly;
                data["J0"].IsApplicable = true;
            }
            else
            {
                data["J0"].Val = string.Empty;
                data["J0"].ReadOnly = false;
                data["J0"].IsApplicable = false;
            }

            var positionVelocityEndTableValueChecked = (discreteAdapter as PositionVelocityEndTableValueViewAdapter);
            if (positionVelocityEndTableValueChecked != null)
            {
                data["V1"].Val = positionVelocityEndTableValueChecked.VelocityEndCondition.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
                data["V1"].ReadOnly = positionVelocityEndTableValueChecked.IsVelocityEndConditionReadOnly;
                data["V1"].IsApplicable = true;
            }
            else
            {
                data["V1"].Val = string.Empty;
                data["V1"].ReadOnly = false;
                data["V1"].IsApplicable = false;
            }

            var accelerationVelocityEndTableValueChecked = (discreteAdapter as AccelerationVelocityEndTableValueViewAdapter);
            if (accelerationVelocityEndTableValueChecked != null)
            {
                data["A1"].Val = accelerationVelocityEndTableValueChecked.AccelerationEndCondition.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
                data["A1"].ReadOnly = accelerationVelocityEndTableValueChecked.IsAccelerationEndConditionReadOnly;
                data["A1"].IsApplicable = true;
            }
            else
            {
                data["A1"].Val = string.Empty;
                data["A1"].ReadOnly = false;
                data["A1"].IsApplicable = false;
            }

            var jerkAccelerationEndTableValueChecked = (discreteAdapter as JerkAccelerationEndTableValueViewAdapter);
            if (jerkAccelerationEndTableValueChecked != null)
            {
                data["J1"].Val = jerkAccelerationEndTableValueChecked.JerkEndCondition.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
                data["J1"].ReadOnly = jerkAccelerationEndTableValueChecked.IsJerkEndConditionReadOnly;
                data["J1"].IsApplicable = true;
            }
            else
            {
                data["J1"].Val = string.Empty;
                data["J1"].ReadOnly = false;
                data["J1"].IsApplicable = false;
            }

            // MinimumYValues and MaximumYValues are indexed 0 to 3 for position, velocity,
            // acceleration and jerk. Both arrays must hold at least four entries, or the indexing
            // throws.
            var supportedValueRange = discreteAdapter.MinimumYValues;
            var supportedValueRange2 = discreteAdapter.MaximumYValues;

            var valueRangeBandwidthVelocity = (discreteAdapter.MaximumYValues[1] - discreteAdapter.MinimumYValues[1]);
            var valueRangeBandwidthAcceleration = (discreteAdapter.MaximumYValues[2] - discreteAdapter.MinimumYValues[2]);
            var valueRangeBandwidthJerk = (discreteAdapter.MaximumYValues[3] - discreteAdapter.MinimumYValues[3]);

            // The range cells are always read-only; they only display limits that come from the
            // adapter.
            data["YMin"].Val = supportedValueRange[0].ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["YMin"].ReadOnly = true;
            data["YMin"].IsApplicable = true;
            data["YMax"].Val = supportedValueRange2[0].ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["YMax"].ReadOnly = true;
            data["YMax"].IsApplicable = true;

            data["VMin"].Val = supportedValueRange[1].ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["VMin"].ReadOnly = true;
            data["VMin"].IsApplicable = true;
            data["VMax"].Val = valueRangeBandwidthVelocity.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["VMax"].ReadOnly = true;
            data["VMax"].IsApplicable = true;

            data["AMin"].Val = supportedValueRange[2].ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["AMin"].ReadOnly = true;
            data["AMin"].IsApplicable = true;
            data["AMax"].Val = valueRangeBandwidthAcceleration.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["AMax"].ReadOnly = true;
            data["AMax"].IsApplicable = true;

            data["JMin"].Val = supportedValueRange[3].ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["JMin"].ReadOnly = true;
            data["JMin"].IsApplicable = true;
            data["JMax"].Val = valueRangeBandwidthJerk.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["JMax"].ReadOnly = true;
            data["JMax"].IsApplicable = true;

            // The row is added before IsSelected is set, so the selection is applied to a row that
            // already belongs to the table.
            _tableManager.AddData(data);
            // HasFlag also matches when CurveSelection is combined with other selection flags.
            data.IsSelected = discreteAdapter.IsSelected.HasFlag(CurveSelectionMode.CurveSelection);
        }

        #endregion methods
    }
}
