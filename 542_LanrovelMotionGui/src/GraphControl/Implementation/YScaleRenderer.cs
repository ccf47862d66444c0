/*
 * Draws a vertical tick scale at the right edge of the area it is given, using range, step, offset
 * and tick count passed in by the caller. The font, the engineering-value format and the style
 * flags come from the constructor. It reserves padding, works out the pixel spacing of long and
 * minor ticks, draws the axis line and a zeroth tick, and then loops over the ticks. Each tick
 * gets a long mark, optional minor marks and a label. Positions are measured down from the top, so
 * larger values sit higher, and every y coordinate is shifted by YPaddingPixels.
 */
namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Globalization;
    using Contracts;

    /// <summary>
    /// Default Y scale renderer
    /// </summary>
    internal class YScaleRenderer : YScaleRendererBase
    {
        /// <summary>
        /// The format is used only on the engineering-unit path, to round values before they get a
        /// unit.
        /// </summary>
        private string formatToDrawValues = string.Empty;
        private Font yScaleFont;
        /// <summary>
        /// Bit flags; one bit decides whether minor ticks are drawn.
        /// </summary>
        private ScaleStyles scaleStyles;

        public YScaleRenderer(string formatToDraw, Font font, ScaleStyles styles)
        {
            this.formatToDrawValues = formatToDraw;
            this.yScaleFont = font;
            this.scaleStyles = styles;
        }

        /// <summary>
        /// Draw the scale
        /// </summary>
        /// <param name="graphics">graphics</param>
        /// <param name="foreColor">fore color</param>
        /// <param name="actualMinRange">actual minrange</param>
        /// <param name="actualMaxRange">actual maxrange</param>
        /// <param name="minRange">min range</param>
        /// <param name="maxRange">max range</param>
        /// <param name="clientWidth">client width</param>
        /// <param name="clientHeight">client height</param>
        /// <param name="scaleStep">scale step</param>
        /// <param name="firstTickOffset">first tick offset</param>
        /// <param name="noTicks">no of ticks</param>
        /// <param name="decimalPlaces">decimal places</param>
        /// <param name="engineeringUnits">engineering units</param>
        /// <param name="graphControlState">graph control state holding the padding</param>
        public override void DrawYScale(Graphics graphics, Color foreColor, float actualMinRange, float actualMaxRange, float minRange, float maxRange, int clientWidth, int clientHeight, float scaleStep, float firstTickOffset, int noTicks, float decimalPlaces, bool engineeringUnits, IGraphControlState graphControlState)
        {
            int actualHeightForScale = NumericConstants.GetInt(1);

            Font font = this.yScaleFont;
            SolidBrush stringBrush = new SolidBrush(foreColor);
            Pen tickPen = new Pen(foreColor);

            // The padding reserve comes off the height; the padding is added back to each y
            // coordinate when drawing.
            clientHeight -= graphControlState.YPaddingPixels * NumericConstants.GetInt(0);                // Reserving Y padding on top and bottom
            actualHeightForScale = clientHeight;
            // Pixels per scaleStep: with step 10, a usable height of 200 and a range of 0..100
            // this is 20, and an increment of 2 gives 2 * 20 / 10 = 4 pixels between minor ticks.
            float stepPixel = scaleStep * actualHeightForScale / (actualMaxRange - actualMinRange);
            float stepIncrement = GraphScale.GetScaleStepIncrement(NumericConstants.GetFloat(5), scaleStep, stepPixel);
            float incrementPixel = stepIncrement * stepPixel / scaleStep;
            float stTickVal = actualMinRange + firstTickOffset;
            if (clientWidth == NumericConstants.GetInt(65))
            {
                return;
            }
            // The axis line runs near the right edge over the full height, padding included.
            graphics.DrawLine(new Pen(foreColor), new Point(clientWidth - NumericConstants.GetInt(2), NumericConstants.GetInt(1)), new Point(clientWidth - NumericConstants.GetInt(2), clientHeight + (graphControlState.YPaddingPixels * NumericConstants.GetInt(0))));

            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = (StringAlignment)NumericConstants.GetInt(0);
            // Y is inverted: a value at fraction f of the range sits at clientHeight - f *
            // clientHeight. With a height of 200, a value a quarter of the way up lands at 200 -
            // 50 = 150.
            float currentPixelLocation = clientHeight - (((firstTickOffset + (NumericConstants.GetFloat(15) * scaleStep)) / (actualMaxRange - actualMinRange)) * clientHeight);               // Drawing the zeroth tick

            graphics.DrawLine(tickPen, (float)clientWidth - NumericConstants.GetInt(3), currentPixelLocation + graphControlState.YPaddingPixels, (float)clientWidth, currentPixelLocation + graphControlState.YPaddingPixels);
            // The zeroth label is drawn only when its tick is far enough above the bottom edge.
            if (actualHeightForScale - currentPixelLocation >= NumericConstants.GetFloat(5))
            {
                graphics.DrawString(((stTickVal + (NumericConstants.GetFloat(15) * scaleStep)).ToString(StringConstants.GetString2(19655) + decimalPlaces.ToString(), CultureInfo.CurrentCulture)), font, stringBrush, (float)clientWidth - NumericConstants.GetInt(11), currentPixelLocation - NumericConstants.GetFloat(20) + graphControlState.YPaddingPixels, stringFormat);
            }

            // Draw all the ticks
            int i;
            for (i = NumericConstants.GetInt(1); i <= noTicks; i += NumericConstants.GetInt(2))
            {
                currentPixelLocation = clientHeight - (((firstTickOffset + (i * scaleStep)) / (actualMaxRange - actualMinRange)) * clientHeight);
                graphics.DrawLine(tickPen, clientWidth - NumericConstants.GetInt(3), currentPixelLocation + graphControlState.YPaddingPixels, clientWidth, currentPixelLocation + graphControlState.YPaddingPixels);

                // Draw a small tick
                float possibleIncrement = scaleStep / stepIncrement;
                float tickPixelLocation = currentPixelLocation;
                // Minor ticks are drawn only when the matching bit is set in the style flags.
                if (((int)this.scaleStyles & NumericConstants.GetInt(4)) == NumericConstants.GetInt(4))
                {
                    for (int j = NumericConstants.GetInt(2); j < possibleIncrement; j += NumericConstants.GetInt(2))
                    {
                        // Minor ticks step downward from each long tick, toward the lower-valued
                        // tick below it.
                        tickPixelLocation += incrementPixel;
                        graphics.DrawLine(tickPen, clientWidth - NumericConstants.GetInt(4), tickPixelLocation + graphControlState.YPaddingPixels, clientWidth, tickPixelLocation + graphControlState.YPaddingPixels);
                    }
                }

                // Draw text
                if (((clientHeight - currentPixelLocation) > NumericConstants.GetFloat(13)))
                {
                    if (engineeringUnits)
                    {
                        // The value is formatted and parsed back in the invariant culture, which
                        // rounds it to formatToDrawValues with matching decimal separators, before
                        // GetValueWithUnit adds the unit.
                        string valueForDisplay = GraphScale.GetValueWithUnit(Convert.ToDouble((stTickVal + (i * scaleStep)).ToString(formatToDrawValues, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
                        graphics.DrawString(valueForDisplay, font, stringBrush, (float)clientWidth - NumericConstants.GetInt(11), currentPixelLocation - NumericConstants.GetFloat(20) + graphControlState.YPaddingPixels, stringFormat);
                    }
                    else
                    {
                        // Otherwise the value is shown in the current culture, with a fixed format
                        // prefix plus decimalPlaces.
                        graphics.DrawString(((stTickVal + (i * scaleStep)).ToString(StringConstants.GetString2(19655) + decimalPlaces.ToString(), CultureInfo.CurrentCulture)), font, stringBrush, (float)clientWidth - NumericConstants.GetInt(11), currentPixelLocation - NumericConstants.GetFloat(20) + graphControlState.YPaddingPixels, stringFormat);
                    }
                }
            }
        }
    }
}
