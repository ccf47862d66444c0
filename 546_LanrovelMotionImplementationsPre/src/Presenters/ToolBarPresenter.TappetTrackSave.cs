/*
 * Builds sampled point series from piecewise curve functions, and saves a track's tappets to a
 * checksummed binary file. BuildAdjustedCurve walks the X range in steps, keeps the support points
 * of interpolation functions as they are, and falls back to BuildUniformCurve for the teach-in
 * curve kind or when its series grows past profilCount. BuildUniformCurve samples only at evenly
 * spaced X values. The tappet save command reads the chosen track and its tappets from the graph
 * adapter and gathers header, tappet curve and compressed measure settings into one
 * CheckedDataFile. It then hands the bytes either to a storage handler passed in the parameters or
 * to a file picked in a save dialog.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Core;
using Lanrovel.Motion.Contracts.Presenter.Functions;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.Presenter.Services;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Implementations.Presenter.Core;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    public partial class ToolBarPresenter : PresenterBase, IToolBarPresenter, IPresenter
    {
        /// <summary>
        /// Produces a series spanning RangeMin to RangeMax of the curve measure system. Plain
        /// functions are sampled at a fixed step. Interpolation functions contribute their own
        /// support points, so the result can hold more or fewer than profilCount points.
        /// </summary>
        private PointSeries BuildAdjustedCurve(List<BoundedCurveFunction> functions,
            IMeasureSystemAdapter curveMeasureSystemAdapter, IMeasureSystemAdapter tappetMeasureSystemAdapter,
            int profilCount, CurveKind curveKind, bool isCurveTrack)
        {
            // The teach-in kind always gets the fixed-count uniform sampling instead of the
            // adjusted walk.
            if (curveKind == CurveKind.ManualRobotTeachInMode)
            {
                return this.BuildUniformCurve(functions, curveMeasureSystemAdapter, tappetMeasureSystemAdapter,
                    profilCount, curveKind, isCurveTrack);
            }

            // The track's bounds take X from the curve measure system and Y from the tappet
            // measure system; the last argument differs between curve tracks and tappet tracks.
            var track = new PointSeries((ushort) 0, (uint) 0, 0, curveMeasureSystemAdapter.RangeMin.ToDouble(),
                tappetMeasureSystemAdapter.RangeMin.ToDouble(), curveMeasureSystemAdapter.RangeMax.ToDouble(),
                tappetMeasureSystemAdapter.RangeMax.ToDouble(), 0,
                (uint) (isCurveTrack ? ConstantLookup.Get2(13) : ConstantLookup.Get2(5)));

            var xPosition = curveMeasureSystemAdapter.RangeMin;
            // The step splits the range into profilCount - 1 intervals, for example RangeMin 0,
            // RangeMax 360 and profilCount 5 give a step of 90.
            var step = curveMeasureSystemAdapter.RangeMax.Sub(xPosition).Div(profilCount - 1);
            // Picks the first function whose closed X interval contains the start; where two
            // functions share a boundary X, the earlier one in the list wins.
            var function = functions.FirstOrDefault(p =>
                xPosition.IsGreaterOrEqualThan(p.Position.X) && xPosition.IsLessOrEqualThan(p.EndPosition.X));

            // If no function covers RangeMin, the series simply starts at the first covered
            // sample.
            if (function != null)
            {
                var firstPoint = isCurveTrack
                    ? new DataPoint(xPosition.ToDouble(),
                        function.Evaluate((byte) 0, xPosition).ToDouble(),
                        function.Evaluate((byte) 1, xPosition).ToDouble(),
                        function.Evaluate((byte) 2, xPosition).ToDouble())
                    : new DataPoint(xPosition.ToDouble(), function.Evaluate((byte) 0, xPosition).ToDouble());

                track.AddPoint(firstPoint);
            }

            // A zero or negative step, such as when RangeMax equals RangeMin, skips the walk
            // entirely. Otherwise the loop only stops once X reaches RangeMax.
            while (step.IsLessOrEqualThan(0) == false)
            {
                xPosition = xPosition.Add(step);
                // RangeMax itself is never sampled here; it is added separately after the cleanup
                // pass.
                if (xPosition.IsGreaterOrEqualThan(curveMeasureSystemAdapter.RangeMax))
                {
                    break;
                }

                // The function lookup is repeated only when X leaves the current function's
                // interval, so consecutive samples inside one function reuse it.
                if (function == null || xPosition.IsLessThan(function.Position.X) ||
                    xPosition.IsGreaterThan(function.EndPosition.X))
                {
                    function = functions.FirstOrDefault(p =>
                        xPosition.IsGreaterOrEqualThan(p.Position.X) && xPosition.IsLessOrEqualThan(p.EndPosition.X));

                    // X has already advanced, so an uncovered region is skipped one step at a time
                    // without adding points.
                    if (function == null)
                    {
                        continue;
                    }
                }

                // Interpolation functions are copied by their support points rather than sampled,
                // which keeps the exact points the function was built from.
                if (function is IInterpolationFunction interpolationFunction)
                {
                    foreach (var interpolationPoint in interpolationFunction.Points)
                    {
                        // Extended points already carry the value stored in A, so it is used
                        // directly as the fourth value instead of evaluating with selector 2.
                        if (interpolationPoint is ExtendedPoint kinematicPoint)
                        {
                            var p = isCurveTrack
                                ? new DataPoint(kinematicPoint.X.ToDouble(), kinematicPoint.Y.ToDouble(),
                                    function.Evaluate((byte) 1, kinematicPoint.X).ToDouble(),
                                    kinematicPoint.A.ToDouble())
                                : new DataPoint(kinematicPoint.X.ToDouble(),
                                    kinematicPoint.Y.ToDouble());
                            track.AddPoint(p);
                        }
                        else
                        {
                            // Other support points get their fourth value by evaluating the
                            // interpolation function with selector 2 at the point's X.
                            var p = isCurveTrack
                                ? new DataPoint(interpolationPoint.X.ToDouble(), interpolationPoint.Y.ToDouble(),
                                    function.Evaluate((byte) 1, interpolationPoint.X)
                                        .ToDouble(),
                                    interpolationFunction.Evaluate((byte) 2,
                                        interpolationPoint.X).ToDouble())
                                : new DataPoint(interpolationPoint.X.ToDouble(),
                                    interpolationPoint.Y.ToDouble());
                            track.AddPoint(p);
                        }
                    }

                    // Jumping X to the function's end stops the walk from sampling inside a range
                    // whose points were just added. The next step then starts from that end.
                    xPosition = interpolationFunction.EndPosition.X;
                }
                else
                {
                    // Curve tracks store the evaluations with selectors 0, 1 and 2; tappet tracks
                    // only store selector 0.
                    var p = isCurveTrack
                        ? new DataPoint(xPosition.ToDouble(),
                            function.Evaluate((byte) 0, xPosition).ToDouble(),
                            function.Evaluate((byte) 1, xPosition).ToDouble(),
                            function.Evaluate((byte) 2, xPosition).ToDouble())
                        : new DataPoint(xPosition.ToDouble(), function.Evaluate((byte) 0, xPosition).ToDouble());
                    track.AddPoint(p);
                }
            }

            // Cleanup pass. Points at or beyond RangeMax are dropped because the closing point is
            // added below. When two neighbouring points share the same X, the first of them is
            // dropped. Removal waits until after the scan so the indices stay valid.
            var invalidPoints = new List<DataPoint>();
            for (int i = 0; i < track.Points.Count; i += 1)
            {
                if (track.Points[i].X >= curveMeasureSystemAdapter.RangeMax.ToDouble())
                {
                    invalidPoints.Add(track.Points[i]);
                }
                else if (i + 1 < track.Points.Count && track.Points[i].X == track.Points[i + 1].X)
                {
                    invalidPoints.Add(track.Points[i]);
                }
            }

            foreach (var p in invalidPoints)
            {
                track.Points.Remove(p);
            }

            // The closing point at RangeMax is looked up again only if the last used function does
            // not cover it; if no function covers it, the series has no end point.
            xPosition = curveMeasureSystemAdapter.RangeMax;
            if (function == null || xPosition.IsLessThan(function.Position.X) ||
                xPosition.IsGreaterThan(function.EndPosition.X))
            {
                function = functions.FirstOrDefault(p =>
                    xPosition.IsGreaterOrEqualThan(p.Position.X) && xPosition.IsLessOrEqualThan(p.EndPosition.X));
            }

            if (function != null)
            {
                var point = isCurveTrack
                    ? new DataPoint(xPosition.ToDouble(),
                        function.Evaluate((byte) 0, xPosition).ToDouble(),
                        function.Evaluate((byte) 1, xPosition).ToDouble(),
                        function.Evaluate((byte) 2, xPosition).ToDouble())
                    : new DataPoint(xPosition.ToDouble(), function.Evaluate((byte) 0, xPosition).ToDouble());

                track.AddPoint(point);
            }

            // Counts the points after the closing point is added, so the limit check includes it.
            var c = track.PointCount;
            // Too many points, for example from dense interpolation functions, discard the
            // adjusted series in favour of uniform sampling with exactly the requested spacing.
            if (c > profilCount)
            {
                track = this.BuildUniformCurve(functions, curveMeasureSystemAdapter, tappetMeasureSystemAdapter,
                    profilCount, curveKind, isCurveTrack);
                track.IsClosed = true;
            }

            // Mode receives the adjusted point count even when the uniform series replaced the
            // adjusted one.
            track.Mode = c;

            return track;
        }

        /// <summary>
        /// Fills a series with at most profilCount points: one at RangeMin, profilCount - 2 evenly
        /// spaced interior samples and one at RangeMax. A point is left out wherever no function
        /// covers its X.
        /// </summary>
        private PointSeries BuildUniformCurve(List<BoundedCurveFunction> functions,
            IMeasureSystemAdapter curveMeasureSystemAdapter, IMeasureSystemAdapter tappetMeasureSystemAdapter,
            int profilCount, CurveKind curveKind, bool isCurveTrack)
        {
            var track = new PointSeries((ushort) 0, (uint) 0, 0, curveMeasureSystemAdapter.RangeMin.ToDouble(),
                tappetMeasureSystemAdapter.RangeMin.ToDouble(), curveMeasureSystemAdapter.RangeMax.ToDouble(),
                tappetMeasureSystemAdapter.RangeMax.ToDouble(), 0,
                (uint) (isCurveTrack ? ConstantLookup.Get2(13) : ConstantLookup.Get2(5)));

            var xPosition = curveMeasureSystemAdapter.RangeMin;
            // With RangeMin 0, RangeMax 360 and profilCount 5, the step is 90 and the samples fall
            // at 0, 90, 180, 270 and 360.
            var step = curveMeasureSystemAdapter.RangeMax.Sub(xPosition).Div(profilCount - 1);
            var function = functions.FirstOrDefault(p =>
                xPosition.IsGreaterOrEqualThan(p.Position.X) && xPosition.IsLessOrEqualThan(p.EndPosition.X));

            if (function != null)
            {
                var firstPoint = isCurveTrack
                    ? new DataPoint(xPosition.ToDouble(),
                        function.Evaluate((byte) 0, xPosition).ToDouble(),
                        function.Evaluate((byte) 1, xPosition).ToDouble(),
                        function.Evaluate((byte) 2, xPosition).ToDouble())
                    : new DataPoint(xPosition.ToDouble(), function.Evaluate((byte) 0, xPosition).ToDouble());

                track.AddPoint(firstPoint);
            }

            // The loop runs profilCount - 2 times because the first and last points are added
            // outside it.
            for (int i = 0; i < profilCount - 2; i += 1)
            {
                xPosition = xPosition.Add(step);
                if (function == null || xPosition.IsLessThan(function.Position.X) ||
                    xPosition.IsGreaterThan(function.EndPosition.X))
                {
                    function = functions.FirstOrDefault(p =>
                        xPosition.IsGreaterOrEqualThan(p.Position.X) && xPosition.IsLessOrEqualThan(p.EndPosition.X));

                    // An uncovered sample is skipped, but X has already moved on, so later samples
                    // keep their even spacing.
                    if (function == null)
                    {
                        continue;
                    }
                }

                var p = isCurveTrack
                    ? new DataPoint(xPosition.ToDouble(),
                        function.Evaluate((byte) 0, xPosition).ToDouble(),
                        function.Evaluate((byte) 1, xPosition).ToDouble(),
                        function.Evaluate((byte) 2, xPosition).ToDouble())
                    : new DataPoint(xPosition.ToDouble(), function.Evaluate((byte) 0, xPosition).ToDouble());
                track.AddPoint(p);
            }

            // The end point is set to RangeMax exactly, not reached by adding steps, so rounding
            // in the repeated additions cannot shift it.
            xPosition = curveMeasureSystemAdapter.RangeMax;
            if (function == null || xPosition.IsLessThan(function.Position.X) ||
                xPosition.IsGreaterThan(function.EndPosition.X))
            {
                function = functions.FirstOrDefault(p =>
                    xPosition.IsGreaterOrEqualThan(p.Position.X) && xPosition.IsLessOrEqualThan(p.EndPosition.X));
            }

            if (function != null)
            {
                var point = isCurveTrack
                    ? new DataPoint(xPosition.ToDouble(),
                        function.Evaluate((byte) 0, xPosition).ToDouble(),
                        function.Evaluate((byte) 1, xPosition).ToDouble(),
                        function.Evaluate((byte) 2, xPosition).ToDouble())
                    : new DataPoint(xPosition.ToDouble(), function.Evaluate((byte) 0, xPosition).ToDouble());

                track.AddPoint(point);
            }

            return track;
        }

        /// <summary>
        /// Always allows the save curve track command; the command argument is not read.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private bool OnSaveCurveTrackFileCanExecuteHandler(CommandContext2 command)
        {
            return true;
        }

        /// <summary>
        /// Saves the tappets of one track. An explicit TrackIndex parameter wins over the
        /// selection. The result is marked Success only when data was actually handed to storage or
        /// written to disk.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult OnSaveTappetTrackFileCommandHandler(IView view,
            Dictionary<ParameterName, object> parameters, CommandContext executionMode)
        {
            var result = new CommandResult();
            var modelFactory = AppStateManager.GetModel<IModelFactory>();

            var graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            var xMeasureSystem = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.XAxis);
            var yMeasureSystem = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.YAxis);

            // The checked data file collects several body parts in turn: a data section, a header,
            // the tappet curve and the compressed label.
            var dataFile = new CheckedDataFile();

            var dataSection = new DataSection();
            var header = new FileHeader((uint) 1, ResourceStringLoader.GetString(15214).ToCharArray(), (uint) 0, (uint) 1);
            dataFile.Body = dataSection;
            dataFile.Body = header;
            var trackIndex = 0;
            IGraphTrackAdapter trackAdapter = null;
            // With a TrackIndex parameter the track is fetched by index; otherwise the first
            // selected track adapter is used.
            if (parameters.ContainsKey(ParameterName.TrackIndex))
            {
                trackIndex = (int) parameters[ParameterName.TrackIndex];
                trackAdapter = graphAdapter.GetTrackAdapter(trackIndex);
            }
            else
            {
                trackAdapter = graphAdapter.AllTrackAdapters.FirstOrDefault(t => t.IsSelected);
            }

            // No track means nothing is written and the result goes back untouched.
            if (trackAdapter == null)
            {
                return result;
            }

            // Modes and directions not matched below leave the run direction code at 0.
            int runDirection = 0;
            if (trackAdapter.TrackMode == TrackMode.Default)
            {
                if (trackAdapter.WorkingDirection == WorkingDirection.WorkingDirectionPositive)
                {
                    runDirection = 1;
                }
                else if (trackAdapter.WorkingDirection == WorkingDirection.WorkingDirectionNegative)
                {
                    runDirection = 2;
                }
                else if (trackAdapter.WorkingDirection == WorkingDirection.WorkingDirectionReversing)
                {
                    runDirection = ConstantLookup.Get2(5);
                }
            }
            else if (trackAdapter.TrackMode == TrackMode.Append)
            {
                // Append mode only maps positive and negative directions; reversing or other
                // directions keep 0.
                if (trackAdapter.WorkingDirection == WorkingDirection.WorkingDirectionPositive)
                {
                    runDirection = ConstantLookup.Get2(61);
                }
                else if (trackAdapter.WorkingDirection == WorkingDirection.WorkingDirectionNegative)
                {
                    runDirection = ConstantLookup.Get2(9);
                }
            }

            // The tappet curve spans the X measure range and is sized by the track's tappet count.
            var tappetFile = new Curve((ushort) 0, (uint) 0, xMeasureSystem.RangeMin.ToDouble(),
                xMeasureSystem.RangeMax.ToDouble(), runDirection, graphAdapter.GetTappetAdapterCount(trackAdapter.Id));

            foreach (var tappetAdapter in graphAdapter.GetTappetAdaptersByTrackId(trackAdapter.Id))
            {
                // For the two append direction codes, the second value is the tappet length; for
                // every other code it is the tappet's end X.
                var tappet = new CurvePoint(tappetAdapter.Position.X.ToDouble(),
                    runDirection == ConstantLookup.Get2(61) | runDirection == ConstantLookup.Get2(9)
                        ? tappetAdapter.Length.ToDouble()
                        : tappetAdapter.EndPosition.X.ToDouble());
                tappetFile.AddPoint(tappet);
            }

            dataFile.Body = tappetFile;

            // Measure settings are first exported into memory so their bytes can be compressed
            // into the label part.
            using (var curveStream = new MemoryStream())
            {
                this.ExportMeasureSettings(curveStream, view, false);

                // The flag is 1 for any nonzero point distribution and 0 otherwise.
                int isMotionProfileTime = (int) modelFactory.PointDistribution != 0 ? 1 : 0;

                dataFile.Body = new CompressedLabel((uint) 1, (ushort) 1, xMeasureSystem.Unit, yMeasureSystem.Unit,
                    xMeasureSystem.ReferenceVelocity.ToDouble(), isMotionProfileTime);
                // Compress runs on the label just assigned to Body, so the settings bytes are
                // attached to that label.
                dataFile.Body.Compress(curveStream.ToArray());
            }

            // A storage handler in the parameters replaces the save dialog; a value of another
            // type is treated as no handler.
            IDataStorageHandler dataStorageHandler = parameters.ContainsKey(ParameterName.DataStorageHandler)
                ? parameters[ParameterName.DataStorageHandler] as IDataStorageHandler
                : null;

            if (dataStorageHandler != null)
            {
                // When the handler forbids saving, nothing is written and the result keeps its
                // default state.
                if (dataStorageHandler.IsDataSavingAllowed)
                {
                    var memoryStream = new MemoryStream();
                    using (var binaryWriter = new BinaryWriter(memoryStream))
                    {
                        dataFile.Serialize(binaryWriter);
                    }

                    // In this path the checksum is appended to the serialized bytes in memory
                    // before they are passed on with the body.
                    var data = dataFile.AppendChecksum(memoryStream.ToArray());
                    dataStorageHandler.Save(data, dataFile.Body);
                    result.ExecutionState = ExecutionState.Success;
                }
            }
            else
            {
                var dialogService = PresenterSession.GetService<IDialogService>();

                // A null or empty path from the dialog is treated as cancel and leaves the result
                // unchanged.
                var filePath = dialogService.OpenSaveBinaryDialog(
                    graphAdapter.OverrideControlSuspendUpdate, view, ResourceStringLoader.GetString(15133));
                if (!string.IsNullOrEmpty(filePath))
                {
                    // A path whose directory does not exist only shows an error message; no file
                    // is created.
                    if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                    {
                        dialogService.ShowMessage(
                            graphAdapter.OverrideControlSuspendUpdate,
                            view,
                            Resource.ResourceString35, MessageType.Error);
                    }
                    else
                    {
                        // FileMode.Create replaces any existing file at the path.
                        using (var binaryWriter = new BinaryWriter(File.Open(filePath, FileMode.Create)))
                        {
                            dataFile.Serialize(binaryWriter);
                        }

                        // The checksum is updated on the file itself after the writer is disposed,
                        // so it covers the complete file contents.
                        dataFile.UpdateFileChecksum(filePath);
                        result.ExecutionState = ExecutionState.Success;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Always allows the save tappet track command; the command argument is not read.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private bool OnSaveTappetTrackFileCanExecuteHandler(CommandContext2 command)
        {
            return true;
        }
    }
}
