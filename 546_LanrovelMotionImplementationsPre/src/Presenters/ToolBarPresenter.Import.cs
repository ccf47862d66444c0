/*
 * Rebuilds the motion model from an XML motion package read from a stream, replacing the
 * components that were there before. ImportGraphDocument loads the document and, when the old
 * layout is kept, first rejects a file with more tracks than the model has. It then clears the
 * factory and reads, in order, measure systems, the segment lock, segments, track working
 * directions, discrete mathematical objects and, when the old layout is kept, tappets. Segment ids
 * from the file are mapped to the ids the factory assigns, so that objects read later attach to
 * the right segment. While objects are created, the time measure system uses the file's scaling;
 * afterwards the previous scaling is restored and every component is updated if the two differ.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Model.Functions.Tappets;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Implementations.Presenter.Adapters;
using Environment = Lanrovel.Motion.Common.Environment;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    public partial class ToolBarPresenter : PresenterBase, IToolBarPresenter, IPresenter
    {
        /// <summary>
        /// Returns false only when the old layout is kept and the file lists more tracks than the
        /// model has. Returns true after the missing-schema message and after a completed import. A
        /// malformed document shows an error and rethrows the XmlException. The stream is read from
        /// its current position.
        /// </summary>
        private bool ImportGraphDocument(Stream _stream, IView _view, bool _isTimeAxis, bool _keepOldTrackLayout)
        {
            var graphAdapter = (GraphAdapter)AppStateManager.GetAdapter<IGraphAdapter>();
            if (graphAdapter == null)
            {
                _logger.Trace("Motion graph adapter not found!");
            }

            // The dialog service shows every error message in this method, each time passing the
            // graph adapter's OverrideControlSuspendUpdate and the view.
            var dlgService = PresenterSession.GetService<IDialogService>();
            if (dlgService == null)
            {
                _logger.Trace("Dialog service not found!");
            }

            var modelFactory = AppStateManager.GetModel<IModelFactory>();
            if (modelFactory == null)
            {
                _logger.Trace("Model factory not found!");
            }

            // The session number set turns the float and double values read for the measure
            // systems into model numbers.
            var numberSet = (INumberSet)PresenterSession.NumberSet;
            if (numberSet == null)
            {
                _logger.Trace("Number set not found!");
            }

            // Maps each segmentId written in the file to the SegmentId the factory assigns when it
            // recreates the segment. For example, file segment 7 recreated as segment 2 gives the
            // entry 7 -> 2, and a discrete object tagged segmentId 7 is later attached to segment
            // 2.
            var segmentIdCrossRef = new Dictionary<int, int>();

            // The schema file must exist under the static file directory. If it is missing, a
            // critical message is shown and true is returned before the stream is read or the
            // model is touched.
            var schemaFilePath = Path.Combine(Environment.StaticFileDirectoryPath, "Resources\\mci_motion_wizard.xsd");
            if (!File.Exists(schemaFilePath))
            {
                dlgService.ShowMessage(graphAdapter.OverrideControlSuspendUpdate, _view,
                    Resource.ResourceString37, MessageType.Critical);
                return true;
            }

            XDocument xmlDateien = null;
            var position = _stream.Position;
            try
            {
                // XDocument.Load reads from the stream's current position to its end.
                xmlDateien = XDocument.Load(_stream);
            }
            catch (XmlException)
            {
                // On malformed XML the user sees a critical message and the exception is rethrown;
                // the model has not been changed at this point.
                dlgService.ShowMessage(graphAdapter.OverrideControlSuspendUpdate, _view,
                    Resource.ResourceString31, MessageType.Critical);
                throw;
            }

            var xmlSchemaSet = new XmlSchemaSet();
            xmlSchemaSet.Add("", schemaFilePath);

            // Every section read below is looked up under the motionPackage root element.
            var motionPackageNode = xmlDateien.Element(XName.Get("motionPackage"));
            var trackListNode = motionPackageNode.Element(XName.Get("trackList"));
            // When the old track layout is kept, the file may not list more tracks than the
            // factory holds. For example, five track elements against NoOfTracks 4 show a message
            // and return false before anything is cleared. Without a trackList element the check
            // is skipped.
            if (_keepOldTrackLayout && trackListNode != null && trackListNode.Elements().Count() > modelFactory.NoOfTracks)
            {
                dlgService.ShowMessage(graphAdapter.OverrideControlSuspendUpdate, _view,
                    Resource.ResourceString25, MessageType.Critical);
                return false;
            }

            // Model updates are switched off on each current component before ClearAllComponents
            // removes them. The components created below are not affected by this loop.
            foreach (var maObj in modelFactory.GetComponents<IComponent>())
            {
                maObj.IsModelUpdateActive = false;
            }

            // From here on, the model is rebuilt only from the file's contents, and exceptions
            // from later steps propagate to the caller.
            modelFactory.ClearAllComponents();

            var measureSystemListNode = motionPackageNode.Element(XName.Get("measureSystemList"));

            // The scaling comes only from the Time measure system. It stays Default when the file
            // has no Time entry, or when that entry's scaling value is missing or is not a
            // ScalingType2 name.
            var savedScalingMethod = ScalingType2.Default;
            foreach (var measureSystemNode in measureSystemListNode.Elements())
            {
                var name = measureSystemNode.Attribute(XName.Get("name")).Value;
                var measureSystemId = MeasureSystemKindConverter.Parse(measureSystemNode.Attribute(XName.Get("msId")).Value);
                // Range min and max are parsed as single precision and refVelocity as double, all
                // with the invariant culture, so "12.5" is read as twelve and a half whatever the
                // user's locale.
                var min = Convert.ToSingle(measureSystemNode.Element(XName.Get("range")).Attribute(XName.Get("min")).Value, CultureInfo.InvariantCulture);
                var max = Convert.ToSingle(measureSystemNode.Element(XName.Get("range")).Attribute(XName.Get("max")).Value, CultureInfo.InvariantCulture);
                var unit = measureSystemNode.Element(XName.Get("unit")).Attribute(XName.Get("value")).Value;
                var uUnit = measureSystemNode.Element(XName.Get("uunit")).Attribute(XName.Get("value")).Value;
                var refVel = Convert.ToDouble(measureSystemNode.Element(XName.Get("refVelocity")).Attribute(XName.Get("value")).Value, CultureInfo.InvariantCulture);
                var traverse = PTraverseTypeConverter.Parse(measureSystemNode.Element(XName.Get("traverse")).Attribute(XName.Get("value")).Value);

                IMeasureSystem measureSystem = null;
                // Only Time and Load have cases. Each fetches the factory's applied measure system
                // of that kind, so the values below are written onto that existing object rather
                // than onto a new one.
                switch (measureSystemId)
                {
                    case MeasureSystemType.Time:
                        {
                            measureSystem = modelFactory.GetAppliedMeasureSystem(MeasureSystemType.Time);
                            try
                            {
                                // Enum.Parse is case-sensitive and takes the stored name text. A
                                // missing scaling element makes Element return null, and the catch
                                // falls back to Default.
                                savedScalingMethod =
                                    (ScalingType2)
                                    Enum.Parse(typeof(ScalingType2),
                                        measureSystemNode.Element(XName.Get("scaling")).Attribute(XName.Get("value")).Value);
                            }
                            catch (Exception)
                            {
                                savedScalingMethod = ScalingType2.Default;
                            }

                            break;
                        }
                    case MeasureSystemType.Load:
                        measureSystem = modelFactory.GetAppliedMeasureSystem(MeasureSystemType.Load);
                        break;
                }

                // The measure system is written through its IMeasureRange view, with range and
                // velocity wrapped by the session number set. Afterwards the adapter for the same
                // msId receives the new min and max through SetActualRange.
                var measureRange = (IMeasureRange)measureSystem;
                measureRange.RangeMin = numberSet.CreateNumber(min);
                measureRange.RangeMax = numberSet.CreateNumber(max);
                measureRange.Name = name;
                measureRange.ReferenceVelocity = numberSet.CreateNumber(refVel);
                measureRange.TraverseType = traverse;
                measureRange.Unit = unit;
                measureRange.UserDefinedUnit = uUnit;
                ((MeasureSystemObjectAdapter)graphAdapter.GetAppliedMeasureSystemAdapter<MeasureSystemObjectAdapterBase>(measureSystemId)).SetActualRange(measureRange.RangeMin, measureRange.RangeMax);
            }

            // Convert.ToBoolean accepts only True or False text, case-insensitively; any other
            // text throws.
            var segmentLock = Convert.ToBoolean(motionPackageNode.Element(XName.Get("segmentLock")).Attribute(XName.Get("value")).Value, CultureInfo.InvariantCulture);
            graphAdapter.IsSegmentLocked = segmentLock;

            var segmentListNode = motionPackageNode.Element(XName.Get("segmentList"));
            if (segmentListNode.HasElements)
            {
                foreach (var segmentNode in segmentListNode.Elements())
                {
                    var numberSetInXml = (INumberSet)PresenterSession.NumberSet;

                    // The segmentId from the file is used only as the key of segmentIdCrossRef.
                    var segmentId = Convert.ToInt32(segmentNode.Attribute(XName.Get("segmentId")).Value, CultureInfo.InvariantCulture);
                    var min = segmentNode.Element(XName.Get("min")).Attribute(XName.Get("value")).Value;
                    var max = segmentNode.Element(XName.Get("max")).Attribute(XName.Get("value")).Value;

                    // Segment bounds are handed to the number set as text with the invariant
                    // culture, instead of going through float as the measure ranges do.
                    var xMin = numberSetInXml.CreateNumber(min, CultureInfo.InvariantCulture);
                    var xMax = numberSetInXml.CreateNumber(max, CultureInfo.InvariantCulture);

                    // CreateSegment assigns its own SegmentId. Dictionary.Add throws
                    // ArgumentException if two segment elements share the same segmentId.
                    var segment = modelFactory.CreateSegment(numberSetInXml, xMin, xMax);
                    segmentIdCrossRef.Add(segmentId, segment.SegmentId);
                    var marginNode = segmentNode.Element(XName.Get("margin")).Element(XName.Get("leftMargin"));

                    // The margin flags use Convert.ToBoolean without a culture, with the same
                    // True/False text rule as segmentLock.
                    segment.SetMarginValueSettingSynchronized(MarginKind.Left, 1, Convert.ToBoolean(marginNode.Element(XName.Get("active")).Attribute(XName.Get("value")).Value)); //left_margin_active
                    segment.SetMarginValueSettingSynchronized(MarginKind.Left, 4, Convert.ToBoolean(marginNode.Element(XName.Get("posValue")).Attribute(XName.Get("value")).Value)); //left_margin_posvalue
                    segment.SetMarginValueSettingSynchronized(MarginKind.Left, 5, Convert.ToBoolean(marginNode.Element(XName.Get("negValue")).Attribute(XName.Get("value")).Value)); //left_margin_negvalue

                    // The right margin reads the same three child elements as the left margin.
                    var rightMarginNode = segmentNode.Element(XName.Get("margin")).Element(XName.Get("rightMargin"));

                    segment.SetMarginValueSettingSynchronized(MarginKind.Right, 1, Convert.ToBoolean(rightMarginNode.Element(XName.Get("active")).Attribute(XName.Get("value")).Value)); //right_margin_active
                    segment.SetMarginValueSettingSynchronized(MarginKind.Right, 4, Convert.ToBoolean(rightMarginNode.Element(XName.Get("posValue")).Attribute(XName.Get("value")).Value)); //right_margin_posvalue
                    segment.SetMarginValueSettingSynchronized(MarginKind.Right, 5, Convert.ToBoolean(rightMarginNode.Element(XName.Get("negValue")).Attribute(XName.Get("value")).Value)); //right_margin_negvalue
                }
            }

            // Working directions are applied only when the old layout is kept. A track id with no
            // matching track in the factory is skipped without a message.
            if (_keepOldTrackLayout && trackListNode != null && trackListNode.HasElements)
            {
                foreach (var trackNode in trackListNode.Elements())
                {
                    var trackId = Convert.ToInt32(trackNode.Attribute(XName.Get("segmentId")).Value);
                    var workingDirection = WorkingDirectionConverter2.Parse(trackNode.Attribute(XName.Get("workingDirection")).Value);
                    var track = modelFactory.GetTrack(trackId);
                    if (track != null)
                    {
                        track.WorkingDirection = workingDirection;
                    }
                }
            }

            // The current scaling of the time measure system is kept in backMsScaling, and the
            // file's scaling is applied. The discrete objects below are therefore created and
            // given their conditions under the file's scaling.
            var timeBasedMs = modelFactory.GetAppliedMeasureSystem(MeasureSystemType.Time);
            var backMsScaling = (timeBasedMs as IScalableMeasureSystem).Scaling;
            (timeBasedMs as IScalableMeasureSystem).Scaling = savedScalingMethod;

            var mathematicalObjectListNode = motionPackageNode.Element(XName.Get("mathematicalObjectList"));
            var discreteObjectListNode = mathematicalObjectListNode.Element(XName.Get("discreteObjectList"));
            // An empty discreteObjectList skips the whole object loop, together with the margin
            // synchronization toggle.
            if (discreteObjectListNode.HasElements)
            {
                try
                {
                    // Margin synchronization is off for the whole object loop. The outer finally
                    // block turns it back on even if an object throws.
                    modelFactory.IsMarginSynchronizationActive = false;
                    foreach (var discreteObjectNode in discreteObjectListNode.Elements())
                    {
                        var tempInt = Convert.ToInt32(discreteObjectNode.Attribute(XName.Get("trackId")).Value, CultureInfo.InvariantCulture);
                        var targetTrack = 0;
                        // targetTrack is optional. A missing attribute or unparsable text is
                        // caught and gives 0, which becomes TargetTypeMode below.
                        try
                        {
                            targetTrack = Convert.ToInt32(discreteObjectNode.Attribute(XName.Get("targetTrack")).Value, CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            targetTrack = 0;
                        }

                        var numberSetInXml = (INumberSet)PresenterSession.NumberSet;
                        var tempSegregtIdInt = Convert.ToInt32(discreteObjectNode.Attribute(XName.Get("segmentId")).Value, CultureInfo.InvariantCulture);
                        var text = discreteObjectNode.Element(XName.Get("name")).Attribute(XName.Get("value")).Value;

                        // samplePointsEditMode, isInterpSampleTable and lastSampleTableTime are
                        // optional, and each stays an empty string when its element is absent. The
                        // interpolation branch below skips the matching setting when the value is
                        // empty.
                        var sampleText = string.Empty;
                        var elementSamplePointsEditMode = discreteObjectNode.Element(XName.Get("samplePointsEditMode"));
                        if (elementSamplePointsEditMode != null)
                        {
                            sampleText = elementSamplePointsEditMode.Attribute(XName.Get("value")).Value;
                        }

                        var isInterpSampleTable = string.Empty;
                        var elementIsInterpSampleTable = discreteObjectNode.Element(XName.Get("isInterpSampleTable"));
                        if (elementIsInterpSampleTable != null)
                        {
                            isInterpSampleTable = elementIsInterpSampleTable.Attribute(XName.Get("value")).Value;
                        }

                        var lastSampleTableTime = string.Empty;
                        var elementLastSampleTableTime = discreteObjectNode.Element(XName.Get("lastSampleTableTime"));
                        if (elementLastSampleTableTime != null)
                        {
                            lastSampleTableTime = elementLastSampleTableTime.Attribute(XName.Get("value")).Value;
                        }

                        // yMin and yMax from startCondition stay null when absent. They are
                        // applied only to interpolation functions, whose bounds are left unchanged
                        // when null.
                        INumber yMinNumber = null;
                        INumber yMaxNumber = null;

                        var startConditionXml = discreteObjectNode.Element(XName.Get("startCondition"));
                        if (startConditionXml != null)
                        {
                            var yMinText = startConditionXml.Element(XName.Get("yMin"));
                            if (yMinText != null)
                            {
                                yMinNumber = numberSetInXml.CreateNumber(yMinText.Attribute(XName.Get("value")).Value, CultureInfo.InvariantCulture);
                            }

                            var yMaxText = startConditionXml.Element(XName.Get("yMax"));
                            if (yMaxText != null)
                            {
                                yMaxNumber = numberSetInXml.CreateNumber(yMaxText.Attribute(XName.Get("value")).Value, CultureInfo.InvariantCulture);
                            }
                        }

                        // location needs min and dimension children, each with x and y attributes.
                        // min becomes the location point and dimension the dimension point passed
                        // to CreateMathematicalObject.
                        var locationElement = discreteObjectNode.Element(XName.Get("location"));
                        var xyLocation = new Point2D(numberSetInXml.CreateNumber(locationElement.Element(XName.Get("min")).Attribute(XName.Get("x")).Value, CultureInfo.InvariantCulture), numberSetInXml.CreateNumber(locationElement.Element(XName.Get("min")).Attribute(XName.Get("y")).Value, CultureInfo.InvariantCulture));
                        var xyDimension = new Point2D(numberSetInXml.CreateNumber(locationElement.Element(XName.Get("dimension")).Attribute(XName.Get("x")).Value, CultureInfo.InvariantCulture), numberSetInXml.CreateNumber(locationElement.Element(XName.Get("dimension")).Attribute(XName.Get("y")).Value, CultureInfo.InvariantCulture));

                        // The function class comes from the session's current device strategy
                        // rather than from the file. The type created therefore depends on that
                        // strategy together with the trackId value passed as the first argument.
                        var functionClassName = AppStateManager.GetCurrentDeviceStrategyType(PresenterSession);
                        var mathematicalObject = modelFactory.CreateMathematicalObject(tempInt, functionClassName, numberSetInXml, xyLocation, xyDimension);
                        // A null result skips this object entirely, including its conditions and
                        // points.
                        if (mathematicalObject != null)
                        {
                            // Model updates and bounds checking stay off while conditions, points
                            // and bounds are set. The finally block turns both back on even when
                            // reading this object throws.
                            mathematicalObject.TargetTypeMode = targetTrack;
                            mathematicalObject.IsModelUpdateActive = false;
                            mathematicalObject.IsBoundsCheckingActive = false;
                            try
                            {
                                // The object is attached only when segments were read and its
                                // segmentId has an entry in the cross reference; an unknown id
                                // leaves it unattached.
                                if (segmentIdCrossRef.Count > 0)
                                {
                                    var value = 0;
                                    if (segmentIdCrossRef.TryGetValue(tempSegregtIdInt, out value))
                                    {
                                        modelFactory.AttachComponentToSegment(mathematicalObject.ComponentId, value);
                                    }
                                }

                                // Each optional interface the object implements pulls one extra
                                // value from the file. The lambda element is required only for
                                // ILambdaFunction objects.
                                var getLambdaObject = mathematicalObject as ILambdaFunction;
                                if (getLambdaObject != null)
                                {
                                    var lambdaValue = discreteObjectNode.Element(XName.Get("lambda")).Attribute(XName.Get("value")).Value;
                                    getLambdaObject.Lambda = numberSetInXml.CreateNumber(lambdaValue, CultureInfo.InvariantCulture);
                                }

                                var conditionsNode = discreteObjectNode.Element(XName.Get("conditions"));
                                var getDiscreteObject = mathematicalObject as IVelocityStartFunction;
                                // The text of the name element becomes the comment of the object's
                                // DiscreteObjectAdapter in the graph.
                                graphAdapter.GetGraphicalObjectAdapter<DiscreteObjectAdapter>(mathematicalObject.ComponentId).Comment = text;

                                // Each start or end condition is read only when the object
                                // implements the matching interface and reports that condition as
                                // adjustable, so velStart, velEnd, accelStart, accelEnd, jerkStart
                                // and jerkEnd are needed only then. For example, an object with an
                                // adjustable start velocity but a fixed end velocity reads
                                // velStart and ignores velEnd.
                                if (getDiscreteObject != null && getDiscreteObject.IsVelocityStartConditionAdjustable)
                                {
                                    var value = conditionsNode.Element(XName.Get("velStart")).Attribute(XName.Get("value")).Value;
                                    getDiscreteObject.VelocityStartCondition = numberSetInXml.CreateNumber(value, CultureInfo.InvariantCulture);
                                }

                                var getDiscreteVelocityObject = mathematicalObject as IVelocityEndFunction;
                                if (getDiscreteVelocityObject != null && getDiscreteVelocityObject.IsVelocityEndConditionAdjustable)
                                {
                                    var value = conditionsNode.Element(XName.Get("velEnd")).Attribute(XName.Get("value")).Value;
                                    getDiscreteVelocityObject.VelocityEndCondition = numberSetInXml.CreateNumber(value, CultureInfo.InvariantCulture);
                                }

                                var getDiscreteAccelerationObject = mathematicalObject as IAccelerationStartAdjustable;
                                if (getDiscreteAccelerationObject != null && getDiscreteAccelerationObject.IsAccelerationStartConditionAdjustable)
                                {
                                    var value = conditionsNode.Element(XName.Get("accelStart")).Attribute(XName.Get("value")).Value;
                                    getDiscreteAccelerationObject.AccelerationStartCondition = numberSetInXml.CreateNumber(value, CultureInfo.InvariantCulture);
                                }

                                var getDiscreteAccObject = mathematicalObject as IAccelerationEndAdjustable;
                                if (getDiscreteAccObject != null && getDiscreteAccObject.IsAccelerationEndConditionAdjustable)
                                {
                                    var value = conditionsNode.Element(XName.Get("accelEnd")).Attribute(XName.Get("value")).Value;
                                    getDiscreteAccObject.AccelerationEndCondition = numberSetInXml.CreateNumber(value, CultureInfo.InvariantCulture);
                                }

                                var getJerkObject = mathematicalObject as IJerkStartAdjustable;
                                if (getJerkObject != null && getJerkObject.IsJerkStartConditionAdjustable)
                                {
                                    var value = conditionsNode.Element(XName.Get("jerkStart")).Attribute(XName.Get("value")).Value;
                                    getJerkObject.JerkStartCondition = numberSetInXml.CreateNumber(value, CultureInfo.InvariantCulture);
                                }

                                var getJerkEndObject = mathematicalObject as IJerkEndAdjustable;
                                if (getJerkEndObject != null && getJerkEndObject.IsJerkEndConditionAdjustable)
                                {
                                    var value = conditionsNode.Element(XName.Get("jerkEnd")).Attribute(XName.Get("value")).Value;
                                    getJerkEndObject.JerkEndCondition = numberSetInXml.CreateNumber(value, CultureInfo.InvariantCulture);
                                }

                                // Each imported object whose component adapter is found is left
                                // selected, with its selected control point index set to -1.
                                var componentAdapter = (ComponentAdapter)graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(mathematicalObject.ComponentId);
                                if (componentAdapter != null)
                                {
                                    componentAdapter.IsSelected = SelectionState.Selected;
                                    componentAdapter.SelectedControlPointIndex = -1;
                                }

                                // Interpolation functions also receive their points, sample file
                                // path, resize mode, table status, timestamp and bounds.
                                var getObject = mathematicalObject as IInterpolationFunction;
                                if (getObject != null)
                                {
                                    var pointsNode = discreteObjectNode.Element(XName.Get("points"));

                                    // sampleDataFileName is optional. When present it is combined
                                    // with the sample data directory; otherwise PointTableFilePath
                                    // is set to an empty string.
                                    var pointsDataFile = pointsNode.Attribute(XName.Get("sampleDataFileName")) != null
                                        ? pointsNode.Attribute(XName.Get("sampleDataFileName")).Value
                                        : "";
                                    var pointTableFilePath = !string.IsNullOrEmpty(pointsDataFile) ? Path.Combine(Environment.SampleDataDirectoryPath, pointsDataFile) : string.Empty;

                                    // A point without a z attribute becomes a Point2D, and one
                                    // with z becomes a NumberTriple. commaParsing and dotParsing
                                    // record which kinds were seen, and the loop stops as soon as
                                    // both have appeared.
                                    var pointsList = new List<IPoint>();
                                    var commaParsing = false;
                                    var dotParsing = false;
                                    foreach (var pointNode in pointsNode.Elements(XName.Get("point")))
                                    {
                                        var positionValue = pointNode.Attribute(XName.Get("x")).Value;
                                        var speedValue = pointNode.Attribute(XName.Get("y")).Value;
                                        var zAttribute = pointNode.Attribute(XName.Get("z"));
                                        if (zAttribute == null)
                                        {
                                            pointsList.Add(new Point2D(numberSetInXml.CreateNumber(positionValue, CultureInfo.InvariantCulture), numberSetInXml.CreateNumber(speedValue, CultureInfo.InvariantCulture)));
                                            commaParsing = true;
                                            if (dotParsing)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            pointsList.Add(new NumberTriple(numberSetInXml.CreateNumber(positionValue, CultureInfo.InvariantCulture), numberSetInXml.CreateNumber(speedValue, CultureInfo.InvariantCulture), numberSetInXml.CreateNumber(zAttribute.Value, CultureInfo.InvariantCulture)));
                                            dotParsing = true;
                                            if (commaParsing)
                                            {
                                                break;
                                            }
                                        }
                                    }

                                    // Exactly one kind must have been seen. Three points without z
                                    // set only commaParsing and are accepted. A 2D point followed
                                    // by a triple sets both flags and throws. An empty points
                                    // element sets neither flag and also throws, and the finally
                                    // blocks re-enable updates and margin synchronization before
                                    // the exception leaves.
                                    if (commaParsing ^ dotParsing)
                                    {
                                        getObject.Points = new ReadOnlyCollection<IPoint>(pointsList);
                                    }
                                    else
                                    {
                                        throw new InvalidDataException("Xml point values inconsistent");
                                    }

                                    getObject.PointTableFilePath = pointTableFilePath;

                                    // equal_spaced maps to Clamp, and any other non-empty text
                                    // maps to Default. An empty value leaves ResizeMode untouched.
                                    if (!string.IsNullOrEmpty(sampleText))
                                        getObject.ResizeMode = sampleText.Equals("equal_spaced") ? ResizeMode.Clamp : ResizeMode.Default;

                                    // The ordinal comparison makes yes set the dirty status. Any
                                    // other non-empty text, including Yes or no, clears it.
                                    var interpolationFunctionAdapter = (InterpolationFunctionAdapter)graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter>(((IComponent)getObject).ComponentId);
                                    if (interpolationFunctionAdapter != null && !string.IsNullOrEmpty(isInterpSampleTable))
                                        interpolationFunctionAdapter.PointTableDirtyStatus = isInterpSampleTable.Equals("yes");
                                    if (interpolationFunctionAdapter != null && !string.IsNullOrEmpty(lastSampleTableTime))
                                    {
                                        // The timestamp must match the yyyy/MM/dd_HH:mm:ss pattern
                                        // exactly. A parse failure stores default(DateTime) and
                                        // writes the exception to Trace instead of stopping the
                                        // import.
                                        try
                                        {
                                            interpolationFunctionAdapter.LastModifiedPointTableTime =
                                                DateTime.ParseExact(lastSampleTableTime, "yyyy/MM/dd_HH:mm:ss", CultureInfo.InvariantCulture);
                                        }
                                        catch (Exception ex)
                                        {
                                            interpolationFunctionAdapter.LastModifiedPointTableTime = new DateTime();
                                            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, ex.ToString()));
                                        }
                                    }

                                    if (yMinNumber != null)
                                    {
                                        getObject.LowerBound = yMinNumber;
                                    }

                                    if (yMaxNumber != null)
                                    {
                                        getObject.UpperBound = yMaxNumber;
                                    }
                                }
                            }
                            finally
                            {
                                mathematicalObject.IsModelUpdateActive = true;
                                mathematicalObject.IsBoundsCheckingActive = true;
                            }
                        }
                    }
                }
                finally
                {
                    modelFactory.IsMarginSynchronizationActive = true;
                }
            }

            // When the file's scaling differs from the one in place before the import, the earlier
            // scaling is restored and Update is called on every component, so objects built under
            // the file's scaling are refreshed under the restored one.
            if (backMsScaling != savedScalingMethod)
            {
                (timeBasedMs as IScalableMeasureSystem).Scaling = backMsScaling;
                foreach (var componentId in modelFactory.GetComponents<IComponent>())
                {
                    componentId.Update();
                }
            }

            // Tappets are imported only when the old track layout is kept, and in that case
            // tappetList must exist under mathematicalObjectList.
            if (_keepOldTrackLayout)
            {
                var tappetListNode = mathematicalObjectListNode.Element(XName.Get("tappetList"));
                if (tappetListNode.HasElements)
                {
                    foreach (var tappetNode in tappetListNode.Elements())
                    {
                        var trackId = Convert.ToInt32(tappetNode.Attribute(XName.Get("trackId")).Value, CultureInfo.InvariantCulture);
                        var numberSetName = tappetNode.Attribute(XName.Get("numberSetName")).Value;
                        var segmentId = Convert.ToInt32(tappetNode.Attribute(XName.Get("segmentId")).Value, CultureInfo.InvariantCulture);

                        // Tappet coordinates are parsed in the number set named by numberSetName
                        // and then converted into the session's model number set. A file written
                        // with a different number set therefore still yields model numbers.
                        var tappetNumberSet = (INumberSet)PresenterSession.GetNumberSetByName(numberSetName);
                        var modelNumberSet = (INumberSet)PresenterSession.NumberSet;
                        var positionNode = tappetNode.Element(XName.Get("location"));
                        var xyLocation = modelNumberSet.CreateNumber(tappetNumberSet.CreateNumber(positionNode.Element(XName.Get("min")).Attribute(XName.Get("x")).Value, CultureInfo.InvariantCulture));
                        var yXyLocation = modelNumberSet.CreateNumber(tappetNumberSet.CreateNumber(positionNode.Element(XName.Get("min")).Attribute(XName.Get("y")).Value, CultureInfo.InvariantCulture));
                        var xyLocationPoint = new Point2D(xyLocation, yXyLocation);

                        var xyDimension = modelNumberSet.CreateNumber(tappetNumberSet.CreateNumber(positionNode.Element(XName.Get("dimension")).Attribute(XName.Get("x")).Value, CultureInfo.InvariantCulture));
                        var yXyDimension = modelNumberSet.CreateNumber(tappetNumberSet.CreateNumber(positionNode.Element(XName.Get("dimension")).Attribute(XName.Get("y")).Value, CultureInfo.InvariantCulture));
                        IPoint xyDimensionPoint = new Point2D(xyDimension, yXyDimension);
                        // CreateTappet receives trackId, segmentId and the x components of the
                        // location and dimension points.
                        var tappet = modelFactory.CreateTappet(trackId, segmentId, xyLocationPoint.X, xyDimensionPoint.X, modelNumberSet);

                        // A created tappet is attached to its track and added to the factory's
                        // components, and a null tappet is skipped. When its adapter is found, it
                        // is selected the same way as the discrete objects.
                        if (tappet != null)
                        {
                            modelFactory.AttachedTappetToTrack(trackId, tappet);
                            modelFactory.AddComponent((IComponent)tappet);

                            var positionPointAdapter = (TappetConnectionAdapter)graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(((IComponent)tappet).ComponentId);
                            if (positionPointAdapter != null)
                            {
                                positionPointAdapter.IsSelected = SelectionState.Selected;
                                positionPointAdapter.SelectedControlPointIndex = -1;
                            }
                        }
                    }
                }
            }

            // Reached only after every section has been read. true is also returned on the
            // missing-schema path above.
            return true;
        }
    }
}
