using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Lanrovel.Motion.Implementations.View.Views;

public partial class TableView : ViewBase, Lanrovel.Motion.Contracts.View.IContextMenuSupported
{
    /// <summary>
    /// Refreshes one table row from a segment adapter: min/max of position, velocity, acceleration
    /// and jerk always become read-only cells, while the start and end jerk cells depend on which
    /// condition interfaces the adapter implements.
    /// </summary>
    private void UpdateRow(Lanrovel.Motion.Contracts.Presenter.Adapters.IDiscreteObjectAdapter discreteObjectAdapter)
    {
        Lanrovel.Motion.Gui.TableControl.Implementation.Data.Row row = _tableManager.GetData((object)((Lanrovel.Motion.Contracts.Presenter.Adapters.IComponentAdapter)discreteObjectAdapter).ComponentId);
        // A segment with no row in the table is skipped silently, so updating an adapter that was
        // never added is not an error.
        if ((object)row == null)
        {
            return;
        }
        string numberDisplayFormatString = _numberFactory.NumberDisplayFormatString;
        System.Collections.ObjectModel.ReadOnlyCollection<Lanrovel.Motion.Contracts.Math.INumber> minimumYValues = discreteObjectAdapter.MinimumYValues;
        System.Collections.ObjectModel.ReadOnlyCollection<Lanrovel.Motion.Contracts.Math.INumber> maximumYValues = discreteObjectAdapter.MaximumYValues;
        // Indices 1 to 3 hold velocity, acceleration and jerk; the guard checks that each maximum
        // is not below its minimum before anything is written. Position (index 0) is not checked.
        Lanrovel.Motion.Common.ValueGuard.IsNotLess(Lanrovel.Motion.Common.ValueGuard.ToDouble(discreteObjectAdapter.MaximumYValues[1]), Lanrovel.Motion.Common.ValueGuard.ToDouble(discreteObjectAdapter.MinimumYValues[1]));
        Lanrovel.Motion.Common.ValueGuard.IsNotLess(Lanrovel.Motion.Common.ValueGuard.ToDouble(discreteObjectAdapter.MaximumYValues[2]), Lanrovel.Motion.Common.ValueGuard.ToDouble(discreteObjectAdapter.MinimumYValues[2]));
        Lanrovel.Motion.Common.ValueGuard.IsNotLess(Lanrovel.Motion.Common.ValueGuard.ToDouble(discreteObjectAdapter.MaximumYValues[3]), Lanrovel.Motion.Common.ValueGuard.ToDouble(discreteObjectAdapter.MinimumYValues[3]));
        row["YMin"].Val = minimumYValues[0].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
        row["YMin"].ReadOnly = true;
        row["YMin"].IsApplicable = true;
        row["YMax"].Val = maximumYValues[0].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
        row["YMax"].ReadOnly = true;
        row["YMax"].IsApplicable = true;
        row["VMin"].Val = minimumYValues[1].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
        row["VMin"].ReadOnly = true;
        row["VMin"].IsApplicable = true;
        row["VMax"].Val = maximumYValues[1].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
        row["VMax"].ReadOnly = true;
        row["VMax"].IsApplicable = true;
        row["AMin"].Val = minimumYValues[2].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
        row["AMin"].ReadOnly = true;
        row["AMin"].IsApplicable = true;
        row["AMax"].Val = maximumYValues[2].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
        row["AMax"].ReadOnly = true;
        row["AMax"].IsApplicable = true;
        row["JMin"].Val = minimumYValues[3].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
        row["JMin"].ReadOnly = true;
        row["JMin"].IsApplicable = true;
        row["JMax"].Val = maximumYValues[3].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
        row["JMax"].ReadOnly = true;
        row["JMax"].IsApplicable = true;
        // Start jerk is shown only for adapters that implement this interface; its read-only state
        // comes from the adapter instead of being forced, unlike the limit cells.
        Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkStartConditionAdapter obj = discreteObjectAdapter as Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkStartConditionAdapter;
        if ((object)obj != null)
        {
            row["J0"].Val = obj.JerkStartCondition.ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
            row["J0"].ReadOnly = obj.IsJerkStartConditionReadOnly;
            row["J0"].IsApplicable = true;
        }
        else
        {
            // For segments without a start jerk, the cell is blanked and marked not applicable, so
            // a value left over from an earlier adapter on this row is not shown.
            row["J0"].Val = string.Empty;
            row["J0"].ReadOnly = false;
            row["J0"].IsApplicable = false;
        }
        Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkEndConditionAdapter obj2 = discreteObjectAdapter as Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkEndConditionAdapter;
        if ((object)obj2 != null)
        {
            row["J1"].Val = obj2.JerkEndCondition.ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
            row["J1"].ReadOnly = obj2.IsJerkEndConditionReadOnly;
            row["J1"].IsApplicable = true;
        }
        else
        {
            // Same rule for the end jerk cell: empty and not applicable when the segment has no
            // end condition.
            row["J1"].Val = string.Empty;
            row["J1"].ReadOnly = false;
            row["J1"].IsApplicable = false;
        }
    }
}
