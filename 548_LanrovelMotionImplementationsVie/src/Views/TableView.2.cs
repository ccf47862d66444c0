using System.Linq;
using System.Windows.Forms;
using Lanrovel.Motion.Ambience;
using Lanrovel.Motion.Contracts.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.GuiLibrary;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Contracts.View.Args;
using Lanrovel.Motion.Contracts.View.EventArgs;
using Lanrovel.Motion.Contracts.View.ModalView;
using Lanrovel.Motion.Gui.TableControl;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;
using Lanrovel.Motion.Implementations.View.Properties;

namespace Lanrovel.Motion.Implementations.View.Views
{
    public partial class TableView : ViewBase, IContextMenuSupported
    {
        /// <summary>
        ///     Sets the read-only state of the given property's cell
        ///     in every data row, taking the user permission and the
        ///     segment's margin conditions into account.
        /// </summary>
        /// <param name="propertyName">Name of the property to set.</param>
        /// <param name="readOnly">The new value,</param>
        public void SetPropertiesReadOnly(string propertyName, bool readOnly)
        {
            // Every point adapter is visited, but only those with a table row and a resolvable
            // segment are given a property-specific state below.
            var graphicalObjectAdapters = _graphAdapter.GetGraphicalObjectAdapters<IPointAdapter>().ToList();
            var readOnlyValue = false;

            // When the session is not an IPresenterSession, the caller's readOnly is used
            // unchanged and readOnlyValue starts as false.
            var session = _session as IPresenterSession;
            if (session != null)
            {
                // With ReadWrite permission the caller's request is dropped, so each cell's state
                // comes only from the segment conditions below; for "CurveType" this always yields
                // false.
                if (session.UserPermission == Permission.ReadWrite)
                {
                    readOnly = false;
                }
                else
                {
                    // This seed is what rows keep when the switch leaves readOnlyValue untouched:
                    // a row without a segment adapter, an adapter lacking the matching point
                    // interface, or an unlisted property name.
                    readOnlyValue = readOnly;
                }
            }

            foreach (var curveItemAdapter in graphicalObjectAdapters)
            {
                var row = _tableManager.GetData(curveItemAdapter.ComponentId);
                if (row != null)
                {
                    var segmentId = _graphAdapter.GetSegmentIdByComponentId(curveItemAdapter.ComponentId);
                    var segmentAdapter = _graphAdapter.GetSegmentAdapter(segmentId);
                    if (segmentAdapter != null)
                    {
                        switch (propertyName)
                        {
                            case "CurveType":
                                // The curve type lock applies to the whole table, so it is set
                                // again for each row with the same value.
                                readOnlyValue = readOnly;
                                _tableManager.SetCurveTypeReadOnly(readOnlyValue);
                                break;
                            case "X0":
                                // X0 of the first segment, and X0 of every segment while segments
                                // are locked, is never editable.
                                readOnlyValue = readOnly || _graphAdapter.IsFirstSegment(segmentId) || _graphAdapter.IsSegmentLocked;
                                break;
                            case "X1":
                                readOnlyValue = readOnly || _graphAdapter.IsLastSegment(segmentId) || _graphAdapter.IsSegmentLocked;
                                break;
                            case "V0":
                            {
                                var velocityStart = curveItemAdapter as IVelocityStartPointAdapter;
                                if (velocityStart != null)
                                {
                                    // The last argument selects the derivative order: 1 for
                                    // velocity, 2 for acceleration, 3 for jerk; the point type
                                    // picks the segment start or end.
                                    readOnlyValue = readOnly || velocityStart.IsVelocityStartConditionReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(CurvePointType.StartPoint, 1);
                                }

                                // readOnlyValue is not reset between rows, so a row whose adapter
                                // lacks this interface takes the value left by the previous row.
                                break;
                            }
                            case "V1":
                            {
                                var velocityEnd = curveItemAdapter as IVelocityEndPointAdapter;
                                if (velocityEnd != null)
                                {
                                    readOnlyValue = readOnly || velocityEnd.IsVelocityEndConditionReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(CurvePointType.EndPoint, 1);
                                }

                                break;
                            }
                            case "A0":
                            {
                                var accelerationStart = curveItemAdapter as IAccelerationStartPointAdapter;
                                if (accelerationStart != null)
                                {
                                    readOnlyValue = readOnly || accelerationStart.IsAccelerationStartConditionReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(CurvePointType.StartPoint, 2);
                                }

                                break;
                            }
                            case "A1":
                            {
                                var accelerationEnd = curveItemAdapter as IAccelerationEndPointAdapter;
                                if (accelerationEnd != null)
                                {
                                    readOnlyValue = readOnly || accelerationEnd.IsAccelerationEndConditionReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(CurvePointType.EndPoint, 2);
                                }

                                break;
                            }
                            case "J0":
                            {
                                var jerkStart = curveItemAdapter as IJerkStartPointAdapter;
                                if (jerkStart != null)
                                {
                                    readOnlyValue = readOnly || jerkStart.IsJerkStartConditionReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(CurvePointType.StartPoint, 3);
                                }

                                break;
                            }
                            case "J1":
                            {
                                var jerkEnd = curveItemAdapter as IJerkEndPointAdapter;
                                if (jerkEnd != null)
                                {
                                    readOnlyValue = readOnly || jerkEnd.IsJerkEndConditionReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(CurvePointType.EndPoint, 3);
                                }

                                break;
                            }
                        }
                    }

                    // The cell state and its fore color are set from the same value so that a
                    // locked cell also looks locked.
                    row[propertyName].ReadOnly = readOnlyValue;
                    _tableManager.SetCellForeColor(readOnlyValue, propertyName, row.Identifier);
                }
            }
        }
    }
}
