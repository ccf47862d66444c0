/*
 * Handles drag-and-drop over the graph panel and renders the graph into a standalone bitmap. Both
 * drag handlers convert the pointer from screen to panel to decoded real coordinates and hit-test
 * the segments with a temporary Graphics. They then pass a TappetDragEventArgs or a
 * GraphDragEventArgs to the base handler, carrying the first hit segment's ID or -1.
 * GetYScaleWidth measures the widest Y-scale label plus padding, a width that CreateGraphImage
 * accepts as yScaleWidth. CreateGraphImage resizes the scales, background grid and native
 * transform to bitmap sizes, composes the Y scale, graph and X scale into one image, then resets
 * them to the on-screen client sizes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    internal partial class GraphControlView : UserControl, IGraphControl, IControl, IGraphControlState, IGraphControlEvents, ITappetControl
    {
        /// <summary>
        /// Drags and drops.
        /// </summary>
        /// <param name="drgevent">Parameter derived from overridden method.</param>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            /* Transform mouse coordinates */
            var clientPoint = graphPanel.PointToClient(new Point(drgevent.X, drgevent.Y));
            // ReferenceNativeTransform maps the panel pixel point to graph values, and
            // ScalingStrategy.DecodePoint then decodes it; both the hit test and the event
            // arguments use this decoded point.
            var realPoint = ReferenceNativeTransform.ConvertScreenToReal(clientPoint);
            realPoint = ScalingStrategy.DecodePoint(realPoint);

            /* Get objects at mouse position and choose the first one encountered. */
            var graphics = graphPanel.CreateGraphics();
            // This Graphics exists only so IsHit can test against the panel's drawing surface; it
            // is disposed in the finally block.
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;

            // The finally block disposes the Graphics even when a handler reached through
            // base.OnDragDrop throws.
            try
            {
                // The query is deferred, so Count() and First() below each rerun IsHit over the
                // segments; the Graphics must stay alive until both have run.
                var hitSegmentIds = from segment in segments.Values
                                    where segment.IsHit(realPoint.X, realPoint.Y, graphics, graphPanel.NativeTransform)
                                    select segment.Id.Id;

                // When at least one segment is hit, the first ID the query yields becomes the
                // event's segment ID; otherwise the code further down passes -1.
                if (hitSegmentIds.Count() > 0)
                {
                    // ControlActivated is raised only when the drop lands on a segment, and before
                    // the base drop event.
                    FireControlActivated(EventArgs.Empty);
                    // With approximation on, X (and Y for graphs) go through
                    // GetApproximateCoordinateValue for scale 0 instead of being passed as raw
                    // decoded values.
                    if (MouseMovementApproximationEnabled)
                    {
                        // The access type picks the argument type: tappet arguments carry a track
                        // ID and only an X value, while graph arguments carry a full PointF.
                        if (ControlAccessType == typeof(ITappetControl))
                        {
                            // Track lookup picks the track whose bar holds the pointer, as the
                            // creation event does; off every bar FirstOrDefault yields the default
                            // track ID.
                            var trackId = (from tappet in Tracks
                                           where tappet.IsTrackNearPoint(clientPoint)
                                           select tappet.TrackID).FirstOrDefault();

                            base.OnDragDrop(new TappetDragEventArgs(trackId, hitSegmentIds.First(), XScale.GetApproximateCoordinateValue(0, realPoint.X), drgevent));
                        }
                        else
                        {
                            base.OnDragDrop(new GraphDragEventArgs(hitSegmentIds.First(), new PointF(XScale.GetApproximateCoordinateValue(0, realPoint.X), YScale.GetApproximateCoordinateValue(0, realPoint.Y)), drgevent));
                        }
                    }
                    else
                    {
                        if (ControlAccessType == typeof(ITappetControl))
                        {
                            var trackId = (from tappet in Tracks
                                           where tappet.IsTrackNearPoint(clientPoint)
                                           select tappet.TrackID).FirstOrDefault();

                            // Same tappet arguments as above but with the raw decoded X value.
                            base.OnDragDrop(new TappetDragEventArgs(trackId, hitSegmentIds.First(), realPoint.X, drgevent));
                        }
                        else
                        {
                            base.OnDragDrop(new GraphDragEventArgs(hitSegmentIds.First(), realPoint, drgevent));
                        }
                    }

                    // Returning here keeps the no-hit branch below from raising the drop event a
                    // second time.
                    return;
                }


                // No segment was hit: the same four cases follow, each with segment ID -1.
                if (MouseMovementApproximationEnabled)
                {
                    if (ControlAccessType == typeof(ITappetControl))
                    {
                        var trackId = (from tappet in Tracks
                                       where tappet.IsTrackNearPoint(clientPoint)
                                       select tappet.TrackID).FirstOrDefault();

                        base.OnDragDrop(new TappetDragEventArgs(trackId, -1, XScale.GetApproximateCoordinateValue(0, realPoint.X), drgevent));
                    }
                    else
                    {
                        base.OnDragDrop(new GraphDragEventArgs(-1, new PointF(XScale.GetApproximateCoordinateValue(0, realPoint.X), YScale.GetApproximateCoordinateValue(0, realPoint.Y)), drgevent));
                    }
                }
                else
                {
                    if (ControlAccessType == typeof(ITappetControl))
                    {
                        var trackId = (from tappet in Tracks
                                       where tappet.IsTrackNearPoint(clientPoint)
                                       select tappet.TrackID).FirstOrDefault();

                        base.OnDragDrop(new TappetDragEventArgs(trackId, -1, realPoint.X, drgevent));
                    }
                    else
                    {
                        base.OnDragDrop(new GraphDragEventArgs(-1, realPoint, drgevent));
                    }
                }
            }
            finally
            {
                graphics.Dispose();
            }

        }

        /// <summary>
        /// Drag over.
        /// </summary>
        /// <param name="drgevent">Parameter derived from overridden method.</param>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            /* Transform mouse coordinates */
            var clientPoint = graphPanel.PointToClient(new Point(drgevent.X, drgevent.Y));
            // Same screen-to-real conversion and decoding as in OnDragDrop.
            var realPoint = ReferenceNativeTransform.ConvertScreenToReal(clientPoint);
            realPoint = ScalingStrategy.DecodePoint(realPoint);

            // Only points strictly inside scale 0's X range accept the drag; for a range of 0 to
            // 360, X = 360 gives None and returns without calling base.OnDragOver, so subscribers
            // hear nothing.
            if (realPoint.X <= xScale.MinRanges[0] || realPoint.X >= xScale.MaxRanges[0])
            {
                drgevent.Effect = DragDropEffects.None;
                return;
            }
            else
            {
                // Copy is set on the original event before the hit test and before the wrapped
                // arguments reach the base handler.
                drgevent.Effect = DragDropEffects.Copy;
            }


            /* Get objects at mouse position and choose the first one encountered. */
            var graphics = graphPanel.CreateGraphics();
            // Hit-testing Graphics, disposed in the finally block.
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;

            try
            {
                var hitSegmentIds = from segment in segments.Values
                                    where segment.IsHit(realPoint.X, realPoint.Y, graphics, graphPanel.NativeTransform)
                                    select segment.Id.Id;

                // Unlike OnDragDrop, drag-over never applies coordinate approximation: tappet
                // arguments get the raw X and graph arguments the raw decoded point.
                if (hitSegmentIds.Count() > 0)
                {
                    // ControlActivated is raised on every drag-over event that lands on a segment.
                    FireControlActivated(EventArgs.Empty);
                    if (ControlAccessType == typeof(ITappetControl))
                    {
                        var trackId = (from tappet in Tracks
                                       where tappet.IsTrackNearPoint(clientPoint)
                                       select tappet.TrackID).FirstOrDefault();

                        base.OnDragOver(new TappetDragEventArgs(trackId, hitSegmentIds.First(), realPoint.X, drgevent));
                    }
                    else
                    {
                        base.OnDragOver(new GraphDragEventArgs(hitSegmentIds.First(), realPoint, drgevent));
                    }

                    // Returning prevents the no-hit path below from raising a second drag-over
                    // event.
                    return;
                }


                // No segment under the pointer, so segment ID -1 is passed.
                if (ControlAccessType == typeof(ITappetControl))
                {
                    var trackId = (from tappet in Tracks
                                   where tappet.IsTrackNearPoint(clientPoint)
                                   select tappet.TrackID).FirstOrDefault();

                    base.OnDragOver(new TappetDragEventArgs(trackId, -1, realPoint.X, drgevent));
                }
                else
                {
                    base.OnDragOver(new GraphDragEventArgs(-1, realPoint, drgevent));
                }

            }
            finally
            {
                graphics.Dispose();
            }
        }

        /// <summary>
        /// Gets the width that is needed to display the maximum number from the Y axis 
        /// </summary>
        /// <param name="scaleId">The ID of the scale whose width we want to obtain</param>
        /// <param name="format">The numeric format used for the scale values</param>
        /// <returns>The width needed to display the graph</returns>
        public int GetYScaleWidth(byte scaleId, string format)
        {
            int width;
            // Graphics of the Y scale, used only for MeasureString and disposed before returning.
            var graphics = yScale.CreateGraphics();

            // Without engineering units the actual min and max are formatted with the given format
            // and the invariant culture, and the wider string decides the width.
            if (!yScale.ScaleEnggUnitStatus[scaleId])
            {
                var minValue = yScale.ActualMinRanges[scaleId];
                var maxValue = yScale.ActualMaxRanges[scaleId];

                // Width is the wider measured text rounded to an integer plus two font heights;
                // for text widths 30.4 and 42.6 px and a font height of 13 this gives 43 + 26 =
                // 69.
                width = Convert.ToInt32(Math.Max(graphics.MeasureString(minValue.ToString(format, CultureInfo.InvariantCulture), yScale.Font).Width, graphics.MeasureString(maxValue.ToString(format, CultureInfo.InvariantCulture), yScale.Font).Width), CultureInfo.InvariantCulture) + 2 * yScale.Font.Height;
            }
            else
            {
                // The engineering-unit branch is asserted, in debug builds only, to be used just
                // for scale 0.
                System.Diagnostics.Debug.Assert(scaleId == 0);
                // The scale layout is recomputed first so FirstTickOffset, NoTicks and ScaleStep
                // match the current size; the first and last tick labels are then measured.
                yScale.UpdateScaleForSize(yScale.ActualMinRanges[scaleId], yScale.ActualMaxRanges[scaleId], yScale.Width, yScale.Height);
                // First tick value is min + FirstTickOffset and last is min + FirstTickOffset +
                // (NoTicks - 1) * ScaleStep; with min 0, offset 0.5, 5 ticks and step 2 these are
                // 0.5 and 8.5.
                var minText = GraphScale.GetValueWithUnit(yScale.ActualMinRanges[scaleId] + yScale.FirstTickOffset);
                var maxText = GraphScale.GetValueWithUnit(yScale.ActualMinRanges[scaleId] + yScale.FirstTickOffset + ((yScale.NoTicks - 1) * yScale.ScaleStep));
                width = Convert.ToInt32(Math.Max(graphics.MeasureString(minText, yScale.Font).Width, graphics.MeasureString(maxText, yScale.Font).Width)) + 2 * yScale.Font.Height;
            }


            /* Dispose objects. */
            graphics.Dispose();

            // Callers pass this value to CreateGraphImage as yScaleWidth.
            return width;
        }


        /// <summary>
        /// Creates an image based on transformations of the Segment inputs
        /// </summary>
        /// <param name="scaleId">scale ID</param>
        /// <param name="segmentInputs">segment inputs</param>
        /// <param name="heightWidthRatio">Height/Width ration for the graph</param>
        /// <param name="yScaleWidth">Width of the left scale</param>
        /// <param name="unitLabel">The unit shown after the Y scale name</param>
        /// <returns>The image created</returns>
        public Bitmap CreateGraphImage(byte scaleId, byte[] segmentInputs, float heightWidthRatio, int yScaleWidth, string unitLabel)
        {

            // calculate the height of the bottom scale
            var xScaleHeight = xScale.Font.Height * NumericConstants.GetInt(5);

            // get the annotation graph sizes
            var screenBounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            // The image is 90% of the primary screen width, and height follows the ratio; a 1920
            // px screen and ratio 0.5 give 1728 by 864.
            var imageWidth = Convert.ToInt32(screenBounds.Width * 0.9);                                        //set the size of the graph to 0.9
            var imageHeight = Convert.ToInt32(imageWidth * heightWidthRatio);
            // Declared null before the try so the finally block disposes only what was actually
            // created.
            Bitmap image = null, xScaleImage = null, yScaleImage = null, graphImage = null;
            Graphics imageGraphics = null, xScaleGraphics = null, yScaleGraphics = null, graphGraphics = null;
            try
            {
                // so that no moving happens
                xScale.LockScaleTextLocation = true;
                // Both scales keep their text location fixed while being drawn at bitmap sizes;
                // the finally block unlocks them.
                yScale.LockScaleTextLocation = true;
                // For tappets the height ignores heightWidthRatio and is the X scale height plus
                // one TrackHeight per track; with TrackHeight 30 and 4 tracks that is the X scale
                // height plus 120.
                if (ControlAccessType == typeof(ITappetControl))
                {
                    imageHeight = xScaleHeight + (TrackHeight * Tracks.Count);
                }
                // initialize a bit map that holds the total image
                image = new Bitmap(imageWidth + 5, imageHeight + 5);

                // initialize a graphic component that operates on the total image
                imageGraphics = Graphics.FromImage(image);

                // initialize the bitmap holding the lower section of the image - holds the X scale
                xScaleImage = new Bitmap(imageWidth - yScaleWidth, xScaleHeight);

                // initialize the graphic that operates on the lower section of the image
                xScaleGraphics = Graphics.FromImage(xScaleImage);
                xScaleGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

                // draw the Xscale on this spot
                var xMin = xScale.ActualMinRanges[0];
                var xMax = xScale.ActualMaxRanges[0];
                // A time-based X scale is drawn in time: the range is divided by
                // ReferenceVelocity, so 0 to 3600 at velocity 360 becomes 0 to 10, labelled in ms.
                if((xScale.TimeBased))
                {
                    xMin = xScale.ActualMinRanges[0] / (float)xScale.ReferenceVelocity;
                    xMax = xScale.ActualMaxRanges[0] / (float)xScale.ReferenceVelocity;
                }
                // Lays out the X ticks for the bitmap size; the on-screen layout is recomputed
                // near the end from the undivided ranges.
                xScale.UpdateScaleForSize(xMin, xMax,
                    xScaleImage.Width, xScaleImage.Height);
                // Scale text is forced on for the image, and switched back off afterwards only if
                // it was off before.
                var showScaleText = XScale.ShowScaleText;
                xScale.ShowScaleText = true;
                xScale.DrawScale(xScaleGraphics, Color.Black, xMin, xMax,
                    xScale.MinRanges[0], xScale.MaxRanges[0],
                    xScaleImage.Width, xScaleImage.Height);
                if(showScaleText == false){
                    xScale.ShowScaleText = false;
                }
                // The label is the scale name, a slash and either ms or the scale unit, drawn at
                // the bottom-right corner of the X scale bitmap.
                var scaleLabel = xScale.ScaleName + "/";
                if(xScale.TimeBased)
                {
                    scaleLabel = scaleLabel + "ms";
                }
                else
                {
                    scaleLabel = scaleLabel + xScale.ScaleUnit;
                }
                var labelSize = xScaleGraphics.MeasureString(scaleLabel, xScale.Font);
                xScaleGraphics.DrawString(scaleLabel, xScale.Font, new SolidBrush(Color.Black), 
                    new PointF(xScaleImage.Width - labelSize.Width, xScaleImage.Height - labelSize.Height));

                // next identify the left section of the image - holds the Y scale
                var yScaleHeight = imageHeight - xScaleImage.Height;
                if (ControlAccessType == typeof(ITappetControl))
                {
                    yScaleHeight = yScaleHeight + 2;
                }
                yScaleImage = new Bitmap(yScaleWidth, yScaleHeight);
                yScaleGraphics = Graphics.FromImage(yScaleImage);
                yScaleGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                // For tappets ActualRangeMax is set to the track count while drawing, so the Y
                // scale spans the tracks; the previous value is put back after the parts are
                // composed.
                var savedRangeMax = 1.0f;
                if (ControlAccessType == typeof(ITappetControl))
                {
                    savedRangeMax = yScale.ActualRangeMax;
                    yScale.ActualRangeMax = Tracks.Count;
                }
                // The Y scale is laid out and drawn for the requested scaleId in that scale's
                // primary colour.
                yScale.UpdateScaleForSize(yScale.ActualMinRanges[scaleId],
                    yScale.ActualMaxRanges[scaleId], yScaleImage.Width, yScaleImage.Height);
                yScale.DrawScale(yScaleGraphics, GetPrimaryColor(scaleId),
                    yScale.ActualMinRanges[scaleId],
                    yScale.ActualMaxRanges[scaleId],
                    yScale.MinRanges[scaleId],
                    yScale.MaxRanges[scaleId],
                    yScaleImage.Width, yScaleImage.Height);



                //
                // Draw the scale name and unit - no option to turn this off is available
                //

                if (!string.IsNullOrEmpty(yScale.ScaleName))
                {
                    // With an empty scale name an empty label is drawn, so no name or unit shows.
                    scaleLabel = yScale.ScaleName + "/" + unitLabel;
                }
                else
                {
                    scaleLabel = "";
                }
                labelSize = yScaleGraphics.MeasureString(scaleLabel, yScale.Font);
                // After the 270-degree rotation, x = -labelSize.Width and y = 0 place the text
                // along the left edge reading bottom to top and ending at the top; the y offset is
                // zero because the bitmap is yScaleWidth wide.
                yScaleGraphics.RotateTransform(270);
                yScaleGraphics.DrawString(scaleLabel, yScale.Font, new SolidBrush(GetPrimaryColor(scaleId)), new PointF(-labelSize.Width, yScaleImage.Width - yScaleWidth));
                // Resetting the transform keeps later drawing on this Graphics unrotated.
                yScaleGraphics.ResetTransform();

                #region Draw the graph

                // draw the graph component
                var graphWidth = xScaleImage.Width;
                var graphHeight = yScaleImage.Height;
                graphImage = new Bitmap(graphWidth, graphHeight);
                graphGraphics = Graphics.FromImage(graphImage);
                // The grid is rebuilt from the tick layout the bitmap-sized UpdateScaleForSize
                // calls computed above, so those calls must come first.
                backgroundPanel.ApplyScale(ScaleType.HorizontalScale,
                    xScale.ScaleStepPixels,
                    xScale.NoTicks,
                    xScale.FirstTickOffsetPixels,
                    graphImage.Width, graphImage.Height);
                backgroundPanel.ApplyScale(ScaleType.VerticalScale,
                    yScale.ScaleStepPixels,
                    yScale.NoTicks,
                    yScale.FirstTickOffsetPixels,
                    graphImage.Width, graphImage.Height);

                graphGraphics.FillRectangle(new SolidBrush(Color.White), new Rectangle(Point.Empty, graphImage.Size)); // draws white background - for printing or clipboard
                // The grid brush is used both for its image, drawn at the origin, and as a fill
                // over the whole graph bitmap.
                var gridBrush = backgroundPanel.GridBrush as TextureBrush;

                graphGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphGraphics.DrawImage(gridBrush.Image, Point.Empty);

                // render the scale grid on the new bitmap

                graphGraphics.FillRectangle(gridBrush, new Rectangle(Point.Empty, graphImage.Size));

                // The native transform is sized to the bitmap before DrawObjects so segments map
                // to bitmap pixels; it is set back to the panel size further down.
                graphPanel.UpdateNativeTransform(graphImage.Width, graphImage.Height);
                graphPanel.DrawObjects(graphGraphics, segmentInputs, true);

                imageGraphics.FillRectangle(new SolidBrush(Color.White), new Rectangle(Point.Empty, new Size(imageWidth + 5, imageHeight + 5)));  // draws white background - for printing or clipboard
                imageGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                imageGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                imageGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                // Layout: Y scale at the left with a 5 px top margin, graph to its right, X scale
                // directly under the graph.
                imageGraphics.DrawImage(yScaleImage, new Point(0, 5)); // draw Y scale on top of the image
                imageGraphics.DrawImage(graphImage, new Point(yScaleImage.Width, 5)); // draw the graph right of the Y scale
                imageGraphics.DrawImage(xScaleImage, new Point(yScaleImage.Width, yScaleImage.Height + 5)); // draw X scale below the graph

                # endregion
                // Puts back the ActualRangeMax saved for tappets.
                if (ControlAccessType == typeof(ITappetControl))
                {
                    yScale.ActualRangeMax = savedRangeMax;
                }
                // Transform, both scales and the grid are recomputed for the on-screen client
                // sizes; the Y scale uses SelectedScale, not the scaleId just drawn.
                graphPanel.UpdateNativeTransform(graphPanel.ClientRectangle.Width,
                    graphPanel.ClientRectangle.Height);
                xScale.UpdateScaleForSize(xScale.ActualMinRanges[0],
                    xScale.ActualMaxRanges[0],
                    xScale.ClientRectangle.Width, xScale.ClientRectangle.Height);
                yScale.UpdateScaleForSize(yScale.ActualMinRanges[yScale.SelectedScale],
                    yScale.ActualMaxRanges[yScale.SelectedScale],
                    yScale.ClientRectangle.Width, yScale.ClientRectangle.Height);
                backgroundPanel.ApplyScale(ScaleType.HorizontalScale,
                    xScale.ScaleStepPixels,
                    xScale.NoTicks,
                    xScale.FirstTickOffsetPixels,
                    backgroundPanel.ClientRectangle.Width, backgroundPanel.ClientRectangle.Height);
                backgroundPanel.ApplyScale(ScaleType.VerticalScale,
                    yScale.ScaleStepPixels,
                    yScale.NoTicks,
                    yScale.FirstTickOffsetPixels,
                    backgroundPanel.ClientRectangle.Width, backgroundPanel.ClientRectangle.Height);
                // Repaints the control with the restored on-screen layout.
                this.Invalidate();
            }

            finally
            {
                // Every intermediate Graphics and bitmap is disposed here, but not the combined
                // image, which is returned to the caller.
                if (xScaleGraphics !=null)
                {
                    xScaleGraphics.Dispose();
                }
                if (yScaleGraphics !=null)
                {
                    yScaleGraphics.Dispose();
                }
                if (graphGraphics !=null)
                {
                    graphGraphics.Dispose();
                }
                if (imageGraphics !=null)
                {
                    imageGraphics.Dispose();
                }
                if (xScaleImage !=null)
                {
                    xScaleImage.Dispose();
                }
                if (yScaleImage !=null)
                {
                    yScaleImage.Dispose();
                }
                if (graphImage !=null)
                {
                    graphImage.Dispose();
                }
                // revert back
                xScale.LockScaleTextLocation = false;
                yScale.LockScaleTextLocation = false;
            }

            // If any step in the try throws, the exception propagates and no image is returned.
            return image;
        }

    }
}
