using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Graphics = System.Drawing.Graphics;
using Math = System.Math;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    public class GraphScale : Panel, IScale
    {
        /// <summary>
        /// Number of stacked scales; every per-scale list is sized to it in the internal
        /// constructor, and the selection and bounds checks compare against it.
        /// </summary>
        private byte scaleCount;

        #region Variable Declarations

        /// <summary>
        /// Backing field for ScaleMoving; it is true from a left-button press until its release,
        /// and mouse moves report range changes only while it is set.
        /// </summary>
        private bool isScaleMoving;

        private ScaleType scaleType;

        #endregion

        #region Instance Variables

        /// <summary>
        /// Full range of each scale, indexed by scale number; the public SetRange writes it and
        /// copies the selected scale's entry into the actual range lists.
        /// </summary>
        private List<float> maxRanges;
        private List<float> minRanges;
        /// <summary>
        /// Currently shown range of each scale; the step calculation and OnPaint use these, and
        /// scale 0 backs ActualRangeMin and ActualRangeMax.
        /// </summary>
        private List<float> actualMaxRanges;
        private List<float> actualMinRanges;
        private TraverseType traverseType;
        /// <summary>
        /// Distance in scale units from the actual minimum to the first tick, followed by its pixel
        /// equivalent; the private SetRange sets both.
        /// </summary>
        private float firstTickOffset;
        private float firstTickOffsetPixels;
        /// <summary>
        /// Tick step in scale units that is applied to the selected scale, with scaleStepPixels
        /// holding the same step in pixels.
        /// </summary>
        private float scaleStep;
        private float scaleStepPixels;
        /// <summary>
        /// Count of whole steps inside the actual range, floor(span / scaleStep).
        /// </summary>
        private int noTicks;
        private PointF lastMouseMove;
        /// <summary>
        /// Last mouse position; drag deltas are measured from it, and it is updated on every mouse
        /// move.
        /// </summary>
        private PointF mousePoint;

        /// <summary>
        /// Receives range-changing and range-changed notifications from dragging; it stays null
        /// until SetCoordinator runs.
        /// </summary>
        private IGraphControlEvents coordinator;
        /// <summary>
        /// Supplies padding, cursor control and the update-suspension flag; only the internal
        /// constructor sets it, so mouse moves and refreshes depend on that constructor having been
        /// used.
        /// </summary>
        private IGraphControlState graphPaneManager;

        /// <summary>
        /// Index into the per-scale lists of the scale that is drawn and whose step is applied.
        /// </summary>
        private byte selectedScale;
        private float maxResolution;
        private float minResolution;
        /// <summary>
        /// decimalPlaces and scaleStep are the values in use; predictedDecimalPlaces and
        /// calculatedScaleStep hold the latest results of GetScaleStep and are copied across only
        /// when those results are accepted.
        /// </summary>
        private float decimalPlaces;
        private float calculatedScaleStep;
        private float predictedDecimalPlaces;
        private string scaleName;
        private string scaleUnit;
        private string scaleMultiplier;
        private List<bool> scaleEngineeringUnit;
        private string userPrecision;
        private bool canMove;
        /// <summary>
        /// Size in pixels of MinResolution along the axis, derived in the private SetRange.
        /// </summary>
        private float minResolutionPixels;
        private bool yScaleMinRTick;
        private ScaleStyles scaleStyles;
        private Color selectedScaleColor;
        private bool lockScaleTextLocation;
        private bool showScaleText;
        private IContainer components;

        #endregion

        #region Events

        public event EventHandler<ActualRangeChangedEventArgs> ActualRangeChanged;
        public event EventHandler<ResolutionChangedEventArgs> MinResolutionChanged;
        public event EventHandler<ResolutionChangedEventArgs> MaxResolutionChanged;
        public event EventHandler<RangeChangedEventArgs> RangeChanged;
        public event EventHandler<ScaleUpdatedEventArgs> ScaleUpdated;
        public event EventHandler<ScaleMovementEventArgs> ScaleMovementChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Sets the defaults shared by both constructors; the lists stay empty here, so an instance
        /// built only through this constructor has no scales to index. Selectable lets the panel
        /// take focus, and double buffering draws the scale off-screen before showing it.
        /// </summary>
        private GraphScale()
        {
            traverseType = TraverseType.Fixed;

            scaleStep = 50;
            scaleStepPixels = 50.0f;

            scaleCount = 1;

            DataTypePrecisionLimit = 5;

            DoubleBuffered = true;
            SetStyle(ControlStyles.Selectable, true);

            maxRanges = new List<float>();
            minRanges = new List<float>();
            actualMaxRanges = new List<float>();
            actualMinRanges = new List<float>();

            LockScaleTextLocation = false;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Gives each of the scaleCount scales a full and an actual range of 0 to 500 and no
        /// engineering unit. OnPaint indexes the lists by the selected scale, so a count of zero
        /// leaves nothing to paint from.
        /// </summary>
        internal GraphScale(ScaleType scaleType, IGraphControlState graphPaneManager, byte scaleCount)
            : this()
        {
            this.scaleCount = scaleCount;
            this.scaleType = scaleType;
            this.graphPaneManager = graphPaneManager;

            for (int i = 0; i < scaleCount; i++)
            {
                minRanges.Add(0);
                actualMinRanges.Add(0);

                maxRanges.Add(500);
                actualMaxRanges.Add(500);
            }

            OverrideCalculations = false;
            ScaleStyles = ScaleStyles.TicksAndTexts;

            scaleEngineeringUnit = new List<bool>();

            for (int i = 0; i < scaleCount; i++)
            {
                scaleEngineeringUnit.Add(false);
            }
        }

        #endregion

        #region Event Registers

        /// <summary>
        /// Must be called before the user drags or releases the scale with the left button, because
        /// the mouse handlers call the coordinator without a null check.
        /// </summary>
        internal void SetCoordinator(IGraphControlEvents coordinator)
        {
            this.coordinator = coordinator;
            BackColor = SystemColors.Control;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Recomputes the tick step for the selected scale's actual range at the current client
        /// size, then applies it and repaints. When GetScaleStep reports -1 decimal places, the old
        /// step and pixel values stay in place; GetOptimumScaleStep itself only yields counts of 0
        /// or more, so only an override can return -1.
        /// </summary>
        internal void RefreshScaleStep()
        {
            Dictionary<string, float> minResolutionValues = GetScaleStep(actualMinRanges[selectedScale],
                actualMaxRanges[selectedScale], predictedDecimalPlaces,
                ClientRectangle.Width, ClientRectangle.Height);

            // The entry named firstTickOffset holds the chosen step increment, not a tick offset.
            calculatedScaleStep = minResolutionValues["firstTickOffset"];
            predictedDecimalPlaces = minResolutionValues["decimalPlaces"];

            if (predictedDecimalPlaces != -1)
            {
                scaleStep = calculatedScaleStep;
                decimalPlaces = predictedDecimalPlaces;
                ClientWidth = ClientRectangle.Width;
                ClientHeight = ClientRectangle.Height;

                SetRange(actualMinRanges[selectedScale], actualMaxRanges[selectedScale]);
                GraphScaleRefresh();
            }
        }

        /// <summary>
        /// Does the same calculation as RefreshScaleStep, but for a range and size passed in. It
        /// stores neither the range in the per-scale lists nor repaints; it only updates the step,
        /// the recorded client size and the derived pixel values, and raises ScaleUpdated.
        /// </summary>
        internal void UpdateScaleForSize(float actualMinValue, float actualMaxValue, int clientWidth,
            int clientHeight)
        {
            Dictionary<string, float> minResolutionValues = GetScaleStep(
                actualMinValue,
                actualMaxValue, predictedDecimalPlaces, clientWidth, clientHeight);

            calculatedScaleStep = minResolutionValues["firstTickOffset"];
            predictedDecimalPlaces = minResolutionValues["decimalPlaces"];

            if (predictedDecimalPlaces != -1)
            {
                scaleStep = calculatedScaleStep;
                decimalPlaces = predictedDecimalPlaces;
                ClientWidth = clientWidth;
                ClientHeight = clientHeight;

                SetRange(actualMinValue, actualMaxValue);
            }
        }

        /// <summary>
        /// Creates a Graphics for the control so label widths can be measured with its Font, and
        /// disposes it in finally even when the calculation throws. Callers read only the
        /// firstTickOffset and decimalPlaces entries of the result, so an override must provide
        /// both keys.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
        protected virtual Dictionary<string, float> GetScaleStep(float currentActualMinRange,
            float currentActualMaxRange, float predictedNoOfDecimalPlaces,
            int clientWidth, int clientHeight)
        {
            Graphics graphics = null;

            try
            {
                graphics = CreateGraphics();
                return GetOptimumScaleStep(currentActualMinRange, currentActualMaxRange, Font,
                    clientWidth, clientHeight, graphics, predictedNoOfDecimalPlaces);
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
        }

        /// <summary>
        /// Derives every pixel value from scaleStep for the given actual range. Example: a step of
        /// 50, ScalePixels of 400 and a range of 0 to 500 give 40 pixels per step.
        /// GetScaleStepIncrement(0, 50, 40) starts at 10 and finds that sub-ticks of 5 would be
        /// only 4 pixels apart, so MinResolution is 10 and MinResolutionPixels is 8. With a minimum
        /// of 120, the first tick sits 30 units (24 pixels) in, and there are 10 ticks.
        /// </summary>
        private void SetRange(float actualMinValue, float actualMaxValue)
        {
            int scalePixels = ScalePixels;

            // Setting MaxResolution and MinResolution raises their change events, so listeners see
            // the new values before ScaleUpdated.
            MaxResolution = scaleStep;
            scaleStepPixels = scaleStep * scalePixels / (actualMaxValue - actualMinValue);
            MinResolution = GetScaleStepIncrement(0, scaleStep, scaleStepPixels);
            MinResolutionPixels = MinResolution * scaleStepPixels / scaleStep;
            firstTickOffset = GetFirstTickOffset(actualMinValue);
            noTicks = (int)Math.Floor((actualMaxValue - actualMinValue) / scaleStep);

            firstTickOffsetPixels = firstTickOffset * scalePixels / (actualMaxValue - actualMinValue);

            // ScaleUpdated is raised only when the step and first-tick pixel values are not NaN,
            // which happens after a 0/0 division such as a zero ScalePixels with a zero-width
            // range.
            if (ScaleUpdated != null && !Single.IsNaN(scaleStepPixels)
                && !Single.IsNaN(noTicks) && !Single.IsNaN(firstTickOffsetPixels))
            {
                ScaleUpdated(this, new ScaleUpdatedEventArgs(ScaleType, scaleStepPixels, noTicks, firstTickOffsetPixels));
            }
        }

        /// <summary>
        /// Snaps a value to the nearest multiple of minResolution. It works on the magnitude, so
        /// negative values round symmetrically and halves round away from zero. Example with
        /// resolution 10: 27 becomes 30, 24 becomes 20, and -25 becomes -30.
        /// </summary>
        public float GetApproximateCoordinateValue(byte scaleNumber, float actualValue, float minResolution)
        {
            int sign = 1;
            if (actualValue < 0)
            {
                sign = -1;
                actualValue = -actualValue;
            }

            float approximateActualValue = 0;

            approximateActualValue = minResolution * (float)(Math.Floor(actualValue / minResolution));

            if (actualValue % minResolution < minResolution / 2)
            {
                return approximateActualValue * sign;
            }
            return approximateActualValue * sign + minResolution * sign;
        }

        /// <summary>
        /// Uses the finest tick increment of the given scale, as GetScaleIncrement computes it for
        /// that scale's actual range at the current size.
        /// </summary>
        public float GetApproximateCoordinateValue(byte scaleNumber, float actualValue)
        {
            float minResolution = GetScaleIncrement(scaleNumber);
            return GetApproximateCoordinateValue(scaleNumber, actualValue, minResolution);
        }

        /// <summary>
        /// Returns the distance from value up to the next multiple of scaleStep. Example with step
        /// 50: 120 gives 30 (tick at 150), and -120 gives 20 (tick at -100). Exact multiples depend
        /// on sign: 100 and 0 give a full 50, while -100 gives 0.
        /// </summary>
        private float GetFirstTickOffset(float value)
        {
            float startvalue = Math.Abs(value % scaleStep);
            float remainderValue = Math.Sign(value) == -1 ? scaleStep - startvalue : startvalue;
            float tempvalue = value - remainderValue;
            float firstTickOffset = scaleStep - (Math.Abs(tempvalue - value));
            return firstTickOffset;
        }

        /// <summary>
        /// Cycles the selection forward or backward with wrap-around; with three scales, next from
        /// 2 goes to 0 and previous from 0 goes to 2. It then recomputes and applies the step for
        /// the newly selected scale's actual range and repaints.
        /// </summary>
        internal void MoveSelectedScale(bool next)
        {
            if (next)
            {
                if (selectedScale == (scaleCount - 1))
                {
                    selectedScale = 0;
                }
                else if (selectedScale < (scaleCount - 1))
                {
                    selectedScale += 1;
                }
            }
            else
            {
                if (selectedScale == 0)
                {
                    selectedScale = (byte)(scaleCount - 1);
                }
                else if (selectedScale > 0)
                {
                    selectedScale -= 1;
                }
            }

            SelectedScale = selectedScale;

            // Reassigning ScaleUnit to itself runs the SetScaleLabelName hook for the new
            // selection.
            ScaleUnit = ScaleUnit;
            ClientWidth = ClientRectangle.Width;
            ClientHeight = ClientRectangle.Height;
            Dictionary<string, float> minResolutionValues = GetScaleStep(actualMinRanges[selectedScale],
                actualMaxRanges[selectedScale], predictedDecimalPlaces,
                ClientRectangle.Width, ClientRectangle.Height);

            calculatedScaleStep = minResolutionValues["firstTickOffset"];
            predictedDecimalPlaces = minResolutionValues["decimalPlaces"];

            if (predictedDecimalPlaces != -1)
            {
                scaleStep = calculatedScaleStep;
                decimalPlaces = predictedDecimalPlaces;

                SetRange(actualMinRanges[selectedScale], actualMaxRanges[selectedScale]);
                GraphScaleRefresh();
            }
        }

        /// <summary>
        /// Selects a scale by number, then recomputes, applies and repaints as RefreshScaleStep
        /// does. Numbers at or past scaleCount are ignored without error.
        /// </summary>
        public void GoToScale(byte scaleNumber)
        {
            if (scaleNumber >= 0 && scaleNumber < scaleCount)
            {
                SelectedScale = scaleNumber;
                ClientWidth = ClientRectangle.Width;
                ClientHeight = ClientRectangle.Height;

                Dictionary<string, float> minResolutionValues = GetScaleStep(actualMinRanges[selectedScale],
                    actualMaxRanges[selectedScale], predictedDecimalPlaces,
                    ClientRectangle.Width, ClientRectangle.Height);

                calculatedScaleStep = minResolutionValues["firstTickOffset"];
                predictedDecimalPlaces = minResolutionValues["decimalPlaces"];

                if (predictedDecimalPlaces != -1)
                {
                    scaleStep = calculatedScaleStep;
                    decimalPlaces = predictedDecimalPlaces;

                    SetRange(actualMinRanges[selectedScale], actualMaxRanges[selectedScale]);
                    GraphScaleRefresh();
                }
            }
        }

        /// <summary>
        /// Returns the finest sub-tick increment for any scale, and this method itself stores
        /// nothing. It takes the step GetScaleStep would choose for that scale's actual range at
        /// the current size, converts it to pixels with ScalePixels, and refines it through
        /// GetScaleStepIncrement, as the private SetRange does for MinResolution.
        /// </summary>
        internal float GetScaleIncrement(byte scaleNumber)
        {
            float actualMinValue = actualMinRanges[scaleNumber];
            float actualMaxValue = actualMaxRanges[scaleNumber];

            float minResolutionValues = GetScaleStep(actualMinRanges[scaleNumber],
                    actualMaxRanges[scaleNumber], predictedDecimalPlaces, ClientRectangle.Width, ClientRectangle.Height)["firstTickOffset"];

            int scalePixels = ScalePixels;

            float scaleStepPixels = minResolutionValues * scalePixels / (actualMaxValue - actualMinValue);

            return GetScaleStepIncrement(0, minResolutionValues, scaleStepPixels);
        }

        /// <summary>
        /// Stores a new shown range for one scale, measuring the step against the client size less
        /// twice the manager's X and Y padding. Only the selected scale gets its step, pixel values
        /// and ScaleUpdated applied.
        /// </summary>
        public void SetActualRange(byte scaleNumber, float actualRangeMin, float actualRangeMax)
        {
            byte selectedScale = this.selectedScale;

            // To avoid throwing an exception.
            int preliminaryWidth = ClientRectangle.Width - (graphPaneManager.XPaddingPixels * 2);

            int preliminaryHeight = ClientRectangle.Height - (graphPaneManager.YPaddingPixels * 2);

            // The padded height matters only when scale text is shown; a padded width below 1
            // always aborts, leaving the stored range unchanged.
            if ((ShowScaleText && preliminaryHeight < 1) || preliminaryWidth < 1)
            {
                return;
            }

            ClientWidth = ClientRectangle.Width;
            ClientHeight = ClientRectangle.Height;

            Dictionary<string, float> minResolutionValues = GetScaleStep(actualRangeMin,
                                                                         actualRangeMax, predictedDecimalPlaces,
                                                                         preliminaryWidth, preliminaryHeight);

            calculatedScaleStep = minResolutionValues["firstTickOffset"];
            predictedDecimalPlaces = minResolutionValues["decimalPlaces"];

            // Only the selected scale takes the new step and decimal count; for other scales only
            // the range below is stored.
            if (selectedScale == scaleNumber)
            {
                scaleStep = calculatedScaleStep;
                decimalPlaces = predictedDecimalPlaces;
            }

            actualMinRanges[scaleNumber] = actualRangeMin;
            actualMaxRanges[scaleNumber] = actualRangeMax;

            if (selectedScale == scaleNumber)
            {
                ClientWidth = ClientRectangle.Width;
                ClientHeight = ClientRectangle.Height;

                SetRange(actualMinRanges[this.selectedScale], actualMaxRanges[this.selectedScale]);
                // OnPaint calls this method for time-based X scales, so invalidating here would
                // queue another paint from within every paint.
                if (!TimeBased)
                {
                    GraphScaleRefresh();
                }
            }
        }

        /// <summary>
        /// Sets the full range of one scale, then resets the selected scale's actual range to its
        /// full range and applies the step computed from rangeMin and rangeMax. Example:
        /// SetRange(1, 0, 1000) while scale 1 is selected shows 0 to 1000 with the step chosen for
        /// that span. Repainting is skipped for time-based scales, as in SetActualRange.
        /// </summary>
        public void SetRange(byte scaleNumber, float rangeMin, float rangeMax)
        {
            Dictionary<string, float> minResolutionValues = GetScaleStep(rangeMin,
                                                                         rangeMax, predictedDecimalPlaces,
                                                                         ClientRectangle.Width, ClientRectangle.Height);

            calculatedScaleStep = minResolutionValues["firstTickOffset"];
            predictedDecimalPlaces = minResolutionValues["decimalPlaces"];

            if (predictedDecimalPlaces != -1)
            {
                scaleStep = calculatedScaleStep;
                decimalPlaces = predictedDecimalPlaces;

                minRanges[scaleNumber] = rangeMin;
                maxRanges[scaleNumber] = rangeMax;

                actualMinRanges[selectedScale] = minRanges[selectedScale];
                actualMaxRanges[selectedScale] = maxRanges[selectedScale];

                SetRange(actualMinRanges[selectedScale], actualMaxRanges[selectedScale]);
                if (!TimeBased)
                {
                    GraphScaleRefresh();
                }
            }
        }

        /// <summary>
        /// Returns 0 for every input here; any real conversion comes from an override.
        /// </summary>
        public virtual float GetPixelToUnit(float pixel, float actualMin, float actualMax)
        {
            return 0.0f;
        }
        #endregion

        #region Event Overrides

        /// <summary>
        /// A left press starts a drag: the press point becomes the reference for deltas, and
        /// ScaleMoving raises ScaleMovementChanged.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                lastMouseMove = e.Location;
                mousePoint.X = e.X;
                mousePoint.Y = e.Y;
                ScaleMoving = true;
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Ends a drag by reporting scale 0's old actual range together with that range shifted by
        /// the delta GetUnit gives between the release point and the last mouse-move position.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && ScaleMoving)
            {
                ScaleMoving = false;
                float change = 0;
                change = GetUnit(e, mousePoint);
                coordinator.FireActualRangeChanged(new ActualRangeChangedEventArgs(ScaleType, ActualRangeMin,
                    ActualRangeMax, ActualRangeMin + change, ActualRangeMax + change));
            }

            lastMouseMove = Point.Empty;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Every move asks the manager for a low-priority cursor. While dragging, GetUnit turns the
        /// motion since the previous move into a scale delta, and the coordinator receives scale
        /// 0's actual range shifted by minus that delta. mousePoint then moves on, so each event
        /// reports only its own increment.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            float change = 0;

            graphPaneManager.SetCursor(PriorityCursor.Low);
            graphPaneManager.ApplyCursor();

            if (e.Button == MouseButtons.Left && ScaleMoving)
            {
                change = GetUnit(e, mousePoint);
                coordinator.FireActualRangeChanging(new ActualRangeChangedEventArgs(ScaleType,
                    ActualRangeMin - change, ActualRangeMax - change));
            }

            mousePoint.X = e.X;
            mousePoint.Y = e.Y;

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Hook run whenever ScaleName or ScaleUnit is set; it is empty here.
        /// </summary>
        protected virtual void SetScaleLabelName()
        {
        }

        /// <summary>
        /// Reads the selected scale's ranges and hands them to DrawScale with the selected-scale
        /// colour and the full client size.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            float actualRangeMax = actualMaxRanges[selectedScale];
            float actualRangeMin = actualMinRanges[selectedScale];

            float rangeMin = minRanges[selectedScale];
            float rangeMax = maxRanges[selectedScale];

            float pcto_actualRangeMax = actualMaxRanges[selectedScale];
            float pcto_actualRangeMin = actualMinRanges[selectedScale];

            // For a time-based X scale, the ranges are divided by ReferenceVelocity before
            // drawing; for example, 0 to 1000 at velocity 50 draws 0 to 20. Scale 0's actual range
            // is set to the divided values, so the step and tick values match what is drawn.
            if (TimeBased && ScaleType == ScaleType.XScale)
            {
                actualRangeMax = actualMaxRanges[selectedScale] / (float)ReferenceVelocity;

                actualRangeMin = actualMinRanges[selectedScale] / (float)ReferenceVelocity;

                SetActualRange(0, actualRangeMin, actualRangeMax);

                rangeMax = maxRanges[selectedScale] / (float)ReferenceVelocity;
                rangeMin = minRanges[selectedScale] / (float)ReferenceVelocity;
            }

            DrawScale(e.Graphics, SelectedScaleColor, actualRangeMin, actualRangeMax, rangeMin, rangeMax, ClientRectangle.Width, ClientRectangle.Height);

            if (TimeBased && ScaleType == ScaleType.XScale)
            {
                // Puts the saved original-unit values back, so the stored actual range stays in
                // those units after drawing.
                SetActualRange(0, pcto_actualRangeMin, pcto_actualRangeMax);
            }
        }

        /// <summary>
        /// Sets the step directly; scaleStepPixels and the other derived values keep their old
        /// values until the private SetRange runs again.
        /// </summary>
        protected void SetScaleStep(int step)
        {
            scaleStep = step;
        }

        /// <summary>
        /// Returns 0 here, so without an override a drag reports an unchanged range.
        /// </summary>
        protected virtual float GetUnit(MouseEventArgs e, PointF mousePointLocation)
        {
            return 0.0f;
        }
        #endregion

        #region Virtual Methods

        /// <summary>
        ///     This method must be overridden
        ///     to define the scale pixel for scaling purpose.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        protected virtual int ScalePixels
        {
            // Returns the axis length in pixels used to convert steps and offsets; with this base
            // value of 0, the pixel values come out as 0 for any non-empty range.
            get { return 0; }
        }

        /// <summary>
        ///     This method must be overidden to
        ///     draw the scale as per the range.
        /// </summary>
        public virtual void DrawScale(Graphics graphics, Color foreColor, float actualMinRange,
            float actualMaxRange, float minRange, float maxRange, int clientWidth
            , int clientHeight)
        {
            
        }

        #endregion

        #region Scale Calculations

        /// <summary>
        /// Walks down the 1-2-5 sequence from GetOptimumIncrement. At each step it measures the
        /// widest label and the share of the client area the labels fill; while that share stays
        /// under 30, it remembers the step and its decimal count and tries the next lower step. The
        /// first step that reaches 30 ends the loop, returning the last remembered pair. If the
        /// very first step already reaches 30, that step is returned with 0 decimal places. There
        /// is no other exit, so GetTextFillPercent must reach 30 as the step shrinks.
        /// </summary>
        private Dictionary<string, float> GetOptimumScaleStep(float currentActualMinRange, float currentActualMaxRange, Font font,
            int clientWidth, int clientHeight, Graphics graphics, float predictedNoOfDecimalPlaces)
        {
            float possibleIncrement;
            float previousIncrement = possibleIncrement = GetOptimumIncrement(currentActualMinRange, currentActualMaxRange);

            float largeTickText = 0;
            float previousPredictedNoOfDecimalPlaces = 0;
            Dictionary<string, float> scaleStep = new Dictionary<string, float>();

            scaleStep.Add("firstTickOffset", possibleIncrement);
            scaleStep.Add("decimalPlaces", predictedNoOfDecimalPlaces);

            while (true) /// To calculate the optimal increment
            {
                int noOfTicks = (int)Math.Floor((currentActualMaxRange - currentActualMinRange) / possibleIncrement);

                predictedNoOfDecimalPlaces = GetPredictedNoOfDecimalPlaces(currentActualMinRange, currentActualMaxRange, possibleIncrement);

                largeTickText = GetLargeTextTick(graphics, currentActualMinRange,
                                                currentActualMaxRange, possibleIncrement, font, predictedNoOfDecimalPlaces);

                float filledPercentage = GetTextFillPercent(noOfTicks, largeTickText, clientWidth, clientHeight);

                float acceptableRange = 30f;

                if (filledPercentage < acceptableRange)
                {
                    previousPredictedNoOfDecimalPlaces = predictedNoOfDecimalPlaces;
                    previousIncrement = possibleIncrement;
                }
                else
                {
                    predictedNoOfDecimalPlaces = previousPredictedNoOfDecimalPlaces;
                    scaleStep["decimalPlaces"] = predictedNoOfDecimalPlaces;
                    scaleStep["firstTickOffset"] = previousIncrement;

                    return scaleStep;
                }

                // Example sequence for a span of 500: 100, 50, 20, 10, 5, 2, 1, 0.5.
                possibleIncrement = GetPossibleLowerIncrement(possibleIncrement);
            }
        }

        #region GetOptimumScaleStep Helper

        /// <summary>
        /// Builds the format string for labels of a step: "F0" for whole steps, otherwise "F" plus
        /// GetDecimalPlaces, so 0.05 gives "F2". A step between 1 and 10, such as 2.5, gets 0 from
        /// GetDecimalPlaces and falls back to "F1".
        /// </summary>
        private static string GetPrecessionInformationForScaleStep(float possibleIncrement)
        {
            string precision = string.Empty;

            if (possibleIncrement % 1 == 0)
            {
                precision = "F0";
            }
            else
            {
                int decimalPlaces = GetDecimalPlaces(possibleIncrement);

                if (decimalPlaces > 0)
                {
                    precision = "F" + decimalPlaces.ToString();
                }
                else
                {
                    precision = "F1";
                }
            }

            return precision;
        }

        /// <summary>
        /// Formats every tick value from the first tick up to the tick count. It keeps the
        /// formatted text of the tick whose default ToString is longest, taking the first one on
        /// ties, and counts the characters after the culture's decimal separator in it. Because
        /// every tick shares one F format, this gives that format's digit count, or 0 when it has
        /// none or when a reversed range leaves no tick to format.
        /// </summary>
        private float GetPredictedNoOfDecimalPlaces(float currentActualMinRange, float currentActualMaxRange, float possibleIncrement)
        {
            int predictedNoOfDecimalPlaces = 0;

            int noOfTicks = (int)Math.Floor((currentActualMaxRange - currentActualMinRange) / possibleIncrement);

            // The first tick is one whole increment above the minimum when the minimum is a
            // positive multiple, as in GetFirstTickOffset.
            float firstTickValue = currentActualMinRange + GetFirstTickOffset(currentActualMinRange, currentActualMaxRange, possibleIncrement);

            string strLargerTickText = string.Empty;
            string predictedStrLargerTickText;
            int intLargerTickLength = 0;
            int predictedIntLargerTickLength;

            for (int i = 0; i <= noOfTicks; i++)
            {
                predictedStrLargerTickText = (firstTickValue + (possibleIncrement * i)).ToString(GetPrecessionInformationForScaleStep(possibleIncrement), CultureInfo.CurrentCulture);
                // Lengths are compared on the default ToString text, but the kept text is the
                // F-formatted one, so the decimal count comes from the format.
                predictedIntLargerTickLength = (firstTickValue + (possibleIncrement * i)).ToString(CultureInfo.CurrentCulture).Length;

                if (predictedIntLargerTickLength > intLargerTickLength)
                {
                    intLargerTickLength = predictedIntLargerTickLength;
                    strLargerTickText = predictedStrLargerTickText;
                }
            }

            // Convert.ToChar accepts only a one-character string, so this step needs the current
            // culture's decimal separator to be a single character.
            if (strLargerTickText.Contains(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
            {
                predictedNoOfDecimalPlaces =
                    Convert.ToInt16(strLargerTickText.Split(
                        Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, CultureInfo.CurrentCulture))[1].Length);
            }

            return predictedNoOfDecimalPlaces;
        }

        #endregion

        /// <summary>
        /// Returns the width of the widest tick label from MeasureString across ticks 0 to
        /// floor(span / increment). NaN marks "nothing measured yet" and is also what comes back
        /// when the maximum is below the minimum and no tick is measured.
        /// </summary>
        public float GetLargeTextTick(Graphics graphics, float currentActualMinRange, float currentActualMaxRange, float possibleIncrement, Font font, float decimals)
        {
            int noOfTicks = (int)Math.Floor((currentActualMaxRange - currentActualMinRange) / possibleIncrement);

            float largeTextTick = Single.NaN;

            for (int i = 0; i <= noOfTicks; i++)
            {
                float tempLargeTextTickLength = MeasureString(graphics, i, currentActualMaxRange, currentActualMinRange, possibleIncrement, font, decimals);

                if (Single.IsNaN(largeTextTick))
                {
                    largeTextTick = tempLargeTextTickLength;
                }
                else if (tempLargeTextTickLength > largeTextTick)
                {
                    largeTextTick = tempLargeTextTickLength;
                }
            }
            return largeTextTick;
        }

        /// <summary>
        /// Returns 0 for any input here.
        /// </summary>
        protected virtual float GetTextFillPercent(int noTicks, float largeTickText, int rectangleWidth, int rectangleHeight)
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 for any input here, so every label measures 0.
        /// </summary>
        protected virtual float MeasureString(Graphics graphics, int tickCnt, float currentActualMaxRange, float currentActualMinRange, float possibleIncrement, Font font, float decimals)
        {
            return 0;
        }

        /// <summary>
        /// Formats a number with a magnitude suffix and two decimals: exponents 0 to 2 print
        /// plainly, 3 to 5 are divided by 1000 with "k", and 6 to 8 by a million with "M", so 12500
        /// gives "12.50k". From 10^9 up, the mantissa is followed by "E", the exponent minus 3, and
        /// "M", so 2.5e9 gives "2.50E6M". Magnitudes below 1, including 0, print with four decimals
        /// and no suffix.
        /// </summary>
        public static string GetValueWithUnit(double d)
        {
            double logValue = (Math.Log10(Math.Abs(d)));
            if (Math.Abs(d) >= 1)
            {
                int exponentVal = (int)Math.Floor(logValue);

                switch ((exponentVal))
                {
                    case 2:
                    case 1:
                    case 0:
                        return (d).ToString("F2", CultureInfo.InvariantCulture);
                    case 5:
                    case 4:
                    case 3:
                        return (d / 1000).ToString("F2", CultureInfo.InvariantCulture) + "k";
                    case 8:
                    case 7:
                    case 6:
                        return (d / 1000000).ToString("F2", CultureInfo.InvariantCulture) + "M";
                    default:
                        return ((d / Math.Pow(10, exponentVal)).ToString("F2", CultureInfo.InvariantCulture) + "E" + (exponentVal - 3).ToString() + "M");
                }
            }
            return (d).ToString("F4", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Static form of the instance GetFirstTickOffset with the increment passed in; it gives
        /// the same results, for example a minimum of 120 and an increment of 50 give 30.
        /// </summary>
        private static float GetFirstTickOffset(float currentActualMinRange, float currentActualMaxRange, float possibleIncrement)
        {
            float startvalue = Math.Abs(currentActualMinRange % possibleIncrement);
            float remainderValue = Math.Sign(currentActualMinRange) == -1 ? possibleIncrement - startvalue : startvalue;
            float tempvalue = currentActualMinRange - remainderValue;
            float firstTickOffset = possibleIncrement - (Math.Abs(tempvalue - currentActualMinRange));
            return firstTickOffset;
        }

        /// <summary>
        /// Starts from GetOptimumIncrement of the range and refines down the 1-2-5 sequence while
        /// each sub-tick still spans at least 8 pixels, returning the last increment that did.
        /// maxResolutionPixels is divided by the tick count, so it is the pixel length of the range
        /// passed in. If even the starting increment gives under 8 pixels, that increment is
        /// returned anyway.
        /// </summary>
        public static float GetScaleStepIncrement(float currentActualMinRange, float currentActualMaxRange, float maxResolutionPixels)
        {
            float increment;
            float possibleIncrement;
            possibleIncrement = increment = GetOptimumIncrement(currentActualMinRange, currentActualMaxRange);

            while (true)
            {
                int noOfTicks = (int)Math.Floor((currentActualMaxRange - currentActualMinRange) / (possibleIncrement));

                if ((maxResolutionPixels / noOfTicks) < 8)
                {
                    break;
                }
                increment = possibleIncrement;
                possibleIncrement = GetPossibleLowerIncrement(possibleIncrement);
            }

            return increment;
        }

        /// <summary>
        /// Calculation of scale spacing interval between two ticks.
        /// </summary>
        /// <param name="currentActualMinRange"></param>
        /// <param name="currentActualMaxRange"></param>
        /// <returns></returns>
        public static float GetOptimumIncrement(float currentActualMinRange, float currentActualMaxRange)
        {
            // Uses the floored leading digit of the span: 6 to 9 give twice its power of ten, 3 to
            // 5 give the power itself, and 1 or 2 give 5 times the next lower power. Examples: a
            // span of 800 gives 200, 500 gives 100, and 150 or 250 give 50.
            double OptimumIncrement = currentActualMaxRange - currentActualMinRange;

            double logVal = Math.Floor(Math.Log10(OptimumIncrement));
            double pValue = Math.Pow(10, logVal);
            double remainder = OptimumIncrement / pValue;

            double returnVal = 2;

            remainder = Math.Floor(remainder);
            if (remainder > 5)
            {
                returnVal = 2 * pValue;
            }
            else if (remainder > 2)
            {
                returnVal = pValue;
            }
            else
            {
                double noMajorTick = logVal - 1;
                double diffmajorTickSpace = Math.Pow(10, noMajorTick);
                returnVal = 5 * diffmajorTickSpace;
            }

            return Convert.ToSingle(returnVal);
        }

        /// <summary>
        /// Returns the next smaller value in the 1-2-5 sequence: a leading value of 5 or more drops
        /// to 2, 2 up to 5 drops to 1, and below 2 halves to 5 of the next lower power. Examples:
        /// 100 gives 50, 50 gives 20, 20 gives 10, and 0.5 gives 0.2.
        /// </summary>
        public static float GetPossibleLowerIncrement(float increment)
        {
            double potentialSmallIncrement = 2;

            double logValue = Math.Floor(Math.Log10(increment));
            double power = Math.Pow(10, logValue);
            double remainder = increment / power;

            if (remainder >= 5)
            {
                potentialSmallIncrement = power * 2;
            }
            else if (remainder >= 2)
            {
                potentialSmallIncrement = power;
            }
            else
            {
                potentialSmallIncrement = power / 2;
            }

            return Convert.ToSingle(potentialSmallIncrement);
        }

        /// <summary>
        /// Returns the magnitude of floor(log10), negated when below 1: 0.05 gives 2 and 0.5 gives
        /// 1, while values of 10 and up give positive counts, such as 1 for 20.
        /// GetPrecessionInformationForScaleStep calls it only for steps that are not whole numbers.
        /// </summary>
        public static int GetDecimalPlaces(float possibleIncrement)
        {
            int decimalPlaces = Convert.ToInt16(Math.Floor(Math.Log10(possibleIncrement)));

            if (decimalPlaces < 1)
            {
                decimalPlaces = -decimalPlaces;
            }

            return decimalPlaces;
        }

        #endregion

        #region Properties

        public string ScaleName
        {
            get { return scaleName; }

            set
            {
                scaleName = value;
                SetScaleLabelName();
            }
        }


        public virtual bool CanMove
        {
            get { return canMove; }

            set { canMove = value; }
        }

        /// <summary>
        /// Client size recorded whenever a step is applied; SetActualRange records the full size
        /// even though it measures against the padded one.
        /// </summary>
        protected int ClientWidth { get; private set; }

        protected int ClientHeight { get; private set; }

        /// <summary>
        /// These are read-only wrappers over the live lists, so they reflect later changes but
        /// cannot modify them.
        /// </summary>
        public ReadOnlyCollection<float> MinRanges
        {
            get { return minRanges.AsReadOnly(); }
        }

        public ReadOnlyCollection<float> MaxRanges
        {
            get { return maxRanges.AsReadOnly(); }
        }

        /// <summary>
        /// Always returns scale 0's shown range, whichever scale is selected.
        /// </summary>
        public float ActualRangeMin
        {
            get { return actualMinRanges[0]; }
        }

        public float ActualRangeMax
        {
            get
            {
                return actualMaxRanges[0];
            }
            // Writing it changes only the stored value; no step recalculation, repaint or event
            // follows.
            set
            {
                actualMaxRanges[0] = value;
            }
        }

        public bool TimeBased { get; set; }

        public double ReferenceVelocity { get; set; }

        public ReadOnlyCollection<float> ActualMaxRanges
        {
            get { return actualMaxRanges.AsReadOnly(); }
        }

        public ReadOnlyCollection<float> ActualMinRanges
        {
            get { return actualMinRanges.AsReadOnly(); }
        }

        public TraverseType TraverseType
        {
            get { return traverseType; }

            set { traverseType = value; }
        }

        public ScaleType ScaleType
        {
            get { return scaleType; }
        }

        /// <summary>
        /// Every set raises ScaleMovementChanged, even when the value is unchanged.
        /// </summary>
        public bool ScaleMoving
        {
            get { return isScaleMoving; }

            set
            {
                isScaleMoving = value;
                if (ScaleMovementChanged != null)
                {
                    ScaleMovementChanged(this, new ScaleMovementEventArgs(isScaleMoving));
                }
            }
        }

        public virtual float SelectionDistance => 0;

        /// <summary>
        /// Every set raises MaxResolutionChanged with only MaxResolution filled in; MinResolution
        /// below does the same for its own value.
        /// </summary>
        public float MaxResolution
        {
            get
            {
                return maxResolution;
            }
            set
            {
                maxResolution = value;

                if (MaxResolutionChanged != null)
                {
                    MaxResolutionChanged(this, new ResolutionChangedEventArgs
                    {
                        Scaletype = scaleType,
                        MaxResolution = value
                    });
                }
            }
        }

        public float MinResolution
        {
            get
            {
                return minResolution;
            }
            set
            {
                minResolution = value;

                if (MinResolutionChanged != null)
                {
                    MinResolutionChanged(this, new ResolutionChangedEventArgs
                    {
                        Scaletype = scaleType,
                        MinResolution = value
                    });
                }
            }
        }

        public float MinResolutionPixels
        {
            get { return minResolutionPixels; }
            set { minResolutionPixels = value; }
        }

        public bool YScaleMinRTick
        {
            get { return yScaleMinRTick; }
            set { yScaleMinRTick = value; }
        }

        public ScaleStyles ScaleStyles
        {
            get { return scaleStyles; }
            set { scaleStyles = value; }
        }

        public bool OverrideCalculations
        {
            get;
            set;
        }

        public int DataTypePrecisionLimit
        {
            get;
            set;
        }

        /// <summary>
        /// Like ScaleName, setting it runs the SetScaleLabelName hook, which MoveSelectedScale
        /// triggers by reassigning it.
        /// </summary>
        public string ScaleUnit
        {
            get { return scaleUnit; }
            set
            {
                scaleUnit = value;

                SetScaleLabelName();
            }
        }

        public string ScaleMultiplier
        {
            get { return scaleMultiplier; }
            set { scaleMultiplier = value; }
        }

        /// <summary>
        /// Setting the index here only stores it; GoToScale and MoveSelectedScale also recompute
        /// the step and repaint.
        /// </summary>
        public byte SelectedScale
        {
            get { return selectedScale; }
            set { selectedScale = value; }
        }

        public Color SelectedScaleColor
        {
            get
            {
                return selectedScaleColor;
            }
            set
            {
                selectedScaleColor = value;
            }
        }

        public string UserPrecision
        {
            get { return userPrecision; }
            set { userPrecision = value; }
        }

        /// <summary>
        /// These are read-only outputs of the private SetRange, describing the last range it
        /// applied.
        /// </summary>
        public float FirstTickOffset
        {
            get { return firstTickOffset; }
        }

        public float FirstTickOffsetPixels
        {
            get { return firstTickOffsetPixels; }
        }

        public float ScaleStepPixels
        {
            get { return scaleStepPixels; }
        }

        public int NoTicks
        {
            get { return noTicks; }
        }

        /// <summary>
        /// Holds one flag per scale, sized by scaleCount in the internal constructor.
        /// </summary>
        public ReadOnlyCollection<bool> ScaleEnggUnitStatus
        {
            get { return scaleEngineeringUnit.AsReadOnly(); }
        }

        /// <summary>
        /// Subclasses may set this; like SetScaleStep, doing so does not refresh the pixel values.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        public float ScaleStep
        {
            get { return scaleStep; }
            protected set { scaleStep = value; }
        }

        public bool LockScaleTextLocation
        {
            get { return lockScaleTextLocation; }
            set { lockScaleTextLocation = value; }
        }

        public bool ShowScaleText
        {
            get { return showScaleText; }
            set { showScaleText = value; }
        }

        /// <summary>
        /// Decimal count that goes with the applied ScaleStep.
        /// </summary>
        public float DecimalPlaces
        {
            get { return decimalPlaces; }
        }

        #endregion

        /// <summary>
        /// Out-of-range scale numbers are ignored without error.
        /// </summary>
        public void SetScaleEngineeringUnit(int scaleNumber, bool status)
        {
            if (scaleNumber >= 0 && scaleNumber < scaleCount)
            {
                scaleEngineeringUnit[scaleNumber] = status;
            }
        }

        /// <summary>
        /// The explicit IScale members map straight to the control's Width and Height.
        /// </summary>
        int IScale.Width
        {
            get { return Width; }

            set
            {
                Width = value;
            }
        }

        int IScale.Height
        {
            get { return Height; }

            set
            {
                Height = value;
            }
        }

        /// <summary>
        /// Skips the repaint while the state manager suspends updates. From another thread, it
        /// re-enters itself through a synchronous Invoke on the UI thread, where the suspension
        /// flag is checked again before Invalidate.
        /// </summary>
        private void GraphScaleRefresh()
        {
            if (!graphPaneManager.IsUpdationSuspended)
            {
                if (InvokeRequired)
                {
                    InvalidateCallback d = GraphScaleRefresh;
                    Invoke(d);
                }
                else
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Manager and GraphControlState return the same object.
        /// </summary>
        internal IGraphControlState Manager
        {
            get { return graphPaneManager; }
        }

        internal IGraphControlState GraphControlState
        {
            get { return graphPaneManager; }
        }

        /// <summary>
        /// Disposing from code also releases components when it is set; the base panel is disposed
        /// in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            ResumeLayout(false);
        }
    }
}
