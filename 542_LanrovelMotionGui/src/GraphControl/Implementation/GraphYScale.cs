namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Contracts;
    using System.Globalization;

    /// <summary>
    /// Class to draw Y scale
    /// </summary>
    public class GraphYScale : GraphScale
    {
        /// <summary>
        /// Y scale name label.
        /// </summary>
        private RotatedLabel scaleDrawObject;

        /// <summary>
        /// Y-scale renderer
        /// </summary>
        private YScaleRendererBase renderer;

        /// <summary>
        /// Initializes a new instance of the GraphYScale type.
        /// </summary>
        /// <param name="scale">Y scale</param>
        /// <param name="graphScaleProperties">graph scale properties</param>
        /// <param name="noOfAppropriateTicks">no of appropriate ticks</param>
        internal GraphYScale(ScaleType scale, IGraphControlState graphScaleProperties, byte noOfAppropriateTicks)
            : base(scale, graphScaleProperties, noOfAppropriateTicks)
        {
            // The caption is drawn rotated so that it can run along the vertical axis.
            this.scaleDrawObject = new RotatedLabel();
            this.scaleDrawObject.Size = new Size(50, 40);
            this.scaleDrawObject.Location = new Point(63, 1);
            this.scaleDrawObject.AutoSize = true;
            this.scaleDrawObject.Angle = 64;
            this.Controls.Add(this.scaleDrawObject);
        }

        /// <summary>
        /// Get the scale step
        /// </summary>
        /// <param name="currentActualMinRange">current actual min range</param>
        /// <param name="currentActualMaxRange">current actual max range</param>
        /// <param name="predictedNoOfDecimalPlaces">predicted no of decimal places</param>
        /// <param name="clientWidth">client width</param>
        /// <param name="clientHeight">client height</param>
        /// <returns>scale step dictionary</returns>
        protected override Dictionary<string, float> GetScaleStep(float currentActualMinRange, float currentActualMaxRange, float predictedNoOfDecimalPlaces, int clientWidth, int clientHeight)
        {
            // The renderer must be set before the scale is laid out or drawn; a renderer that
            // supplies its own step calculation takes precedence over the default calculation.
            if (this.renderer.StepCalculation != null)
            {
                return this.renderer.StepCalculation(currentActualMinRange, currentActualMaxRange, predictedNoOfDecimalPlaces, clientWidth, clientHeight);
            }

            return base.GetScaleStep(currentActualMinRange, currentActualMaxRange, predictedNoOfDecimalPlaces, clientWidth, clientHeight);
        }

        /// <summary>
        /// Set the scale label name
        /// </summary>
        protected override void SetScaleLabelName()
        {
            if (this.scaleDrawObject != null)
            {
                string unit = this.ScaleUnit;
                // With a null unit the caption is left unchanged and is not invalidated.
                if (unit != null)
                {
                    string unitWithoutSlash = unit.Replace(StringConstants.GetString2(19691), string.Empty);
                    this.scaleDrawObject.Text = this.ScaleName + StringConstants.GetString2(19707) + unitWithoutSlash;
                    this.scaleDrawObject.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y-scale renderer
        /// </summary>
        internal YScaleRendererBase Renderer
        {
            // The getter is private, so callers can set the renderer but cannot read it back.
            private get
            {
                return this.renderer;
            }

            set
            {
                this.renderer = value;
            }
        }

        /// <summary>
        /// On mouse move
        /// </summary>
        /// <param name="e">event arguments</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Dragging is ignored unless the scale allows it, so the base class never pans a fixed
            // axis.
            if (this.CanMove)
            {
                base.OnMouseMove(e);
            }
        }

        /// <summary>
        /// On mouse up
        /// </summary>
        /// <param name="e">event arguments</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.CanMove)
            {
                base.OnMouseUp(e);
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
            // The engineering unit choice is stored per scale type, indexed by the selected scale.
            bool engineeringUnitForYScale = this.ScaleEnggUnitStatus[(int)this.SelectedScale];
            this.renderer.DrawYScale(graphics, foreColor, actualMinRange, actualMaxRange, minRange, maxRange, clientWidth, clientHeight, this.ScaleStep, this.FirstTickOffset, this.NoTicks, this.DecimalPlaces, engineeringUnitForYScale, this.GraphControlState);
        }

        /// <summary>
        /// Pixels the value to Y unit
        /// </summary>
        /// <param name="pixel">pixel value</param>
        /// <param name="actualMin">actual min value</param>
        /// <param name="actualMax">actual max value</param>
        /// <returns>scale unit value</returns>
        public override float GetPixelToUnit(float pixel, float actualMin, float actualMax)
        {
            // This is pixels per unit measured on the height; dividing by it converts a pixel
            // distance into units.
            float unitPerPixel = this.ClientSize.Height / (actualMax - actualMin);
            return pixel / unitPerPixel;
        }

        /// <summary>
        /// Get text fill percent of Y scale
        /// </summary>
        /// <param name="noTicks">no of ticks.</param>
        /// <param name="largeTickText">large tick text.</param>
        /// <param name="rectangleWidth">rectangle width.</param>
        /// <param name="rectangleHeight">rectangle height.</param>
        /// <returns>float value</returns>
        protected override float GetTextFillPercent(int noTicks, float largeTickText, int rectangleWidth, int rectangleHeight)
        {
            return Convert.ToSingle((largeTickText + NumericConstants.GetFloat(13)) * noTicks * NumericConstants.GetFloat(0) / rectangleHeight);
        }

        /// <summary>
        /// Get the unit
        /// </summary>
        /// <param name="e">event arguments</param>
        /// <param name="mousePointLocation">mouse point location</param>
        /// <returns>unit value</returns>
        protected override float GetUnit(MouseEventArgs e, PointF mousePointLocation)
        {
            float newVal = e.Y - mousePointLocation.Y;
            // The sign is flipped because screen Y grows downward while values grow upward.
            return NumericConstants.GetFloat(15) * (newVal / this.Height) * (this.ActualRangeMax - this.ActualRangeMin);
        }

        /// <summary>
        /// Gets selection distance
        /// </summary>
        public override float SelectionDistance
        {
            get
            {
                return Convert.ToSingle(Math.Abs((this.ActualRangeMax - this.ActualRangeMin) * NumericConstants.GetFloat(2) / this.Height));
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
            // The height of the text limits how densely labels can be stacked vertically, so the
            // height is returned rather than the width.
            return Convert.ToSingle(graphics.MeasureString((currentActualMinRange + (tickCnt * possibleIncrement)).ToString(CultureInfo.CurrentCulture), font).Height);
        }

        /// <summary>
        /// Gets scale pixels
        /// </summary>
        protected override int ScalePixels
        {
            get
            {
                // Unlike the X scale, there is no fallback when padding uses up the whole height.
                return this.ClientHeight - (this.GraphControlState.YPaddingPixels * NumericConstants.GetInt(0));
            }
        }
    }
}
