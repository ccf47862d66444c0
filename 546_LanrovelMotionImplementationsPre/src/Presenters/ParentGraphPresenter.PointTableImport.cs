/*
 * Imports a point table from a text file into an interpolation function. The same method handles
 * both executing and redoing the ImportPointTable command. The file is read whole, a separator and
 * number culture are chosen from its path and content, and each line becomes a two- or three-value
 * point. When the function's resize mode is Undefined, the table's extents are fitted to the
 * segment and bounds by shifting neighbouring segments and functions, and each move is recorded so
 * a refused step can be reverted. On success the previous points are written to a temporary CSV
 * whose path returns in the result parameters.
 */
#define CODE_ANALYSIS

using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Motion.Implementations.Presenter.Presenters
{
    #region --- references ---

    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.IO;
    using System;
    using System.Linq.Expressions;
    using Lanrovel.Motion.Contracts.Presenter.Presenters;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.View;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model;
    using Lanrovel.Motion.Contracts.Model.Functions;
    using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
    using Lanrovel.Motion.Common;
    using System.Globalization;

    #endregion

    #region --- presenter ---

    public partial class ParentGraphPresenter : CorePresenter, IParentGraphPresenter, IPresenter
    {
        #region --- commands ---

        #region importPointTable

        /// <summary>
        /// Reads the file named in the parameters, then validates and parses it. It replaces the
        /// points of the interpolation function whose id is SelectedModelComponentId and reports
        /// Success only once those points are in place. Failures found by the checks are shown
        /// through the dialog service and return without Success, so no backup export is made. The
        /// SuppressMessage attributes stay in the build because SuppressMessageAttribute is
        /// conditional on CODE_ANALYSIS, which the define at the top supplies. The two Command
        /// attributes bind this one method to both Execute and Redo.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [Command("ImportPointTable", CommandHandlerType.Execute, CommandType.Normal)]
        [Command("ImportPointTable", CommandHandlerType.Redo, CommandType.Normal)]
        private ICommandResult ImportPointTable(
           IView sender,
           Dictionary<ParameterName, object> parameters,
           CommandContext context)
        {
            // Stays in its initial state unless a path below sets ExecutionState to Success; only
            // then does the backup export at the end run.
            var result = new CommandResult();
            // Set when a line fails to parse; it stops the loop and keeps the collected points
            // from being applied.
            bool hasError = false;
            // One-based number of the line being parsed, counting blank lines too, so it matches
            // the line number in the ResourceString32 message; for example a bad value on the
            // third line of the file reports 3.
            uint count = 0;

            var numberSet = (INumberSet)PresenterSession.NumberSet;
            var modelFactory = AppStateManager.GetModel<IModelFactory>();
            var graphAdapter = AppStateManager.GetAdapter<IGraphAdapter>();
            var dialogService = PresenterSession.GetService<IDialogService>();
            // Indexing the dictionary throws KeyNotFoundException when a required parameter is
            // absent; these reads sit outside the try blocks, so such an exception reaches the
            // caller.
            var interpolationFunctionId = (int)parameters[ParameterName.SelectedModelComponentId];
            string pointTableFilePath = parameters[ParameterName.PointTableFilePath].ToString();
            // When FormerPointTableFilePath is supplied and names an existing file, it replaces
            // PointTableFilePath as the file to import. The end of this method stores the imported
            // path under FormerPointTableFilePath, so passing those result parameters back in
            // imports the same file again rather than the temporary backup.
            if (parameters.ContainsKey(ParameterName.FormerPointTableFilePath) &&
                File.Exists(parameters[ParameterName.FormerPointTableFilePath].ToString()))
            {
                pointTableFilePath = parameters[ParameterName.FormerPointTableFilePath].ToString();
            }
            // Null when no interpolation function has this id; the resize-mode check below tests
            // for null before reading ResizeMode.
            var point = modelFactory.GetComponent<IInterpolationFunction>(interpolationFunctionId);
            // Receives the function's points as they were before replacement; each branch that
            // sets Success fills it first, and the export at the end writes it out.
            var backupPoints = new List<IPoint>();
            // An existing function whose resize mode is Undefined is rejected here with
            // ResourceString08 before the file is opened.
            if (point != null && point.ResizeMode == ResizeMode.Undefined)
            {
                dialogService.ShowMessage(
                    graphAdapter.OverrideControlSuspendUpdate,
                    sender,
                    Resource.ResourceString08,
                    MessageType.Error);

                return result;
            }

            // A missing function or a missing file ends the command silently, without a message
            // and without Success.
            if (point == null || !File.Exists(pointTableFilePath))
            {
                return result;
            }

            try
            {
                // Parsing and all model changes run inside this using block, so the file stays
                // open until fitting is finished.
                using (TextReader reader = File.OpenText(pointTableFilePath))
                {
                    // IOExceptions are rethrown to the outer handler, which shows them and
                    // returns; any other exception is shown by its message and execution continues
                    // to the success check at the end.
                    try
                    {
                        string text = reader.ReadToEnd();
                        var pointCollection = new List<IPoint>();
                        // Removes any byte order mark character (U+FEFF) and splits on line feed
                        // only, so a carriage return from a CRLF file stays at the end of each
                        // line and is removed by the Trim calls below. A trailing line feed yields
                        // a final empty element, which the loop skips.
                        string[] sample_data = text.Replace("\uFEFF", "").Split((char)10);

                        // A file with no line feed gives a single element and is not parsed at
                        // all; the empty collection then fails the two-point check and shows
                        // ResourceString36.
                        if (sample_data.Length > 1)
                        {
                            char separator;
                            // Numbers are parsed with the invariant culture unless the content
                            // checks below find the decimal-comma marker for the layout, in which
                            // case the culture named by Constants.IsoCultureCodeGerman is used.
                            var provider = CultureInfo.InvariantCulture;
                            // For a path containing Constants.FileFormatCsv, the content decides
                            // the layout. If any line in the file, not only the first, contains
                            // Constants.DecimalSeperatorComma, columns are semicolon-separated
                            // with German parsing. Otherwise they are comma-separated with
                            // invariant parsing. The path is lower-cased first so the test ignores
                            // case.
                            if (pointTableFilePath.ToLower(CultureInfo.InvariantCulture).Contains(Constants.FileFormatCsv))
                            {
                                if (sample_data.Any((x) => x.Trim().Contains(Constants.DecimalSeperatorComma)))
                                {
                                    separator = ';';
                                    provider = CultureInfo.GetCultureInfo(Constants.IsoCultureCodeGerman);
                                }
                                else
                                {
                                    separator = ',';
                                }
                            }
                            else
                            {
                                // Other files must declare their layout in the first line. The
                                // markers are tested in this order, so a first line holding both
                                // FileFormatXmlCsv and FileFormatXmlCsvComma is read as
                                // semicolon-separated. A first line with none of the three markers
                                // is rejected with ResourceString19.
                                if (sample_data[0].Trim().Contains(Constants.FileFormatXmlCsv))
                                {
                                    separator = ';';
                                    if (sample_data.Any((x) => x.Trim().Contains(Constants.DecimalSeperatorCommaInXml)))
                                    {
                                        provider = CultureInfo.GetCultureInfo(Constants.IsoCultureCodeGerman);
                                    }
                                }
                                else if (sample_data[0].Trim().Contains(Constants.FileFormatXmlCsvComma))
                                {
                                    separator = ',';
                                    if (sample_data.Any((x) => x.Trim().Contains(Constants.DecimalSeperatorComma)))
                                    {
                                        provider = CultureInfo.GetCultureInfo(Constants.IsoCultureCodeGerman);
                                    }
                                }
                                else if (sample_data[0].Trim().Contains(Constants.FileFormatXmlEcmCsv))
                                {
                                    // This layout keeps the invariant culture; no decimal-comma
                                    // scan is made for it.
                                    separator = ',';
                                }
                                else
                                {
                                    dialogService.ShowMessage(
                                        graphAdapter.OverrideControlSuspendUpdate,
                                        sender,
                                        Resource.ResourceString19,
                                        MessageType.Error);
                                    return result;
                                }
                            }

                            // Holds every X value seen so far, so a repeated X stops the import
                            // with ResourceString17; duplicates are judged by INumber's equality
                            // and hash code.
                            var set = new HashSet<INumber>();

                            // Every element is parsed, the first line included, and the first
                            // failing line stops the loop with hasError set.
                            foreach (var line in sample_data)
                            {
                                count++;

                                string[] values = line.Trim().Split(separator);

                                // An empty or whitespace-only line splits into one empty string
                                // and is skipped, while count still advances so later line numbers
                                // stay correct.
                                if (values.Count() == 1 && string.IsNullOrEmpty(values[0]))
                                { continue; }

                                // A line must hold two or three columns: fewer gives
                                // ResourceString20, more than three gives ResourceString27.
                                if (values.Count() < 2)
                                {
                                    dialogService.ShowMessage(
                                        graphAdapter.OverrideControlSuspendUpdate,
                                        sender,
                                        Resource.ResourceString20,
                                        MessageType.Error);
                                    hasError = true;
                                    break;
                                }
                                if (values.Count() > 3)
                                {
                                    dialogService.ShowMessage(
                                        graphAdapter.OverrideControlSuspendUpdate,
                                        sender,
                                        Resource.ResourceString27,
                                        MessageType.Error);
                                    hasError = true;
                                    break;
                                }

                                // CreateNumber gets the trimmed text and the chosen culture; the
                                // code below treats a null return as a value that could not be
                                // parsed.
                                var x = numberSet.CreateNumber(values[0].Trim(), provider);
                                var y = numberSet.CreateNumber(values[1].Trim(), provider);

                                if (!set.Add(x))
                                {
                                    dialogService.ShowMessage(
                                        graphAdapter.OverrideControlSuspendUpdate,
                                        sender,
                                        Resource.ResourceString17,
                                        MessageType.Error);
                                    hasError = true;
                                    break;
                                }
                                // A third column turns the line into a NumberTriple that also
                                // carries the third number, while two columns give a Point2D
                                // below; a null among the values reports the line number through
                                // ResourceString32.
                                if (values.Length == 3)
                                {
                                    var exception = numberSet.CreateNumber(values[2].Trim(), provider);
                                    if (x == null || y == null || exception == null)
                                    {
                                        string errmsg = string.Format(CultureInfo.CurrentCulture, Resource.ResourceString32, count);
                                        dialogService.ShowMessage(
                                        graphAdapter.OverrideControlSuspendUpdate,
                                        sender,
                                        errmsg,
                                        MessageType.Error);
                                        hasError = true;
                                        break;
                                    }

                                    // continue skips the two-column null check and the Point2D
                                    // creation, which apply only to two-column lines.
                                    pointCollection.Add(new NumberTriple(x, y, exception));
                                    continue;
                                }

                                // A two-column line with an unparsable value reports its line
                                // number through ResourceString32, the same as the three-column
                                // case.
                                if (x == null || y == null)
                                {
                                    string errmsg = string.Format(CultureInfo.CurrentCulture, Resource.ResourceString32, count);
                                    dialogService.ShowMessage(
                                        graphAdapter.OverrideControlSuspendUpdate,
                                        sender,
                                        errmsg,
                                        MessageType.Error);
                                    hasError = true;
                                    break;
                                }
                                pointCollection.Add(new Point2D(x, y));
                            }
                        }

                        // Points are applied only if the whole file parsed, and at least two are
                        // required; one point or none shows ResourceString36.
                        if (!hasError)
                        {
                            if (pointCollection.Count > 1)
                            {
                                // The function's graphical adapter supplies the current vertical
                                // bounds that measure the height available to the table.
                                var iFAdapter = graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter>(
                                    interpolationFunctionId);
                                // When the resize mode is Undefined, this branch fits the table
                                // into the segment layout; otherwise the else branch near the end
                                // just sorts and applies the points.
                                if (point.ResizeMode == ResizeMode.Undefined)
                                {
                                    NumberComparer comparer = new NumberComparer();
                                    // Two orderings of the same points: by X for the table's
                                    // horizontal extent and by Y for its vertical extent. Example:
                                    // points (0,1), (2,5) and (4,3) give X0 0, Xn 4, Y0 1 and Yn
                                    // 5, so W is 4 and H is 4.
                                    var pc = pointCollection.OrderBy(x => x.X, comparer);
                                    var points = pointCollection.OrderBy(x => x.Y, comparer);
                                    INumber i_PointTableX0 = pc.First().X;
                                    INumber i_PointTableXn = pc.Last().X;
                                    INumber i_PointTableY0 = points.First().Y;
                                    INumber i_PointTableYn = points.Last().Y;
                                    INumber i_PointTableW = i_PointTableXn.Sub(i_PointTableX0); //Extent of the mark
                                    INumber i_PointTableH = i_PointTableYn.Sub(i_PointTableY0); //Delta value

                                    var measurementAdapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasurementUnitAdapter>(MeasureSystemKind.Slave);

                                    // The slave measurement system's range must contain all Y
                                    // values of the table; with a range of 0 to 10 the example Ys
                                    // 1 to 5 pass, while a Y of 12 would show ResourceString41.
                                    if (measurementAdapter.RangeMin.IsGreaterThan(i_PointTableY0) || measurementAdapter.RangeMax.IsLessThan(i_PointTableYn))
                                    {
                                        dialogService.ShowMessage(
                                                    graphAdapter.OverrideControlSuspendUpdate,
                                                    sender,
                                                    Resource.ResourceString41,
                                                    MessageType.Error);

                                        return result;
                                    }
                                    // Widths are checked in order. A locked segment needs an exact
                                    // match (ResourceString38). Otherwise a table wider than the
                                    // segment is refused (ResourceString30), and with a single
                                    // curve adapter an exact match is again required
                                    // (ResourceString39). After these checks W never exceeds the
                                    // segment width, so segmentW below is zero or positive.
                                    var segment = modelFactory.GetSegmentByComponentId(((IComponent)point).ComponentId);
                                    if (!segment.Width.IsEqualTo(i_PointTableW) && graphAdapter.IsSegmentLocked)
                                    {
                                        dialogService.ShowMessage(
                                                    graphAdapter.OverrideControlSuspendUpdate,
                                                    sender,
                                                    Resource.ResourceString38,
                                                    MessageType.Error);

                                        return result;
                                    }
                                    else if (segment.Width.IsLessThan(i_PointTableW))
                                    {
                                        // The master unit is appended to the reported width for
                                        // the message, preceded by a space unless the trimmed unit
                                        // is 1; a width of 4 in unit mm reads 4 mm.
                                        var unit = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasurementUnitAdapter>(MeasureSystemKind.Master).Unit.Trim();
                                        if (unit != "1")
                                        {
                                            unit = Constants.Space + unit;
                                        }
                                        var errmsg = string.Format(CultureInfo.CurrentCulture, Resource.ResourceString30, i_PointTableW + unit);
                                        dialogService.ShowMessage(
                                            graphAdapter.OverrideControlSuspendUpdate,
                                            sender,
                                            errmsg,
                                            MessageType.Error);

                                        return result;
                                    }
                                    else
                                    {
                                        if (graphAdapter.GetGraphicalObjectAdapterCount<CurveAdapter>() == 1 && !i_PointTableW.IsEqualTo(segment.Width))
                                        {
                                            dialogService.ShowMessage(
                                                    graphAdapter.OverrideControlSuspendUpdate,
                                                    sender,
                                                    Resource.ResourceString39,
                                                    MessageType.Error);

                                            return result;
                                        }
                                    }

                                    // The function adapter's upper minus lower bound is the height
                                    // available; a taller table is refused with ResourceString15
                                    // showing H. Example: bounds 0 and 10 give 10, enough for the
                                    // H of 4 above.
                                    var i_vRangeH = iFAdapter.UpperBound.Sub(iFAdapter.LowerBound);
                                    if (i_vRangeH.IsLessThan(i_PointTableH))
                                    {
                                        string errmsg = string.Format(CultureInfo.CurrentCulture, Resource.ResourceString15, i_PointTableH);
                                        dialogService.ShowMessage(
                                            graphAdapter.OverrideControlSuspendUpdate,
                                            sender,
                                            errmsg,
                                            MessageType.Error);

                                        return result;
                                    }
                                    try
                                    {
                                        // segmentW and segmentH are the spare width and height
                                        // left after the table. With a segment width of 6 and W of
                                        // 4, segmentW is 2; with a range of 10 and H of 4,
                                        // segmentH is 6. The width step hands the spare width to a
                                        // neighbour, and the height step lowers the upper bound by
                                        // the spare height.
                                        var segmentW = segment.Width.Sub(i_PointTableW);
                                        var segmentH = i_vRangeH.Sub(i_PointTableH);

                                        // Model updates are switched off on every component while
                                        // positions and boundaries move; the finally block
                                        // switches them back on even when an exception is thrown.
                                        foreach (var graphicObject in modelFactory.GetComponents<IComponent>())
                                        {
                                            graphicObject.IsModelUpdateActive = false;
                                        }

                                        // When the table fills the segment and the range exactly,
                                        // only the points are swapped, with no boundary, position
                                        // or bound change.
                                        if (segmentW.IsEqualTo(0) && segmentH.IsEqualTo(0))
                                        {
                                            backupPoints = point.Points.ToList();
                                            point.Points = new ReadOnlyCollection<IPoint>(pointCollection);
                                            result.ExecutionState = ExecutionState.Success;
                                        }
                                        else
                                        {
                                            // Kept so a refused height step can restore the
                                            // function's upper bound.
                                            var backupMaxY = point.UpperBound;
                                            var isEverythingFine = true;
                                            // undoList holds the start and end positions of
                                            // neighbours moved by the height step, and
                                            // boundaryBackup holds each segment's position and
                                            // width before MoveBoundary, in the order they were
                                            // applied.
                                            var undoList = new List<Tuple<int, IPoint, IPoint>>();
                                            var boundaryBackup = new List<Tuple<int, StartXEndX>>();

                                            // Original X ranges of components moved by the width
                                            // step, keyed by component id: startXAndEndXDicHeight
                                            // is filled by the rightward attempt and
                                            // startXAndEndXDicWidth by the leftward one, and both
                                            // drive rollback in the width step and in the height
                                            // step.
                                            var startXAndEndXDicWidth = new Dictionary<int, StartXEndX>();
                                            var startXAndEndXDicHeight = new Dictionary<int, StartXEndX>();
                                            if (!segmentW.IsEqualTo(0))
                                            {
                                                // Planned segment boundaries keyed by segment id,
                                                // each pairing a start position with a width.
                                                // Segments are not changed until both attempts
                                                // finish, and a failed attempt clears the plan.
                                                var startXAndEndXDic = new Dictionary<int, StartXEndX>();
                                                IPoint backUpPosition = null;
                                                IPoint backUpEndPosition = null;
                                                IFunctionComponent sibling = null;
                                                IInterpolationFunction siblingIntpFunc = null;
                                                // Segment adapters beside the current one by index;
                                                // null marks the first or last segment.
                                                var nextSegAdapter = graphAdapter.GetSegmentAdapterByIndex(segment.Index + 1);
                                                var prevSegadapter = graphAdapter.GetSegmentAdapterByIndex(segment.Index - 1);

                                                // First attempt, toward the following segments. The
                                                // current segment keeps its start and shrinks to W,
                                                // and the spare width passes rightward. Example: a
                                                // segment at 0 of width 6 with W of 4 becomes 0 to
                                                // 4. The following undefined-mode functions each
                                                // shift left by 2, and the first other neighbour
                                                // starts 2 earlier and grows by 2.
                                                if (nextSegAdapter != null)
                                                {
                                                    if (!segment.CanMoveBoundaryTo(
                                                        segment.Position,
                                                        segment.Width.Sub(segmentW)))
                                                    {
                                                        isEverythingFine = false;
                                                    }
                                                    else
                                                    {
                                                        startXAndEndXDic.Add(
                                                            segment.SegmentId,
                                                            new StartXEndX(segment.Position, segment.Width.Sub(segmentW)));
                                                    }

                                                    if (isEverythingFine)
                                                    {
                                                        // SetPosition signals refusal by leaving the
                                                        // position unchanged, so an end X equal to the
                                                        // backup counts as failure, and the old X range is
                                                        // recorded only after a successful move.
                                                        backUpEndPosition = point.EndPosition;
                                                        point.SetPosition(
                                                            point.Position,
                                                            new Point2D(point.EndPosition.X.Sub(segmentW), point.EndPosition.Y));

                                                        if (backUpEndPosition.X.IsEqualTo(point.EndPosition.X))
                                                        {
                                                            isEverythingFine = false;
                                                        }
                                                        else
                                                        {
                                                            startXAndEndXDicHeight.Add(
                                                                point.ComponentId,
                                                                new StartXEndX(point.Position.X, backUpEndPosition.X));
                                                        }
                                                    }

                                                    // The loop walks consecutive following segments
                                                    // whose components are interpolation functions with
                                                    // resize mode Undefined, shifting each whole
                                                    // function and planned segment left by segmentW.
                                                    // Running out of segments before another kind of
                                                    // component appears fails the attempt, because
                                                    // nothing is left to absorb the width.
                                                    sibling = modelFactory.GetComponentBySegementId(nextSegAdapter.SegmentId) as IFunctionComponent;
                                                    siblingIntpFunc = sibling as IInterpolationFunction;
                                                    while (isEverythingFine && siblingIntpFunc != null && siblingIntpFunc.ResizeMode == ResizeMode.Undefined)
                                                    {
                                                        segment = modelFactory.GetSegmentByComponentId(((IComponent)siblingIntpFunc).ComponentId);
                                                        if (!segment.CanMoveBoundaryTo(
                                                                    segment.Position.Sub(segmentW),
                                                                    segment.Width))
                                                        {
                                                            isEverythingFine = false;
                                                            break;
                                                        }

                                                        startXAndEndXDic.Add(
                                                            segment.SegmentId,
                                                            new StartXEndX(segment.Position.Sub(segmentW), segment.Width));

                                                        backUpPosition = ((IComponent)siblingIntpFunc).Position;
                                                        backUpEndPosition = ((IInterpolationFunction)siblingIntpFunc).EndPosition;

                                                        ((IInterpolationFunction)siblingIntpFunc).SetPosition(
                                                            new Point2D(((IComponent)siblingIntpFunc).Position.X.Sub(segmentW), ((IComponent)siblingIntpFunc).Position.Y),
                                                            new Point2D(((IInterpolationFunction)siblingIntpFunc).EndPosition.X.Sub(segmentW), ((IInterpolationFunction)siblingIntpFunc).EndPosition.Y));

                                                        if (((IComponent)siblingIntpFunc).Position.X.IsEqualTo(backUpPosition.X) ||
                                                            ((IInterpolationFunction)siblingIntpFunc).EndPosition.X.IsEqualTo(backUpEndPosition.X))
                                                        {
                                                            isEverythingFine = false;
                                                            break;
                                                        }
                                                        startXAndEndXDicHeight.Add(
                                                            ((IComponent)siblingIntpFunc).ComponentId,
                                                                new StartXEndX(backUpPosition.X, backUpEndPosition.X));

                                                        var nextAdapter = graphAdapter.GetSegmentAdapterByIndex(segment.Index + 1);

                                                        if (nextAdapter == null)
                                                        {
                                                            isEverythingFine = false;
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            sibling = modelFactory.GetComponentBySegementId(nextAdapter.SegmentId) as IFunctionComponent;
                                                            siblingIntpFunc = sibling as IInterpolationFunction;
                                                        }
                                                    }

                                                    // The first following component that is not an
                                                    // undefined-mode interpolation function absorbs the
                                                    // width: its segment starts segmentW earlier and
                                                    // grows by segmentW, and only its start X moves.
                                                    if (isEverythingFine && sibling != null)
                                                    {
                                                        segment = modelFactory.GetSegmentByComponentId(((IComponent)sibling).ComponentId);

                                                        if (!segment.CanMoveBoundaryTo(
                                                                    segment.Position.Sub(segmentW),
                                                                    segment.Width.Add(segmentW)))
                                                        {
                                                            isEverythingFine = false;
                                                        }

                                                        startXAndEndXDic.Add(
                                                            segment.SegmentId,
                                                            new StartXEndX(
                                                                segment.Position.Sub(segmentW),
                                                                segment.Width.Add(segmentW)));
                                                        backUpPosition = ((IComponent)sibling).Position;
                                                        sibling.SetPosition(new Point2D(((IComponent)sibling).Position.X.Sub(segmentW), ((IComponent)sibling).Position.Y), sibling.EndPosition);

                                                        if (((IComponent)sibling).Position.X.IsEqualTo(backUpPosition.X))
                                                        {
                                                            isEverythingFine = false;
                                                        }
                                                    }

                                                    // A failed rightward attempt returns each recorded
                                                    // component to its original X range and drops the
                                                    // planned boundaries before the leftward attempt is
                                                    // considered.
                                                    if (!isEverythingFine)
                                                    {
                                                        foreach (var obj in startXAndEndXDicHeight)
                                                        {
                                                            var ip = modelFactory.GetComponent<IFunctionComponent>(obj.Key);

                                                            ip.SetPosition(
                                                                new Point2D(obj.Value.StartX, ((IComponent)ip).Position.Y),
                                                                new Point2D(obj.Value.EndX, ip.EndPosition.Y));
                                                        }

                                                        startXAndEndXDic.Clear();
                                                    }
                                                }

                                                // Second attempt, toward the preceding segments,
                                                // taken when the first failed or no following
                                                // segment exists. It mirrors the first: the current
                                                // segment's start moves right by segmentW with width
                                                // W, preceding undefined-mode functions shift right,
                                                // and the first other predecessor grows by segmentW.
                                                // With neither neighbour no boundary is planned and
                                                // isEverythingFine stays true, so the points are
                                                // applied without moving anything.
                                                if (!isEverythingFine || nextSegAdapter == null)
                                                {
                                                    if (prevSegadapter != null)
                                                    {
                                                        isEverythingFine = true;
                                                        // segment was reassigned while walking right, so the
                                                        // current function's segment is fetched again.
                                                        segment = modelFactory.GetSegmentByComponentId(((IComponent)point).ComponentId);

                                                        if (!segment.CanMoveBoundaryTo(
                                                                    segment.Position.Add(segmentW),
                                                                    segment.Width.Sub(segmentW)))
                                                        {
                                                            isEverythingFine = false;
                                                        }
                                                        else
                                                        {
                                                            startXAndEndXDic.Add(
                                                                segment.SegmentId,
                                                                new StartXEndX(
                                                                    segment.Position.Add(segmentW),
                                                                    segment.Width.Sub(segmentW)));
                                                        }

                                                        if (isEverythingFine)
                                                        {
                                                            // The new start X is computed by adding
                                                            // segmentW, matching the boundary entry above.
                                                            // The start X only needs to change, because the only
                                                            // test made is whether SetPosition accepted the
                                                            // move.
                                                            backUpPosition = ((IInterpolationFunction)point).Position;
                                                            ((IInterpolationFunction)point).SetPosition(new Point2D(((IComponent)point).Position.X.Add(segmentW), ((IComponent)point).Position.Y), ((IInterpolationFunction)point).EndPosition);

                                                            if (((IComponent)point).Position.X.IsEqualTo(backUpPosition.X))
                                                            {
                                                                isEverythingFine = false;
                                                            }
                                                            else
                                                            {
                                                                startXAndEndXDicWidth.Add(
                                                                    ((IComponent)point).ComponentId,
                                                                    new StartXEndX(backUpPosition.X, ((IInterpolationFunction)point).EndPosition.X));
                                                            }
                                                        }

                                                        // Same walk as the rightward loop in the other
                                                        // direction, recording original ranges into
                                                        // startXAndEndXDicWidth.
                                                        sibling = modelFactory.GetComponentBySegementId(prevSegadapter.SegmentId) as IFunctionComponent;
                                                        siblingIntpFunc = sibling as IInterpolationFunction;
                                                        while (isEverythingFine && siblingIntpFunc != null && siblingIntpFunc.ResizeMode == ResizeMode.Undefined)
                                                        {
                                                            segment = modelFactory.GetSegmentByComponentId(((IComponent)siblingIntpFunc).ComponentId);
                                                            if (!segment.CanMoveBoundaryTo(
                                                                    segment.Position.Add(segmentW),
                                                                    segment.Width))
                                                            {
                                                                isEverythingFine = false;
                                                                break;
                                                            }

                                                            startXAndEndXDic.Add(
                                                                segment.SegmentId,
                                                                new StartXEndX(segment.Position.Add(segmentW), segment.Width));

                                                            backUpPosition = ((IComponent)siblingIntpFunc).Position;
                                                            backUpEndPosition = ((IInterpolationFunction)siblingIntpFunc).EndPosition;
                                                            ((IInterpolationFunction)siblingIntpFunc).SetPosition(
                                                                new Point2D(((IComponent)siblingIntpFunc).Position.X.Add(segmentW), ((IComponent)siblingIntpFunc).Position.Y),
                                                                new Point2D(((IInterpolationFunction)siblingIntpFunc).EndPosition.X.Add(segmentW), ((IInterpolationFunction)siblingIntpFunc).EndPosition.Y));
                                                            if (((IComponent)siblingIntpFunc).Position.X.IsEqualTo(backUpPosition.X) ||
                                                                ((IInterpolationFunction)siblingIntpFunc).EndPosition.X.IsEqualTo(backUpEndPosition.X))
                                                            {
                                                                isEverythingFine = false;
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                startXAndEndXDicWidth.Add(
                                                                    ((IComponent)siblingIntpFunc).ComponentId,
                                                                    new StartXEndX(backUpPosition.X, backUpEndPosition.X));
                                                            }

                                                            var prevAdapter = graphAdapter.GetSegmentAdapterByIndex(segment.Index - 1);

                                                            if (prevAdapter == null)
                                                            {
                                                                isEverythingFine = false;
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                sibling = modelFactory.GetComponentBySegementId(prevAdapter.SegmentId) as IFunctionComponent;
                                                                siblingIntpFunc = sibling as IInterpolationFunction;
                                                            }
                                                        }

                                                        // The predecessor keeps its start, while its segment
                                                        // grows by segmentW and its end X moves right by
                                                        // segmentW to meet the shifted current function.
                                                        if (isEverythingFine && sibling != null)
                                                        {
                                                            segment = modelFactory.GetSegmentByComponentId(((IComponent)sibling).ComponentId);

                                                            if (!segment.CanMoveBoundaryTo(
                                                                    segment.Position,
                                                                    segment.Width.Add(segmentW)))
                                                            { isEverythingFine = false; }

                                                            startXAndEndXDic.Add(
                                                                segment.SegmentId,
                                                                new StartXEndX(
                                                                    segment.Position,
                                                                    segment.Width.Add(segmentW)));
                                                            backUpEndPosition = sibling.EndPosition;
                                                            sibling.SetPosition(((IComponent)sibling).Position, new Point2D(sibling.EndPosition.X.Add(segmentW), sibling.EndPosition.Y));

                                                            if (sibling.EndPosition.X.IsEqualTo(backUpEndPosition.X))
                                                            {
                                                                isEverythingFine = false;
                                                            }
                                                        }

                                                        // Rollback of the leftward attempt, restoring
                                                        // recorded X ranges and dropping the planned
                                                        // boundaries.
                                                        if (!isEverythingFine)
                                                        {
                                                            foreach (var obj in startXAndEndXDicWidth)
                                                            {
                                                                var ip = modelFactory.GetComponent<IFunctionComponent>(obj.Key);

                                                                ip.SetPosition(new Point2D(obj.Value.StartX, ip.Position.Y), new Point2D(obj.Value.EndX, ip.EndPosition.Y));
                                                            }

                                                            startXAndEndXDic.Clear();
                                                        }
                                                    }
                                                }

                                                // Only here are points and boundaries applied. Each
                                                // segment's current position and width go into
                                                // boundaryBackup before MoveBoundary, so the height
                                                // step can undo them. When neither attempt
                                                // succeeded, ResourceString03 is shown and the
                                                // result stays without Success.
                                                if (isEverythingFine)
                                                {
                                                    backupPoints = point.Points.ToList();
                                                    point.Points = new ReadOnlyCollection<IPoint>(pointCollection);

                                                    foreach (var sstartXAndEndXDic in startXAndEndXDic.Keys)
                                                    {
                                                        var sv = startXAndEndXDic[sstartXAndEndXDic];
                                                        var seg = modelFactory.GetSegment(sstartXAndEndXDic);
                                                        boundaryBackup.Add(new Tuple<int, StartXEndX>(sstartXAndEndXDic, new StartXEndX(seg.Position, seg.Width)));
                                                        seg.MoveBoundary(sv.StartX, sv.EndX);
                                                    }

                                                    result.ExecutionState = ExecutionState.Success;
                                                }
                                                else
                                                {
                                                    dialogService.ShowMessage(
                                                        graphAdapter.OverrideControlSuspendUpdate,
                                                        sender,
                                                        Resource.ResourceString03,
                                                        MessageType.Error);
                                                }
                                            }

                                            // The height step runs only after a width step that
                                            // succeeded or was not needed, and only while spare
                                            // height remains. The range is re-read from the
                                            // adapter before the upper bound is lowered. Example:
                                            // bounds 0 and 10 with H of 4 give segmentH 6, so a
                                            // function upper bound of 10 becomes 4.
                                            if (isEverythingFine && !segmentH.IsEqualTo(0))
                                            {
                                                i_vRangeH = iFAdapter.UpperBound.Sub(iFAdapter.LowerBound);
                                                segmentH = i_vRangeH.Sub(i_PointTableH);

                                                point.UpperBound = point.UpperBound.Sub(segmentH);

                                                // After the bound changes, the function's ends may
                                                // no longer meet its neighbours. The left
                                                // neighbour's end is moved to the function's start,
                                                // and the right neighbour's start to the function's
                                                // end. The index comparisons accept only a left
                                                // adapter with a lower index and a right adapter
                                                // with a higher one.
                                                var adapter = graphAdapter.GetSegmentAdapter(graphAdapter.GetSegmentIdByComponentId(((IComponent)point).ComponentId));
                                                var nextIsNotPossible = false;

                                                if (adapter.LeftSegmentAdapter != null && adapter.Index > adapter.LeftSegmentAdapter.Index)
                                                {
                                                    var idpf = modelFactory.GetComponentBySegementId(adapter.LeftSegmentAdapter.SegmentId) as IFunctionComponent;

                                                    if (idpf != null)
                                                    {
                                                        var height = ((IComponent)point).Position.Y.Sub(idpf.EndPosition.Y);
                                                        var endPosition = idpf.EndPosition;

                                                        // A neighbour already at the same Y is left alone;
                                                        // otherwise its old positions go into undoList
                                                        // first, and an unchanged Y after SetPosition marks
                                                        // the move as refused.
                                                        if (!height.IsEqualTo(0))
                                                        {
                                                            undoList.Add(new Tuple<int, IPoint, IPoint>(((IComponent)idpf).ComponentId, ((IComponent)idpf).Position, idpf.EndPosition));
                                                            idpf.SetPosition(((IComponent)idpf).Position, ((IComponent)point).Position);
                                                            if (idpf.EndPosition.Y.IsEqualTo(endPosition.Y))
                                                            {
                                                                nextIsNotPossible = true;
                                                            }
                                                        }
                                                    }
                                                }

                                                // The right neighbour is tried only when the left
                                                // one was not refused.
                                                if (!nextIsNotPossible && adapter.RightSegmentAdapter != null && adapter.Index < adapter.RightSegmentAdapter.Index)
                                                {
                                                    var idpf = modelFactory.GetComponentBySegementId(adapter.RightSegmentAdapter.SegmentId) as IFunctionComponent;

                                                    if (idpf != null)
                                                    {
                                                        var height = ((IInterpolationFunction)point).EndPosition.Y.Sub(((IComponent)idpf).Position.Y);
                                                        var position = ((IComponent)idpf).Position;

                                                        if (!height.IsEqualTo(0))
                                                        {
                                                            undoList.Add(new Tuple<int, IPoint, IPoint>(((IComponent)idpf).ComponentId, ((IComponent)idpf).Position, idpf.EndPosition));
                                                            idpf.SetPosition(((IInterpolationFunction)point).EndPosition, idpf.EndPosition);
                                                            if (((IComponent)idpf).Position.Y.IsEqualTo(position.Y))
                                                            {
                                                                nextIsNotPossible = true;
                                                            }
                                                        }
                                                    }
                                                }

                                                // Any refused neighbour rolls back every X move from
                                                // both passes, the upper bound, the neighbour moves,
                                                // and the boundary moves and points applied by the
                                                // width step.
                                                if (nextIsNotPossible)
                                                {
                                                    // Boundaries are restored from last applied to
                                                    // first, so each MoveBoundary is undone against the
                                                    // state it produced.
                                                    for (int i = boundaryBackup.Count - 1; i >= 0; i--)
                                                    {
                                                        modelFactory.GetSegment(boundaryBackup[i].Item1).MoveBoundary(boundaryBackup[i].Item2.StartX, boundaryBackup[i].Item2.EndX);
                                                    }

                                                    // Points were replaced before this step only when
                                                    // segmentW is nonzero; with zero spare width they
                                                    // are still the originals and need no restore.
                                                    if (!segmentW.IsEqualTo(0))
                                                    {
                                                        point.Points = new ReadOnlyCollection<IPoint>(backupPoints);
                                                    }

                                                    // A fresh result drops any Success set by the width
                                                    // step, so no export follows.
                                                    result = new CommandResult();

                                                    if (startXAndEndXDicWidth.Count > 0)
                                                    {
                                                        foreach (var obj in startXAndEndXDicWidth)
                                                        {
                                                            var ip = modelFactory.GetComponent<IFunctionComponent>(obj.Key);
                                                            ip.SetPosition(new Point2D(obj.Value.StartX, ip.Position.Y), new Point2D(obj.Value.EndX, ip.EndPosition.Y));
                                                        }
                                                    }

                                                    if (startXAndEndXDicHeight.Count > 0)
                                                    {
                                                        foreach (var obj in startXAndEndXDicHeight)
                                                        {
                                                            var ip = modelFactory.GetComponent<IFunctionComponent>(obj.Key);

                                                            ip.SetPosition(
                                                                new Point2D(obj.Value.StartX, ip.Position.Y),
                                                                new Point2D(obj.Value.EndX, ip.EndPosition.Y));
                                                        }
                                                    }

                                                    point.UpperBound = backupMaxY;
                                                    // Neighbours moved by the height step return to
                                                    // their recorded start and end positions.
                                                    foreach (var obj in undoList)
                                                    {
                                                        var end = modelFactory.GetComponent<IFunctionComponent>(obj.Item1);
                                                        end.SetPosition(obj.Item2, obj.Item3);
                                                    }

                                                    undoList.Clear();
                                                    dialogService.ShowMessage(
                                                        graphAdapter.OverrideControlSuspendUpdate,
                                                        sender,
                                                        Resource.ResourceString03,
                                                        MessageType.Error);
                                                }
                                                else
                                                {
                                                    // With zero spare width the points have not been
                                                    // backed up yet. With nonzero spare width,
                                                    // backupPoints already holds the originals from the
                                                    // width step, and reading again now would capture
                                                    // the imported points instead.
                                                    if (segmentW.IsEqualTo(0))
                                                    {
                                                        backupPoints = point.Points.ToList();
                                                    }
                                                    point.Points = new ReadOnlyCollection<IPoint>(pointCollection);
                                                    result.ExecutionState = ExecutionState.Success;
                                                }
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        foreach (var graphicObject in modelFactory.GetComponents<IComponent>())
                                        {
                                            graphicObject.IsModelUpdateActive = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Functions with any other resize mode take the table as it
                                    // is, ordered by X with NumberComparer, without width, height
                                    // or range checks.
                                    var points = pointCollection.
                                                                      OrderBy(
                                                                          s => s.X,
                                                                          new NumberComparer()).
                                                                      ToList();
                                    backupPoints = point.Points.ToList();
                                    point.Points = new ReadOnlyCollection<IPoint>(points);
                                    result.ExecutionState = ExecutionState.Success;
                                }
                            }
                            else
                            {
                                dialogService.ShowMessage(
                                    graphAdapter.OverrideControlSuspendUpdate,
                                    sender,
                                    Resource.ResourceString36,
                                    MessageType.Error);
                            }
                        }
                    }
                    catch (IOException)
                    {
                        // Rethrown so the outer catch shows the message and returns before the
                        // success section.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Any other exception is shown by its message, and the result keeps
                        // whatever ExecutionState it had when the exception occurred.
                        dialogService.ShowMessage(
                            graphAdapter.OverrideControlSuspendUpdate,
                            sender,
                            ex.Message,
                            MessageType.Error);
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch (IOException ex)
            {
                PresenterSession.GetService<IDialogService>().ShowMessage(
                    graphAdapter.OverrideControlSuspendUpdate,
                    sender,
                    ex.Message,
                    MessageType.Error);
                return result;
            }

            // Runs only after points were applied: it records the imported file on the function,
            // may flip the curve, and exports the previous points.
            if (result.ExecutionState == ExecutionState.Success)
            {
                PointExportCapture data = new PointExportCapture();

                // The imported path and the file's last write time are kept on the function and
                // its adapter.
                point.PointTableFilePath = pointTableFilePath;

                var adapterIF = (Adapters.InterpolationFunctionAdapter)graphAdapter.GetGraphicalObjectAdapter<GraphicalObjectAdapter>(point.ComponentId);

                if (adapterIF != null && File.Exists(pointTableFilePath))
                {
                    adapterIF.LastModifiedPointTableTime = File.GetLastWriteTime(point.PointTableFilePath);
                }

                // The curve is flipped vertically when several conditions hold together. It must
                // be the only curve, its adapter's start Y must lie below its end Y while the
                // original points fall from first to last, and the adapter must allow flipping.
                // Example: endpoints at Y 0 and 5 with original points running from Y 5 down to 0
                // qualify. Any exception from this step is ignored, so the import still succeeds.
                try
                {
                    if (graphAdapter != null && adapterIF != null && adapterIF.OriginalPoints != null &&
                        adapterIF.OriginalPoints.Count > 1 && adapterIF.Position != null && adapterIF.EndPosition != null &&
                        graphAdapter.GetGraphicalObjectAdapterCount<CurveAdapter>() == 1 &&
                        adapterIF.Position.Y.IsLessThan(adapterIF.EndPosition.Y) &&
                        adapterIF.OriginalPoints.First().Y.IsGreaterThan(adapterIF.OriginalPoints.Last().Y) &&
                        modelFactory != null && adapterIF.IsFlippable)
                    {
                        var flipableComponent = modelFactory.GetComponent<BoundedCurveFunction>(interpolationFunctionId) as FlippableFunction;
                        if (flipableComponent != null)
                        {
                            flipableComponent.FlipVertically();
                        }
                    }
                }
                catch (Exception)
                {
                    ;
                }

                // The backup goes into a temporary subfolder named after the graph adapter's hash
                // code and created on demand. Its file name is the current local time as a
                // file-time number plus Constants.FileFormatCsv.
                var exportpath = Path.Combine(Common.Environment.TemporaryFolder, graphAdapter.GetHashCode().ToString(CultureInfo.InvariantCulture));
                if (!Directory.Exists(exportpath))
                {
                    Directory.CreateDirectory(exportpath);
                }

                exportpath = exportpath + Constants.BackSlash + DateTime.Now.ToFileTime().ToString() + Constants.FileFormatCsv;
                // The separator marker set on the exporter follows the current culture:
                // FileFormatXmlCsv under the German culture, FileFormatXmlEcmCsv otherwise, both
                // among the first-line markers the parser above accepts.
                data.Separator = CultureInfo.CurrentCulture.Equals(CultureInfo.GetCultureInfo(Constants.IsoCultureCodeGerman)) ? Constants.FileFormatXmlCsv : Constants.FileFormatXmlEcmCsv;

                // Closing the StreamWriter below also closes the FileStream it wraps.
                var fs = new FileStream(exportpath, FileMode.Create, FileAccess.Write);
                data.Writer = new StreamWriter(fs);

                // The type of the first previous point decides the writer for the whole list:
                // labelled ExtendedPoint data uses WritePointWithLabels, anything else WritePoint.
                if (backupPoints[0] is ExtendedPoint)
                {
                    backupPoints.ToList().ForEach(data.WritePointWithLabels);
                }
                else
                {
                    backupPoints.ToList().ForEach(data.WritePoint);
                }

                data.Writer.Close();

                // A caller holding these parameters gets the backup of the previous points under
                // PointTableFilePath, the function id, and the imported file under
                // FormerPointTableFilePath.
                result.ResultParameters[ParameterName.PointTableFilePath] = exportpath;
                result.ResultParameters[ParameterName.SelectedModelComponentId] = interpolationFunctionId;
                result.ResultParameters[ParameterName.FormerPointTableFilePath] = pointTableFilePath;
            }

            return result;
        }

        #endregion

        #endregion
    }

    #endregion
}
