/*
 * Builds an XML description of the editor's motion setup and saves it to a stream the caller
 * supplies. The method first checks that a schema file exists next to the executable; if it is
 * missing, it shows an error and writes nothing. Otherwise it reads state from the app state
 * manager: the Default and Current measure-system adapters, the current model for scaling, and the
 * graph adapter for segments, tracks and graphical objects. Graphical objects are sorted into
 * curve definitions or tappets by runtime type checks. The root's children are added only at the
 * end, in a fixed order, and tracks are written only on request.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Schema;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using NLog;
using Microsoft.Practices.Unity;
using IModelFactory = Lanrovel.Motion.Contracts.Model.IModelFactory;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    public partial class ToolBarPresenter : PresenterBase, IToolBarPresenter
    {
        /// <summary>
        /// Returns true when the document was saved and false when the schema file is missing.
        /// storeTrack controls both whether track elements are collected and whether the Tracks
        /// element is added to the root. The stream must be writable; this method neither closes it
        /// nor rewinds it.
        /// </summary>
        private bool ExportMeasureSettings(Stream stream, IView view, bool storeTrack)
        {
            // The model factory is used only to read the currently applied measure system, from
            // which the scaling value for the second Data element is taken.
            var modelAdapter = AppStateManager.GetModel<IModelFactory>();
            // The graph adapter supplies nearly all exported content: the lock flag, segments,
            // tracks, graphical objects, and the segment and track ids looked up by component id.
            var graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            // The dialog service is used in this method only to report the missing schema file.
            var saveKinematicSelectionDialog = PresenterSession.GetService<IDialogService>();

            // The schema file name comes from resources and is joined to the executable directory.
            // Only the file's existence gates the export below.
            var schemaFile = Path.Combine(Lanrovel.Motion.Common.Environment.ExecutablePath, Resource.Motion_xsd);
            var problem = false;
            // Without the schema file nothing is written to the stream and only an error message
            // is shown; the method returns false in that case.
            if (!File.Exists(schemaFile))
            {
                // The message text comes from a resource string and is shown as an error against
                // the given view.
                saveKinematicSelectionDialog.ShowMessage(graphAdapter.OverrideControlSuspendUpdate, view, Resource.ResourceString37, MessageType.Error);
                // This flag is the only thing that can make the method return false.
                problem = true;
            }
            else
            {
                // The root element stays empty until the end of the method. Its children are
                // appended in a fixed order there, so the order in which the parts are built here
                // does not affect the output.
                var motionXml = new XElement(XName.Get(Resource.Motion));

                // Element: Model
                var xmlModel = new XElement(XName.Get(Resource.IModel));
                // The Default measure system is written first. Its Data element names the Default
                // scaling kind and, unlike the second Data element, has no Scaling child.
                var measureSystemAdapter = AppStateManager.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Default);
                // Every number is formatted with its own factory's serialization format string and
                // the invariant culture, so the output does not depend on the user's locale. For
                // example, a range minimum of 1.5 is written as "1.5" even when the current
                // culture would give "1,5".
                var itemModel = new XElement(XName.Get(Resource.Data),
                    new XAttribute(XName.Get(Resource.AttributeLastUsedMetricIndex), measureSystemAdapter.Name),
                    new XAttribute(XName.Get(Resource.AttributeScaling), PScaleTypeConverter.ToString(MeasureSystemKind.Default)),
                    new XElement(XName.Get(Resource.Range),
                        new XAttribute(XName.Get(Resource.AttributeMin), measureSystemAdapter.RangeMin.ToString(measureSystemAdapter.RangeMin.Factory.NumberSerializationFormatString, CultureInfo.InvariantCulture)),
                        new XAttribute(XName.Get(Resource.AttributeMax), measureSystemAdapter.RangeMax.ToString(measureSystemAdapter.RangeMax.Factory.NumberSerializationFormatString, CultureInfo.InvariantCulture))),
                    new XElement(XName.Get(Resource.Unit), new XAttribute(XName.Get(Resource.IAttributeValue), measureSystemAdapter.Unit)),
                    new XElement(XName.Get(Resource.UserDefinedUnit), new XAttribute(XName.Get(Resource.IAttributeValue), measureSystemAdapter.UserDefinedUnit)),
                    new XElement(XName.Get(Resource.ReferenceVelocity), new XAttribute(XName.Get(Resource.IAttributeValue), measureSystemAdapter.ReferenceVelocity.ToString(measureSystemAdapter.ReferenceVelocity.Factory.NumberSerializationFormatString, CultureInfo.InvariantCulture))),
                    new XElement(XName.Get(Resource.TraverseType), new XAttribute(XName.Get(Resource.IAttributeValue), PTraverseTypeConverter.ToString(measureSystemAdapter.TraverseType))));

                // After this line the Model element holds a single Data child for the Default
                // kind. The Current kind is appended as a second Data element below.
                xmlModel.Add(itemModel);

                // current model
                measureSystemAdapter = AppStateManager.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.Current);
                // The scaling value comes from the model layer, while the other fields of this
                // second element come from the Current measure-system adapter fetched just above.
                var model = modelAdapter.GetAppliedMeasureSystem(MeasureSystemType.Current);
                // Scaling stays None unless the applied model implements IScalableMeasureSystem. A
                // model without scaling support therefore still gets a Scaling element.
                var scaling = ScalingType2.None;
                var scalableModel = model as IScalableMeasureSystem;
                if (scalableModel != null)
                {
                    scaling = scalableModel.Scaling;
                }

                // This element has the same shape as the Default one, plus a Scaling child. Its
                // value is the enum passed as an object, so LINQ to XML writes the enum member's
                // name.
                itemModel = new XElement(XName.Get(Resource.Data),
                    new XAttribute(XName.Get(Resource.AttributeLastUsedMetricIndex), measureSystemAdapter.Name),
                    new XAttribute(XName.Get(Resource.AttributeScaling), PScaleTypeConverter.ToString(MeasureSystemKind.Current)),
                    new XElement(XName.Get(Resource.Range),
                        new XAttribute(XName.Get(Resource.AttributeMin), measureSystemAdapter.RangeMin.ToString(measureSystemAdapter.RangeMin.Factory.NumberSerializationFormatString, CultureInfo.InvariantCulture)),
                        new XAttribute(XName.Get(Resource.AttributeMax), measureSystemAdapter.RangeMax.ToString(measureSystemAdapter.RangeMax.Factory.NumberSerializationFormatString, CultureInfo.InvariantCulture))),
                    new XElement(XName.Get(Resource.Unit), new XAttribute(XName.Get(Resource.IAttributeValue), measureSystemAdapter.Unit)),
                    new XElement(XName.Get(Resource.UserDefinedUnit), new XAttribute(XName.Get(Resource.IAttributeValue), measureSystemAdapter.UserDefinedUnit)),
                    new XElement(XName.Get(Resource.ReferenceVelocity), new XAttribute(XName.Get(Resource.IAttributeValue), measureSystemAdapter.ReferenceVelocity.ToString(measureSystemAdapter.ReferenceVelocity.Factory.NumberSerializationFormatString, CultureInfo.InvariantCulture))),
                    new XElement(XName.Get(Resource.TraverseType), new XAttribute(XName.Get(Resource.IAttributeValue), PTraverseTypeConverter.ToString(measureSystemAdapter.TraverseType))),
                    new XElement(XName.Get(Resource.Scaling), new XAttribute(XName.Get(Resource.IAttributeValue), scaling)));

                // The Model element now has exactly two Data children, Default first and then
                // Current.
                xmlModel.Add(itemModel);

                // Element: Locked
                var xmlLocked = new XElement(XName.Get(Resource.Locked));
                // A bool passed to XAttribute is converted through XmlConvert, so the value is
                // written in lowercase, for example "true" rather than "True".
                xmlLocked.Add(new XAttribute(XName.Get(Resource.IAttributeValue), graphAdapter.IsSegmentLocked));

                // Element: Segments
                var xmlSegments = new XElement(XName.Get(Resource.Segments));
                // Null entries in the segment list are skipped without notice. For each remaining
                // segment, the code writes its position, its width and three synchronization flags
                // for each condition kind. Indexes 1, 2 and 3 are mapped to the IAttribute0,
                // IAttribute1 and IAttribute2 elements in turn.
                foreach (var segmentItem in graphAdapter.AllSegmentAdapters)
                {
                    if (segmentItem != null)
                    {
                        // The Id attribute comes last in the constructor arguments, but LINQ to
                        // XML keeps attributes apart from child elements, so Id appears on the
                        // SegmentDef start tag.
                        var xmlSegment = new XElement(XName.Get(Resource.SegmentDef),
                                                     new XElement(XName.Get(Resource.Point),
                                                                  new XAttribute(XName.Get(Resource.IAttributeValue), segmentItem.Position.ToString(segmentItem.Position.Factory.NumberSerializationFormatString, CultureInfo.InvariantCulture))),
                                                     new XElement(XName.Get(Resource.Width),
                                                                  new XAttribute(XName.Get(Resource.IAttributeValue), segmentItem.Width.ToString(segmentItem.Width.Factory.NumberSerializationFormatString, CultureInfo.InvariantCulture))),
                                                     new XElement(XName.Get(Resource.MarginValueSettingSynchronization),
                                                                  new XElement(XName.Get(Resource.ConditionDC),
                                                                               new XElement(XName.Get(Resource.IAttribute0),
                                                                                            new XAttribute(XName.Get(Resource.IAttributeValue), segmentItem.IsMarginValueSettingSynchronized(ConditionKind.DC, 1))),
                                                                               new XElement(XName.Get(Resource.IAttribute1),
                                                                                            new XAttribute(XName.Get(Resource.IAttributeValue), segmentItem.IsMarginValueSettingSynchronized(ConditionKind.DC, 2))),
                                                                               new XElement(XName.Get(Resource.IAttribute2),
                                                                                            new XAttribute(XName.Get(Resource.IAttributeValue), segmentItem.IsMarginValueSettingSynchronized(ConditionKind.DC, 3)))),
                                                                  new XElement(XName.Get(Resource.ConditionCMD),
                                                                               new XElement(XName.Get(Resource.IAttribute0),
                                                                                            new XAttribute(XName.Get(Resource.IAttributeValue), segmentItem.IsMarginValueSettingSynchronized(ConditionKind.CMD, 1))),
                                                                               new XElement(XName.Get(Resource.IAttribute1),
                                                                                            new XAttribute(XName.Get(Resource.IAttributeValue), segmentItem.IsMarginValueSettingSynchronized(ConditionKind.CMD, 2))),
                                                                               new XElement(XName.Get(Resource.IAttribute2),
                                                                                            new XAttribute(XName.Get(Resource.IAttributeValue), segmentItem.IsMarginValueSettingSynchronized(ConditionKind.CMD, 3))))),
                                                     new XAttribute(XName.Get(Resource.Id), segmentItem.SegmentId));
                        // Segments are added in the graph adapter's enumeration order. That order
                        // is the only ordering the exported file has for them.
                        xmlSegments.Add(xmlSegment);
                    }
                }

                // Element: Tracks
                var xmlTracks = new XElement(XName.Get(Resource.Tracks));
                // When storeTrack is false this loop is skipped, and the empty Tracks element is
                // never added to the root.
                if (storeTrack)
                {
                    // Null track entries are skipped in the same way as null segments.
                    foreach (var trackItem in graphAdapter.AllTrackAdapters)
                    {
                        if (trackItem != null)
                        {
                            // Each track is reduced to its id and its working direction, which
                            // WorkingDirectionConverter turns into a string.
                            var xmlTrack = new XElement(XName.Get(Resource.Track),
                                                        new XAttribute(XName.Get(Resource.Id), trackItem.Id),
                                                        new XAttribute(XName.Get(Resource.WD), WorkingDirectionConverter.ToString(trackItem.WorkingDirection)));
                            // Tracks keep the graph adapter's enumeration order.
                            xmlTracks.Add(xmlTrack);
                        }
                    }
                }

                // Element: GraphicObjects
                var xmlGraphicObjects = new XElement(XName.Get(Resource.GraphicObjects));

                // Element: PolynomSegmentDefs
                var xmlPolynomSegmentDefs = new XElement(XName.Get(Resource.PolynomSegmentDefs));

                // Element: Tappet
                var xmlTappets = new XElement(XName.Get(Resource.Tappets));

                // Every component adapter is tested against two unrelated runtime types. An item
                // that is neither a CurveAdapter nor an AdapterCamTappet adds nothing. There is no
                // else between the two tests, so an object matching both would be written in both
                // places.
                foreach (var item in graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>())
                {
                    // Curve objects become PolynomSegmentDef entries. All their numbers use the
                    // curve's own number factory format.
                    var polynomGraphicalObject = item as CurveAdapter;

                    if (polynomGraphicalObject != null)
                    {
                        // Element: PolynomSegmentDef
                        var formatString = polynomGraphicalObject.NumberFactory.NumberSerializationFormatString;
                        // The owning segment is looked up from the component id, which links the
                        // curve to one of the SegmentDef entries written above.
                        var segmentId = graphAdapter.GetSegmentIdByComponentId(item.ComponentId);

                        var polynomSegmentItem = item as GraphicalObjectAdapter2;
                        // A null or empty comment becomes an empty string, so the Comment element
                        // always has its Value attribute.
                        var comment = !string.IsNullOrEmpty(polynomSegmentItem.Comment) ? polynomSegmentItem.Comment : "";

                        // The element starts with the item's model type key, its target type key
                        // mode and the id of the owning segment.
                        var xmlPolynomSegmentDef = new XElement(XName.Get(Resource.PolynomSegmentDef),
                            new XAttribute(XName.Get(Resource.Type), item.ModelTypeKey),
                            new XAttribute(XName.Get(Resource.TargetType), item.TargetTypeKeyMode),
                            new XAttribute(XName.Get(Resource.SegmentId), segmentId),
                            new XAttribute(XName.Get(Resource.ResizeMode), polynomGraphicalObject.NumberFactory.ToString()));

                        // Add Comment
                        xmlPolynomSegmentDef.Add(new XElement(XName.Get(Resource.Comment), new XAttribute(Resource.Value, comment.ToString())));

                        // Resize mode, point-table status, modification time and bounds are
                        // written only when the curve is also a GraphicalObjectAdapter. Otherwise
                        // these elements are missing from the definition.
                        var polynomResizebleElement = polynomGraphicalObject as GraphicalObjectAdapter;
                        if (polynomResizebleElement != null)
                        {
                            var polynomItem = polynomResizebleElement;

                            // Only PResizeMode.Proportional is written as "Proportional". Every
                            // other resize mode becomes "Standard".
                            var mode = polynomItem.ResizeMode == PResizeMode.Proportional ? "Proportional" : "Standard";
                            xmlPolynomSegmentDef.Add(new XElement(XName.Get(Resource.ResizeModeTag), new XAttribute(Resource.Value, mode)));

                            var status = polynomItem.PointTableDirtyStatus ? "Standard" : "Proportional";
                            xmlPolynomSegmentDef.Add(new XElement(XName.Get(Resource.PointTableStatus), new XAttribute(Resource.Value, status)));

                            // The time of the last point-table change uses a format string from
                            // resources and the invariant culture, so the text does not follow the
                            // user's date settings.
                            var lastModifiedTime = polynomItem.LastModifiedPointTableTime.ToString(Resource.CultureInfoLongDateWithMilliseconds, CultureInfo.InvariantCulture);
                            xmlPolynomSegmentDef.Add(new XElement(XName.Get(Resource.LastModifiedPointTableTimeTag), new XAttribute(Resource.Value, lastModifiedTime)));

                            // The lower and upper bounds go into Min and Max children of one
                            // BorderMinMax element, formatted the same way as the other curve
                            // numbers.
                            xmlPolynomSegmentDef.Add(new XElement(XName.Get(Resource.BorderMinMax),
                                new XElement(XName.Get(Resource.Min), new XAttribute(Resource.Value, polynomResizebleElement.LowerBound.ToString(formatString, CultureInfo.InvariantCulture))),
                                new XElement(XName.Get(Resource.Max), new XAttribute(Resource.Value, polynomResizebleElement.UpperBound.ToString(formatString, CultureInfo.InvariantCulture)))));
                        }


                        // Element: SegmentPointTableStart
                        xmlPolynomSegmentDef.Add(new XElement(XName.Get(Resource.PointTableStart),
                                                             new XElement(XName.Get(Resource.Point),
                                                                          new XAttribute(XName.Get(Resource.X), item.Position.X.ToString(formatString, CultureInfo.InvariantCulture)),
                                                                          new XAttribute(XName.Get(Resource.Y), item.Position.Y.ToString(formatString, CultureInfo.InvariantCulture)))));

                        // Element: SegmentPointTableEnd
                        xmlPolynomSegmentDef.Element(XName.Get(Resource.PointTableStart)).Add(new XElement(XName.Get(Resource.PointTableEnd),
                                                                      new XAttribute(XName.Get(Resource.X), polynomGraphicalObject.EndPosition.X.ToString(formatString, CultureInfo.InvariantCulture)),
                                                                      new XAttribute(XName.Get(Resource.Y), polynomGraphicalObject.EndPosition.Y.ToString(formatString, CultureInfo.InvariantCulture))));

                        // Element: SubPoints
                        var polynomSegmentItem1 = polynomGraphicalObject as ILambdaAdapter;
                        // At this point PointTableStart holds a Point child with the start
                        // position, and PointTableEnd is nested inside it. Element() returns the
                        // first child with the given name, which here is the one just added.
                        // SubPointTable is written only for adapters that expose Lambda.
                        if (polynomSegmentItem1 != null)
                        {
                            var lambda = polynomSegmentItem1.Lambda.ToString(formatString, CultureInfo.InvariantCulture);

                            xmlPolynomSegmentDef.Add(new XElement(XName.Get(Resource.SubPointTable),
                                                                new XAttribute(XName.Get(Resource.Value), lambda)));
                        }

                        // Kurven-Constraint
                        xmlPolynomSegmentDef.Add(new XElement(XName.Get(Resource.CurveParameterConstraints)));

                        // The CurveParameterConstraints element was just added empty, so each
                        // lookup below finds that element. The constraint children are appended in
                        // a fixed order: velocity start, velocity end, acceleration start and end,
                        // then jerk start and end. Each is written only when the item has the
                        // matching type, so a curve matching none leaves the container empty.
                        var velocityStartItem = item as ICoefficientAdapter;
                        if (velocityStartItem != null)
                        {
                            xmlPolynomSegmentDef.Element(XName.Get(Resource.CurveParameterConstraints)).Add(new XElement(XName.Get(Resource.VelocityStartConstraint),
                                                            new XAttribute(XName.Get(Resource.IAttributeValue), velocityStartItem.VelocityStartCondition.ToString(
                                                            formatString, CultureInfo.InvariantCulture))));
                        }

                        // The end-velocity condition is written only when the item implements
                        // IControlPointsAdapter.
                        var velocityEndItem = item as IControlPointsAdapter;
                        if (velocityEndItem != null)
                        {
                            xmlPolynomSegmentDef.Element(XName.Get(Resource.CurveParameterConstraints)).Add(new XElement(XName.Get(Resource.VelocityEndConstraint),
                                                            new XAttribute(XName.Get(Resource.IAttributeValue), velocityEndItem.VelocityEndCondition.ToString(
                                                            formatString, CultureInfo.InvariantCulture))));
                        }

                        // The start-acceleration condition is written only when the item is an
                        // AccelerationStartAdapter.
                        var accelerationStartItem = item as AccelerationStartAdapter;
                        if (accelerationStartItem != null)
                        {
                            xmlPolynomSegmentDef.Element(XName.Get(Resource.CurveParameterConstraints)).Add(new XElement(XName.Get(Resource.AccelerationStartConstraint),
                                                            new XAttribute(XName.Get(Resource.IAttributeValue), accelerationStartItem.AccelerationStartCondition.ToString(
                                                            formatString, CultureInfo.InvariantCulture))));
                        }

                        // The end-acceleration condition is written only when the item is an
                        // AccelerationEndAdapter.
                        var accelerationEndItem = item as AccelerationEndAdapter;
                        if (accelerationEndItem != null)
                        {
                            xmlPolynomSegmentDef.Element(XName.Get(Resource.CurveParameterConstraints)).Add(new XElement(XName.Get(Resource.AccelerationEndConstraint),
                                                            new XAttribute(XName.Get(Resource.IAttributeValue), accelerationEndItem.AccelerationEndCondition.ToString(
                                                            formatString, CultureInfo.InvariantCulture))));
                        }

                        // The start-jerk condition is taken from IAspectRatioAdapter2 when the
                        // item implements it.
                        var jerkStartItem = item as IAspectRatioAdapter2;
                        if (jerkStartItem != null)
                        {
                            xmlPolynomSegmentDef.Element(XName.Get(Resource.CurveParameterConstraints)).Add(new XElement(XName.Get(Resource.JerkStartConstraint),
                                                            new XAttribute(XName.Get(Resource.IAttributeValue), jerkStartItem.JerkStartCondition.ToString(
                                                            formatString, CultureInfo.InvariantCulture))));
                        }

                        // The end-jerk condition is written only when the item is an
                        // AdapterJerkCondition.
                        var jerkEndItem = item as AdapterJerkCondition;
                        if (jerkEndItem != null)
                        {
                            xmlPolynomSegmentDef.Element(XName.Get(Resource.CurveParameterConstraints)).Add(new XElement(XName.Get(Resource.JerkEndConstraint),
                                                            new XAttribute(XName.Get(Resource.IAttributeValue), jerkEndItem.JerkEndCondition.ToString(
                                                            formatString, CultureInfo.InvariantCulture))));
                        }

                        // points table file path
                        var polynomTappetElem1 = item as GraphicalObjectAdapter;
                        // When a path is set, the file-path element carries it as an attribute; a
                        // null path gives an element with no attributes. In both cases the element
                        // is created first, so the original points below always have a parent to
                        // go into.
                        if (polynomTappetElem1 != null)
                        {
                            var filePath = polynomTappetElem1.PointTableFilePath;
                            xmlPolynomSegmentDef.Add(filePath != null
                                ? new XElement(XName.Get(Resource.PolynomPointsTableFilePath), new XAttribute(XName.Get(Resource.PolynomPointsTableFilePathAttribute), filePath))
                                : new XElement(XName.Get(Resource.PolynomPointsTableFilePath)));

                            //for original points
                            foreach (var org in polynomTappetElem1.OriginalPoints)
                            {
                                // Points that are ExtendedPoint get a third attribute, Angle,
                                // taken from A. Plain points carry only X and Y.
                                var orgItem = org as ExtendedPoint;
                                // The lookup is repeated on every pass but always returns the
                                // file-path element added above, since a definition holds only
                                // one.
                                var pt = xmlPolynomSegmentDef.Element(XName.Get(Resource.PolynomPointsTableFilePath));
                                var ptNode = orgItem == null
                                    ? new XElement(XName.Get(Resource.OrgPoint),
                                        new XAttribute(XName.Get(Resource.X), org.X.ToString(formatString, CultureInfo.InvariantCulture)),
                                        new XAttribute(XName.Get(Resource.Y), org.Y.ToString(formatString, CultureInfo.InvariantCulture)))
                                    : new XElement(XName.Get(Resource.OrgPoint),
                                        new XAttribute(XName.Get(Resource.X), org.X.ToString(formatString, CultureInfo.InvariantCulture)),
                                        new XAttribute(XName.Get(Resource.Y), org.Y.ToString(formatString, CultureInfo.InvariantCulture)),
                                        new XAttribute(XName.Get(Resource.Angle), orgItem.A.ToString(formatString, CultureInfo.InvariantCulture)));
                                // The original points keep the adapter's enumeration order inside
                                // the file-path element.
                                pt.Add(ptNode);
                            }

                        }
                        // Each finished definition is added to the shared PolynomSegmentDefs
                        // container, which is attached to GraphicObjects after the loop.
                        xmlPolynomSegmentDefs.Add(xmlPolynomSegmentDef);
                    }

                    // Tappets are handled on their own and use the tappet's own number format
                    // string.
                    var tappetItem = item as AdapterCamTappet;
                    if (tappetItem != null)
                    {
                        var formatString = tappetItem.NumberFactory.NumberSerializationFormatString;
                        // Element: Tappet
                        var xmlTappet = new XElement(XName.Get(Resource.Tappet),
                                                     new XAttribute(XName.Get(Resource.Type), item.ModelTypeKey),
                                                     new XAttribute(XName.Get(Resource.TrackId), graphAdapter.GetTrackIdOfTappet(item.ComponentId)),
                                                       new XAttribute(XName.Get(Resource.ResizeMode), tappetItem.NumberFactory.ToString()),
                                                       new XElement(XName.Get(Resource.PointTableStart),
                                                       new XElement(XName.Get(Resource.Point),
                                                       new XAttribute(XName.Get(Resource.X), item.Position.X.ToString(formatString, CultureInfo.InvariantCulture)),
                                                       new XAttribute(XName.Get(Resource.Y), item.Position.Y.ToString(formatString, CultureInfo.InvariantCulture))),
                                                       new XElement(XName.Get(Resource.PointTableEnd),
                                                       new XAttribute(XName.Get(Resource.X), tappetItem.EndPosition.X.ToString(formatString, CultureInfo.InvariantCulture)),
                                                       new XAttribute(XName.Get(Resource.Y), tappetItem.EndPosition.Y.ToString(formatString, CultureInfo.InvariantCulture)))));
                        // Tappets are collected in their own container, separate from the curve
                        // definitions.
                        xmlTappets.Add(xmlTappet);
                    }
                }

                // Both containers are added even when the loop found nothing, so GraphicObjects
                // always has exactly these two children.
                xmlGraphicObjects.Add(xmlPolynomSegmentDefs);
                xmlGraphicObjects.Add(xmlTappets);

                // The language element takes the current thread's culture name, for example
                // "de-DE", or an empty string under the invariant culture. The two other elements
                // are written with empty values.
                var xmlDatFile = new XElement(XName.Get(Resource.DatFilePath),
                                     new XElement(XName.Get(Resource.LanguageTags),
                                         new XAttribute(XName.Get(Resource.IAttributeValue), Thread.CurrentThread.CurrentCulture.Name)),
                                     new XElement(XName.Get(Resource.ResizeMode), new XAttribute(XName.Get(Resource.IAttributeValue), "")),
                                     new XElement(XName.Get(Resource.DatFileKey), new XAttribute(XName.Get(Resource.IAttributeValue), "")));

                // This trailing Model element wraps only the file-path block. It is a different
                // element from the measure-system Model built at the start.
                var motionModelData = new XElement(XName.Get(Resource.Model), xmlDatFile);

                // The root's children are appended in a fixed order: measure-system Model, Locked,
                // Segments, Tracks if requested, GraphicObjects, then the file-path Model.
                motionXml.Add(xmlModel);
                motionXml.Add(xmlLocked);
                motionXml.Add(xmlSegments);
                // This uses the same flag that controlled the track loop, so Tracks is never
                // written as an empty element.
                if (storeTrack)
                {
                    motionXml.Add(xmlTracks);
                }

                motionXml.Add(xmlGraphicObjects);
                motionXml.Add(motionModelData);

                // xml document
                var xmlDocument = new XDocument(new object[] { motionXml });

                var schemaSet = new XmlSchemaSet();
                schemaSet.Add(String.Empty, schemaFile);

                if (!problem)
                {
                    // XDocument.Save writes the whole tree, with a declaration, at the stream's
                    // current position and leaves the stream open for the caller.
                    xmlDocument.Save(stream);
                }
            }

            // The result is the inverse of the problem flag: true after a save and false when the
            // schema file was missing.
            return !problem;
        }
    }
}
