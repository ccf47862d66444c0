namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using Contracts.Common.Resources;
    using Contracts.EditorFacade;
    using Contracts.Math;
    using Contracts.Model;
    using Contracts.Model.Functions;
    using Contracts.Model.Functions.Tappets;
    using Contracts.Presenter;
    using Contracts.Presenter.Adapters;
    using Contracts.Presenter.Presenters;
    using Contracts.View;
    using Lanrovel.Motion.Implementations.Presenter.Adapters;
    using NLog;

    /// <summary>
    /// Presenter for the toolbar view.
    /// </summary>
    public partial class ToolBarPresenter : PresenterBase, IToolBarPresenter
    {
        /// <summary>
        /// Logger instance.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Impacted segment.
        /// </summary>
        private struct ImpactedSegmentInfo
        {
            /// <summary>
            /// Gets or sets the action performed on the segment.
            /// </summary>
            internal CollectionChangeAction Action { get; set; }

            /// <summary>
            /// Gets or sets the handle direction of being changed.
            /// </summary>
            internal SegmentDirection Direction { get; set; }

            /// <summary>
            /// Gets or sets the <see cref="ISegment"/> being changed.
            /// </summary>
            internal ISegment Segment { get; set; }

            /// <summary>
            /// Gets or sets the start position of the segment after the modification.
            /// </summary>
            internal INumber StartPosition { get; set; }

            /// <summary>
            /// Gets or sets the width of the segment after the modification.
            /// </summary>
            internal INumber Width { get; set; }

            /// <summary>
            /// Gets or sets component start position.
            /// </summary>
            internal IPoint ComponentStartPosition { get; set; }

            /// <summary>
            /// Gets or sets component end position.
            /// </summary>
            internal IPoint ComponentEndPosition { get; set; }

            /// <summary>
            /// Gets or sets velocity start condition.
            /// </summary>
            internal INumber VelocityStartCondition { get; set; }

            /// <summary>
            /// Gets or sets acceleration start condition.
            /// </summary>
            internal INumber AccelerationStartCondition { get; set; }

            /// <summary>
            /// Gets or sets jerk start condition.
            /// </summary>
            internal INumber JerkStartCondition { get; set; }

            /// <summary>
            /// Gets or sets velocity end condition.
            /// </summary>
            internal INumber VelocityEndCondition { get; set; }

            /// <summary>
            /// Gets or sets acceleration end condition.
            /// </summary>
            internal INumber AccelerationEndCondition { get; set; }

            /// <summary>
            /// Gets or sets jerk end condition.
            /// </summary>
            internal INumber JerkEndCondition { get; set; }

            /// <summary>
            /// Equality operator override.
            /// </summary>
            /// <param name="obj">Object to compare with.</param>
            /// <returns>True if objects are equal, false otherwise.</returns>
            public override bool Equals(object obj)
            {
                // Unboxing requires obj to be a boxed ImpactedSegmentInfo. Any other type, or
                // null, throws instead of returning false.
                ImpactedSegmentInfo type = (ImpactedSegmentInfo)obj;

                // If it is a modification
                if (this.Action == CollectionChangeAction.Refresh)
                {
                    // If the modification is NOT the same
                    if (this.Action != type.Action)
                    {
                        return false;
                    }

                    // If the segments are different and do NOT represent the empty segment
                    if (this.Segment != null && this.Segment != type.Segment)
                    {
                        // A null Segment on this instance is treated as matching any segment, so
                        // only a non-null segment can cause a mismatch here.
                        return false;
                    }
                }

                // ValueType.Equals compares every field, so even after the checks above, all
                // properties must still match.
                return base.Equals(obj);
            }

            /// <summary>
            /// GetHashCode override.
            /// </summary>
            /// <returns>Hash code of the object.</returns>
            public override int GetHashCode()
            {
                // This stays consistent with the field-wise base equality. The extra Segment rule
                // in Equals is not reflected in the hash.
                return base.GetHashCode();
            }
        }

        /// <summary>
        /// Callback for the LoadTappetTrackFileCommand.
        /// </summary>
        /// <param name="view">The view calling.</param>
        /// <param name="parameters">The list of parameters to execute the command.</param>
        /// <param name="executionMode">The mode that the command is executed.</param>
        /// <returns>The result of the command execution.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult OnLoadTappetTrackFileCommandHandler(
            IView view,
            Dictionary<ParameterName, object> parameters,
            CommandContext executionMode)
        {
            CommandResult result = new CommandResult();

            var adapter = this.AppStateManager.GetAdapter<IGraphAdapter>();

            string fileName = PresenterSession.GetService<IDialogService>().OpenLoadBinaryDialog(
                adapter.OverrideControlSuspendUpdate,
                view,
                LocalizedResources.LoadTappetTrackLabel);

            // A cancelled dialog or a missing file returns the default result without touching the
            // track.
            if (!File.Exists(fileName))
            {
                return result;
            }

            CheckedDataFile trackData = new CheckedDataFile();
            // The checksum is verified on the file before its contents are read. A failed check
            // leaves the track unchanged.
            if (!trackData.VerifyChecksum(fileName))
            {
                return result;
            }

            FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            using (BinaryReader binaryReader = new BinaryReader(fileStream))
            {
                // ReadDataFromBinary runs inside the using block, so the reader and its stream are
                // disposed once reading finishes.
                trackData.ReadDataFromBinary(binaryReader);
            }

            fileStream.Close();

            return this.ApplyLoadedTrack(trackData);
        }

        /// <summary>
        /// Process track data from file or from Clipboard.
        /// </summary>
        /// <param name="view">The view calling.</param>
        /// <param name="data">the track data.</param>
        /// <param name="trackId">The track identifier, or 0 for the selected track.</param>
        /// <returns>Command Result.</returns>
        private ICommandResult LoadTrackFromBytes(IView view, byte[] data, int trackId)
        {
            CheckedDataFile trackData = new CheckedDataFile();
            // Data of 8 bytes or fewer, or null, is rejected as an error without any consistency
            // check.
            if (data != null && data.Length > 8)
            {
                // Consistency is checked against the raw bytes before parsing. A failure reports
                // an error and leaves the track unchanged.
                if (!this.CheckTrackDataConsistency(trackData, data))
                {
                    return new CommandResult() { ExecutionState = ExecutionState.Error };
                }

                // Try to create track from the set.
                MemoryStream memStream = new MemoryStream(data);
                using (BinaryReader binaryReader = new BinaryReader(memStream))
                {
                    trackData.ReadDataFromBinary(binaryReader);
                }

                memStream.Close();

                // The caller's trackId is passed through, unlike the file path, which always
                // targets the selected track.
                return this.ApplyLoadedTrack(trackData, trackId);
            }

            // Null or too-short input returns Error, whereas the file path returns a default
            // result on failure.
            return new CommandResult() { ExecutionState = ExecutionState.Error };
        }

        /// <summary>
        /// Add the tappets to ranges and tracks.
        /// </summary>
        /// <param name="trackData">track data.</param>
        /// <param name="trackId">The track identifier, or 0 for the selected track.</param>
        /// <returns>command result.</returns>
        private ICommandResult ApplyLoadedTrack(CheckedDataFile trackData, int trackId = 0)
        {
            CommandResult result = new CommandResult();

            var graphAdapter = this.AppStateManager.GetAdapter<IGraphAdapter>();
            var modelFactory = this.AppStateManager.GetModel<IModelFactory>();

            INumberSet numberSet = PresenterSession.NumberSet;
            ITappetTrackAdapter trackAdapter = null;
            IMeasureSystem trackRange = modelFactory.GetAppliedMeasureSystem();

            // A trackId of 0 means the currently selected track is used instead of an explicit
            // identifier.
            if (trackId == 0)
            {
                trackAdapter = graphAdapter.AllTrackAdapters.FirstOrDefault(t => t.IsSelected);
            }
            else
            {
                trackAdapter = graphAdapter.GetTrackAdapter(trackId);
            }

            if (trackAdapter == null)
            {
                // With no matching track adapter, nothing is changed and the default result is
                // returned.
                return result;
            }

            ITrack tapTrack = modelFactory.GetTrack(trackAdapter.Id);

            if (tapTrack == null)
            {
                // This check runs before any tappet is removed, so a missing model track leaves
                // everything untouched.
                return result;
            }

            // Existing tappets of the target track are removed first, so the loaded data replaces
            // the track rather than merging with it.
            foreach (var tappetAdapter in graphAdapter.GetTappetAdaptersByTrackId(trackAdapter.Id))
            {
                modelFactory.RemoveTappet(tappetAdapter.ComponentId);
            }

            // Limit Range
            trackRange.RangeMin = numberSet.CreateNumber(trackData.Body.Min);
            // The applied measure system takes the file's Min and Max. This range is shared, not
            // limited to this track.
            trackRange.RangeMax = numberSet.CreateNumber(trackData.Body.Max);

            // Update measure system object adapter
            var appliedMeasureSystemAdapter = (MeasureSystemObjectAdapter)graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemObjectAdapter>();
            // The range is pushed to the adapter only when one exists. The model range above is
            // set regardless.
            if (appliedMeasureSystemAdapter != null)
            {
                appliedMeasureSystemAdapter.SetActualRange(trackRange.RangeMin, trackRange.RangeMax);
            }

            var set = this.PresenterSession.NumberSet;

            ((TappetAdapter)trackAdapter).IsSelected = false;

            // EnumGroup selects both the working direction and the track mode. Any value other
            // than 1, 2, 3, 8 or 15 leaves the track's current direction and mode unchanged.
            switch ((int)trackData.Body.EnumGroup)
            {
                case 1:
                    {
                        tapTrack.WorkingDirection = WorkingDirection2.Positive;
                        tapTrack.TrackMode = TrackMode.Ranged;
                        break;
                    }

                case 2:
                    {
                        tapTrack.WorkingDirection = WorkingDirection2.Negative;
                        tapTrack.TrackMode = TrackMode.Ranged;
                        break;
                    }

                case 3:
                    {
                        tapTrack.WorkingDirection = WorkingDirection2.Bidirectional;
                        tapTrack.TrackMode = TrackMode.Ranged;
                        break;
                    }

                case 8:
                    {
                        tapTrack.WorkingDirection = WorkingDirection2.Negative;
                        tapTrack.TrackMode = TrackMode.Velocity;
                        break;
                    }

                case 15:
                    {
                        tapTrack.WorkingDirection = WorkingDirection2.Positive;
                        tapTrack.TrackMode = TrackMode.Velocity;
                        break;
                    }

                default:
                    {
                        break;
                    }
            }

            // ToList takes a snapshot of the loaded entries before the loop creates components.
            foreach (var t in trackData.Body.Data.ToList())
            {
                var tappetLocation = numberSet.CreateNumber(t.Time);
                var tappetPosition = numberSet.CreateNumber(t.Value);

                // TrackMode is read after the switch above, so a value that did not match any case
                // keeps whatever mode the track already had.
                if (tapTrack.TrackMode == TrackMode.Velocity)
                {
                    // In velocity mode the stored value is converted into a position offset from
                    // the tappet's time: time + value / 9.5 * ReferenceVelocity. For example, time
                    // 10, value 19 and reference velocity 2 give 10 + 2 * 2 = 14.
                    tappetPosition = tappetLocation.Add(tappetPosition.Div(9.5).Mul(trackRange.ReferenceVelocity));
                }

                var tap = modelFactory.CreateTappet(15, trackAdapter.Id, tappetLocation, tappetPosition, set);

                if (tap != null)
                {
                    modelFactory.AttachedTappetToTrack(trackAdapter.Id, tap);
                    modelFactory.AddComponent(tap);

                    // Each newly created tappet is selected, with no control point chosen, so the
                    // loaded set appears highlighted.
                    var tapAdapter = (TappetConnectionAdapter)graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(tap.ComponentId);

                    if (tapAdapter != null)
                    {
                        tapAdapter.IsSelected = SelectionState.Selected;
                        tapAdapter.SelectedControlPointIndex = -1;
                    }
                }
            }

            // The undo history is cleared after the load, because the removals and insertions
            // above cannot be undone step by step.
            PresenterSession.GetManager<IUndoRedoManager>().Clear();

            result.ExecutionState = ExecutionState.Completed;

            return result;
        }

        /// <summary>
        /// Method to determine if import file command can be executed.
        /// </summary>
        /// <param name="command">Command to execute.</param>
        /// <returns>Information if the command can be executed.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private bool OnLoadTappetTrackFileCanExecuteHandler(CommandContext2 command)
        {
            return true;
        }
    }
}
