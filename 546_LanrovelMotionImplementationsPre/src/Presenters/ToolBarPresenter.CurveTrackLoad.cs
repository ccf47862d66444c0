/*
 * Loads a saved curve track into the graph model, either from a file picked in a dialog or from a
 * byte buffer. The file route verifies the checksum through CheckedDataFile. The buffer route runs
 * CheckTrackDataConsistency first. Both routes then let CheckedDataFile restore its content from a
 * BinaryReader and pass it to ApplyCurveTrack. ApplyCurveTrack clears every model component,
 * rebuilds segments and curve components from whichever of three content forms is present, and
 * empties the undo history. The command's can-execute handler returns true unconditionally.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Contracts.View.Views;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Implementations.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    public partial class ToolBarPresenter : PresenterBase, IToolBarPresenter, Lanrovel.Motion.Contracts.EditorFacade.IPresenter
    {
        /// <summary>
        /// Handles the load command. If the chosen path does not exist or fails the checksum check,
        /// it returns a fresh CommandResult with no state set, and the current graph is left as it
        /// is. Only a file that passes both checks is restored, applied and answered with
        /// ApplyCurveTrack's result.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private ICommandResult OnLoadCurveTrackFileCommandHandler(Lanrovel.Motion.Contracts.EditorFacade.IView view,
            Dictionary<ParameterName, object> parameters,
            CommandContext executionMode)
        {
            #region Add to artificial code coverage by testcase ToolBarPresenterUnitTest.UI_OnToolBarLoadSynchronousCommandHandler

            CommandResult commandResult = new CommandResult();
            // The cast assumes the registered IGraphAdapter is the concrete GraphAdapter. Here it
            // only supplies OverrideControlSuspendUpdate to the dialog call.
            var  graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();

            // The `as string` turns a non-string dialog result into null. File.Exists returns
            // false for null, so that case also ends at the next check.
            string file = PresenterSession.GetService<IDialogService>().OpenLoadBinaryDialog(
                              graphAdapter.OverrideControlSuspendUpdate, view, "") as string;

            if (!File.Exists(file))
            {
                return commandResult;
            }

            CheckedDataFile swInfo = new CheckedDataFile();
            
            // The checksum is checked before any content is read, so a failing file returns before
            // ApplyCurveTrack can clear the model.
            if (!swInfo.VerifyChecksum(file))
            {
                return commandResult;
            }

            FileStream inStream = new FileStream(file, FileMode.Open, FileAccess.Read);

            // Disposing the BinaryReader also closes inStream.
            using (BinaryReader reader = new BinaryReader(inStream))
            {
                swInfo.restoreDataContainerContent(reader);
            }

            inStream.Close();

            Lanrovel.Motion.Contracts.Presenter.ICommandResult commandResultFilledWithTrackData = this.ApplyCurveTrack(view, swInfo);

            return commandResultFilledWithTrackData;

            #endregion
        }

        /// <summary>
        /// Accepts a buffer only if a CRC computed by rootFrame over its content, after the 8-byte
        /// header, comes out zero. A second layout, recognised by marker characters near the end,
        /// gets one retry with a slightly longer range. Any other nonzero result rejects the
        /// buffer.
        /// </summary>
        private Boolean CheckTrackDataConsistency(CheckedDataFile rootFrame, byte[] data)
        {
            // Ten bytes is the minimum: the 8-byte header, at least one content byte, and the
            // final byte that the first CRC pass leaves out.
            if( data.Length <= 9 ) // detected unknown binary format
            {
                return false;
            }
            
            System.IO.Stream mainStream = new System.IO.MemoryStream(data);
            BinaryReader reader1 = new BinaryReader(mainStream);
            reader1.ReadUInt32(); // skip versionID
            reader1.ReadUInt32(); // skip number of segments
            
            // check data consistency of whole data, not only WM3
            byte[] sumInput1 = reader1.ReadBytes((Int32)(mainStream.Length - 9)); // last byte is missing crc byte
            // For a 100-byte buffer, the header takes bytes 0–7 and this pass covers bytes 8–98
            // (91 bytes), excluding the last byte. Zero is the accepted result.
            UInt32 result1 = rootFrame.CalculateCrc(sumInput1);
            // A nonzero CRC is not final. If the bytes 8, 22, 82 and 23 places from the end hold
            // '[', ']', '{' and '}', a second pass runs. Otherwise the buffer is rejected.
            if( result1 != 0 )
            {
                // Check if track file has been saved with predecessor version
                if (( data[data.Length -8] == (byte)'[' ) 
                   && (data[data.Length-22] == (byte)']' )
                   && (data[data.Length-82] == (byte)'{' )
                   && ( data[data.Length -23] == (byte)'}' ))
                {
                    // Rewinds to just after the header and computes the CRC through the very last
                    // byte. For 100 bytes that is bytes 8–99 (92 bytes), one more than the first
                    // pass.
                    mainStream.Seek(8, SeekOrigin.Begin);
                    byte[] sumInput2 = reader1.ReadBytes((Int32)(mainStream.Length - 8)); 
                    UInt32 result2 = rootFrame.CalculateCrc(sumInput2);    
                    if (result2 != 0) 
                    { 
                        return false; 
                    }
                }
                else
                {
                    return false;
                }
            }

            reader1.Close();
            mainStream.Close();

            return true;
        }

        /// <summary>
        /// Loads a track from memory. A null buffer, a buffer of 9 bytes or fewer, or one that
        /// fails CheckTrackDataConsistency yields an ExecutionState.Disabled result, and the graph
        /// is not touched. Otherwise the bytes are restored into the same CheckedDataFile that
        /// computed the CRC, then applied.
        /// </summary>
        private ICommandResult BuildCurveTrackFromBytes(Lanrovel.Motion.Contracts.EditorFacade.IView view, byte[] data)
        {
            #region Add to artificial code coverage by testcase ToolBarPresenterUnitTest.UI_OnToolBarLoadSynchronousCommandHandler

            CheckedDataFile rootFrame = new CheckedDataFile();

            // Uses the same 9-byte threshold as CheckTrackDataConsistency, so a null buffer never
            // reaches it.
            if (data != null && data.Length > 9)
            {
                if (!CheckTrackDataConsistency(rootFrame, data))
                {
                    return new CommandResult() { ExecutionState = ExecutionState.Disabled };
                }
                
                System.IO.MemoryStream ms = new System.IO.MemoryStream(data);

                using (BinaryReader reader = new BinaryReader(ms))
                {
                    rootFrame.restoreDataContainerContent(reader);
                }
                ms.Close();

                return this.ApplyCurveTrack(view, rootFrame);
            }

            return new CommandResult() { ExecutionState = ExecutionState.Disabled };

            #endregion
        }

        #region Add to artificial code coverage by testcase ToolBarPresenterUnitTest.UI_OnToolBarLoadSynchronousCommandHandler

        /// <summary>
        /// Rebuilds the model from a restored track. Body takes precedence, then
        /// trackContentLegacy, then trackContentOld, and only the first non-null one is used. When
        /// none is present, the model is still cleared. Every path ends by clearing undo history
        /// and returning Enabled.
        /// </summary>
        private ICommandResult ApplyCurveTrack(Lanrovel.Motion.Contracts.EditorFacade.IView view, CheckedDataFile trackFile)
        {
            #region Add to artificial code coverage by testcase ToolBarPresenterUnitTest.UI_OnToolBarLoadSynchronousCommandHandler

            // Clear current Graph
            CommandResult commandResult = new CommandResult();

            var graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            var modelFac = AppStateManager.GetModel<IModelFactory>();
            var numberFactory = (INumberSet)PresenterSession.NumberSet;
            String deviceStrategyName = AppStateManager.GetCurrentDeviceStrategyType(PresenterSession);

            // The two measure systems are fetched before clearing. The legacy and old branches
            // overwrite their ranges from the file.
            IMeasureSystem  scalingUnits = modelFac.GetAppliedMeasureSystem(MeasureSystemType.AccelerationStep);
            IMeasureSystem  posScalingUnits = modelFac.GetAppliedMeasureSystem(MeasureSystemType.PositionStep);            

            // Clearing comes before the branch, so a file with unrecognised content still leaves
            // an empty graph.
            modelFac.ClearAllComponents();

            // new MCS Track Data - e.g. TM6.1
            if (trackFile.Body != null)
            {
                // The body bytes are handed unchanged to ImportGraphDocument, which builds the
                // graph itself. No range or segment handling here applies to them.
                using (MemoryStream ms = new MemoryStream(trackFile.Body.GetData()))
                {
                    ImportGraphDocument(ms, view, true, false);
                }
            }
            // old Track Data Format - e.g. T5.1 Track Data
            else if( trackFile.trackContentLegacy != null )
            {
                // The file fields map as follows: Label and Attributes set the range of
                // scalingUnits, and Index and Offset set the range of posScalingUnits.
                scalingUnits.RangeMin = numberFactory.CreateNumber(trackFile.trackContentLegacy.Label); 
                scalingUnits.RangeMax = numberFactory.CreateNumber(trackFile.trackContentLegacy.Attributes);
                posScalingUnits.RangeMin = numberFactory.CreateNumber(trackFile.trackContentLegacy.Index); 
                posScalingUnits.RangeMax = numberFactory.CreateNumber(trackFile.trackContentLegacy.Offset);

                // Consecutive records with different Ids form a segment from the earlier Id to the
                // later one. For Ids [0,0,5,5,9], the first record only seeds prevSegmentInfo. The
                // second shares Id 0 and replaces it. The third builds the segment 0→5. The fourth
                // replaces prevSegmentInfo again. The fifth builds 5→9.
                SampleRecord prevSegmentInfo = null;
                foreach (SampleRecord segmentInfo in trackFile.trackContentLegacy.details)
                {
                    if (prevSegmentInfo == null)
                    {
                        prevSegmentInfo = segmentInfo;
                        continue;
                    }

                    // Within a run of equal Ids, only the last record stays in prevSegmentInfo.
                    // The queries below collect the whole run again for the margin comparisons.
                    if (prevSegmentInfo.Id == segmentInfo.Id)
                    {
                        prevSegmentInfo = segmentInfo;
                        continue;
                    }
                    
                    List<SampleRecord> prevSegmentInfos = trackFile.trackContentLegacy.details.Where(s => s.Id == prevSegmentInfo.Id).ToList();
                    List<SampleRecord> segmentInfos = trackFile.trackContentLegacy.details.Where(s => s.Id == segmentInfo.Id).ToList();

                    INumber unit = numberFactory.CreateNumber(prevSegmentInfo.Id);
                    INumber unit2 = numberFactory.CreateNumber(segmentInfo.Id);
                    INumber unit3 = numberFactory.CreateNumber(prevSegmentInfo.Velocity);
                    INumber unit4 = numberFactory.CreateNumber(segmentInfo.Velocity);

                    // The segment starts at the earlier Id, and its length is the Id difference: 5
                    // − 0 = 5 in the example above.
                    ISegment currentSegment = modelFac.CreateSegment(numberFactory, unit, unit2.Sub(unit));
                    
                    // A boundary held by one record marks margins 1, 4 and 5 as synchronized. With
                    // two or more records, margin 1 is synchronized when the first two records'
                    // Acceleration matches, margin 4 when Torque matches, and margin 5 when
                    // Current matches.
                    if (prevSegmentInfos.Count() == 1)
                    {
                        currentSegment.SetMarginValueSettingSynchronized(MarginKind.Start, 1, true);
                        currentSegment.SetMarginValueSettingSynchronized(MarginKind.Start, 4, true);
                        currentSegment.SetMarginValueSettingSynchronized(MarginKind.Start, 5, true);
                    }
                    else
                    {
                        currentSegment.SetMarginValueSettingSynchronized(MarginKind.Start, 1, prevSegmentInfos[0].Acceleration == prevSegmentInfos[1].Acceleration);
                        currentSegment.SetMarginValueSettingSynchronized(MarginKind.Start, 4, prevSegmentInfos[0].Torque == prevSegmentInfos[1].Torque);
                        currentSegment.SetMarginValueSettingSynchronized(MarginKind.Start, 5, prevSegmentInfos[0].Current == prevSegmentInfos[1].Current);
                    }

                    if (segmentInfos.Count() == 1)
                    {
                        currentSegment.SetMarginValueSettingSynchronized(MarginKind.End, 1, true);
                        currentSegment.SetMarginValueSettingSynchronized(MarginKind.End, 4, true);
                        currentSegment.SetMarginValueSettingSynchronized(MarginKind.End, 5, true);
                    }
                    else
                    {
                        currentSegment.SetMarginValueSettingSynchronized(MarginKind.End, 1, segmentInfos[0].Acceleration == segmentInfos[1].Acceleration);
                        currentSegment.SetMarginValueSettingSynchronized(MarginKind.End, 4, segmentInfos[0].Torque == segmentInfos[1].Torque);
                        currentSegment.SetMarginValueSettingSynchronized(MarginKind.End, 5, segmentInfos[0].Current == segmentInfos[1].Current);
                    }


                    ISupportedCurve curve = null;
                    // Keys are scanned in ascending TargetKey order, so the last one that
                    // qualifies wins. The result is the largest nonzero TargetKey not above
                    // curveType. For keys 0, 10, 20 and 30 with curveType 23, the key 20 is
                    // chosen. If no key qualifies, curve stays null and no component is created.
                    foreach (var key in modelFac.SupportedCurves.OrderBy(x => x.TargetKey).ToArray())
                    {
                        if (key.TargetKey != 0 & (key.TargetKey <= (uint)prevSegmentInfo.curveType))
                        {
                            curve = key;
                        }
                    }

                    if (curve != null)
                    {
                        // The curve runs from (earlier Id, earlier Velocity) to (later Id, later
                        // Velocity).
                        IComponent mathObject = modelFac.CreateMathematicalObject(
                            curve.CurveId,
	                        deviceStrategyName,
                            numberFactory,
                            new Point2D(unit, unit3),
                            new Point2D(unit2, unit4));

                        if (mathObject != null)
                        {
                            // The difference between curveType and the chosen key becomes
                            // TargetTypeMode: 23 − 20 = 3 in the example above. An exact match
                            // leaves TargetTypeMode at the value set by CreateMathematicalObject.
                            if (curve.TargetKey < (uint)prevSegmentInfo.curveType)
                            {
                                mathObject.TargetTypeMode = (int)prevSegmentInfo.curveType - curve.TargetKey;
                            }

                            // The adapter is fetched once and serves every Scale call below. Scale
                            // index 1 is paired with Acceleration, 4 with Torque and 5 with
                            // Current, the same index pairing used for the margins.
                            GraphicalObjectAdapter2 velocityUnitAdapter = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter2>(mathObject.ComponentId);
                            modelFac.AttachComponentToSegment(mathObject.ComponentId, currentSegment.SegmentId);

                            IVelocityStartFunction hasVelocityStartCondition = mathObject as IVelocityStartFunction;
                            if (hasVelocityStartCondition != null && hasVelocityStartCondition.IsVelocityStartConditionAdjustable)
                            {
                                // Each boundary condition is set only if the component implements
                                // that interface and reports the condition as adjustable. The
                                // earlier record feeds start values and the later record feeds end
                                // values.
                                hasVelocityStartCondition.VelocityStartCondition = velocityUnitAdapter.Scale(1, numberFactory.CreateNumber(prevSegmentInfo.Acceleration));
                            }

                            IVelocityEndFunction hasVelocityEndCondition = mathObject as IVelocityEndFunction;
                            if (hasVelocityEndCondition != null && hasVelocityEndCondition.IsVelocityEndConditionAdjustable)
                            {
                                hasVelocityEndCondition.VelocityEndCondition = velocityUnitAdapter.Scale(1, numberFactory.CreateNumber(segmentInfo.Acceleration));
                            }
                            
                            IAccelerationStartAdjustable hasAccelerationStartCondition = mathObject as IAccelerationStartAdjustable;
                            if (hasAccelerationStartCondition != null && hasAccelerationStartCondition.IsAccelerationStartConditionAdjustable)
                            {
                                hasAccelerationStartCondition.AccelerationStartCondition = velocityUnitAdapter.Scale(4, numberFactory.CreateNumber(prevSegmentInfo.Torque));
                            }

                            IAccelerationEndAdjustable hasAccelerationEndCondition = mathObject as IAccelerationEndAdjustable;
                            if (hasAccelerationEndCondition != null && hasAccelerationEndCondition.IsAccelerationEndConditionAdjustable)
                            {
                                hasAccelerationEndCondition.AccelerationEndCondition = velocityUnitAdapter.Scale(4, numberFactory.CreateNumber(segmentInfo.Torque));
                            }

                            IJerkStartAdjustable hasJerkStartCondition = mathObject as IJerkStartAdjustable;
                            if (hasJerkStartCondition != null && hasJerkStartCondition.IsJerkStartConditionAdjustable)
                            {
                                hasJerkStartCondition.JerkStartCondition = velocityUnitAdapter.Scale(5, numberFactory.CreateNumber(prevSegmentInfo.Current));
                            }

                            IJerkEndAdjustable hasJerkEndCondition = mathObject as IJerkEndAdjustable;
                            if (hasJerkEndCondition != null && hasJerkEndCondition.IsJerkEndConditionAdjustable)
                            {
                                hasJerkEndCondition.JerkEndCondition = velocityUnitAdapter.Scale(5, numberFactory.CreateNumber(segmentInfo.Current));
                            }

                            ILambdaFunction hasLambda = mathObject as ILambdaFunction;
                            if (hasLambda != null)
                            {
                                // Lambda and C take the earlier record's Voltage and Temperature
                                // unscaled.
                                hasLambda.Lambda = numberFactory.CreateNumber(prevSegmentInfo.Voltage);
                            }

                            ISineLineCombinationFunction sineLine = mathObject as ISineLineCombinationFunction;
                            if (sineLine != null)
                            {
                                sineLine.C = numberFactory.CreateNumber(prevSegmentInfo.Temperature);
                            }

                            ComponentAdapter compAdapter = (ComponentAdapter)graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(mathObject.ComponentId);
                            if (compAdapter != null)
                            {
                                // The newly built component is left selected in the graph.
                                compAdapter.IsSelected = SelectionState.Selected;
                                compAdapter.SelectedControlPointIndex = -1;
                            }
                            
                        } // mathOject != null

                        // prevSegmentInfo advances only when a curve was found. When no curve is
                        // found, the next record with a different Id is paired with the same
                        // earlier record.
                        prevSegmentInfo = segmentInfo;
                    } // curve != null
                } // foreach segmentInfo

            }
            else if (trackFile.trackContentOld != null)
            {               
                scalingUnits.RangeMin = numberFactory.CreateNumber(trackFile.trackContentOld.Label);
                scalingUnits.RangeMax = numberFactory.CreateNumber(trackFile.trackContentOld.Attributes);
                posScalingUnits.RangeMin = numberFactory.CreateNumber(trackFile.trackContentOld.Index);
                posScalingUnits.RangeMax = numberFactory.CreateNumber(trackFile.trackContentOld.Offset);

                // The old form builds at most one segment, from the first and last points. An
                // empty points list gives nulls here, so no segment is created.
                DataPoint point1 = trackFile.trackContentOld.points.FirstOrDefault();
                DataPoint point2 = trackFile.trackContentOld.points.LastOrDefault();

                if (point1 != null && point2 != null)
                {
                    // The segment spans scalingUnits' RangeMin to RangeMax, with all margins
                    // synchronized at both ends.
                    ISegment currentSegment = modelFac.CreateSegment(numberFactory, scalingUnits.RangeMin, scalingUnits.RangeMax.Sub(scalingUnits.RangeMin));

                    currentSegment.SetMarginValueSettingSynchronized(MarginKind.Start, 1, true);
                    currentSegment.SetMarginValueSettingSynchronized(MarginKind.Start, 4, true);
                    currentSegment.SetMarginValueSettingSynchronized(MarginKind.Start, 5, true);
                    currentSegment.SetMarginValueSettingSynchronized(MarginKind.End, 1, true);
                    currentSegment.SetMarginValueSettingSynchronized(MarginKind.End, 4, true);
                    currentSegment.SetMarginValueSettingSynchronized(MarginKind.End, 5, true);

                    // Component type 10 is created between the first and last points.
                    IComponent  mathObject = modelFac.CreateMathematicalObject(
                        10, deviceStrategyName, numberFactory,
                        new Point2D(numberFactory.CreateNumber(point1.X), numberFactory.CreateNumber(point1.Y)),
                        new Point2D(numberFactory.CreateNumber(point2.X), numberFactory.CreateNumber(point2.Y)));
                    
                    modelFac.AttachComponentToSegment(mathObject.ComponentId, currentSegment.SegmentId);

                    // If the component implements IInterpolationFunction, every stored point is
                    // copied in file order as its point list, not just the two endpoints.
                    if (mathObject is IInterpolationFunction)
                    {
                        List<IPoint> points = new List<IPoint>(trackFile.trackContentOld.points.Count);
                        trackFile.trackContentOld.points.ForEach(p => points.Add(
                            new Point2D(numberFactory.CreateNumber(p.X), numberFactory.CreateNumber(p.Y))));
                        ((mathObject as IInterpolationFunction)).Points = new System.Collections.ObjectModel.ReadOnlyCollection<IPoint>(points);
                    }
                }

            }
            // Clearing undo history after the rebuild means the cleared and reloaded state cannot
            // be stepped back.
            PresenterSession.GetManager<IUndoRedoManager>().Clear();

            commandResult.ExecutionState = ExecutionState.Enabled;
            return commandResult;

            #endregion
        }

        #endregion Add to artificial code coverage by testcase ToolBarPresenterUnitTest.UI_OnToolBarLoadSynchronousCommandHandler

        /// <summary>
        /// The load command can run in any state. Whether anything changes is decided by the checks
        /// in the handler.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        private bool OnLoadCurveTrackFileCanExecuteHandler(CommandContext2 command)
        {
            return true;
        }
    }
}
