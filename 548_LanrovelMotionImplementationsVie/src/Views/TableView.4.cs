using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Common.Extensions;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Gui.GraphControl.Implementation;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;
using Lanrovel.Motion.Implementations.View.Entities;


namespace Lanrovel.Motion.Implementations.View.Views
{
    public partial class TableView : ViewBase, IContextMenuSupported
    {
        #region Methods

        private void OnGraphAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e is IGraphicalObjectPropertyChangedEventArgs eventArgs && eventArgs.GraphicalObjectAdapter != null)
            {
                switch (e.PropertyName)
                {
                    case "Selection":
                        if (eventArgs.GraphicalObjectAdapter is ISegmentAdapter segmentAdapter)
                        {
                            // A selection change on a segment is mirrored onto the table row of
                            // the model that owns it, using the segment's ComponentId to find the
                            // model adapter.
                            var modelAdapter = _graphAdapter.GetGraphicalObjectAdapter<IModelAdapter>(segmentAdapter.ComponentId);
                            _tableManager.GetData(modelAdapter.ComponentId).IsSelected = modelAdapter.IsSelected.IsSelectedIn(SelectionView.EditorView);
                        }
                        break;
                    case nameof(IGraphAdapter.IsSegmentLocked):
                        SetRowPropertyOnLockUnlockSegments();
                        break;
                    case nameof(IGraphAdapter.ModelTypeKey):
                        // Picking the AT curve type does not change a row's type; it inserts a new
                        // object into the selected model instead.
                        if (_graphAdapter.ModelTypeKey == Convert.ToInt32(CurveDrawMode.AT, CultureInfo.InvariantCulture))
                        {
                            var items = _graphAdapter.GetGraphicalObjectAdapters<IModelAdapter>();
                            var modelAdapter = items.FirstOrDefault(c => c.IsSelected.IsSelectedIn(SelectionView.EditorView));
                            // The object is inserted only when this view is the active one, so
                            // other open views reacting to the same change do not each insert a
                            // copy.
                            if (_graphAdapter.ActiveView == this && modelAdapter != null)
                            {
                                // The new object goes midway along the selected model at its start
                                // height: X = start + (end - start) / 2, so a model from X=2 to
                                // X=6 gets the point (4, Y0).
                                var param = new Dictionary<ParameterName, object>
                                {
                                    { ParameterName.ModelTypeKey, _graphAdapter.ModelTypeKey },
                                    { ParameterName.Point, new Vector2D(modelAdapter.EndPosition.X.Sub(modelAdapter.Position.X).Div(2).Add(modelAdapter.Position.X), modelAdapter.Position.Y) }
                                };
                                _addGraphicalObjectCommand.Execute(this, param, true);
                            }
                        }
                        break;
                    case nameof(IGraphAdapter.SupportedCurves):
                        _tableManager.UpdateCurveColumn(LoadValidCurves().ToArray());
                        break;
                }
            }
        }

        private List<string> LoadValidCurves()
        {
            var modeAbbreviations = new List<string>();
            // The supported types are rebuilt from scratch on each call, so this list and the
            // returned descriptions stay in the same order and never pile up duplicates.
            _supportedCurveTypes.Clear();
            var validModes = GetValidatedModes(_graphAdapter.SupportedCurves);
            foreach (var modes in validModes)
            {
                modes.ToList().ForEach(validModeAttributes =>
                {
                    _supportedCurveTypes.Add(new GraphDrawMode(Convert.ToInt32(validModeAttributes.ModelTypeKey, CultureInfo.InvariantCulture), validModeAttributes.Description));
                });
                modes.ToList().ForEach(validModeAttributes =>
                {
                    modeAbbreviations.Add(validModeAttributes.Description);
                });
            }

            return modeAbbreviations;
        }

        private void OnSegmentAttachmentChanged(object sender, ISegmentAttachmentChangedEventArgs e)
        {
            var row = _tableManager.GetData(e.ComponentId);
            // Rows can be missing for components that have no table data; those changes are
            // ignored.
            if (row == null)
            {
                return;
            }

            ((dynamic)row["X0"]).ReadOnly = _graphAdapter.IsFirstSegment(e.SegmentId) || _graphAdapter.IsSegmentLocked;
            ((dynamic)row["X1"]).ReadOnly = _graphAdapter.IsLastSegment(e.SegmentId) || _graphAdapter.IsSegmentLocked;
        }

        #endregion
    }
}
