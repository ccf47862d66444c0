/*
 * Handles selection commands on the graph: applying a selection state to a list of component ids,
 * picking a control point on one component, and answering two yes/no queries about the graph. Each
 * method fetches the graph adapter from AppStateManager and reads or writes IsSelected flags on
 * its component, segment and track adapters. ApplySelection may first reshape the requested ids
 * according to an optional scope. It then clears segment and track flags, sets each component's
 * flag and refreshes the view's control points. SelectControlPoint acts only on a component that
 * is currently Selected, and ApplySelection resets control point indices to -1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Implementations.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    /// <summary>
    /// Presenter for the parent graph.
    /// </summary>
    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter
    {
        #region Methods

        /// <summary>
        /// Applies the requested selection state to the graphical objects.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="parameters">Parameters: [(int[]) ParameterName.Indices, (SelectionState) ParameterName.SegmentSelect, optional (ChangeScope) ParameterName.Option]</param>
        /// <param name="context">The command context.</param>
        /// <returns>The command result.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult ApplySelection(IView view, Dictionary<ParameterName, object> parameters, CommandContext context)
        {
            // The cast to the concrete GraphAdapter throws InvalidCastException if another
            // IGraphAdapter implementation is registered.
            var graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            var parentGraphView = view as IParentGraphView;
            // Indices and SegmentSelect are required, so a missing key throws
            // KeyNotFoundException; Option may be absent.
            var componentIds = (int[])parameters[ParameterName.Indices];
            var selectionState = (SelectionState)parameters[ParameterName.SegmentSelect];
            // With the default None, neither of the manual scope branches below runs.
            ChangeScope changeScope = ChangeScope.None;

            if (parameters.ContainsKey(ParameterName.Option))
            {
                changeScope = (ChangeScope)parameters[ParameterName.Option];
            }

            var commandResult = new CommandResult();

            if (changeScope == ChangeScope.ManualAxis)
            {
                int[] sortedCartesianIndex = componentIds.Select(componentId => graphAdapter.GetSegmentIdByComponentId(componentId)).Select(segmentId => graphAdapter.GetSegmentIndexBySegmentId(segmentId)).OrderBy(indexValue => indexValue).ToArray();
                int[] currentCartesianSelection = graphAdapter.GetSelectedGraphicalObjectAdapterIds<IComponentAdapter>();
                // Looks for a gap between neighbouring sorted segment indices, so 1, 2, 3 passes
                // unchanged while 1, 2, 4 triggers the filter once and stops.
                for (int i = 1; i < sortedCartesianIndex.Length; i++)
                {
                    if (sortedCartesianIndex[i] - sortedCartesianIndex[i - 1] != 1)
                    {
                        // Integer division maps each id to the even id at or below it, so id 5 is
                        // kept only if id 4 is in the current selection.
                        componentIds = componentIds.Where(index => currentCartesianSelection.Contains(2 * (index / 2))).ToArray();
                        break;
                    }
                }
            }

            if (changeScope == ChangeScope.ManualSegment && componentIds.Length > 0)
            {
                int[] sortedSegmentIndex = componentIds.Select(componentId => graphAdapter.GetSegmentIdByComponentId(componentId)).Select(segmentId => graphAdapter.GetSegmentIndexBySegmentId(segmentId)).OrderBy(indexValue => indexValue).ToArray();
                List<int> selectedSegments = new List<int>();
                // Fills every segment index between the lowest and highest requested ones, so a
                // selection of segments 2 and 5 becomes 2, 3, 4 and 5. An empty id list skips
                // this block.
                for (int segmentId = sortedSegmentIndex[0]; segmentId <= sortedSegmentIndex[sortedSegmentIndex.Length - 1]; segmentId++)
                {
                    // Converts each segment index to its segment adapter, then to that segment's
                    // component, so the resulting list holds component ids rather than segment
                    // indices.
                    selectedSegments.Add(graphAdapter.GetComponentAdapterBySegmentId(graphAdapter.GetSegmentAdapterByIndex(segmentId).SegmentId).ComponentId);
                }

                componentIds = selectedSegments.ToArray();
            }

            // Only the first selected track adapter is cleared, and it must be a TappetAdapter for
            // the cast to succeed.
            var trackAdapter = graphAdapter.AllTrackAdapters.FirstOrDefault(trAdapt => trAdapt.IsSelected);
            if (trackAdapter != null)
            {
                (trackAdapter as TappetAdapter).IsSelected = false;
            }

            // Every segment flag is cleared before the component pass, so segment selection does
            // not carry over from an earlier call.
            foreach (var sAdapter in graphAdapter.AllSegmentAdapters)
            {
                (sAdapter as SegmentAdapter).IsSelected = false;
            }

            foreach (ComponentAdapter item in graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>())
            {
                // Fixed components are forced to Unselected whatever the request says.
                if (item is IFixedComponentAdapter)
                {
                    item.IsSelected = SelectionState.Unselected;
                }
                else if (componentIds.Contains(item.ComponentId))
                {
                    if (selectionState == SelectionState.Unselected)
                    {
                        // When unselecting, a component is left as it is if its own segment or the
                        // segment to its left reports selected; the continue also skips the
                        // control point reset at the end of the loop.
                        int segId = graphAdapter.GetSegmentIdByComponentId(item.ComponentId);
                        var segmentAdapter = graphAdapter.GetSegmentAdapter(segId);
                        if (segmentAdapter.IsSelected || (segmentAdapter.LeftSegmentAdapter != null && segmentAdapter.LeftSegmentAdapter.IsSelected))
                        {
                            continue;
                        }

                        item.IsSelected = SelectionState.Unselected;
                    }
                    else
                    {
                        item.IsSelected = SelectionState.Selected;
                    }
                }
                else
                {
                    // Components outside the requested ids are unselected, so the call replaces
                    // the whole selection rather than adding to it.
                    item.IsSelected = SelectionState.Unselected;
                }

                // A value of -1 clears the chosen control point, so an earlier SelectControlPoint
                // choice does not outlive a selection change.
                item.SelectedControlPointIndex = -1;
            }

            // The view is null when it does not implement IParentGraphView, and then no refresh is
            // made.
            if (parentGraphView != null)
            {
                parentGraphView.RefreshControlPoints();
            }

            // The result is always Executed, even when no component matched the ids.
            commandResult.ExecutionState = ExecutionState.Executed;
            return commandResult;
        }

        /// <summary>
        /// Determines whether the graph holds any curves.
        /// </summary>
        /// <param name="context">The command context.</param>
        /// <returns>Result.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private bool HasGraphicalObjects(CommandContext2 context)
        {
            // Counts only CurveAdapter objects, and the context argument is not used.
            return ((GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>()).GetGraphicalObjectAdapterCount<CurveAdapter>() > 0;
        }

        /// <summary>
        /// Control point selection.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="parameters">Parameters: [(int) ParameterName.Index, (int) ParameterName.SelectedIndex]</param>
        /// <param name="context">The command context.</param>
        /// <returns>The command result.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult SelectControlPoint(IView view, Dictionary<ParameterName, object> parameters, CommandContext context)
        {
            var commandResult = new CommandResult();
            var graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            // Index goes through Convert.ToInt32, so any convertible value works, while
            // SelectedIndex is unboxed directly and must already be an int.
            int componentId = Convert.ToInt32(parameters[ParameterName.Index], CultureInfo.InvariantCulture);
            int controlPointIndex = (int)parameters[ParameterName.SelectedIndex];
            var componentAdapter = graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(componentId) as ComponentAdapter;

            // An unknown id or an unselected component leaves the result in its default state and
            // changes nothing.
            if (componentAdapter != null && SelectionStateHelper.IsInState(componentAdapter.IsSelected, SelectionState.Selected))
            {
                componentAdapter.SelectedControlPointIndex = controlPointIndex;
                commandResult.ExecutionState = ExecutionState.Executed;
            }

            return commandResult;
        }

        /// <summary>
        /// Determines whether exactly one component is selected and that component is controllable.
        /// </summary>
        /// <param name="context">The command context.</param>
        /// <returns>Result.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private bool IsSingleSelectionControllable(CommandContext2 context)
        {
            bool isControllable = false;
            // Returns the ids of components whose state is Selected, and the check below requires
            // exactly one of them.
            var controllableComponents = AppStateManager.GetAdapter<IGraphAdapter>().GetSelectedGraphicalObjectAdapterIds<IComponentAdapter>(SelectionState.Selected);
            if (controllableComponents.Length == 1)
            {
                IComponentAdapter component = AppStateManager.GetAdapter<IGraphAdapter>().GetGraphicalObjectAdapter<IComponentAdapter>(controllableComponents[0]);
                // A missing adapter for that id leaves the answer false.
                if (component != null)
                {
                    isControllable = component.IsControllable;
                }
            }

            return isControllable;
        }

        #endregion
    }
}
