/*
 * Handles the toolbar's load-from-PLC and save-curve-track commands. The load handler suspends
 * control-point updates on the graph adapter and reads bytes from a dialog storage handler, a list
 * of external handlers, or both, as the ToolbarSource parameter chooses. The save handler fills a
 * CheckedDataFile body in one of two ways: from an adjusted curve when the model is scaled or any
 * GraphicalObjectAdapter is present, or from a sample series of X-sorted graphical objects. It
 * then wraps the exported measure settings in a compressed label and writes the file, either
 * through a storage handler after a CRC self-check or to a file the user picks. After a successful
 * handler save, ExportCamTrack writes a second binary file if a settings file names an existing
 * directory.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model;
    using Lanrovel.Motion.Contracts.Model.Functions;
    using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.Presenter.Presenters;
    using Lanrovel.Motion.Contracts.View;
    using Lanrovel.Motion.Implementations.Presenter.Adapters;

    public partial class ToolBarPresenter : PresenterBase, IToolBarPresenter
    {
        /// <summary>
        /// The load command is always enabled; the command argument is not read.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool OnLoadCanExecuteHandler(CommandContext2 command)
        {
            return true;
        }

        /// <summary>
        /// Loads curve tracks from storage handlers taken from the parameters. Control-point
        /// updates stay suspended for the whole load and are resumed in the finally block, even
        /// when a load throws.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1809:AvoidExcessiveLocals")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult OnLoadPLCCommandHandler(IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
        {
            _logger.Trace("OnLoadPLCCommandHandler");
            ICommandResult result = new CommandResult();
            _logger.Trace("OnLoadPLCCommandHandler - initial Commandresult state: " + result);
            // Cast to the concrete GraphAdapter, because the IsControlPointUpdateSuspended flag
            // used below is set through that type; a null result is only traced here.
            GraphAdapter graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>() as GraphAdapter;
            if (graphAdapter == null)
            {
                _logger.Trace("OnLoadPLCCommandHandler - graphAdapter is null");
            }
            try
            {
                graphAdapter.IsControlPointUpdateSuspended = true;
                if (PresenterSession.GetService<IDialogService>() == null)
                {
                    _logger.Trace("OnLoadPLCCommandHandler - dialogService is null");
                }
                // ToolbarSource must be in the dictionary as a boxed DataSourceKind, otherwise the
                // indexer or the cast throws. With All, both branches run: the dialog handler
                // first, then the external list.
                DataSourceKind loadSavePlcSource = (DataSourceKind)parameters[ParameterName.ToolbarSource];
                if (loadSavePlcSource == DataSourceKind.Dialog || loadSavePlcSource == DataSourceKind.All)
                {
                    var dataStorageHandler = (IDataStorageHandler)parameters[ParameterName.DataStorageHandler];
                    result = this.BuildCurveTrackFromBytes(view, dataStorageHandler.Load());
                }
                if (loadSavePlcSource == DataSourceKind.External || loadSavePlcSource == DataSourceKind.All)
                {
                    var dataStorageHandlers = (List<IDataStorageHandler>)parameters[ParameterName.DataStorageHandlers];
                    // cntr is a 1-based index passed to LoadTrackFromBytes, so the first external
                    // handler gets 1. Each load overwrites result, so only the last one is
                    // returned. With All and an empty list, the dialog result is kept.
                    int cntr = 0;
                    foreach (var dataStorageHandler in dataStorageHandlers)
                    {
                        cntr++;
                        result = this.LoadTrackFromBytes(view, dataStorageHandler.Load(), cntr);
                    }
                }
                // Returning inside try still runs the finally block first, so updates are resumed
                // before the caller sees the result.
                return result;
            }
            finally
            {
                graphAdapter.IsControlPointUpdateSuspended = false;
            }
        }

        /// <summary>
        /// The load-from-PLC command is always enabled; the command argument is not read.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool OnLoadPLCCanExecuteHandler(CommandContext2 command)
        {
            return true;
        }

        /// <summary>
        /// Builds the curve track file and saves it through a storage handler or a save dialog.
        /// ExecutionState is only set on the Executed and Error paths below. On cancel, a missing
        /// directory, or a handler that disallows saving, the result is returned as created.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult OnSaveCurveTrackFileCommandHandler(IView view, Dictionary<ParameterName, object> parameters, CommandContext executionMode)
        {
            var result = new CommandResult();
            var graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            var factory = AppStateManager.GetModel<IModelFactory>();
            // Comparer used to order graphical objects by their X position before they become
            // samples.
            var xAxisComparer = new NumberComparer();
            var measureSystemX = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.X);
            var measureSystemY = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Y);

            var curveTrackFile = new CheckedDataFile();
            // Fixed header values; the body is then replaced step by step, and the compressed
            // label assigned later is what gets serialized.
            var curveTrackFileHeader = new FileHeader(
                1,
                "PlcOpenXml\0".ToCharArray(),
                Convert.ToUInt32(false),
                1);
            curveTrackFile.Body = new DataSection();
            curveTrackFile.Body = curveTrackFileHeader;

            // --- Start - Fill the content
            var graphicalObjects = graphAdapter.GetGraphicalObjectAdapters<GraphicalObjectAdapter2>().ToList();
            // The adjusted-curve path is taken for a scaled data model, or when any graphical
            // object is a GraphicalObjectAdapter; otherwise each object becomes a sample record.
            if (factory.DataModel == DataModelType.Scaled || graphicalObjects.Any(d => d is GraphicalObjectAdapter))
            {
                // ReSharper disable once TooWideLocalVariableScope
                bool hasRotaryArcLength = false;
                // Looks for any ExtendedPoint among the interpolation points of the bounded curve
                // components. The inner break ends the point loop and the outer break ends the
                // component loop, so the first hit stops the scan.
                foreach (var component in factory.GetComponents<BoundedCurveFunction>())
                {
                    var interpolationFunction = component as IInterpolationFunction;
                    if (interpolationFunction != null)
                    {
                        foreach (IPoint interpolationPoint in interpolationFunction.Points)
                        {
                            if (interpolationPoint is ExtendedPoint)
                            {
                                hasRotaryArcLength = true;
                                break;
                            }
                        }
                    }

                    if (hasRotaryArcLength)
                    {
                        break;
                    }
                }

                // Uses the model's own point count and distribution; ExportCamTrack calls the same
                // builder with the settings row count, Notch distribution and the rotary flag
                // forced true.
                curveTrackFile.Body = BuildAdjustedCurve(
                    factory.GetComponents<BoundedCurveFunction>().ToList(),
                    measureSystemX,
                    measureSystemY,
                    factory.AmountOfPoints,
                    factory.PointDistribution,
                    hasRotaryArcLength);
            }
            else
            {
                // The series carries the X and Y measure ranges as its bounds; samples are
                // appended in the order added below.
                var curveTrackParamBlockPackage = new SampleSeries(
                    (ushort)0,
                    0,
                    0,
                    measureSystemX.RangeMin.ToDouble(),
                    measureSystemY.RangeMin.ToDouble(),
                    measureSystemX.RangeMax.ToDouble(),
                    measureSystemY.RangeMax.ToDouble(),
                    0);

                // Sorting by X makes samples ascend along the X axis, whatever order the adapter
                // list had.
                var sortedGraphicalObjects = graphicalObjects.OrderBy(d => d.Position.X, xAxisComparer).ToList();
                foreach (var graphicalObject in sortedGraphicalObjects)
                {
                    // Each start sample takes position X as Id and Y as Velocity. The unscaled
                    // start conditions for indices 1, 4 and 5 go into Acceleration, Torque and
                    // Current when the object implements the matching adapter. Lambda goes into
                    // Voltage and C into Temperature; each missing adapter gives 0.0.
                    var curveTrackInterpolationPoint = new SampleRecord();
                    curveTrackInterpolationPoint.Id =
                        (uint)(graphicalObject.TargetTypeKey + graphicalObject.TargetTypeKeyMode);
                    curveTrackInterpolationPoint.Id = graphicalObject.Position.X.ToDouble();
                    curveTrackInterpolationPoint.Velocity = graphicalObject.Position.Y.ToDouble();
                    curveTrackInterpolationPoint.Acceleration = graphicalObject is ICoefficientAdapter
                                                                ? graphicalObject.Unscale(1, ((ICoefficientAdapter)graphicalObject).VelocityStartCondition).ToDouble()
                                                                : 0.0;
                    curveTrackInterpolationPoint.Torque = graphicalObject is AccelerationStartAdapter
                                                                    ? graphicalObject.Unscale(4, ((AccelerationStartAdapter)graphicalObject).AccelerationStartCondition).ToDouble()
                                                                    : 0.0;
                    curveTrackInterpolationPoint.Current = graphicalObject is IAspectRatioAdapter2
                                                            ? graphicalObject.Unscale(5, ((IAspectRatioAdapter2)graphicalObject).JerkStartCondition).ToDouble()
                                                            : 0.0;
                    curveTrackInterpolationPoint.Voltage = graphicalObject is ILambdaAdapter
                                                                              ? ((ILambdaAdapter)graphicalObject).Lambda.ToDouble()
                                                                              : 0.0;
                    curveTrackInterpolationPoint.Temperature = graphicalObject is CoefficientAdapter
                                                                         ? ((CoefficientAdapter)graphicalObject).C.ToDouble()
                                                                         : 0.0;
                    curveTrackParamBlockPackage.AddSample(curveTrackInterpolationPoint);

                    // special bahaviour on segmented data. synch with Segment, required on loaded data
                    var segment = factory.GetSegmentByComponentId(graphicalObject.ComponentId);
                    if (segment != null)
                    {
                        // if at least one is not set, we need to synch
                        if (!segment.IsMarginValueSettingSynchronized(MarginKind.Left, 1) ||
                            !segment.IsMarginValueSettingSynchronized(MarginKind.Left, 4) ||
                            !segment.IsMarginValueSettingSynchronized(MarginKind.Left, 5))
                        {
                            var endPointCurveTrackPoint = new SampleRecord();
                            endPointCurveTrackPoint.Id =
                                (uint)(graphicalObject.TargetTypeKey + graphicalObject.TargetTypeKeyMode);
                            // This path needs the object to be a CurveAdapter; any other type
                            // makes the cast throw InvalidCastException. The end sample fills no
                            // Temperature.
                            endPointCurveTrackPoint.Id = ((CurveAdapter)graphicalObject).EndPosition.X.ToDouble();
                            endPointCurveTrackPoint.Velocity = ((CurveAdapter)graphicalObject).EndPosition.Y.ToDouble();

                            endPointCurveTrackPoint.Acceleration = graphicalObject is IControlPointsAdapter
                                                                    ? graphicalObject.Unscale(1, ((IControlPointsAdapter)graphicalObject).VelocityEndCondition).ToDouble()
                                                                    : 0.0;
                            endPointCurveTrackPoint.Torque = graphicalObject is AccelerationEndAdapter
                                                                        ? graphicalObject.Unscale(4, ((AccelerationEndAdapter)graphicalObject).AccelerationEndCondition).ToDouble()
                                                                        : 0.0;
                            endPointCurveTrackPoint.Current = graphicalObject is IJerkEndConditionAdapter
                                                                ? graphicalObject.Unscale(5, ((IJerkEndConditionAdapter)graphicalObject).JerkEndCondition).ToDouble()
                                                                : 0.0;
                            endPointCurveTrackPoint.Voltage = graphicalObject is ILambdaAdapter
                                                                                   ? ((ILambdaAdapter)graphicalObject).Lambda.ToDouble()
                                                                                   : 0.0;
                            curveTrackParamBlockPackage.AddSample(endPointCurveTrackPoint);
                        }
                    }
                }

                // last element -> we need to check the ends of segmented graphical objects
                if (sortedGraphicalObjects.Count > 0)
                {
                    // The last sorted object always adds its end point, independent of the segment
                    // check above. Example: objects at X=0 and X=5 with synchronized segments give
                    // three samples: both starts, then the end of the one at X=5.
                    var last = sortedGraphicalObjects.Last();
                    var lastCurveTrackPoint = new SampleRecord();
                    lastCurveTrackPoint.Id = (uint)(last.TargetTypeKey + last.TargetTypeKeyMode);
                    lastCurveTrackPoint.Id = ((CurveAdapter)last).EndPosition.X.ToDouble();
                    lastCurveTrackPoint.Velocity = ((CurveAdapter)last).EndPosition.Y.ToDouble();

                    var velocityOnlyAdapter = last as IControlPointsAdapter;
                    lastCurveTrackPoint.Acceleration = velocityOnlyAdapter != null ? last.Unscale(1, velocityOnlyAdapter.VelocityEndCondition).ToDouble() : 0.0;

                    var accelerationOnlyAdapter = last as AccelerationEndAdapter;
                    lastCurveTrackPoint.Torque = accelerationOnlyAdapter != null ? last.Unscale(4, accelerationOnlyAdapter.AccelerationEndCondition).ToDouble() : 0.0;

                    var jerkOnlyAdapter = last as IJerkEndConditionAdapter;
                    lastCurveTrackPoint.Current = jerkOnlyAdapter != null ? last.Unscale(5, jerkOnlyAdapter.JerkEndCondition).ToDouble() : 0.0;

                    var arcLenghtAdapter = last as ILambdaAdapter;
                    lastCurveTrackPoint.Voltage = arcLenghtAdapter != null ? arcLenghtAdapter.Lambda.ToDouble() : 0.0;

                    curveTrackParamBlockPackage.AddSample(lastCurveTrackPoint);
                }

                // The finished series replaces the body.
                curveTrackFile.Body = curveTrackParamBlockPackage;
            }

            // --- End - Fill the content

            using (var unserializedContent = new MemoryStream())
            {
                // Measure settings are written into memory and then compressed into the label that
                // becomes the final body.
                this.ExportMeasureSettings(unserializedContent, view, false);
                // Any distribution other than Equidistant sets the flag, passed to the label as 1;
                // Equidistant passes 0.
                var isBigEndian = factory.PointDistribution != CurveKind.Equidistant;

                curveTrackFile.Body = new CompressedLabel(
                    (uint)1,
                    (ushort)1,
                    measureSystemX.Unit,
                    measureSystemY.Unit,
                    measureSystemX.ReferenceVelocity.ToDouble(),
                    isBigEndian ? 1 : 0);
                curveTrackFile.Body.Compress(unserializedContent.ToArray());
            }

            // ReSharper disable once AssignNullToNotNullAttribute
            var dataStorageHandler = parameters.ContainsKey(ParameterName.SaveDataStorageHandler) ? parameters[ParameterName.SaveDataStorageHandler] as IDataStorageHandler : null;
            if (dataStorageHandler != null)
            {
                // When saving is not allowed, nothing is written and the result keeps its initial
                // state.
                if (dataStorageHandler.IsDataSavingAllowed)
                {
                    // Prepare saving: serialize to memory and update check sum from memory
                    var stream = new MemoryStream();
                    // Disposing the writer also closes the MemoryStream, but ToArray still returns
                    // its bytes after closing.
                    using (var binaryWriter = new BinaryWriter(stream))
                    {
                        curveTrackFile.Serialize(binaryWriter);
                    }

                    byte[] memory = curveTrackFile.AppendChecksum(stream.ToArray());
                    // Checks the payload from offset 8 together with the first appended copy of
                    // its checksum; over a correct checksum the CRC comes out as 0.
                    byte[] cs = new byte[memory.Length - 12];
                    // Example: with 100 bytes in memory, cs holds 88 bytes copied from indices 8
                    // through 95, leaving out the first 8 bytes and the last 4.
                    for (int j = 8; j < memory.Length - 4; j += 1)
                    {
                        cs[j - 8] = memory[j];
                    }

                    // Data is handed to the handler only when the CRC check yields zero; otherwise
                    // the command reports Error and nothing is saved.
                    if (curveTrackFile.CalculateCrc(cs) == 0)
                    {
                        // The body's Mode is passed as an int, or 0 when there is no body.
                        dataStorageHandler.Save(
                            memory,
                            curveTrackFile.Body,
                            curveTrackFile.Body != null
                                ? (int)curveTrackFile.Body.Mode
                                : 0);
                        // Must follow Save, because it reads the checksum and time code the
                        // handler recorded for that write.
                        this.ExportCamTrack(measureSystemX.ReferenceVelocity.ToDouble(), dataStorageHandler.LastWrittenChecksum, dataStorageHandler.LastWrittenTimeCode);
                        result.ExecutionState = ExecutionState.Executed;
                    }
                    else
                    {
                        result.ExecutionState = ExecutionState.Error;
                    }
                }
            }
            else
            {
                // Show save dialog
                var dialogService = PresenterSession.GetService<IDialogService>();
                // Dialog path when no handler was passed; an empty or null path means the user
                // cancelled.
                string filePath = dialogService.OpenSaveBinaryDialog(
                    graphAdapter.OverrideControlSuspendUpdate,
                    view,
                    Resource.FileSelctionExportUrl);

                // User aborted?
                if (!string.IsNullOrEmpty(filePath))
                {
                    // A path whose directory does not exist only shows an error message; no file
                    // is created and the result is unchanged.
                    if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                    {
                        dialogService.ShowMessage(
                            graphAdapter.OverrideControlSuspendUpdate,
                            view,
                            Resource.ResourceString35,
                            MessageType.Error);
                    }
                    else
                    {
                        // Save file named by user and current settings.
                        using (var binaryWriter = new BinaryWriter(System.IO.File.Open(filePath, FileMode.Create)))
                        {
                            curveTrackFile.Serialize(binaryWriter);
                        }

                        // Runs after the using block, so the writer has flushed and closed the
                        // file before its checksum is updated.
                        curveTrackFile.UpdateFileChecksum(filePath);
                        result.ExecutionState = ExecutionState.Executed;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes a cam-track export file beside the normal save. All exceptions are swallowed, so
        /// a failure here never changes the save command's result.
        /// </summary>
        private void ExportCamTrack(double referenceVelocity, int checksum, int timeCode)
        {
            try
            {
                // Without a save.xml in the application support directory, no export happens.
                string settings = Path.Combine(Lanrovel.Motion.Common.Environment.ApplicationSupportDirectory, "save.xml");
                if (!File.Exists(settings))
                {
                    return;
                }

                string[] contantLines = File.ReadAllLines(settings);
                int rowAmount = 90;
                string pathValue = string.Empty;
                // Lines are matched by prefix, and later matches override earlier ones. For
                // example, "tas_row_amount: 120" gives 120, and "tas_row_amount: abc" falls back
                // to 90, because a failed TryParse leaves 0.
                foreach (string line in contantLines)
                {
                    if (line.StartsWith("tas_row_amount:"))
                    {
                        if (!int.TryParse(line.Replace("tas_row_amount:", string.Empty).Trim(), out rowAmount))
                        {
                            rowAmount = 90;
                        }
                    }
                    else if (line.StartsWith("tas_path:"))
                    {
                        pathValue = line.Replace("tas_path:", string.Empty).Trim();
                        // A path whose directory does not exist is cleared, though a later
                        // tas_path line can set it again.
                        if (!Directory.Exists(pathValue))
                        {
                            pathValue = string.Empty;
                        }
                    }
                }

                if (string.IsNullOrEmpty(pathValue))
                {
                    return;
                }

                var graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
                IMeasureSystemAdapter measureSystem = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.X);
                IMeasureSystemAdapter measureSystemX = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Y);
                var factory = AppStateManager.GetModel<IModelFactory>();
                List<BoundedCurveFunction> components = factory.GetComponents<BoundedCurveFunction>().ToList();
                // Rebuilds the curve from the current components with the row count read above,
                // passing the X measure system first and the Y system second.
                var curveTrackFile = this.BuildAdjustedCurve(components, measureSystem, measureSystemX, rowAmount, CurveKind.Notch, true);
                string sName = factory.CamTrackName;
                // The file is named after the model's cam-track name; an existing file is deleted
                // first, so OpenOrCreate starts from an empty file.
                var fullPath = Path.Combine(pathValue, sName + ".curvetrack");
                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                }

                FileStream fileStream = new FileStream(fullPath, FileMode.OpenOrCreate);
                BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                // Header of five ints: 1, the checksum, the time code, the point count and 82. For
                // example, 90 points give a 20-byte header followed by 90 records.
                binaryWriter.Write(1);
                binaryWriter.Write(checksum);
                binaryWriter.Write(timeCode);
                binaryWriter.Write(curveTrackFile.IsClosed.Count);
                binaryWriter.Write(82);
                // Each record holds X, the reference velocity, 0.0, then Y, Z and W of the point.
                foreach (DataPoint dataPoint in curveTrackFile.IsClosed)
                {
                    binaryWriter.Write(dataPoint.X);
                    binaryWriter.Write(referenceVelocity);
                    binaryWriter.Write(0.0);
                    binaryWriter.Write(dataPoint.Y);
                    binaryWriter.Write(dataPoint.Z);
                    binaryWriter.Write(dataPoint.W);
                }

                // Flushes the stream, then closes the writer and the stream explicitly, since
                // neither is in a using block.
                fileStream.Flush();
                binaryWriter.Close();
                fileStream.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
