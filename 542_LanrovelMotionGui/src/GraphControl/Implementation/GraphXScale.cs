/*
 * Draws the horizontal value scale of a graph and turns mouse and pixel distances along it into
 * scale units. DrawScale takes the range, ScaleStep, FirstTickOffset and NoTicks that GraphScale
 * keeps. It reserves the padding and works out the pixel spacing of long and minor ticks. It then
 * draws the axis, the ticks and the labels, skipping any label that would collide with a neighbour
 * or run past the right edge. It also refreshes and places the child Label that shows the scale
 * name on every draw. The other overrides rescale by the control's Width, so they follow its
 * current size.
 */
namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Contracts;
    using System.Globalization;

    /// <summary>
    /// Class to draw X Scale
    /// </summary>
    public class GraphXScale : GraphScale
    {
        /// <summary>
        /// scale name
        /// </summary>
        private Label graphXName;

        /// <summary>
        /// Initializes a new instance of the GraphXScale type.
        /// </summary>
        /// <param name="scale">X scale</param>
        /// <param name="graphScaleProperties">graph scale properties</param>
        /// <param name="noOfAppropriateTicks">no of appropriate ticks</param>
        internal GraphXScale(ScaleType scale, IGraphControlState graphScaleProperties, byte noOfAppropriateTicks)
            : base(scale, graphScaleProperties, noOfAppropriateTicks)
        {
            // The name label is created once and added as a child control; SetScaleLabelName sets
            // its text, and DrawScale moves it and sets whether it is visible.
            this.graphXName = new Label();
            this.Controls.Add(this.graphXName);
        }

        /// <summary>
        /// Set X scale label name
        /// </summary>
        protected override void SetScaleLabelName()
        {
            if (this.graphXName != null)
            {
                // Time-based scales show the name with a fixed suffix. Other scales append the
                // unit after removing one substring from it. When the unit is null the label keeps
                // its previous text.
                if (this.TimeBased)
                {
                    this.graphXName.Text = this.ScaleName + StringConstants.GetString2(18441);
                }
                else
                {
                    string unit = this.ScaleUnit;
                    if (unit != null)
                    {
                        string unitWithoutSlash = unit.Replace(StringConstants.GetString2(18454), string.Empty);
                        this.graphXName.Text = this.ScaleName + StringConstants.GetString2(18448) + unitWithoutSlash;
                    }
                }

                // Invalidate makes the label repaint with the new text.
                this.graphXName.Invalidate();
            }
        }

        /// <summary>
        /// Draw the scale
        /// </summary>
        /// <param name="graphics">graphics</param>
        /// <param name="foreColor">fore color</param>
        /// <param name="actualMinRange">actual min range</param>
        /// <param name="actualMaxRange">actual max range</param>
        /// <param name="minRange">min range</param>
        /// <param name="maxRange">max range</param>
        /// <param name="clientWidth">client width</param>
        /// <param name="clientHeight">client height</param>
        public override void DrawScale(Graphics graphics, Color foreColor, float actualMinRange, float actualMaxRange, float minRange, float maxRange, int clientWidth, int clientHeight)
        {
            int actualWidthForScale = NumericConstants.GetInt(1);
            Font font = this.Font;
            SolidBrush stringBrush = new SolidBrush(foreColor);
            Pen tickPen = new Pen(foreColor);

            // The padding reserve comes off the width so tick positions span only the usable area;
            // the padding is added back to each x coordinate when drawing.
            clientWidth -= this.GraphControlState.XPaddingPixels * NumericConstants.GetInt(0); /*Reserving X padding on left and right*/
            actualWidthForScale = clientWidth;
            // Pixels per ScaleStep: with ScaleStep 10, a usable width of 500 and a range of
            // 0..100, stepPixel is 10 * 500 / 100 = 50.
            float stepPixel = this.ScaleStep * actualWidthForScale / (actualMaxRange - actualMinRange);
            float stepIncrement = GraphScale.GetScaleStepIncrement(NumericConstants.GetFloat(5), this.ScaleStep, stepPixel);
            // The minor step from GetScaleStepIncrement is turned into pixels by the same ratio:
            // an increment of 2 gives 2 * 50 / 10 = 10 pixels between minor ticks.
            float incrementPixel = stepIncrement * stepPixel / this.ScaleStep;
            float stTickVal = NumericConstants.GetFloat(5);

            // Refreshing the label on every draw keeps it in step with changes to ScaleName,
            // ScaleUnit or TimeBased.
            this.SetScaleLabelName();

            // Value at the first long tick; tick i is labelled stTickVal + i * ScaleStep.
            stTickVal = actualMinRange + this.FirstTickOffset;

            // Draw the axis
            graphics.DrawLine(new Pen(foreColor), new Point(NumericConstants.GetInt(1), NumericConstants.GetInt(1)), new Point(clientWidth + (this.GraphControlState.XPaddingPixels * NumericConstants.GetInt(0)), NumericConstants.GetInt(1)));

            float lastLongPixelLocation = NumericConstants.GetFloat(5), currentPixelLocation = NumericConstants.GetFloat(5);
            int lastTextWidth = NumericConstants.GetInt(1), i;
            string tickText;
            float previousLongPixelLocation = NumericConstants.GetFloat(5);
            int previousTextWidth = NumericConstants.GetInt(1);

            // Draw all the ticks
            for (i = NumericConstants.GetInt(1); i <= this.NoTicks; i += NumericConstants.GetInt(2))
            {
                // The offset of tick i from the scale start is (FirstTickOffset + i * ScaleStep) /
                // range * width. With offset 5, step 10, i = 2, range 100 and width 500 this gives
                // 25 / 100 * 500 = 125.
                float longPixelLocation = ((this.FirstTickOffset + (i * this.ScaleStep)) / (actualMaxRange - actualMinRange)) * actualWidthForScale;
                lastLongPixelLocation = longPixelLocation;
                graphics.DrawLine(tickPen, longPixelLocation + this.GraphControlState.XPaddingPixels, NumericConstants.GetFloat(5), longPixelLocation + this.GraphControlState.XPaddingPixels, NumericConstants.GetFloat(13));

                // Draw a small tick
                float possibleIncrement = this.ScaleStep / stepIncrement;
                // Minor ticks walk leftward from each long tick in incrementPixel steps, filling
                // the gap back toward the previous long tick; their number follows ScaleStep /
                // stepIncrement.
                currentPixelLocation = longPixelLocation;
                for (int j = NumericConstants.GetInt(2); j < possibleIncrement; j += NumericConstants.GetInt(2))
                {
                    currentPixelLocation -= incrementPixel;
                    graphics.DrawLine(tickPen, currentPixelLocation + this.GraphControlState.XPaddingPixels, NumericConstants.GetFloat(5), currentPixelLocation + this.GraphControlState.XPaddingPixels, NumericConstants.GetFloat(17));
                }

                // Draw text
                if (this.ShowScaleText)
                {
                    // The label is measured with the same format string (fixed prefix plus
                    // DecimalPlaces) that is later used to draw it, so the fit tests match the
                    // drawn text.
                    lastTextWidth = (int)graphics.MeasureString(((stTickVal + (i * this.ScaleStep))).ToString(StringConstants.GetString2(18463) + this.DecimalPlaces.ToString(), CultureInfo.CurrentCulture), this.Font).Width;

                    // Tick 0 only needs room on its left. Every later tick needs the width left to
                    // its right, after the padding reserve, to exceed its text width. Labels that
                    // fail this test go to the clamped placement below.
                    if (i == 0 ? longPixelLocation > lastTextWidth / NumericConstants.GetInt(0) : clientWidth - (longPixelLocation + (this.GraphControlState.XPaddingPixels * NumericConstants.GetInt(0))) > lastTextWidth)
                    {
                        tickText = (stTickVal + (i * this.ScaleStep)).ToString(StringConstants.GetString2(18463) + this.DecimalPlaces.ToString(), CultureInfo.CurrentCulture);
                        graphics.DrawString(tickText, font, stringBrush, longPixelLocation - NumericConstants.GetFloat(13), NumericConstants.GetFloat(18));
                    }
                    else
                    {
                        // A label that does not fit normally is right-aligned to clientWidth +
                        // diffX. If its usual position fits within that limit, it stays at its
                        // usual spot instead. diffX shrinks to a constant when the usual position
                        // already fits within clientWidth.
                        if (i > NumericConstants.GetInt(1))
                        {
                            int diffX = this.GraphControlState.XPaddingPixels * NumericConstants.GetInt(0);
                            tickText = (stTickVal + (i * this.ScaleStep)).ToString(StringConstants.GetString2(18463) + this.DecimalPlaces.ToString(), CultureInfo.CurrentCulture);
                            if ((longPixelLocation - NumericConstants.GetFloat(13)) + lastTextWidth <= clientWidth)
                            {
                                diffX = NumericConstants.GetInt(1);
                            }

                            float textX = clientWidth + diffX - lastTextWidth;
                            if ((longPixelLocation - NumericConstants.GetFloat(13)) + lastTextWidth <= clientWidth + diffX)
                            {
                                textX = longPixelLocation - NumericConstants.GetFloat(13);
                            }

                            // The label is drawn only if it starts past the previous tick's
                            // position plus the previous text width and a gap, and only if the
                            // tick is not too close to the right edge. This keeps neighbouring
                            // labels from overlapping.
                            if (previousLongPixelLocation + previousTextWidth + NumericConstants.GetFloat(7) < textX && clientWidth - longPixelLocation >= NumericConstants.GetFloat(5))
                            {
                                graphics.DrawString(tickText, font, stringBrush, textX, NumericConstants.GetFloat(18));
                            }
                        }
                    }
                }

                // This tick's position and width feed the next iteration's overlap test. When
                // ShowScaleText is off, lastTextWidth keeps its earlier value.
                previousLongPixelLocation = longPixelLocation;
                previousTextWidth = lastTextWidth;
            }

            // When the visible range starts exactly at minRange, and FirstTickOffset is either the
            // constant or one ScaleStep, an extra tick labelled minRange is drawn at the left
            // edge.
            if (actualMinRange == minRange)
            {
                if (this.FirstTickOffset == NumericConstants.GetFloat(5) || this.FirstTickOffset == this.ScaleStep)
                {
                    // This is the pixel distance to the first regular tick, or one ScaleStep's
                    // worth when it equals the constant. The minRange label is drawn only if this
                    // distance exceeds the label width plus a gap, so it does not run into the
                    // first regular label.
                    float firstTickPixels = (this.FirstTickOffset / (actualMaxRange - actualMinRange)) * actualWidthForScale;
                    if (firstTickPixels == NumericConstants.GetDouble(6))
                    {
                        firstTickPixels = this.ScaleStep / (actualMaxRange - actualMinRange) * actualWidthForScale;
                    }

                    float firstTickPixel = NumericConstants.GetFloat(5);
                    float minRangeStringWidth = (int)graphics.MeasureString(minRange.ToString(StringConstants.GetString2(18463) + this.DecimalPlaces, CultureInfo.CurrentCulture), this.Font).Width;

                    graphics.DrawLine(tickPen, firstTickPixel + this.GraphControlState.XPaddingPixels, NumericConstants.GetFloat(5), firstTickPixel + this.GraphControlState.XPaddingPixels, NumericConstants.GetFloat(13));

                    tickText = minRange.ToString(StringConstants.GetString2(18463) + this.DecimalPlaces, CultureInfo.CurrentCulture);
                    if (firstTickPixels > minRangeStringWidth + NumericConstants.GetFloat(7))
                    {
                        graphics.DrawString(tickText, font, stringBrush, firstTickPixel, NumericConstants.GetFloat(18));
                    }
                }
            }

            // When the pixel distance left after the last long tick is greater than stepIncrement,
            // one more long tick is drawn past the main loop's ticks.
            if (actualWidthForScale - lastLongPixelLocation > stepIncrement)
            {
                // The start and the limit use the same expression, so this covers the single index
                // just past NoTicks, with its minor ticks and an optional label.
                for (i = this.NoTicks + NumericConstants.GetInt(2); i <= this.NoTicks + NumericConstants.GetInt(2); i += NumericConstants.GetInt(2))
                {
                    float longPixel = ((this.FirstTickOffset + (i * this.ScaleStep)) / (actualMaxRange - actualMinRange)) * actualWidthForScale;
                    lastLongPixelLocation += longPixel;
                    graphics.DrawLine(tickPen, longPixel + this.GraphControlState.XPaddingPixels, NumericConstants.GetFloat(5), longPixel + this.GraphControlState.XPaddingPixels, NumericConstants.GetFloat(13));
                    float possibleIncrement = this.ScaleStep / stepIncrement;
                    currentPixelLocation = longPixel;
                    for (int j = NumericConstants.GetInt(2); j < possibleIncrement; j += NumericConstants.GetInt(2))
                    {
                        currentPixelLocation -= incrementPixel;
                        graphics.DrawLine(tickPen, currentPixelLocation + this.GraphControlState.XPaddingPixels, NumericConstants.GetFloat(5), currentPixelLocation + this.GraphControlState.XPaddingPixels, NumericConstants.GetFloat(17));
                    }

                    if (this.ShowScaleText)
                    {
                        lastTextWidth = (int)graphics.MeasureString(((stTickVal + (i * this.ScaleStep))).ToString(StringConstants.GetString2(18463) + this.DecimalPlaces.ToString(), CultureInfo.CurrentCulture), this.Font).Width;
                        // This label is drawn only if the width to its right exceeds its text
                        // width; it has no overlap check against the previous label.
                        if (clientWidth - (longPixel + (this.GraphControlState.XPaddingPixels * NumericConstants.GetInt(0))) > lastTextWidth)
                        {
                            tickText = (stTickVal + (i * this.ScaleStep)).ToString(StringConstants.GetString2(18463) + this.DecimalPlaces.ToString(), CultureInfo.CurrentCulture);
                            graphics.DrawString(tickText, font, stringBrush, longPixel - NumericConstants.GetFloat(19), NumericConstants.GetFloat(18));
                        }
                    }
                }
            }

            // Unless the location is locked, the name label is placed relative to the right end of
            // the usable width on every draw.
            if (!this.LockScaleTextLocation)
            {
                this.graphXName.Location = new Point(actualWidthForScale - NumericConstants.GetInt(62), NumericConstants.GetInt(54));
            }

            this.graphXName.Visible = this.ShowScaleText;
        }

        /// <summary>
        /// Pixels the value to X unit
        /// </summary>
        /// <param name="pixel">pixel value</param>
        /// <param name="actualMin">actual min value</param>
        /// <param name="actualMax">actual max value</param>
        /// <returns>scale unit value</returns>
        public override float GetPixelToUnit(float pixel, float actualMin, float actualMax)
        {
            // With ClientSize.Width 400 and a range of 0..200 the ratio is 2 pixels per unit, so a
            // pixel distance of 100 maps to 50 units.
            float unitPerPixel = this.ClientSize.Width / (actualMax - actualMin);
            return pixel / unitPerPixel;
        }

        /// <summary>
        /// Get text fill percent of X scale
        /// </summary>
        /// <param name="noTicks">no of ticks.</param>
        /// <param name="largeTickText">large tick text.</param>
        /// <param name="rectangleWidth">rectangle width.</param>
        /// <param name="rectangleHeight">rectangle height.</param>
        /// <returns>float value</returns>
        protected override float GetTextFillPercent(int noTicks, float largeTickText, int rectangleWidth, int rectangleHeight)
        {
            // Estimates how much of the width the tick labels would take: the largest label width
            // plus a margin, times the tick count and a factor, over the rectangle width. A larger
            // result means more crowded labels.
            return Convert.ToSingle((largeTickText + NumericConstants.GetFloat(18)) * noTicks * NumericConstants.GetFloat(0) / rectangleWidth);
        }

        /// <summary>
        /// Get the unit
        /// </summary>
        /// <param name="e">event arguments</param>
        /// <param name="mousePointLocation">mouse point location</param>
        /// <returns>unit value</returns>
        protected override float GetUnit(MouseEventArgs e, PointF mousePointLocation)
        {
            // A horizontal drag becomes a change in units: 50 pixels on a Width of 500 with a
            // range of 100 gives 50 / 500 * 100 = 10.
            return ((e.X - mousePointLocation.X) / this.Width) * (this.ActualRangeMax - this.ActualRangeMin);
        }

        /// <summary>
        /// Gets selection distance
        /// </summary>
        public override float SelectionDistance
        {
            get
            {
                // Turns a fixed pixel distance into units for the current range and Width;
                // Math.Abs keeps the result positive.
                return Convert.ToSingle(Math.Abs((this.ActualRangeMax - this.ActualRangeMin) * NumericConstants.GetFloat(2) / this.Width));
            }
        }

        /// <summary>
        /// Measure the string
        /// </summary>
        /// <param name="graphics">graphics</param>
        /// <param name="tickCnt">tick count</param>
        /// <param name="currentActualMaxRange">current actual max range</param>
        /// <param name="currentActualMinRange">current actual min range</param>
        /// <param name="possibleIncrement">possible increment</param>
        /// <param name="font">font</param>
        /// <param name="decimals">decimals</param>
        /// <returns>measured value</returns>
        protected override float MeasureString(Graphics graphics, int tickCnt, float currentActualMaxRange, float currentActualMinRange, float possibleIncrement, Font font, float decimals)
        {
            // Measures the label width of tick tickCnt, counted from currentActualMinRange in
            // possibleIncrement steps, using a format prefix plus decimals.
            return Convert.ToSingle(graphics.MeasureString((currentActualMinRange + (tickCnt * possibleIncrement)).ToString(StringConstants.GetString2(18861) + decimals, CultureInfo.CurrentCulture), font).Width);
        }

        /// <summary>
        /// Gets scale pixels
        /// </summary>
        protected override int ScalePixels
        {
            get
            {
                // If the width left after the padding reserve is at or below the threshold, the
                // full ClientWidth is returned instead of the padded width.
                if ((this.ClientWidth - (this.GraphControlState.XPaddingPixels * NumericConstants.GetInt(0))) <= NumericConstants.GetInt(1))
                {
                    return this.ClientWidth;
                }

                return this.ClientWidth - (this.GraphControlState.XPaddingPixels * NumericConstants.GetInt(0));
            }
        }
    }
}
