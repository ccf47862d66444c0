using System.ComponentModel;
using System.Globalization;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.View;

namespace Lanrovel.Motion.Implementations.View.Views
{
  public partial class TableView : ViewBase, IContextMenuSupported
  {
      /// <summary>
      /// Mirrors one segment's adapter change into its table row; only the cells tied to the
      /// changed property are touched, and names not listed are ignored.
      /// </summary>
      private void OnDiscreteAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        // Assumes every event on this handler carries AdapterPropertyChangedEventArgs with an
        // IDiscreteAdapter; any other args or adapter type throws NullReferenceException here or
        // on the next line.
        var discreteAdapter = (e as AdapterPropertyChangedEventArgs).Adapter as IDiscreteAdapter;
        var row = _tableManager.GetData(discreteAdapter.ComponentId);
        // A component with no row in the table manager is skipped rather than treated as an error.
        if (row == null)
        {
          return;
        }
        switch (e.PropertyName)
        {
          // Position and EndPosition share one branch, so a change to either rewrites both
          // endpoints of the row.
          case "Position":
          case "EndPosition":
            {
              var segmentId = _graphAdapter.GetSegmentIdByComponentId(discreteAdapter.ComponentId);
              row["X0"].Val = discreteAdapter.Position.X
                .ToString(CultureInfo.CurrentCulture);
              // The start X is fixed on the first segment and the end X on the last segment, so
              // the profile's outer ends cannot be moved; locking segments freezes every X while Y
              // stays editable.
              row["X0"].ReadOnly = _graphAdapter.IsFirstSegment(segmentId)
                || _graphAdapter.IsSegmentLocked;
              row["X0"].IsApplicable = true;
          
              row["Y0"].Val = discreteAdapter.Position.Y
                .ToString(CultureInfo.CurrentCulture);
              row["Y0"].ReadOnly = false;
              row["Y0"].IsApplicable = true;
          
              row["X1"].Val = discreteAdapter.EndPosition.X
                .ToString(CultureInfo.CurrentCulture);
              row["X1"].ReadOnly = _graphAdapter.IsLastSegment(segmentId)
                || _graphAdapter.IsSegmentLocked;
              row["X1"].IsApplicable = true;
          
              row["Y1"].Val = discreteAdapter.EndPosition.Y
                .ToString(CultureInfo.CurrentCulture);
              row["Y1"].ReadOnly = false;
              row["Y1"].IsApplicable = true;
              break;
            }
          // Each end-condition case follows one pattern: if the adapter implements the matching
          // interface, the cell shows its value and read-only flag; otherwise the cell is cleared
          // and marked not applicable.
          case "VelocityStartCondition":
            var velocityStartAdapter = discreteAdapter as IVelocityStartConditionAdapter;
            if (velocityStartAdapter != null)
            {
              row["V0"].Val = velocityStartAdapter.VelocityStartCondition.ToString(CultureInfo.CurrentCulture);
              row["V0"].ReadOnly = velocityStartAdapter.IsVelocityStartConditionReadOnly;
              row["V0"].IsApplicable = true;
            }
            else
            {
              // An inapplicable cell is left writable but emptied, so applicability rather than
              // ReadOnly decides whether it can be edited.
              row["V0"].Val = string.Empty;
              row["V0"].ReadOnly = false;
              row["V0"].IsApplicable = false;
            }
            break;
          case "VelocityEndCondition":
            var velocityEndAdapter = discreteAdapter as IVelocityEndConditionAdapter;
            if (velocityEndAdapter != null)
            {
              row["V1"].Val = velocityEndAdapter.VelocityEndCondition.ToString(CultureInfo.CurrentCulture);
              row["V1"].ReadOnly = velocityEndAdapter.IsVelocityEndConditionReadOnly;
              row["V1"].IsApplicable = true;
            }
            else
            {
              row["V1"].Val = string.Empty;
              row["V1"].ReadOnly = false;
              row["V1"].IsApplicable = false;
            }
            break;
          case "AccelerationStartCondition":
            var accelerationStartAdapter = discreteAdapter as IAccelerationStartConditionAdapter;
            if (accelerationStartAdapter != null)
            {
              row["A0"].Val = accelerationStartAdapter.AccelerationStartCondition.ToString(CultureInfo.CurrentCulture);
              row["A0"].ReadOnly = accelerationStartAdapter.IsAccelerationStartConditionReadOnly;
              row["A0"].IsApplicable = true;
            }
            else
            {
              row["A0"].Val = string.Empty;
              row["A0"].ReadOnly = false;
              row["A0"].IsApplicable = false;
            }
            break;
          case "AccelerationEndCondition":
            var accelerationEndAdapter = discreteAdapter as IAccelerationEndConditionAdapter;
            if (accelerationEndAdapter != null)
            {
              row["A1"].Val = accelerationEndAdapter.AccelerationEndCondition.ToString(CultureInfo.CurrentCulture);
              row["A1"].ReadOnly = accelerationEndAdapter.IsAccelerationEndConditionReadOnly;
              row["A1"].IsApplicable = true;
            }
            else
            {
              row["A1"].Val = string.Empty;
              row["A1"].ReadOnly = false;
              row["A1"].IsApplicable = false;
            }
            break;
          case "JerkStartCondition":
            var jerkStartAdapter = discreteAdapter as IJerkStartConditionAdapter;
            if (jerkStartAdapter != null)
            {
              row["J0"].Val = jerkStartAdapter.JerkStartCondition.ToString(CultureInfo.CurrentCulture);
              row["J0"].ReadOnly = jerkStartAdapter.IsJerkStartConditionReadOnly;
              row["J0"].IsApplicable = true;
            }
            else
            {
              row["J0"].Val = string.Empty;
              row["J0"].ReadOnly = false;
              row["J0"].IsApplicable = false;
            }
            break;
          case "JerkEndCondition":
            var jerkEndAdapter = discreteAdapter as IJerkEndConditionAdapter;
            if (jerkEndAdapter != null)
            {
              row["J1"].Val = jerkEndAdapter.JerkEndCondition.ToString(CultureInfo.CurrentCulture);
              row["J1"].ReadOnly = jerkEndAdapter.IsJerkEndConditionReadOnly;
              row["J1"].IsApplicable = true;
            }
            else
            {
              row["J1"].Val = string.Empty;
              row["J1"].ReadOnly = false;
              row["J1"].IsApplicable = false;
            }
            break;
          // A change to the curve shape may alter several cells at once, so the whole row is
          // rebuilt instead of patching single cells.
          case "ControlPoints":
          case "Lambda":
            UpdateRow(discreteAdapter);
            break;
          case "IsSelected":
            // Tagging the state with the Table origin lets selection that came from elsewhere be
            // told apart from selection made in the table itself.
            row.IsSelected = SelectionConverter.ToSelectionState(
              discreteAdapter.IsSelected, SelectionOrigin.Table);
            break;
        }
      }
  }
}
