using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.DataTransferObjects;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Exceptions;
using Lanrovel.Motion.Contracts.Facades;
using Lanrovel.Motion.Contracts.FileAccess;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Messaging;
using Lanrovel.Motion.Contracts.Motif;
using Lanrovel.Motion.Contracts.Motif.Ddfs;
using Lanrovel.Motion.Contracts.MotionViewer;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Commands;
using Lanrovel.Motion.Contracts.Presenter.Singletons;
using Lanrovel.Motion.Contracts.Presenter.States;
using Lanrovel.Motion.Contracts.UnitConversion;
using Lanrovel.Motion.Contracts.UserEmail;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Contracts.View.Events;
using Lanrovel.Motion.Contracts.View.Helpers;
using Lanrovel.Motion.Contracts.View.Messaging;
using Lanrovel.Motion.Contracts.View.Resources;
using Lanrovel.Motion.Contracts.View.Services;
using Lanrovel.Motion.Contracts.View.Singletons;
using Lanrovel.Motion.Gui.Form;
using Lanrovel.Motion.Gui.Form.Controls;
using Lanrovel.Motion.Gui.Form.Menu;
using Lanrovel.Motion.Gui.TableControl;
using Lanrovel.Motion.Gui.TableControl.Implementation.Boundary.Margin;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;
using Lanrovel.Motion.Gui.TableControl.Types;
using Lanrovel.Motion.Help;
using Lanrovel.Motion.Implementations.View.Forms.ModalForms;
using Lanrovel.Motion.Implementations.View.Helpers;
using NLog;
using NLog.Fluent;

