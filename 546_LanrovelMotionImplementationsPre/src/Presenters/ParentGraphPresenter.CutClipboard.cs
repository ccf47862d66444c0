/*
 * Copies a set of curves to the clipboard as a cut. CanCutGraphicalObject allows the cut only when
 * the graph adapter exists, its segment is not locked, exactly one curve is selected and more than
 * one curve is on the graph. CutGraphicalObject3 reads parent ids from the command parameters and
 * clears the clipboard. It then turns each matching curve, with its comment and the two applied
 * Y-axis measurement systems, into invariant-culture strings and passes them to the view service
 * as one CUT entry. HasSingleSelectedGraphicalObject is a looser check that tests only for a
 * single selected curve.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;

using IView = Lanrovel.Motion.Contracts.EditorFacade.IView;


#pragma warning disable CS0169

namespace Lanrovel.Motion.Implementations.Presenter.Presenters {
    
    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter {
        #region methods


        /// <summary>
        /// Condition handler for the CutGraphicalObject command. Examples: one curve selected out
        /// of one on the graph gives false, so the only curve cannot be cut; one selected out of
        /// three gives true; a locked segment gives false whatever is selected.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [Command("CutGraphicalObject", CommandHandlerType.CONDITION, CommandType.ONCE)]
        private bool CanCutGraphicalObject(CommandContext2 args) {
            // The explicit cast needs the adapter to be the concrete GraphAdapter, because
            // IsSegmentLocked is read from it; a null adapter passes through the cast and leads to
            // false.
            var graph = (Adapters.GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            if (graph != null && !graph.IsSegmentLocked) {
                var numberSelectedItems = graph.GetSelectedGraphicalObjectAdapterCount<CurveAdapter>(SelectionState.Selected);
                return ((numberSelectedItems == 1) && (graph.GetGraphicalObjectAdapterCount<CurveAdapter>() > 1));
            }
            return false;
        }

        /// <summary>
        /// The int[] of ids must be stored under ParentPresenter.ClipboardId, since the dictionary
        /// indexer throws KeyNotFoundException when the key is missing.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult CutGraphicalObject3(IView sender, Dictionary<ParameterName, object> parameters, CommandContext e) {
            var cmdRes = new CommandResult();

            var modelFactory = AppStateManager.GetModel<IModelFactory>();
            var adapter = AppStateManager.GetAdapter<IGraphAdapter>();
            var parentIds = (int[])parameters[ParentPresenter.ClipboardId];

            // The clipboard is cleared before anything is built, so its old content is gone even
            // when no id resolves to a curve.
            PresenterSession.GetService<IViewService>().ClearClipboardData();

            var curveClipboardObjects = new List<CurveClipboardObject>();
            // Each id is looked up twice: once as a graphical object for its comment and once as a
            // model component for its curve data. An id without a component adds no entry, while
            // one without a graphical object keeps a null comment.
            foreach (var parentId in parentIds)
            {
                string comment = null;

                // get comment
                var annotation = adapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(parentId);
                if (annotation != null)
                {
                    comment = annotation.Comment;
                }


                // get curve
                var curve = modelFactory.GetComponent<IFunctionComponent>(parentId);
                if (curve != null)
                {
                    // The entry is filled from a clone of the component rather than the live model
                    // object.
                    var clonedObject = (IFunctionComponent)((ICloneable)curve).Clone();
                    if(clonedObject != null)
                    {
                        // Optional capabilities are probed with as, and fields for missing
                        // capabilities become empty strings. For example, a curve that is not a
                        // BoundedCurveFunction gets empty XEndPosition and YEndPosition. Jerk
                        // conditions are also empty when the interface is present but its value is
                        // null.
                        var boundedFunction = clonedObject as BoundedCurveFunction;
                        var velocityStartFunction = clonedObject as IVelocityStartFunction;
                        var velocityEndFunction = clonedObject as IVelocityEndFunction;
                        var accelerationStartFunction = clonedObject as IAccelerationStartAdjustable;
                        var accelerationEndFunction = clonedObject as IAccelerationEndAdjustable;
                        var jerkStartFunction = clonedObject as IJerkStartAdjustable;
                        var jerkEndFunction = clonedObject as IJerkEndAdjustable;
                        // Numbers are formatted with the invariant culture, so 1.5 is stored as
                        // "1.5" whatever the user's locale is.
                        var curveClipboardObject = new CurveClipboardObject
                        {
                            CurveId = clonedObject.ComponentId.ToString(CultureInfo.InvariantCulture),
                            CurveMode = clonedObject.ModelTypeKey.ToString(CultureInfo.InvariantCulture),
                            XStartPosition = clonedObject.Position.X.ToString(CultureInfo.InvariantCulture),
                            YStartPosition = clonedObject.Position.Y.ToString(CultureInfo.InvariantCulture),
                            XEndPosition = boundedFunction != null ? ((IFunctionComponent)boundedFunction).EndPosition.X.ToString(CultureInfo.InvariantCulture) : string.Empty,
                            YEndPosition = boundedFunction != null ? ((IFunctionComponent)boundedFunction).EndPosition.Y.ToString(CultureInfo.InvariantCulture) : string.Empty,
                            VelocityStartCondition = velocityStartFunction != null ? velocityStartFunction.VelocityStartCondition.ToString(CultureInfo.InvariantCulture) : string.Empty,
                            VelocityEndCondition = velocityEndFunction != null ? velocityEndFunction.VelocityEndCondition.ToString(CultureInfo.InvariantCulture) : string.Empty,
                            AccelerationStartCondition = accelerationStartFunction != null ? accelerationStartFunction.AccelerationStartCondition.ToString(CultureInfo.InvariantCulture) : string.Empty,
                            AccelerationEndCondition = accelerationEndFunction != null ? accelerationEndFunction.AccelerationEndCondition.ToString(CultureInfo.InvariantCulture) : string.Empty,
                            JerkStartCondition = jerkStartFunction != null ? jerkStartFunction.JerkStartCondition != null ? jerkStartFunction.JerkStartCondition.ToString(CultureInfo.InvariantCulture) : string.Empty : string.Empty,
                            JerkEndCondition = jerkEndFunction != null ? jerkEndFunction.JerkEndCondition != null ? jerkEndFunction.JerkEndCondition.ToString(CultureInfo.InvariantCulture) : string.Empty : string.Empty,
                            CurveVersion = adapter.GetClassVersion(clonedObject.ModelTypeKey),
                            Comment = comment
                        };
                        // Entries keep the order of parentIds, minus any skipped ids.
                        curveClipboardObjects.Add(curveClipboardObject);
                    }
                }
            }


            // measurement system adapter retrieve
            var clipboardYAxisMeasurementSystemDefinition = adapter.GetAppliedMeasureSystemAdapter<MeasurementSystemDefinitionFunction>(MeasureSystemKind.YAxisD1);
            // The range and unit of the applied first Y-axis (D1) measurement system are stored
            // next to the curves. Its members are read without a null check, so an applied
            // definition must exist.
            var measurementSystemClipboardObjectY = new MeasurementSystemClipboardObject
            {
                RangeMin = clipboardYAxisMeasurementSystemDefinition.RangeMin.ToString(CultureInfo.InvariantCulture),
                RangeMax = clipboardYAxisMeasurementSystemDefinition.RangeMax.ToString(CultureInfo.InvariantCulture),
                Unit = clipboardYAxisMeasurementSystemDefinition.Unit
            };

            // measurement system adapter retrieve
            var clipboardYAxisMeasurementSystemDefinitionD2 = adapter.GetAppliedMeasureSystemAdapter<MeasurementSystemDefinitionFunction>(MeasureSystemKind.YAxisD2);
            // The second Y-axis (D2) definition is captured the same way and also has to exist.
            var measurementSystemClipboardObjectYD2 = new MeasurementSystemClipboardObject
            {
                RangeMin = clipboardYAxisMeasurementSystemDefinitionD2.RangeMin.ToString(CultureInfo.InvariantCulture),
                RangeMax = clipboardYAxisMeasurementSystemDefinitionD2.RangeMax.ToString(CultureInfo.InvariantCulture),
                Unit = clipboardYAxisMeasurementSystemDefinitionD2.Unit
            };




            // The curve array and both axis definitions are passed to the view service together,
            // tagged as ClipboardAction.CUT.
            PresenterSession.GetService<IViewService>().AddCurveClipboardObject(ClipboardAction.CUT, curveClipboardObjects.ToArray(), measurementSystemClipboardObjectY, measurementSystemClipboardObjectYD2);

            // The result reports EXECUTE even when no curve was found for any id.
            cmdRes.ExecutionState = ExecutionState.EXECUTE;
            return cmdRes;
        }

        /// <summary>
        /// Unlike CanCutGraphicalObject, this checks neither the segment lock nor the total curve
        /// count. It also calls the adapter without a null check, so a graph adapter must be
        /// registered.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private bool HasSingleSelectedGraphicalObject(CommandContext2 args) {
            return AppStateManager.GetAdapter<IGraphAdapter>().GetSelectedGraphicalObjectAdapterCount<CurveAdapter>(SelectionState.Selected) == 1;
        }
        #endregion methods
    }
}
