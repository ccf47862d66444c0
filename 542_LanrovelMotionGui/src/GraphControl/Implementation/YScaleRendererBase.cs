/*
 * Abstract base for y-scale renderers. Subclasses implement DrawYScale and supply the step
 * calculation through the protected StepCalculation setter, which callers read.
 */
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using System.Drawing;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    /// <summary>
    /// Base-class for all strategies regarding the rendering of the y-scale
    /// </summary>
    internal abstract class YScaleRendererBase
    {
        #region fields

        private ScaleStepCalculation _stepCalculation;

        #endregion

        /// <summary>
        /// Method for drawing the y-scale
        /// </summary>
        public abstract void DrawYScale(System.Drawing.Graphics graphics, System.Drawing.Color lineColor, float visibleMin, float visibleMax, float totalMin, float totalMax, int scalePosition, int height, float step, float offset, int trackCount, float additionalValue, bool printMode, Lanrovel.Motion.Gui.GraphControl.Contracts.IGraphControlState state);
        
        public ScaleStepCalculation StepCalculation
        {
            get
            {
                return _stepCalculation;
            }

            // Protected, so only subclasses, typically in their constructors, choose the step
            // calculation. It stays null until they set it.
            protected set
            {
                _stepCalculation = value;
            }
        }
    }
}