namespace Lanrovel.Motion.Implementations.View.Views
{
    public partial class TableView : ViewBase, IContextMenuSupported
    {
        private void OnAppliedMeasurementSystemPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only a change to Scaling triggers the recalculation; all other property changes are
            // ignored.
            if (propertyChangedEventArgs.PropertyName == "Scaling")
            {
                // The adapters are copied into a list first, so the loop works on a fixed set of
                // items even if the adapter collection changes during the refresh.
                foreach (IGraphicalObjectAdapter item in _graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().ToList())
                {
                    Row row = _tableManager.GetData(item.ComponentId);
                    if (row == null)
                    {
                        // A row that is missing ends the whole refresh rather than skipping to the
                        // next item. Rows handled earlier keep their new values, and all later
                        // rows keep their old ones.
                        return;
                    }

                    string numberDisplayFormatString = _numberFactory.NumberDisplayFormatString;
                    // Each trigger and range type is tested on its own, not with else-if. An item
                    // matching several of them fills several cells.
                    if (item is VelocityTrigger velocityTrigger)
                    {
                        // Start and end conditions use the "S" format, while the min and max
                        // columns use the number factory's display format. The two groups can
                        // therefore render the same value differently.
                        row["V0"].Val = velocityTrigger.VelocityStartCondition.ToString("S", CultureInfo.CurrentCulture);
                        row["V0"].ReadOnly = velocityTrigger.IsVelocityStartConditionReadOnly;
                        row["V0"].IsApplicable = true;
                    }
                    else
                    {
                        // A cell that does not apply is cleared and marked not applicable. Its
                        // ReadOnly flag is reset to false, so applicability rather than read-only
                        // decides how the cell is shown.
                        row["V0"].Val = string.Empty;
                        row["V0"].ReadOnly = false;
                        row["V0"].IsApplicable = false;
                    }

                    if (item is AccelerationTrigger accelerationTrigger)
                    {
                        row["A0"].Val = accelerationTrigger.AccelerationStartCondition.ToString("S", CultureInfo.CurrentCulture);
                        row["A0"].ReadOnly = accelerationTrigger.IsAccelerationStartConditionReadOnly;
                        row["A0"].IsApplicable = true;
                    }
                    else
                    {
                        row["A0"].Val = string.Empty;
                        row["A0"].ReadOnly = false;
                        row["A0"].IsApplicable = false;
                    }

                    if (item is JerkTrigger jerkTrigger)
                    {
                        row["J0"].Val = jerkTrigger.JerkStartCondition.ToString("S", CultureInfo.CurrentCulture);
                        row["J0"].ReadOnly = jerkTrigger.IsJerkStartConditionReadOnly;
                        row["J0"].IsApplicable = true;
                    }
                    else
                    {
                        row["J0"].Val = string.Empty;
                        row["J0"].ReadOnly = false;
                        row["J0"].IsApplicable = false;
                    }

                    if (item is VelocityRange velocityRange)
                    {
                        row["V1"].Val = velocityRange.VelocityEndCondition.ToString("S", CultureInfo.CurrentCulture);
                        row["V1"].ReadOnly = velocityRange.IsVelocityEndConditionReadOnly;
                        row["V1"].IsApplicable = true;
                    }
                    else
                    {
                        row["V1"].Val = string.Empty;
                        row["V1"].ReadOnly = false;
                        row["V1"].IsApplicable = false;
                    }

                    if (item is AccelerationRange accelerationRange)
                    {
                        row["A1"].Val = accelerationRange.AccelerationEndCondition.ToString("S", CultureInfo.CurrentCulture);
                        row["A1"].ReadOnly = accelerationRange.IsAccelerationEndConditionReadOnly;
                        row["A1"].IsApplicable = true;
                    }
                    else
                    {
                        row["A1"].Val = string.Empty;
                        row["A1"].ReadOnly = false;
                        row["A1"].IsApplicable = false;
                    }

                    if (item is JerkRange jerkRange)
                    {
                        row["J1"].Val = jerkRange.JerkEndCondition.ToString("S", CultureInfo.CurrentCulture);
                        row["J1"].ReadOnly = jerkRange.IsJerkEndConditionReadOnly;
                        row["J1"].IsApplicable = true;
                    }
                    else
                    {
                        row["J1"].Val = string.Empty;
                        row["J1"].ReadOnly = false;
                        row["J1"].IsApplicable = false;
                    }

                    // Indices 1, 2 and 3 of MinimumYValues and MaximumYValues feed the velocity,
                    // acceleration and jerk columns. Both collections must hold at least four
                    // entries, or the indexing throws.
                    ReadOnlyCollection<IoPoint> minimumYValues = item.MinimumYValues;
                    // VMax shows the larger magnitude of the maximum and the minimum, so it is
                    // never negative. For example, a maximum of 3 and a minimum of -5 give 5.
                    // VMin, by contrast, shows the signed minimum as it stands.
                    IoPoint ioPoint = UnitConversionHelper.Max(UnitConversionHelper.Abs(item.MaximumYValues[1]), UnitConversionHelper.Abs(item.MinimumYValues[1]));
                    IoPoint ioPoint2 = UnitConversionHelper.Max(UnitConversionHelper.Abs(item.MaximumYValues[2]), UnitConversionHelper.Abs(item.MinimumYValues[2]));
                    IoPoint ioPoint3 = UnitConversionHelper.Max(UnitConversionHelper.Abs(item.MaximumYValues[3]), UnitConversionHelper.Abs(item.MinimumYValues[3]));
                    row["VMin"].Val = minimumYValues[1].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                    // The min and max cells are derived values and are always read-only, whatever
                    // the item type.
                    row["VMin"].ReadOnly = true;
                    row["VMin"].IsApplicable = true;
                    row["VMax"].Val = ioPoint.ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                    row["VMax"].ReadOnly = true;
                    row["VMax"].IsApplicable = true;
                    row["AMin"].Val = minimumYValues[2].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                    row["AMin"].ReadOnly = true;
                    row["AMin"].IsApplicable = true;
                    row["AMax"].Val = ioPoint2.ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                    row["AMax"].ReadOnly = true;
                    row["AMax"].IsApplicable = true;
                    row["JMin"].Val = minimumYValues[3].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                    row["JMin"].ReadOnly = true;
                    row["JMin"].IsApplicable = true;
                    row["JMax"].Val = ioPoint3.ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                    row["JMax"].ReadOnly = true;
                    row["JMax"].IsApplicable = true;
                }
            }
        }
    }
}
